/*
 * Pause button handler that logs the click, pauses every DOTween tween and broadcasts On_Puase
 * when a NotificationCenter exists.
 */
using UnityEngine;
using DG.Tweening;

public class UI_Pause : MonoBehaviour {

    public void OnClick_Pause()
    {
        FBLog.OnClickOption();
        DOTween.PauseAll();
        if(SceneSingleton<NotificationCenter>.Instance != null) 
        {
            SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.On_Puase);
        }
    }
}
