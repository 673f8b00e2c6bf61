/*
 * Shows a popup keyed "tutorial_description_16" at game start, then plays the good effect each
 * time a killed enemy's OriginValue is 16.
 */
using UnityEngine;

public class Tutorial_Step4_DoIt : BaseTutorial
{

	private void Awake()
	{
		NotificationCenter center = NotificationCenter.Instance;
		if (center != null)
		{
			center.AddObserver(On_GameManager_GameStart, Message.GameManager_GameStart);
			center.AddObserver(On_Enemy_Dead, Message.Enemy_Dead);
		}
	}

	private void OnDestroy()
	{
		NotificationCenter center = NotificationCenter.Instance;
		if (center != null)
		{
			center.RemoveObserver(On_GameManager_GameStart);
			center.RemoveObserver(On_Enemy_Dead);
		}
	}

	private void On_GameManager_GameStart( Notification notification )
	{
		MessagePopupManager.Instance.MessagePopup("tutorial_description_16");
	}

	private void On_Enemy_Dead( Notification notification )
	{
		// Assumes every Enemy_Dead notification carries an Enemy under "enemy"; the cast would
		// fail on anything else.
		Enemy enemy = ( Enemy )notification.userInfo["enemy"];
		if (enemy.OriginValue == 16)
			EffectManager.Instance.PlayGoodEffect();
	}
}
