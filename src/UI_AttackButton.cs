/*
 * Shows GameManager's attack count in a label, refreshing it on game start and on each
 * attack-count notification.
 */
using UnityEngine;
using DG.Tweening;

public class UI_AttackButton : MonoBehaviour {
    [SerializeField]
    private UILabel countLabel;

    void Awake() {
        NotificationCenter notificationCenter = NotificationCenter.Instance;
        if (notificationCenter != null) {
            notificationCenter.AddObserver(On_GameManager_SetAttackCount, Message.GameManager_SetAttackCount);
            notificationCenter.AddObserver(On_GameManager_GameStart, Message.GameManager_GameStart);
        }
    }

    private void Set() {
        // The count is read when the message is handled, so the label always matches GameManager's
        // current value.
        countLabel.text = SceneSingleton<GameManager>.Instance.Attack_Count.ToString();
    }

    //공격 횟수 표시
    private void On_GameManager_SetAttackCount(Notification notification) {
        Set();
    }

    private void On_GameManager_GameStart(Notification notification) {
        Set();
    }
}
