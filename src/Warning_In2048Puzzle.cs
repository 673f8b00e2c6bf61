/*
 * Pops up a localized warning. It scales from 0 to 1 with an elastic ease over one second, holds
 * for duration, and shrinks back over one second. It then removes its key from the UI warning list
 * and returns to the pool.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;

public class Warning_In2048Puzzle : MonoBehaviour
{
    [SerializeField] UISprite sprite;
    [SerializeField] UILocalize localize;

    public void Play(string localKey, float duration)
    {
        localize.key = localKey;
        transform.localScale = Vector3.zero;

        Sequence s = DOTween.Sequence();
        s.Append(transform.DOScale(1f, 1f).SetEase(Ease.OutElastic))
            .AppendInterval(duration)
            .Append(transform.DOScale(0f, 1f).SetEase(Ease.InElastic))
        .OnComplete(() =>
        {
            SceneSingleton<UIManager>.Instance.warningList.Remove(localKey);
            GameObjectPool.Destroy(gameObject);
        });
    }
}
