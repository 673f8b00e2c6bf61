/*
 * Plays a sprite-flipbook hit effect. Awake collects the frame sprites under the object through a
 * utility call and hides them all. Each Play then steps through the frames once and returns the
 * object to the pool.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MissileHitEffect : MonoBehaviour
{
    private WaitForSeconds waitAnim;

    private List<UISprite> hitAnimList = new List<UISprite>();

    private void Awake()
    {
        Utility.FindComponentNSetList(transform, hitAnimList);
        for (int i = 0; i < hitAnimList.Count; i++)
        {
            hitAnimList[i].gameObject.SetActive(false);
        }
        waitAnim = new WaitForSeconds(0.1f);
    }

    public void Play()
    {
        StartCoroutine(PlayCoroutine());
    }

    private IEnumerator PlayCoroutine()
    {
        UISprite preSprite = null;

        // Each new frame is shown one frame before the previous one is hidden, so no blank frame
        // appears between them. Each frame then stays up for about 0.1 s.
        for (int i = 0; i < hitAnimList.Count; i++)
        {
            UISprite sprite = hitAnimList[i];
            sprite.MakePixelPerfect();
            sprite.gameObject.SetActive(true);
            yield return null;

            if (preSprite != null)
            {
                preSprite.gameObject.SetActive(false);
            }
            preSprite = sprite;

            yield return waitAnim;
        }

        // The last frame is hidden too, as Awake does not run again when the pool hands the object
        // out next time.
        if (preSprite != null)
        {
            preSprite.gameObject.SetActive(false);
        }
        GameObjectPool.Destroy(gameObject);
    }
}
