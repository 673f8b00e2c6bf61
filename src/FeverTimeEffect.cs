/*
 * Plays the fever-time banner. Play starts the label effect, runs the "Appear" animation and fades
 * the background in. AppearEnd then broadcasts FeverTime_On and starts the pulsing tap hint. A
 * FeverTime_Off notification slides the banner down before it goes back to the pool, while a game
 * reset returns it at once. Every tween here and in the label effect carries the "FeverTimeEffect"
 * key, so Reset can stop them all with one kill call.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class FeverTimeEffect : MonoBehaviour
{
    [SerializeField] private UISprite bg;

    [SerializeField] private UISprite tap;
    [SerializeField] private UISprite tapGlow;
    [SerializeField] private UISprite tapGlow2;

    [SerializeField] private FeverTimeLabelEffect labelEffect;

    private Animator animator;

    /// <summary>
    /// Built once in Awake and reused on every run, so the coroutine does not allocate each time it
    /// starts the second glow.
    /// </summary>
    private WaitForSeconds waitTapGlowAnim;

    /// <summary>
    /// Looks up the Animator on first use and caches it.
    /// </summary>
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
        waitTapGlowAnim = new WaitForSeconds(0.25f);
        // Hides the label from the start, so it stays invisible until Play sets its scale.
        labelEffect.Reset();
    }

    private void OnDisable()
    {
        // The subscriptions live only while the object is enabled, which fits a pooled object. The
        // null check covers scene teardown, when the notification center may already be gone.
        var ntfCenter = SceneSingleton<NotificationCenter>.Instance;
        if (ntfCenter != null)
        {
            ntfCenter.RemoveObserver(On_GameManager_GameReset);
            ntfCenter.RemoveObserver(On_FeverTime_Off);
        }
    }

    private void OnEnable()
    {
        var ntfCenter = SceneSingleton<NotificationCenter>.Instance;
        if (ntfCenter != null)
        {
            ntfCenter.AddObserver(On_GameManager_GameReset, Message.GameManager_GameReset);
            ntfCenter.AddObserver(On_FeverTime_Off, Message.FeverTime_Off);
        }
    }

    public void Play(int combo)
    {
        labelEffect.Play(combo);

        SelfAnimator.Play("Appear");

        // Puts the game into its fever production state for as long as the banner animation runs.
        SceneSingleton<GameManager>.Instance.CurrentState = eGameState.FeverTimeProduction;

        // The tap sprites stay hidden until AppearEnd starts their animation, so they cannot show
        // during the appear.
        tap.gameObject.SetActive(false);
        tapGlow.gameObject.SetActive(false);
        tapGlow2.gameObject.SetActive(false);

        // The background is reset to 0 first, so the 0.4 second fade to full alpha also starts
        // from nothing when a pooled object is reused.
        bg.alpha = 0.0f;
        DOTween.To(()=>
        {
        return bg.alpha;
        }, (a)=>
        {
            bg.alpha = a;
        }, 1.0f, 0.4f).SetId("FeverTimeEffect");
    }

    private void Off()
    {
        // Reset runs first to kill the loops that are still going, such as the tap glows and the
        // label pulse, so they do not keep running on objects that are sliding away.
        Reset();

        tap.gameObject.SetActive(false);
        tapGlow.gameObject.SetActive(false);
        tapGlow2.gameObject.SetActive(false);

        // Slides the banner 500 units down over one second and only then returns it to the pool;
        // the id lets a reset in between kill the slide.
        transform.DOLocalMoveY(transform.localPosition.y - 500.0f, 1.0f).SetId("FeverTimeEffect").OnComplete(() =>
        {
            GameObjectPool.Destroy(gameObject);
        });
    }

    private void Reset()
    {
        StopAllCoroutines();

        labelEffect.Reset();

        // Kills by key rather than by tween, so it reaches the tweens of both this class and the
        // label effect.
        DOTween.Kill("FeverTimeEffect");
    }

    public void AppearEnd()
    {
        // FeverTime_On goes out only here, after the appear finishes, and not in Play.
        SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.FeverTime_On);
        StartCoroutine(TapGlowAnimation());
    }

    private void On_GameManager_GameReset(Notification notification)
    {
        Reset();
        // On a reset the object goes straight back to the pool, with no slide-out as in Off.
        GameObjectPool.Destroy(gameObject);
    }

    private void On_FeverTime_Off(Notification notification)
    {
        Off();
    }

    /// <summary>
    /// Each glow loops forever: it scales from 0 to 2 over 0.5 s, and from 0.3 s it fades from 0.8
    /// to 0 over 0.2 s. The second glow starts 0.25 s later, so the two rings pulse half a cycle
    /// apart.
    /// </summary>
    private IEnumerator TapGlowAnimation()
    {
        // 탭
        tap.gameObject.SetActive(true);
        tap.transform.localScale = Vector3.zero;
        tap.transform.DOScale(1.0f, 0.5f).SetEase(Ease.OutElastic).SetId("FeverTimeEffect");

        // 탭표식(빛)
        tapGlow.gameObject.SetActive(true);
        tapGlow.transform.localScale = Vector3.zero;
        tapGlow.alpha = 0.8f;

        Sequence tapAnim = DOTween.Sequence();
        tapAnim.Append(tapGlow.transform.DOScale(2.0f, 0.5f).SetEase(Ease.Linear))
            .Insert(0.3f, DOTween.To(() => {
                return tapGlow.alpha;
            }, (a) => {
                tapGlow.alpha = a;
            }, 0.0f, 0.2f))
            .SetLoops(-1, LoopType.Restart)
            .AppendCallback(() =>
            {
                tapGlow.gameObject.SetActive(true);
                tapGlow.transform.localScale = Vector3.zero;
                tapGlow.alpha = 0.8f;
            }).SetId("FeverTimeEffect");

        // 두번째 표식
        yield return waitTapGlowAnim;

        tapGlow2.gameObject.SetActive(true);
        tapGlow2.transform.localScale = Vector3.zero;
        tapGlow2.alpha = 0.8f;

        Sequence tap2Anim = DOTween.Sequence();
        tap2Anim.Append(tapGlow2.transform.DOScale(2.0f, 0.5f).SetEase(Ease.Linear))
            .Insert(0.3f, DOTween.To(() => {
                return tapGlow2.alpha;
            }, (a) => {
                tapGlow2.alpha = a;
            }, 0.0f, 0.2f))
            .SetLoops(-1, LoopType.Restart)
            .AppendCallback(() =>
            {
                tapGlow2.gameObject.SetActive(true);
                tapGlow2.transform.localScale = Vector3.zero;
                tapGlow2.alpha = 0.8f;
            }).SetId("FeverTimeEffect");
    }
}
