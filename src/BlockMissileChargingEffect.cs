/*
 * Shows a charging bar that fills over a given time, with a block value on its label. Play tweens
 * the bar from 0 to 1 and sets the label. Ending the press resets it at once, while the attack
 * button first scales and fades it, then resets it. Reset kills tweens targeted at this, restores
 * scale, alpha and label, and returns the object to the pool.
 */
using DG.Tweening;
using UnityEngine;

public class BlockMissileChargingEffect : MonoBehaviour
{
    [SerializeField]
    private UIProgressBar progressBar;
    [SerializeField]
    private UISprite sprite;
    [SerializeField]
    private UILabel valueLabel;

    private void Awake()
    {
        NotificationCenter notiCenter = SceneSingleton<NotificationCenter>.Instance;
        if (notiCenter != null)
        {
            // Observers are tied to Awake and OnDestroy, not to enabling and disabling.
            notiCenter.AddObserver(On_Input_PressEnd, Message.Input_PressEnd);
            notiCenter.AddObserver(On_AttackButton_OnClick, Message.AttackButton_OnClick);
        }
    }

    private void OnDestroy()
    {
        NotificationCenter notiCenter = SceneSingleton<NotificationCenter>.Instance;
        if (notiCenter != null)
        {
            notiCenter.RemoveObserver(On_Input_PressEnd);
            notiCenter.RemoveObserver(On_AttackButton_OnClick);            
        }
    }

    private void OnEnable()
    {
        // A reused object starts with an empty bar.
        progressBar.value = 0;
    }

    public void Play(float duration, int blockValue)
    {
        // SetTarget(this) lets the DOTween.Kill(this) in Reset stop the fill midway.
        DOTween.To(() => progressBar.value, (float value) => progressBar.value = value, 1f, duration).SetTarget(this).Play();
        valueLabel.text = blockValue.ToString();
    }

    public void Reset()
    {
        DOTween.Kill(this);
        progressBar.value = 0f;
        transform.localScale = Vector3.one;
        sprite.alpha = 1f;
        valueLabel.gameObject.SetActive(true);
        GameObjectPool.Destroy(gameObject);
    }

    private void On_Input_PressEnd(Notification notification)
    {
        Reset();
    }

    private void On_AttackButton_OnClick(Notification notification)
    {
        // On attack the effect grows and fades over 0.3 s, then resets itself and returns to the
        // pool; SetTarget(this) lets a Reset before then kill it.
        var sq = DOTween.Sequence();
        valueLabel.gameObject.SetActive(false);
        sq.Append(transform.DOScale(1.2f, 0.3f).SetEase(Ease.OutSine))
            .Join(DOTween.To(()=> sprite.alpha, (float a) => sprite.alpha = a, 0f, 0.3f))
            .SetTarget(this).OnComplete(Reset).Play();
    }
}
