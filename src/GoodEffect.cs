/*
 * Pops a pooled object in with an elastic scale over 0.8 s, holds it for 0.5 s, shrinks it away
 * over 0.5 s and then returns it to the pool.
 */
using DG.Tweening;
using UnityEngine;

public class GoodEffect : MonoBehaviour
{
    public void Play()
    {
        Sequence sequence = DOTween.Sequence();

        transform.localScale = Vector3.zero;

        sequence.Append(transform.DOScale(1.0f, 0.8f).SetEase(Ease.OutElastic))
            .AppendInterval(0.5f)
            .Append(transform.DOScale(0.0f, 0.5f).SetEase(Ease.OutSine))
            .OnComplete(() =>
            {
                GameObjectPool.Destroy(gameObject);
            });
    }
}
