using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Notification Center Class
/// </summary>
public class NotificationCenter : SceneSingleton<NotificationCenter> {
	/// <summary>
	/// Delegate of Observer
	/// </summary>
	/// <param name='notification'>
	/// Reference to Notification Class
	/// </param>
	public delegate void Observer(Notification notification);	

	/// <summary>
	/// Cached name of Current Message
	/// </summary>
	public string currentMessage = string.Empty;	
	/// <summary>
	/// List of Notification logs
	/// </summary>
	public List<string> messageLogList = new List<string>();

	/// <summary>
	/// Dictionary of Message Observings
	/// </summary>
	protected Dictionary<string, List<Observing>> messageObservings = new Dictionary<string, List<Observing>>();
	/// <summary>
	/// Dictionary of Sender Observings
	/// </summary>
	protected Dictionary<object, List<Observing>> senderObservings = new Dictionary<object, List<Observing>>();

	/// <summary>
	/// List of Delaying class instances
	/// </summary>
	protected List<Delaying> delayings = new List<Delaying>();
	/// <summary>
	/// List of Delaying class instances to remvoe
	/// </summary>
	protected List<Delaying> disposables = new List<Delaying>();

	/// <summary>
	/// Add a delegate Observer
	/// </summary>
	/// <param name='observer'>
	/// Delegate Observer of Notification Message
	/// </param>
	/// <param name='message'>
	/// Still want receive message when null sender
	/// </param>
	/// <param name='sender'>
	/// Still want receive sender message when null message
	/// </param>
	public void AddObserver(Observer observer, string message, GameObject sender = null) {
		// A non-empty message always wins: the observer goes into the message table only, so a
		// sender given alongside it plays no part in which notifications reach it.
		Observing observing = null;
		List<Observing> observingList = null;

		// Empty and null messages count the same here, so an observer with neither message nor
		// sender is refused with a warning and nothing is stored.
		if(!string.IsNullOrEmpty(message)) {
			observing = new Observing(observer, message, sender);
			if(messageObservings.ContainsKey(message)) {
				observingList = messageObservings[message];
			}
			else {
                observingList = new List<Observing>();
				messageObservings[message] = observingList;
			}

			observingList.Add(observing);
		}
		else if(sender != null) {
			observing = new Observing(observer, message, sender);
			if(senderObservings.ContainsKey(sender)) {
				observingList = senderObservings[sender];
			}
			else {
				observingList = new List<Observing>();
				senderObservings[sender] = observingList;
			}

			observingList.Add(observing);
		}
		else {
			Debug.LogWarning("Failed to AddObserver. Message or Sender parameter required.");
			return;
		}

        // The list is re-sorted after every add so lower priority values run first; List.Sort is
        // not stable, so observers of equal priority have no guaranteed order.
        observingList.Sort(SortObserving);
	}

	/// <summary>
	/// Same as the overload above but with an explicit priority; the other overload stores priority
	/// 0.
	/// </summary>
	public void AddObserver(Observer observer, string message, GameObject sender, int priority) {
		Observing observing = null;
		List<Observing> observingList = null;
		
		if(!string.IsNullOrEmpty(message)) {
			observing = new Observing(observer, message, sender, priority);
			if(messageObservings.ContainsKey(message)) {
				observingList = messageObservings[message];
			}
			else {
				observingList = new List<Observing>();
				messageObservings[message] = observingList;
			}
			
			observingList.Add(observing);
		}
		else if(sender != null) {
			observing = new Observing(observer, message, sender, priority);
			if(senderObservings.ContainsKey(sender)) {
				observingList = senderObservings[sender];
			}
			else {
				observingList = new List<Observing>();
				senderObservings[sender] = observingList;
			}
			
			observingList.Add(observing);
		}
		else {
			Debug.LogWarning("Failed to AddObserver. Message or Sender parameter required.");
			return;
		}

		observingList.Sort(SortObserving);
	}
	
	/// <summary>
	/// Remove specified by Observer
	/// </summary>
	/// <param name='observer'>
	/// Delegate Observer of Notification Message
	/// </param>
	public void RemoveObserver(Observer observer) {
		// Matches every entry for this delegate in both tables; emptied lists stay in the
		// dictionaries as keys with no observers.
		List<Observing> removeObservingList = new List<Observing>();

		foreach(List<Observing> observingList in messageObservings.Values) {
			foreach(Observing observing in observingList) {
				if(observing.observer == observer) {
					removeObservingList.Add(observing);
				}
			}

			// Removal is done after the scan because removing inside a foreach over the same list
			// would throw.
			foreach(Observing observing in removeObservingList) {
				observingList.Remove(observing);
			}
			removeObservingList.Clear();
		}

		foreach(List<Observing> observingList in senderObservings.Values) {
			foreach(Observing observing in observingList) {
				if(observing.observer == observer) {
					removeObservingList.Add(observing);
				}
			}
			
			foreach(Observing observing in removeObservingList) {
				observingList.Remove(observing);
			}
			removeObservingList.Clear();
		}
	}

