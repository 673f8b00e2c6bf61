/*
 * Shows the move-down image at game start. On the first Enemy_Hit it sends Tutorial_End at once
 * and shows the missile-count image half a second later. A flag makes every later hit return
 * immediately, so both happen a single time.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Tutorial_Step5_MoveDownNMissileCount : BaseTutorial
{

	private bool bAlreadyShowMissileCountImageTutorial;

	private void Awake()
	{
		NotificationCenter center = NotificationCenter.Instance;
		if (center != null)
		{
			center.AddObserver(On_GameManager_GameStart, Message.GameManager_GameStart);
			center.AddObserver(On_Enemy_Hit, Message.Enemy_Hit);
		}
	}

	private void OnDestroy()
	{
		NotificationCenter center = NotificationCenter.Instance;
		if (center != null)
		{
			center.RemoveObserver(On_GameManager_GameStart);
			center.RemoveObserver(On_Enemy_Hit);
		}
	}

	private void On_GameManager_GameStart( Notification notification )
	{
		TutorialManager.Instance.ShowImageTutorial(eImageTutorial.IMAGE_MOVEDOWN);
	}

	private void On_Enemy_Hit( Notification notification )
	{
		if (bAlreadyShowMissileCountImageTutorial)
			return;
		// Set before anything else so later hits return early.
		bAlreadyShowMissileCountImageTutorial = true;
		StartCoroutine(WaitNShowMissileCountImageTutorial());

		Dictionary<string, object> userInfo = new Dictionary<string, object>();
		userInfo.Add("tutorial", this);
		NotificationCenter.Instance.SendNotification(Message.Tutorial_End, userInfo);
	}

	/// <summary>
	/// Runs on this component, so destroying or disabling it within the 0.5 s delay cancels the
	/// image.
	/// </summary>
	IEnumerator WaitNShowMissileCountImageTutorial()
	{
		yield return new WaitForSeconds(0.5f);

		TutorialManager.Instance.ShowImageTutorial(eImageTutorial.IMAGE_MISSILECOUNT);
	}
}
