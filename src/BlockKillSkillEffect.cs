/*
 * Plays a burst of small pops over a set time, reusing the sprites found under this object at
 * random spots; each grows, holds and shrinks before it hides again. Play starts a timer that
 * clears playing after duration, and a loop that keeps launching hidden sprites while playing is
 * set. Once the timer ends, the loop waits until every launched sprite is hidden and then returns
 * the object to the pool. activeList holds the sprites whose tween is still running.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BlockKillSkillEffect : MonoBehaviour
{
    public float duration;
    private List<UISprite> spriteList = new List<UISprite>();
    private List<UISprite> activeList = new List<UISprite>();
    private Coroutine playCoroutine;
    private bool playing;

    private void Awake()
    {
        Utility.FindComponentNSetList<UISprite>(transform, spriteList);
        for(int i =0; i< spriteList.Count; i++)
        {
            spriteList[i].gameObject.SetActive(false);
        }
    }

    private void OnDisable()
    {
        DOTween.Kill(this);
    }

    public void Play()
    {
        playing = true;
        StartCoroutine(WaitCoroutine());
        playCoroutine = StartCoroutine(PlayCoroutine());
    }

    private IEnumerator WaitCoroutine()
    {
        yield return new WaitForSeconds(duration);
        playing = false;
    }

    private IEnumerator PlayCoroutine()
    {
        while (playing)
        {
            for(int i = 0; i < spriteList.Count; i++)
            {
                if (!playing) break;

                var sprite = spriteList[i];
                // A sprite still in its tween is skipped, so it is never restarted mid-animation.
                if (sprite.gameObject.activeSelf) continue;

                var randX = Random.Range(-50f, 50f);
                var randY = Random.Range(-50f, 50f);
                var randSize = Random.Range(0.5f, 4.5f);
                var randTimeForSizing = Random.Range(0.05f, 0.10f);
                var randWait = Random.Range(0.07f, 0.15f);
                sprite.transform.localPosition = new Vector3(randX, randY);
                sprite.transform.localScale = Vector3.zero;
                sprite.gameObject.SetActive(true);
                // Range with ints excludes the top, so 0, 1 or 2 comes up and the sound plays two
                // times in three.
                var randSound = Random.Range(0, 3);
                if(randSound < 2)
                    GameSceneSound.Instance.playSound(EGameSceneSound.BossC_Laser_Explosion);
                activeList.Add(sprite);

                var sequence = DOTween.Sequence();
                sequence.Append(sprite.transform.DOScale(randSize, randTimeForSizing).SetEase(Ease.OutSine))
                    .AppendInterval(randWait)
                    .Append(sprite.transform.DOScale(0, randTimeForSizing * 0.5f))
                    .OnComplete(() =>
               {
                    activeList.Remove(sprite);
                    sprite.gameObject.SetActive(false);
                });

                yield return new WaitForSeconds(Random.Range(0.02f, 0.08f));
            }
            // Yields a frame after each pass so that a pass where every sprite is busy does not
            // spin without waiting.
            yield return null;
        }

        while(activeList.Count > 0)
        {
            yield return null;
        }

        GameObjectPool.Destroy(gameObject);
    }
}