	/// <summary>
	/// Ascending order: priority -5 runs before 0, which runs before 10.
	/// </summary>
	private int SortObserving(Observing a, Observing b) {
		if(a.priority > b.priority) return 1;
		if(a.priority < b.priority) return -1;
		return 0;
	}

	/// <summary>
	/// Send notification to Observers
	/// </summary>
	/// <param name='notification'>
	/// Reference to Notification Class
	/// </param>
	public void SendNotification(Notification notification) {
		ProcessNotification(notification);
	}
	/// <summary>
	/// Send notification to Observers
	/// </summary>
	/// <param name='message'>
	/// Name of Notification Message
	/// </param>
	public void SendNotification(string message) {
		// Each send takes a Notification from the pool, and ProcessNotification returns it, so
		// observers must not keep the reference after their call.
		Notification notification = Pool<Notification>.Instantiate();
		notification.message = message;
		
		SendNotification(notification);
	}
	/// <summary>
	/// Send notification to Observers
	/// </summary>
	/// <param name='message'>
	/// Name of Notification Message
	/// </param>
	/// <param name='userInfo'>
	/// Information of user
	/// </param>
	public void SendNotification(string message, IDictionary userInfo) {
		Notification notification = Pool<Notification>.Instantiate();
		notification.message = message;
		notification.userInfo = userInfo;		
		
		SendNotification(notification);
	}	
	/// <summary>
	/// Send notification to Observers
	/// </summary>
	/// <param name='message'>
	/// Name of Notification Message
	/// </param>
	/// <param name='datas'>
	/// Datas of something
	/// </param>
	public void SendNotification(string message, params object[] datas) {
		Notification notification = Pool<Notification>.Instantiate();
		notification.message = message;
		notification.datas = datas;		
		
		SendNotification(notification);
	}

	/// <summary>
	/// Post notification to Observers at next frame
	/// </summary>
	/// <param name='message'>
	/// Name of Notification Message
	/// </param>
	public void PostNotification(string message) {
		Notification notification = Pool<Notification>.Instantiate();
		notification.message = message;
				
		// A tiny offset keeps awakeTime above the current Time.time, so Update in this frame skips
		// it and it fires on a later frame.
		float awakeTime = Time.time + 1e-05f;
		delayings.Add(new Delaying(notification, awakeTime));
	}
	/// <summary>
	/// Post notification to Observers after a delay time
	/// </summary>
	/// <param name='notification'>
	/// Reference to Notification Class
	/// </param>
	/// <param name='delay'>
	/// Delay time (seconds)
	/// </param>
	public void PostNotification(Notification notification, float delay) {
		// The notification passed in is handed back to the pool once processed, so the caller must
		// not reuse it.
		float awakeTime = Time.time + delay;
		delayings.Add(new Delaying(notification, awakeTime));
	}
	/// <summary>
	/// Post notification to Observers at next frame
	/// </summary>
	/// <param name='message'>
	/// Name of Notification Message
	/// </param>
	/// <param name='userInfo'>
	/// Information of user
	/// </param>
	public void PostNotification(string message, IDictionary userInfo) {
		Notification notification = Pool<Notification>.Instantiate();
		notification.message = message;
		notification.userInfo = userInfo;
		
		float awakeTime = Time.time + 1e-05f;
		delayings.Add(new Delaying(notification, awakeTime));
	}	
	/// <summary>
	/// Post notification to Observers after a delay time
	/// </summary>
	/// <param name='message'>
	/// Name of Notification Message
	/// </param>
	/// <param name='delay'>
	/// Delay time (seconds)
	/// </param>
	public void PostNotification(string message, float delay) {
		Notification notification = Pool<Notification>.Instantiate();
		notification.message = message;
				
		float awakeTime = Time.time + delay;
		delayings.Add(new Delaying(notification, awakeTime));
	}

