/*
 * Plays a pooled floating damage number and hands itself back to the pool when finished. OnDisable
 * restores alpha, position and scale so the next Play starts from defaults.
 */
using UnityEngine;
using DG.Tweening;

public class UI_Damage : MonoBehaviour {
    public UILabel label;

    public int mValue;

    void OnDisable() {
        label.alpha = 1.0f;
        transform.localPosition = Vector3.zero;
        transform.localScale = Vector3.one;
    }

    /// <summary>
    /// Set mValue and the start position first. The scale and 50-unit rise run together for 0.5 s,
    /// then the fade adds 0.5 s. After one second the item leaves UIManager's active list and
    /// returns to the pool.
    /// </summary>
    public void Play() {
        gameObject.SetActive(true);

        Vector3 pos = transform.localPosition;
        Vector3 endPos = new Vector3(pos.x, pos.y + 50);

        label.text = mValue.ToString();

        Sequence damageNumSquence = DOTween.Sequence();
        damageNumSquence.Append(transform.DOScale(1f, 0.5f).SetEase(Ease.OutElastic))
                        .Join(transform.DOLocalMove(endPos, 0.5f).SetEase(Ease.OutSine))
                        .Insert(0.5f, DOTween.To(() => { return label.alpha; }, (float a) => { label.alpha = a; }, 0, 0.5f))
                        .OnComplete(
                            () => {
                                SceneSingleton<UIManager>.Instance.activeDamageList.Remove(this);
                                GameObjectPool.Destroy(gameObject);
                            }
                        );
    }
}
