/*
 * Ad popup with Yes and No buttons: Yes restarts the game via GameManager, announces the choice
 * and closes; No closes with its own message. Awake keeps the base Popup_Open notice and starts
 * two endless coroutines that animate while the popup exists.
 */
using UnityEngine;
using System.Collections;

public class Popup_Ads : ScalingPopupBase 
{
    [SerializeField] private UISprite slide;
    [SerializeField] private UISprite cursor;
    private WaitForSeconds waitSlideDelay;
    private WaitForSeconds waitSlideAnim;
    private WaitForSeconds waitCursorAnim;
	
    private void Awake()
	{
        base.Awake();
        // WaitForSeconds objects are created once and reused by every loop pass.
        waitSlideAnim = new WaitForSeconds(0.15f);
        waitSlideDelay = new WaitForSeconds(2.5f);
        waitCursorAnim = new WaitForSeconds(0.5f);
        StartCoroutine(SlideAnimation());
        StartCoroutine(CursorAnimation());
	}

    public void OnClick_YesButton()
    {
        SceneSingleton<GameManager>.Instance.GameReStart();
        SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.AdsPopup_YesButton_OnClicked);
        MoveOut();
    }

    public void OnClick_NoButton()
    {
        MoveOut(Message.AdsPopup_NoButton_OnClicked);
    }

    private IEnumerator SlideAnimation()
    {
        while (true)
        {
            slide.spriteName = "Clapper board_1";
            yield return waitSlideAnim;
            slide.spriteName = "Clapper board_2";
            yield return waitSlideAnim;
            slide.spriteName = "Clapper board_3";
            yield return waitSlideAnim;
            slide.spriteName = "Clapper board_4";
            yield return waitSlideAnim;
            slide.spriteName = "Clapper board_1";
            // One cycle: four frames at 0.15 s each, then frame 1 held 2.5 s, so 3.1 s in all.
            yield return waitSlideDelay;
        }
    }

    private IEnumerator CursorAnimation()
    {
        while (true)
        {
            // Blinks the cursor at 0.5 s on, 0.5 s off.
            cursor.gameObject.SetActive(true);
            yield return waitCursorAnim;
            cursor.gameObject.SetActive(false);
            yield return waitCursorAnim;
        }
    }
}
