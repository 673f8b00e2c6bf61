/*
 * Plays a boss death: the boss root shakes while ten small explosions go off at random spots over
 * its collider, then a flipbook of large boom frames runs, and the boss object is pooled partway
 * through. When that finishes, the enemy goes to the tomb. A quarter second later it leaves
 * deadAnimatingEnemies and this effect returns to the pool.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BossExplosionEffect : MonoBehaviour
{
    [SerializeField]
    private Transform boomParent;
    public Enemy targetEnemy;
    private Coroutine boomCoroutine;
    private List<UISprite> booms = new List<UISprite>();
    private WaitForSeconds waitForDeadAfterDelay;

    private void Awake()
    {
        for(int i = 0; i < boomParent.childCount; i++)
        {
            var sprite = boomParent.GetChild(i).GetComponent<UISprite>();
            sprite.gameObject.SetActive(false);
            booms.Add(sprite);
        }

        waitForDeadAfterDelay = new WaitForSeconds(0.25f);
    }

    public void Play()
    {
        StartCoroutine(ExplosionAnim());
    }

    private IEnumerator ExplosionAnim()
    {
        // Three 0.5 s loops give 1.5 s of shaking; targeting the enemy lets these tweens be killed
        // through it.
        targetEnemy.Root.DOShakeScale(0.5f, 1f, 30).SetLoops(3, LoopType.Restart)
            .SetEase(Ease.Linear).SetTarget(targetEnemy);
        // Yielding the started coroutine waits for BoomAnim to finish before the tomb step.
        yield return boomCoroutine = StartCoroutine(BoomAnim());
        
        SceneSingleton<EnemyManager>.Instance.GoToTomb(targetEnemy);

        yield return waitForDeadAfterDelay;
        
        SceneSingleton<EnemyManager>.Instance.deadAnimatingEnemies.Remove(targetEnemy);
        GameObjectPool.Destroy(gameObject);
    }

    private IEnumerator BoomAnim()
    {
        Vector2 targetLocalPos = targetEnemy.Root.localPosition;
        Vector2 boxSize = targetEnemy.SelfBoxCollider2D.size;
        for (int i = 0; i < 10; i++)
        {
            // Offsets stay within half the collider size each way around Root's local position and
            // are turned into world space through the enemy's transform.
            float randX = Random.Range(-boxSize.x * 0.5f, boxSize.x * 0.5f);
            float randY = Random.Range(-boxSize.y * 0.5f, boxSize.y * 0.5f);
            Vector2 localPos = new Vector2(targetLocalPos.x + randX, targetLocalPos.y + randY);
            Vector2 worldPos = targetEnemy.transform.TransformPoint(localPos);
            SceneSingleton<EffectManager>.Instance.PlayNormalEnemyExplosionEffect(worldPos);
            yield return new WaitForSeconds(Random.Range(0.07f, 0.25f));
        }

        WaitForSeconds wait = new WaitForSeconds(0.07f);
        UISprite preSprite = null;
        for (int i = 0; i < booms.Count; i++)
        {
            var sprite = booms[i];
            sprite.MakePixelPerfect();
            sprite.gameObject.SetActive(true);
            yield return null; // Enable 된 다음 프레임에 NGUI 정상 작동함
            // The previous frame hides only after the next one has shown for a frame, so no blank
            // frame appears.
            if (preSprite != null)
            {
                preSprite.gameObject.SetActive(false);
            }
            preSprite = sprite;
            if (i == 5)
            {
                GameSceneSound.Instance.playSound(EGameSceneSound.Boss_Destroy);
            }
            // The enemy is pooled on the eighth frame, so boomParent needs at least eight children
            // for this step to run.
            if(i == 7)
            {
                GameObjectPool.Destroy(targetEnemy.gameObject);
            }
            yield return wait;
        }
        booms[booms.Count - 1].gameObject.SetActive(false);
    }
}
