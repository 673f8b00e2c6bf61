/*
 * Runs a press-and-hold charge animation that, once it completes, fires the attack notification.
 * Awake subscribes to Input_PressStart and Input_PressEnd, sets the scale and position endpoints,
 * collects every descendant UISprite and hides the object. A press start shows the object and runs
 * PressStartCoroutine. Over 0.2 seconds that coroutine shrinks the circle, pulls the three lines
 * inward and blends the colors, then sends AttackButton_OnClick 0.1 seconds later. A press end
 * calls Reset, which stops the coroutine if it is still running, so an early release never sends
 * the attack notification, then restores edge color and sprite alphas and hides again.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 퍼즐형 미사일 차징 UI
/// </summary>
public class UI_MissileCharging2 : MonoBehaviour
{
    /// <summary>
    /// 미사일 조준 포인트
    /// </summary>
    [Header("- Sprite")][SerializeField] private UISprite aimPoint;
    ///<summary>
    ///원형 차징 
    ///</summary>
    [SerializeField] private UISprite circle;
    ///<summary>
    ///좌측 퍼즐 라인
    ///</summary>
    [SerializeField] private UISprite leftLine;
    ///<summary>
    ///우측 퍼즐 라인
    ///</summary>
    [SerializeField] private UISprite rightLine;
    ///<summary>
    ///위 퍼즐 라인
    ///</summary>
    [SerializeField] private UISprite topLine;
    ///<summary>
    ///모서리
    ///</summary>
    [SerializeField] private UISprite puzzleEdge;

    ///<summary>
    ///조준점(중앙 점)
    ///</summary>
    [SerializeField] private UISprite aimDot;



    /// <summary>
    /// UI Buttons
    /// 버튼 하위 오브젝트에 있는 Sprite 리스트
    /// </summary>
    [SerializeField] private List<UISprite> sprites = new List<UISprite>();



    /// <summary>
    /// Animation 색 변경
    /// </summary>
    [Header("- Color")]
    ///<summary>
    ///원 애니메이션 시작 색
    ///</summary>
    [SerializeField] private Color circleStartColor = Color.white;
    ///<summary>
    ///원 애니메이션 종료 색
    ///</summary>
    [SerializeField] private Color circleGoalColor = Color.white;
    ///<summary>
    ///선 애니메이션 시작 색
    ///</summary>
    [SerializeField] private Color lineStartColor = Color.white;
    ///<summary>
    ///선 애니메이션 종료 색
    ///</summary>
    [SerializeField] private Color lineGoalColor = Color.white;
    ///<summary>
    ///모서리 애니메이션 시작 색
    ///</summary>
    [SerializeField] private Color edgeStartColor = Color.white;
    ///<summary>
    ///모서리 애니메이션 종료 색
    ///</summary>
    [SerializeField] private Color edgeGoalColor = Color.white;



    /// <summary>
    /// Scaling Animation
    /// </summary>
    private Vector3 circleStart;
    private Vector3 circleGoal;

    private Vector3 lineScaleStart;
    private Vector3 lineScaleGoal;

    private Vector3 leftLinePosStart;
    private Vector3 leftLinePosGoal;

    private Vector3 rightLinePosStart;
    private Vector3 rightLinePosGoal;

    private Vector3 topLinePosStart;
    private Vector3 topLinePosGoal;

    /// <summary>
    /// Alpha endpoints for aimDot, which fades in from invisible to fully opaque during the charge.
    /// </summary>
    private float dotStart;
    private float dotGoal;

    /// <summary>
    /// 차징 애니메이션 코루틴
    /// </summary>
    private Coroutine pressCoroutine;

    /// <summary>
    /// 차징 완료 후 공격 전 잠시 대기
    /// 0.1f
    /// </summary>
    WaitForSeconds finishedWait;

    /// <summary>
    /// Observers are registered before the object deactivates itself, because the PressStart
    /// handler must run while the UI is hidden in order to show it; nothing is subscribed if no
    /// NotificationCenter instance exists.
    /// </summary>
    private void Awake()
    {
        var center = NotificationCenter.Instance;
        if (center != null)
        {
            center.AddObserver(On_Input_PressStart, Message.Input_PressStart);
            center.AddObserver(On_Input_PressEnd, Message.Input_PressEnd);
        }

        gameObject.SetActive(false);

        //scale
        circleStart = Vector3.one * 1.5f; circleGoal = Vector3.one * 0.45f;
        lineScaleStart = Vector3.one; lineScaleGoal = Vector3.one * 0.6f;

        //position
        leftLinePosStart = new Vector3(-130, 15f);
        // Each line moves toward the center: left x goes from -130 to -75, right x from 130 to 75
        // and top y from 125 to 80.
        leftLinePosGoal = new Vector3(-75, 15f);

        rightLinePosStart = new Vector3(130, 15f);
        rightLinePosGoal = new Vector3(75, 15f);

        topLinePosStart = new Vector3(0, 125f);
        topLinePosGoal = new Vector3(0, 80f);

        dotStart = 0f;
        dotGoal = 1f;

        // Created once and reused by every charge, so the pause after charging does not build a
        // new wait object on each press.
        finishedWait = new WaitForSeconds(0.1f);

        // Fills sprites with every UISprite below this object, so Reset can restore their alpha
        // later.
        SetSpriteList(transform);
    }

    private void OnDestroy()
    {
        var center = NotificationCenter.Instance;
        if (center != null)
        {
            center.RemoveObserver(On_Input_PressStart);
            center.RemoveObserver(On_Input_PressEnd);
        }
    }

    private void Reset()
    {
        //If On_Input_PressStart starts ... -> StopCoroutine()
        if (pressCoroutine != null)
        {
            // Stopping here cancels the pending AttackButton_OnClick when the hold ends before the
            // 0.2 s charge and the 0.1 s wait have both finished.
            StopCoroutine(pressCoroutine);
            pressCoroutine = null;
        }
        puzzleEdge.color = edgeStartColor;

        // Restores full alpha on every collected sprite before hiding, so the next charge starts
        // with visible sprites.
        for (int i = 0; i < sprites.Count; i++)
        {
            sprites[i].alpha = 1;
        }

        gameObject.SetActive(false);
    }

    /// <summary>
    /// Sprite 리스트에 Object의 하위 모든 Sprite 가져오기
    /// </summary>
    private void SetSpriteList(Transform trans)
    {
        // Depth-first walk: each child is checked for a UISprite, then its own children are
        // searched. The root itself is never added, and nested sprites are listed after their
        // parent.
        for (int i = 0; i < trans.childCount; i++)
        {
            Transform temp = trans.GetChild(i);
            if (temp != null)
            {
                UISprite sprite = temp.GetComponent<UISprite>();
                if (sprite != null)
                {
                    sprites.Add(sprite);
                }
                SetSpriteList(temp);
            }
        }
    }


    IEnumerator PressStartCoroutine()
    {
        float timeStack = 0;
        const float goalTime = 0.2f;
        float t = 0.0f;

        var circleTrans = circle.transform;
        var leftLineTrans = leftLine.transform;
        var rightLineTrans = rightLine.transform;
        var topLineTrans = topLine.transform;
        // The loop runs while elapsed time is at most 0.2 s. The frame that pushes timeStack past
        // goalTime gives a t above 1, which the Lerp calls clamp, so colors land exactly on their
        // goal values. Example at 0.0167 s per frame: the first frame has t ≈ 0.083 and circle
        // scale ≈ 1.5 − 1.05 × 0.083 ≈ 1.41.
        while (timeStack <= goalTime)
        {
            // 시간 계산
            timeStack += Time.deltaTime;
            t = timeStack / goalTime;

            // Animation 
            circleTrans.localScale = Vector3.Lerp(circleStart, circleGoal, t);

            leftLineTrans.localScale = Vector3.Lerp(lineScaleStart, lineScaleGoal, t);
            rightLineTrans.localScale = Vector3.Lerp(lineScaleStart, lineScaleGoal, t);
            topLineTrans.localScale = Vector3.Lerp(lineScaleStart, lineScaleGoal, t);

            leftLineTrans.localPosition = Vector3.Lerp(leftLinePosStart, leftLinePosGoal, t);
            rightLineTrans.localPosition = Vector3.Lerp(rightLinePosStart, rightLinePosGoal, t);
            topLineTrans.localPosition = Vector3.Lerp(topLinePosStart, topLinePosGoal, t);

            // Color
            aimPoint.color = Color.Lerp(Color.white, circleGoalColor, t);
            circle.color = Color.Lerp(circleStartColor, circleGoalColor, t);

            leftLine.color = Color.Lerp(lineStartColor, lineGoalColor, t);
            rightLine.color = Color.Lerp(lineStartColor, lineGoalColor, t);
            topLine.color = Color.Lerp(lineStartColor, lineGoalColor, t);

            puzzleEdge.color = Color.Lerp(edgeStartColor, edgeGoalColor, t);

            aimDot.color = Color.Lerp(Color.white, circleGoalColor, t);
            aimDot.alpha = Mathf.Lerp(dotStart, dotGoal, t);

            yield return null;
        }

        // Scale and position are written to their exact goals after the loop; colors are not set
        // here because the last loop frame already clamped them to their goals.
        circleTrans.localScale = circleGoal;

        leftLineTrans.localScale = lineScaleGoal;
        rightLineTrans.localScale = lineScaleGoal;
        topLineTrans.localScale = lineScaleGoal;

        leftLineTrans.localPosition = leftLinePosGoal;
        rightLineTrans.localPosition = rightLinePosGoal;
        topLineTrans.localPosition = topLinePosGoal;

        yield return finishedWait;
        // UI_MissileCount observes this message and greys out one missile icon when it arrives.
        SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.AttackButton_OnClick);
    }

    private void On_Input_PressStart(Notification notification)
    {
        // The object must be active before StartCoroutine, because Unity cannot start a coroutine
        // on an inactive GameObject.
        gameObject.SetActive(true);
        // The handle is kept so Reset can stop this run.
        pressCoroutine = StartCoroutine(PressStartCoroutine());
    }

    private void On_Input_PressEnd(Notification notification)
    {
        Reset();
    }
}
