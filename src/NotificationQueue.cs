/*
 * Holds notifications until code releases them explicitly. Each Dequeue overload takes the first
 * stored notification that matches its filter, removes it, sends it immediately through
 * NotificationCenter, and returns whether one was found. Clear, which also runs on destroy,
 * returns undelivered notifications to the pool without sending them.
 */
using UnityEngine;
using System.Collections.Generic;

public class NotificationQueue : SceneSingleton<NotificationQueue> {
	List<Notification> items = new List<Notification>();

	public void Enqueue(Notification notification) {
		items.Add(notification);
	}

	public bool Dequeue() {
		// Find returns null on an empty list, so Remove(null) returns false and nothing is sent.
		Notification notification = items.Find(item => true);
		if(items.Remove(notification)) {
			NotificationCenter.Instance.SendNotification(notification);
			return true;
		}
		return false;
	}

	public bool Dequeue(string message) {
		Notification notification = items.Find(item => item.message == message);
		if(items.Remove(notification)) {
			NotificationCenter.Instance.SendNotification(notification);
			return true;
		}
		return false;
	}

	public bool Dequeue(GameObject sender) {
		// A null sender matches the first notification that has no sender.
		Notification notification = items.Find(item => item.sender == sender);
		if(items.Remove(notification)) {
			NotificationCenter.Instance.SendNotification(notification);
			return true;
		}
		return false;
	}

	public bool Dequeue(string message, GameObject sender) {
		Notification notification = items.Find(item => ((item.message == message) && (item.sender == sender)));
		if(items.Remove(notification)) {
			NotificationCenter.Instance.SendNotification(notification);
			return true;
		}
		return false;
	}

	public void Clear() {
		items.ForEach(item => { Pool<Notification>.Destroy(item); });
		items.Clear();
	}

	private void OnDestroy() {
		Clear();
	}
}
