/*
 * Localized message popup whose OK or NO choice is reported with its key to MessagePopupManager
 * once MoveOut finishes.
 */
using UnityEngine;
using System;

public class Popup_Message : ScalingPopupBase
{
	[SerializeField] private UILocalize localize;

	private string key;
	private bool isOK;

	public void Set(string _key)
	{
		key = _key;
		localize.key = key;
	}

	private void OnClick_OK()
	{
		// The exit confirmation key quits the application before the usual close and report.
		if (key.Equals("exit_game_description"))
		{
			Application.Quit();
		}

		isOK = true;
		MoveOut();
	}

	private void OnClick_NO()
	{
		isOK = false;
		MoveOut();
	}

	protected override void MoveOutEnd()
	{
		base.MoveOutEnd();

		if (isOK)
		{
			SceneSingleton<MessagePopupManager>.Instance.OnClick_OK(key);
		}
		else
		{
			SceneSingleton<MessagePopupManager>.Instance.OnClick_NO(key);
		}
	}
}
