/*
 * Fades the mode selection panel out while an option or full subscription popup is open and back
 * in when it closes, but only while the flow is at ModeSelect. Both handlers read the popup from
 * the notification's userInfo under the key "popup", so that entry must be present and must be a
 * PopupBase.
 */
using DG.Tweening;
using UnityEngine;

public class UI_ModeSelect : BaseObject
{
    private void Awake()
    {
        NotificationCenter center = SceneSingleton<NotificationCenter>.Instance;
        if (center != null)
        {
            center.AddObserver(this.On_Popup_Open, Message.Popup_Open, null);
            center.AddObserver(this.On_Popup_Close, Message.Popup_Close, null);
        }
    }

    private void OnDestroy()
    {
        NotificationCenter center = SceneSingleton<NotificationCenter>.Instance;
        if (center != null)
        {
            center.RemoveObserver(this.On_Popup_Open);
            center.RemoveObserver(this.On_Popup_Close);
        }
    }

    private void On_Popup_Open(Notification notification)
    {
        PopupBase popupBase = (PopupBase)notification.userInfo["popup"];
        if ((popupBase is Popup_Option) || (popupBase is Popup_Subscription_Full))
        {
            if (Singleton<FlowManager>.Instance.Current_Flow == eFlow.ModeSelect)
            {
                // Tweens the UIPanel alpha to 0 over 0.55 s and deactivates the object only when
                // the tween completes; the id lets the close handler cancel it.
                DOTween.To(() => SelfComponent<UIPanel>().alpha, delegate (float a)
                {
                    SelfComponent<UIPanel>().alpha = a;
                }, 0f, 0.55f).SetId("ModeSelectFadeOut").OnComplete(delegate
                {
                    gameObject.SetActive(false);
                });
            }
        }
    }

    private void On_Popup_Close(Notification notification)
    {
        PopupBase popupBase = (PopupBase)notification.userInfo["popup"];
        if ((popupBase is Popup_Option) || (popupBase is Popup_Subscription_Full))
        {
            if (Singleton<FlowManager>.Instance.Current_Flow == eFlow.ModeSelect)
            {
                // A fade-out still running would hide the panel again when it ends.
                DOTween.Kill("ModeSelectFadeOut");
                gameObject.SetActive(true);
                // This fade-in has no id, so the Kill above never stops it; it starts from
                // whatever alpha the panel has at that moment.
                DOTween.To(() => SelfComponent<UIPanel>().alpha, delegate (float a)
                {
                    SelfComponent<UIPanel>().alpha = a;
                }, 1f, 0.55f);
            }
        }
    }
}	
