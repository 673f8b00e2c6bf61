/*
 * Handles the Escape key, which Unity also reports for the Android back button, by closing an open
 * popup or else asking whether to exit.
 */
using UnityEngine;
using DG.Tweening;

/// <summary>
/// 백버튼 키를 눌렀을 때 어떠한 동작하기 위해 만든 클래스입니다.
/// </summary>
public class BackKeyManager : MonoBehaviour
{
    private void Update()
    {
        // The option popup is checked before the message popup, and the exit prompt is shown only
        // when neither is open.
        if(Input.GetKeyDown(KeyCode.Escape))
        {
            // 설정창 열려있으면
            if(PopupManager.Instance.PopupOpenCheck(typeof(Popup_Option)))
            {
                PopupManager.Instance.ClosePopup(typeof(Popup_Option));
            }
            else if(PopupManager.Instance.PopupOpenCheck(typeof(Popup_Message)))
            {
                PopupManager.Instance.ClosePopup(typeof(Popup_Message));
            }
            else
            {
                SceneSingleton<MessagePopupManager>.Instance.MessagePopup("exit_game_description");
            }
        }
    }
}
