/*
 * Base for popups that announce themselves: Awake sends Popup_Open and OnDestroy sends
 * Popup_Close, each with the popup under the key popup, so listeners can tell which popup opened
 * or closed.
 */
using UnityEngine;
using System.Collections.Generic;

public class PopupBase : BaseObject 
{
	protected void Awake()
	{
		NotificationCenter notificationCenter = SceneSingleton<NotificationCenter>.Instance;
		if (notificationCenter != null)
		{
			Dictionary<string, object> param = new Dictionary<string, object>();
			param.Add("popup", this);
			notificationCenter.SendNotification(Message.Popup_Open, param);
		}
	}

	protected void OnDestroy()
	{
		NotificationCenter notificationCenter = SceneSingleton<NotificationCenter>.Instance;
		if (notificationCenter != null)
		{
			Dictionary<string, object> param = new Dictionary<string, object>();
			param.Add("popup", this);
			notificationCenter.SendNotification(Message.Popup_Close, param);
		}
	}

	/// <summary>
	/// Empty hook for subclasses to override.
	/// </summary>
	public virtual void MoveOut()
	{

	}
}
