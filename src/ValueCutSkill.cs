/*
 * Halves the values of the blocks in one column. Play starts a light looping camera shake and the
 * AppearNCut animator state. ValueCut swaps the light shake for a strong one and halves the
 * blocks. Disappear flashes the glows, hides the normal sprites and finishes the skill. OnDisable
 * kills this object's tweens and restores the sprites, so a pooled copy starts whole.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

public class ValueCutSkill : EnemySkill
{
    [SerializeField]
    private List<UISprite> normalSpriteList;
    [SerializeField]
    private List<UISprite> glowList;
    public int targetColumn;
    private Animator animator;
    
    /// <summary>
    /// Start positions of normalSpriteList, by the same index, captured in Awake for Reset.
    /// </summary>
    private List<Vector3> orgLocalPosList = new List<Vector3>();

    private Animator SelfAnimator
    {
        get
        {
            if (animator == null)
            {
                animator = GetComponent<Animator>();
            }
            return animator;
        }
    }

    private void Awake()
    {
        for (int i = 0; i < normalSpriteList.Count; i++)
        {
            orgLocalPosList.Add(normalSpriteList[i].transform.localPosition);
        }
    }

    private void OnDisable()
    {
        // Kills only the tweens targeted at this object, such as the glow fades and the light shake.
        DOTween.Kill(this);
        Reset();
    }

    private Tween cameraShake;

    public override void Play()
    {
        // The light shake loops forever until ValueCut kills it.
        cameraShake = Utility.MainCamera.DOShakePosition(0.3f, 10f, 20, 90f, false).SetLoops(-1, LoopType.Incremental).SetTarget(this);
        GameSceneSound.Instance.playSound(EGameSceneSound.ValueCutSkill_Appear);
        SelfAnimator.Play("AppearNCut");
    }

    public override void End()
    {
        mCaster.curState = Enemy.State.Idle;
    }

    private void Reset()
    {
        for (int i = 0; i < normalSpriteList.Count; i++)
        {
            var normalSprite = normalSpriteList[i];
            normalSprite.alpha = 1;
            normalSprite.enabled = true;
            normalSprite.transform.localPosition = orgLocalPosList[i];
        }
    }

    public void GlowDisappear()
    {
        for(int i = 0; i < glowList.Count; i++)
        {
            var glowSprite = glowList[i];
            glowSprite.alpha = 1f;
            // Each glow is set fully visible and then fades out in 0.12 s.
            DOTween.To(() => glowSprite.alpha, (float a) => glowSprite.alpha = a, 0f, 0.12f).SetTarget(this);
        }
    }

    public void Disappear()
    {
        for (int i = 0; i < glowList.Count; i++)
        {
            var glowSprite = glowList[i];
            var sq = DOTween.Sequence();
            sq.Append(DOTween.To(() => glowSprite.alpha, (float a) => glowSprite.alpha = a, 1f, 0.2f));
            // All glows fade in and out in parallel over the same 0.4 s. Only the last glow's
            // sequence also hides the normal sprites at the peak and, at the end, sends
            // EnemySkill_End, sets the caster idle and pools the skill.
            if (i + 1 == glowList.Count)
            {
                sq.AppendCallback(() =>
                {
                    for (int k = 0; k < normalSpriteList.Count; k++)
                    {
                        normalSpriteList[k].enabled = false;
                    }
                });
            }
            sq.Append(DOTween.To(() => glowSprite.alpha, (float a) => glowSprite.alpha = a, 0f, 0.2f));
            if (i + 1 == glowList.Count)
            {
                sq.AppendCallback(() =>
                {
                    SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.EnemySkill_End);
                    End();
                    GameObjectPool.Destroy(gameObject);
                });
            }
        }
    }

    public void ValueCut()
    {
        GameSceneSound.Instance.playSound(EGameSceneSound.ValueCutSkill_Cut);
        // Kill stops the endless light shake before the strong 0.8 s shake starts.
        cameraShake.Kill();
        Utility.MainCamera.DOShakePosition(0.8f, 80f, 50);
        // Walks every row of targetColumn.
        for(int i = 0; i < SceneSingleton<TileManager>.Instance.TILE_COUNT_Y; i++)
        {
            var tile = SceneSingleton<TileManager>.Instance.GetTile(targetColumn, i);
            if (!tile.IsEmpty && tile.CurrentBlock != null)
            {
                var block = tile.CurrentBlock;
                // Values of 2 or less are left alone. Num 7 gives (int)3.5 = 3, so the damage
                // shows -3 and the block keeps 3.
                if(block.Num > 2)
                {
                    int halfValue = (int)(block.Num * 0.5f);
                    SceneSingleton<UIManager>.Instance.Damage(block.gameObject, -halfValue);
                    block.Num = halfValue;
                }
            }
        }
    }
}
