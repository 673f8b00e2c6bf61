/*
 * Lets a GameObject receive NotificationCenter notifications with no code of its own. On Awake it
 * registers for the configured message or sender, relays each notification as OnNotification to
 * components on the same object, and unregisters on destroy.
 */
using UnityEngine;

public class NotificationObserver : MonoBehaviour {
	public string message;	
	public GameObject sender = null;
	
	private void Awake() {
		if(string.IsNullOrEmpty(message) && sender == null) {
			Debug.LogWarning(gameObject.name + ": NotificationObserver requires message or sender");
			return;
		}		
		if(NotificationCenter.Instance == null) {
			Debug.LogWarning(gameObject.name + ": NotificationObserver requires NotificationCenter");
			return;
		}
		
		NotificationCenter.Instance.AddObserver(Internal_OnNotification, message, sender);
	}

	private void OnDestroy() {
		if(NotificationCenter.Instance != null) {
			NotificationCenter.Instance.RemoveObserver(Internal_OnNotification);
		}
	}
	
	private void Internal_OnNotification(Notification notification) {
		// DontRequireReceiver avoids an error when no component defines OnNotification.
		SendMessage("OnNotification", notification, SendMessageOptions.DontRequireReceiver);
	}
}
