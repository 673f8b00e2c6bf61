/*
 * Shows EnemyManager's total enemy count only during play. It starts hidden, appears and refreshes
 * on game start, refreshes on each enemy death, and hides on game reset. Observers are added in
 * Awake and removed in OnDestroy.
 */
using UnityEngine;

public class UI_EnemyCount : MonoBehaviour {
    [SerializeField] 
    private UISprite sprite;

    [SerializeField]
    private UILabel label;

    /// <summary>
    /// Observers are registered before the object deactivates itself, because the GameStart handler
    /// is what turns it back on.
    /// </summary>
    void Awake() {
        NotificationCenter notificationCenter = NotificationCenter.Instance;
        if (notificationCenter != null) {
            notificationCenter.AddObserver(On_Enemy_Dead, Message.Enemy_Dead);
            notificationCenter.AddObserver(On_GameManager_GameStart, Message.GameManager_GameStart);
            notificationCenter.AddObserver(On_GameManager_GameReset, Message.GameManager_GameReset);
        }
        gameObject.SetActive(false);
    }

    void OnDestroy() {
        NotificationCenter notificationCenter = NotificationCenter.Instance;
        if (notificationCenter != null) {
            notificationCenter.RemoveObserver(On_Enemy_Dead);
            notificationCenter.RemoveObserver(On_GameManager_GameStart);
            notificationCenter.RemoveObserver(On_GameManager_GameReset);
        }
    }

    private void Set() {
        // Reads TotalEnemyCount fresh on each call. After a death it shows whatever value
        // EnemyManager holds when the message is handled.
        label.text = SceneSingleton<EnemyManager>.Instance.TotalEnemyCount.ToString();
    }

    //적 죽을 때마다 적은 수 갱신
    private void On_Enemy_Dead(Notification notification) {
        Set();
    }

    //Game Start할 때 표시
    private void On_GameManager_GameStart(Notification notification) {
        gameObject.SetActive(true);
        Set();
    }

    private void On_GameManager_GameReset(Notification notification) {
        gameObject.SetActive(false);
    }
}
