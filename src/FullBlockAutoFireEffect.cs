/*
 * A marker for the automatic missile fire. Play pops it in with an elastic scale to 1.5. While the
 * object is enabled, it listens for the end of missile fire, then waits, shrinks and returns
 * itself to the pool.
 */
using DG.Tweening;
using UnityEngine;

public class FullBlockAutoFireEffect : MonoBehaviour
{
    private void OnEnable()
    {
        var ntfCenter = SceneSingleton<NotificationCenter>.Instance;
        if (ntfCenter != null)
        {
            ntfCenter.AddObserver(On_BlockManager_MissileFire_End, Message.BlockManager_MissileFire_End);
        }
    }

    private void OnDisable()
    {
        var ntfCenter = SceneSingleton<NotificationCenter>.Instance;
        if (ntfCenter != null)
        {
            ntfCenter.RemoveObserver(On_BlockManager_MissileFire_End);
        }
    }

    public void Play()
    {
        transform.localScale = Vector3.zero;
        transform.DOScale(1.5f, 0.5f).SetEase(Ease.OutElastic);
    }

    private void On_BlockManager_MissileFire_End(Notification notification)
    {
        // The 0.5 s wait and the 0.5 s elastic shrink mean the object reaches the pool about one
        // second after fire ends.
        Sequence sequence = DOTween.Sequence();
        sequence.AppendInterval(0.5f).Append(transform.DOScale(0.0f, 0.5f).SetEase(Ease.InElastic))
        .OnComplete(() =>
        {
            GameObjectPool.Destroy(gameObject);
        });
    }
}
