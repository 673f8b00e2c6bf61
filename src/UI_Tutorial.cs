/*
 * Runs a three-step input tutorial: a looping right-drag hint, then a down-drag hint, then a press
 * hint. The current step lives in GameManager.curTutorialStep, which Awake sets to RightMove and
 * the notification handlers advance only when the matching input arrives. Each hint's tweens carry
 * the id "tutorial" so Reset can kill them before the next hint is built. Once the press step is
 * reached, an attack click or the end of all missiles clears the step to None and destroys this
 * object.
 */
using UnityEngine;
using DG.Tweening;

public class UI_Tutorial : MonoBehaviour
{
    [SerializeField] Animator animator;

    [SerializeField] UISprite point;
    [SerializeField] UISprite arrow;
    [SerializeField] UISprite ring;
    [SerializeField] UISprite ring2;
    [SerializeField] UILabel pressLabel;

    void Awake()
    {
        NotificationCenter sharedNotiCenter = SceneSingleton<NotificationCenter>.Instance;

        if (sharedNotiCenter != null)
        {
            sharedNotiCenter.AddObserver(On_Input_Drag, Message.Input_Drag);
            sharedNotiCenter.AddObserver(On_AttackButton_OnClick, Message.AttackButton_OnClick);
            sharedNotiCenter.AddObserver(On_MissileManager_AllMissileEnded, Message.MissileManager_AllMissileEnded);
        }

        // Awake hides the hint widgets and sets the step, but no animation runs until Play is
        // called.
        Reset();

        GameManager.Instance.curTutorialStep = eTutorialStep.RightMove;
    }

    void OnDestroy()
    {
        NotificationCenter sharedNotiCenter = SceneSingleton<NotificationCenter>.Instance;

        if (sharedNotiCenter != null)
        {
            sharedNotiCenter.RemoveObserver(On_Input_Drag);
            sharedNotiCenter.RemoveObserver(On_AttackButton_OnClick);
            sharedNotiCenter.RemoveObserver(On_MissileManager_AllMissileEnded);
        }
    }

    public void Play()
    {
        RightMoveTutorial();
    }
    
    void Reset()
    {
        // Killing by id stops every running hint sequence, including RingAnimation, before the
        // widgets are put back to hidden, unit scale and full alpha.
        DOTween.Kill("tutorial");

        point.gameObject.SetActive(false);
        point.transform.localScale = Vector3.one;
        point.alpha = 1;

        arrow.gameObject.SetActive(false);
        arrow.transform.localScale = Vector3.one;
        arrow.alpha = 1;

        ring.gameObject.SetActive(false);
        ring.transform.localScale = Vector3.one;
        ring.alpha = 1;

        ring2.gameObject.SetActive(false);
        ring2.transform.localScale = Vector3.one;
        ring2.alpha = 1;

        pressLabel.gameObject.SetActive(false);
        pressLabel.transform.localScale = Vector3.one;
        pressLabel.alpha = 1;
    }

    void RightMoveTutorial()
    {
        Reset();

        point.gameObject.SetActive(true);
        arrow.gameObject.SetActive(true);
        // With a left pivot, widening the arrow stretches it rightward from its fixed left end,
        // following the point.
        arrow.pivot = UIWidget.Pivot.Left;

        point.transform.localPosition = new Vector2(-191, 356);
        arrow.transform.localPosition = new Vector2(-214, 517);

        // One cycle: the point slides from x -191 to 73 while the arrow widens to 280 over 1.5
        // seconds, then both fade out over 0.35 seconds, then the callback restores width 80 and
        // full alpha. SetLoops(-1) repeats this every 1.85 seconds until it is killed.
        var s = DOTween.Sequence();
        s.Append(point.transform.DOLocalMove(new Vector2(73f, 356f), 1.5f)
            .SetEase(Ease.OutSine))
            .Join(DOTween.To(() => arrow.width, (w) => arrow.width = w, 280, 1.5f)
            .SetEase(Ease.OutSine))
            .Append(DOTween.To(() => point.alpha, (a) => point.alpha = a, 0, 0.35f))
            .Join(DOTween.To(() => arrow.alpha, (a) => arrow.alpha = a, 0, 0.35f))
            .AppendCallback(() =>
            {
                arrow.width = 80;
                point.alpha = 1;
                arrow.alpha = 1;
            })
            .SetLoops(-1)
            .SetId("tutorial");
    }