	/// <summary>
	/// Post notification to Observers after a delay time
	/// </summary>
	/// <param name='message'>
	/// Name of Notification Message
	/// </param>
	/// <param name='userInfo'>
	/// Information of user
	/// </param>
	/// <param name='delay'>
	/// Delay time (seconds)
	/// </param>
	public void PostNotification(string message, IDictionary userInfo, float delay) {
		Notification notification = Pool<Notification>.Instantiate();
		notification.message = message;
		notification.userInfo = userInfo;
		
		float awakeTime = Time.time + delay;
		delayings.Add(new Delaying(notification, awakeTime));
	}

	/// <summary>
	/// Purges all notifications
	/// </summary>
	public void PurgeAllNotifications() {
		// Copied first and removed afterwards so delayings is not changed while being enumerated.
		// Purged notifications are not returned to the pool.
		foreach(Delaying item in delayings) {
			disposables.Add(item);
		}
		
		foreach(Delaying item in disposables) {
			delayings.Remove(item);
		}
		disposables.Clear();
	}

	/// <summary>
	/// Process the notification
	/// </summary>
	/// <param name='notification'>
	/// Reference to Notification Class
	/// </param>
	private void ProcessNotification(Notification notification) {
		// A message observer list takes precedence: when one exists for the message, sender
		// observers are never called for that notification.
		currentMessage = notification.message;

		if(!string.IsNullOrEmpty(notification.message) 
			&& messageObservings.ContainsKey(notification.message)) {
			List<Observing> observingList = messageObservings[notification.message];
			// An index loop reads Count each pass, so an observer that adds a subscriber during
			// dispatch does not break the loop, though a removal may skip an entry.
			for(int i = 0; i < observingList.Count; i++) {
				var observing = observingList[i];
				observing.observer(notification);
			}
		}
		else if((notification.sender != null) 
			&& senderObservings.ContainsKey(notification.sender)) {
			List<Observing> observingList = senderObservings[notification.sender];
			for(int i = 0; i < observingList.Count; i++) {
				var observing = observingList[i];
				observing.observer(notification);
			}
		}

		// Returned to the pool even when no observer matched.
		Pool<Notification>.Destroy(notification);
	}
	
	/// <summary>
	/// Update every frame
	/// </summary>
	private void Update() {
		// Entries are run in list order; stepping i back after RemoveAt keeps the next entry from
		// being skipped.
		for(int i = 0; i < delayings.Count; i++) {
			var delaying = delayings[i];
			if(delaying.awakeTime <= Time.time) {
				// A notification posted by an observer here is appended and may be picked up later
				// in this same loop if its time has come.
				ProcessNotification(delaying.notification);
				
				// Removed by reference: an observer may have purged the list meanwhile.
				delayings.Remove(delaying);
				i--;
			}
		}
	}
	
	/// <summary>
	/// Observing class
	/// </summary>
	protected class Observing {
		public Observer observer = null;
		public string message = null;
		public GameObject sender = null;
		public int priority = 0;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name='observer'>
		/// Delegate of Observer
		/// </param>
		/// <param name='message'>
		/// Message
		/// </param>
		/// <param name='sender'>
		/// Sender
		/// </param>
		public Observing(Observer observer, string message, GameObject sender) {
			this.observer = observer;
			this.message = message;
			this.sender = sender;
			priority = 0;
		}

		public Observing(Observer observer, string message, GameObject sender, int priority) {
			this.observer = observer;
			this.message = message;
			this.sender = sender;
			this.priority = priority;
		}

		/// <summary>
		/// Observe the specified message and sender
		/// </summary>
		/// <param name='message'>
		/// Message
		/// </param>
		/// <param name='sender'>
		/// Sender
		/// </param>
		public bool Observe(string message, GameObject sender) {
			// Not called by NotificationCenter's dispatch, which looks observers up by table key
			// instead.
			var isMessageEquals = string.Equals(this.message, message);
			var isSenderEquals = this.sender == sender;
			
			if(string.IsNullOrEmpty(this.message) && (this.sender == null)) {
				return false;
			}
			else if(string.IsNullOrEmpty(this.message)) {
				return isSenderEquals;
			}
			else if(this.sender == null) {
				return isMessageEquals;
			}
			else {
				return isSenderEquals && isMessageEquals;
			}
		}
	}
	/// <summary>
	/// Delaying class
	/// </summary>
	protected class Delaying {
		public Notification notification = null;
		public float awakeTime = 0f;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name='notification'>
		/// Current notification class to post
		/// </param>
		/// <param name='awakeTime'>
		/// Time to process the notification
		/// </param>
		public Delaying(Notification notification, float awakeTime) {
			this.notification = notification;
			this.awakeTime = awakeTime;
		}
	}
}
