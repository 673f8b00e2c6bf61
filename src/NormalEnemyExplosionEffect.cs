/*
 * Plays an enemy explosion as a flipbook of child sprites. During the flipbook it returns the
 * enemy's object to the pool. Afterwards it hands the enemy to the EnemyManager's GoToTomb, waits
 * 0.25 s, removes the enemy from the manager's dead-animating list, and finally returns itself to
 * the pool. targetEnemy must be set before Play, or the enemy steps are skipped.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NormalEnemyExplosionEffect : MonoBehaviour
{
    [SerializeField] private Transform boomParent;

    public Enemy targetEnemy;

    private List<UISprite> booms = new List<UISprite>();
    private WaitForSeconds waitForDeadAfterDelay;

    private void Awake()
    {
        // Every child of boomParent must carry a UISprite, and their order gives the frame order.
        // There must be at least one child, because BoomAnim indexes the last frame.
        for (int i = 0; i < boomParent.childCount; i++)
        {
            var child = boomParent.GetChild(i);
            var s = child.GetComponent<UISprite>();
            s.gameObject.SetActive(false);
            booms.Add(s);
        }

        waitForDeadAfterDelay = new WaitForSeconds(0.25f);
    }

    public void Play()
    {
        StartCoroutine(ExplosionAnim());
    }

    private IEnumerator ExplosionAnim()
    {
        // The enemy is handed to the tomb only after the whole flipbook has finished.
        yield return StartCoroutine(BoomAnim());
        
        if (targetEnemy != null)
        {
            SceneSingleton<EnemyManager>.Instance.GoToTomb(targetEnemy);
        }

        // The enemy stays in deadAnimatingEnemies for 0.25 s longer than the flipbook.
        yield return waitForDeadAfterDelay;

        if (targetEnemy != null)
        {
            SceneSingleton<EnemyManager>.Instance.deadAnimatingEnemies.Remove(targetEnemy);
        }
        GameObjectPool.Destroy(gameObject);
    }

    private IEnumerator BoomAnim()
    {
        WaitForSeconds wait = new WaitForSeconds(0.05f);

        UISprite preSprite = null;
        for (int i = 0; i < booms.Count; i++)
        {
            UISprite sprite = booms[i];
            sprite.MakePixelPerfect();
            sprite.gameObject.SetActive(true);
            yield return null;

            if (preSprite != null)
            {
                preSprite.gameObject.SetActive(false);
            }
            preSprite = sprite;
            // On the fourth frame (i == 3) the enemy's object goes back to the pool while the
            // explosion covers it. With fewer than four frames this step never runs.
            if (targetEnemy != null && i == 3)
            {
                GameObjectPool.Destroy(targetEnemy.gameObject);
            }
            yield return wait;
        }
        booms[booms.Count - 1].gameObject.SetActive(false);
    }
}