    void DownMoveTutorial()
    {
        Reset();

        point.gameObject.SetActive(true);
        arrow.gameObject.SetActive(true);
        arrow.pivot = UIWidget.Pivot.Left;

        // Rotating the left-pivoted arrow by -90 degrees makes its width growth extend downward,
        // matching the point's move from y 356 to 104.
        arrow.transform.localEulerAngles = new Vector3(0f, 0f, -90f);

        point.transform.localPosition = new Vector2(73, 356);
        arrow.transform.localPosition = new Vector2(4, 461);

        var s = DOTween.Sequence();
        s.Append(point.transform.DOLocalMove(new Vector2(73f, 104f), 1.5f)
            .SetEase(Ease.OutSine))
            .Join(DOTween.To(() => arrow.width, (w) => arrow.width = w, 300, 1.5f)
            .SetEase(Ease.OutSine))
            .Append(DOTween.To(() => point.alpha, (a) => point.alpha = a, 0, 0.35f))
            .Join(DOTween.To(() => arrow.alpha, (a) => arrow.alpha = a, 0, 0.35f))
            .AppendCallback(() =>
            {
                arrow.width = 80;
                point.alpha = 1;
                arrow.alpha = 1;
            })
            .SetLoops(-1)
            .SetId("tutorial");
    }

    void PressTutorial()
    {
        Reset();

        point.gameObject.SetActive(true);
        point.alpha = 1;
        pressLabel.gameObject.SetActive(true);

        point.transform.localPosition = new Vector3(0f, 347f);

        ring.transform.localPosition = new Vector3(-6.1f, 398.7f);
        ring2.transform.localPosition = new Vector3(-6.1f, 398.7f);

        // The Press animator state drives this hint. The rings are placed here but stay hidden
        // until RingAnimation shows them.
        animator.Play("Press");
    }

    public void RingAnimation()
    {
        // The first ring starts growing to scale 3 at once. At 0.2 seconds ring2 starts the same
        // 0.4 second growth and both rings fade to zero, so the pulse lasts 0.6 seconds before
        // OnComplete hides and restores them.
        DG.Tweening.Sequence s = DOTween.Sequence();
        s.AppendCallback(() =>
        {
            ring.gameObject.SetActive(true);
            ring2.gameObject.SetActive(true);
        })
        .Append(ring.transform.DOScale(3, 0.4f).SetEase(Ease.OutSine))
        .Insert(0.2f, ring2.transform.DOScale(3, 0.4f).SetEase(Ease.OutSine))
        .Insert(0.2f, DOTween.To(() => ring.alpha, (a) => ring.alpha = a, 0, 0.4f))
        .Insert(0.2f, DOTween.To(() => ring2.alpha, (a) => ring2.alpha = a, 0, 0.4f))
        .OnComplete(() =>
        {
            ring.alpha = 1;
            ring.gameObject.SetActive(false);
            ring.transform.localScale = Vector3.one;

            ring2.alpha = 1;
            ring2.gameObject.SetActive(false);
            ring2.transform.localScale = Vector3.one;
        })
        .SetId("tutorial");
    }
    
    #region Notification
    void On_Input_Drag(Notification notification)
    {
        MoveDirection direction = (MoveDirection)notification.userInfo["direction"];

        // A drag advances the tutorial only when its direction matches the current step. Drags in
        // other directions, or at other steps, are ignored.
        if (GameManager.Instance.curTutorialStep == eTutorialStep.RightMove && direction == MoveDirection.Right)
        {
            Reset();
            DownMoveTutorial();
            GameManager.Instance.curTutorialStep = eTutorialStep.DownMove;
        }
        else if (GameManager.Instance.curTutorialStep == eTutorialStep.DownMove && direction == MoveDirection.Down)
        {
            Reset();
            PressTutorial();
            GameManager.Instance.curTutorialStep = eTutorialStep.Press;
        }
    }
    
    void On_AttackButton_OnClick(Notification notification)
    {
        if (GameManager.Instance.curTutorialStep == eTutorialStep.Press)
        {
            // Records completion in user data before this object is destroyed.
            UserDataManager.Instance.TutorialFinished = true;

            GameManager.Instance.curTutorialStep = eTutorialStep.None;

            Destroy(gameObject);
        }
    }

    void On_BlockManager_MissileFire_End(Notification notification)
    {
        if (GameManager.Instance.curTutorialStep == eTutorialStep.Press)
        {
            GameManager.Instance.CurrentState = eGameState.Input;

            Destroy(gameObject);
        }
    }

    void On_MissileManager_AllMissileEnded(Notification notification)
    {
        // Ending all missiles at the press step also closes the tutorial, but without setting
        // TutorialFinished.
        if (GameManager.Instance.curTutorialStep == eTutorialStep.Press)
        {
            GameManager.Instance.curTutorialStep = eTutorialStep.None;

            Destroy(gameObject);

        }
    }
    #endregion
}
