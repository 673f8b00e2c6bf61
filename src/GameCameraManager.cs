/*
 * Moves the main camera to track the bottom enemy and switches NGUI input off while popups are
 * open. LateUpdate eases the camera toward the bottom enemy only between FollowBottomEnemy and
 * StopFollowBottomEnemy. Popup notifications toggle the UICamera component, and a reset
 * notification stops the move coroutine if one is stored. Observers are added in Awake and removed
 * in OnDestroy.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameCameraManager : SceneSingleton<GameCameraManager>
{
	public CallBack callBack;

	private Camera gameCamera;
	private UICamera gameUICamera;

	public Camera GameCamera
	{
		get
		{
			// Camera.main is looked up on first use and cached until the reference becomes null.
			if (gameCamera == null)
			{
				gameCamera = Camera.main;
			}
			return gameCamera;
		}
	}

	public UICamera NGUICamera
	{
		get
		{
			if(gameUICamera == null)
			{
				gameUICamera = GameCamera.GetComponent<UICamera>();
			}
			return gameUICamera;
		}
	}

	private EnemyManagerCore topCore;
	private Enemy topEnemy;

	private EnemyManagerCore bottomCore;
	private Enemy bottomEnemy;

	private Coroutine moveCoroutine;
	private Coroutine moveToTargetCoroutine;
	private float goalY = 0;


	private bool bFollow = false;

	private void Awake()
	{
		NotificationCenter center = SceneSingleton<NotificationCenter>.Instance;

		if(center != null)
		{
			center.AddObserver(this.On_GameManager_GameReset, Message.GameManager_GameReset);
			center.AddObserver(this.On_Popup_Open, Message.Popup_Open);
			center.AddObserver(this.On_Popup_Close, Message.Popup_Close);
		}
	}

	private void OnDestroy()
	{
		NotificationCenter center = SceneSingleton<NotificationCenter>.Instance;

		if(center != null)
		{
			center.RemoveObserver(this.On_GameManager_GameReset);
			center.RemoveObserver(this.On_Popup_Open);
			center.RemoveObserver(this.On_Popup_Close);
		}
	}

	private void LateUpdate()
	{
		if (bFollow == false)
		{
			return;
		}

		bottomEnemy = SceneSingleton<EnemyManager>.Instance.bottomEnemy;

		if (bottomEnemy == null)
		{
			return;
		}

		Vector3 startPos = GameCamera.transform.position;
		// Each frame the camera moves 10% of the way toward a point 0.45 below the bottom enemy,
		// with x and z pulled to 0. For example, a camera at y 1.0 with a goal of 0.0 moves to
		// 0.9. Once both the goal and the camera are at or below -0.1 it stops, so it never
		// follows further down.
		float goalY = bottomEnemy.transform.position.y - 0.45f;
		if (goalY <= -0.1f)
		{
			if (GameCamera.transform.position.y <= -0.1f)
			{
				return;
			}
		}
		Vector3 goalPos = new Vector3(0, goalY, 0);
		GameCamera.transform.position = Vector3.Lerp(startPos, goalPos, 0.1f);
	}

	public void FollowBottomEnemy()
	{
		bFollow = true;
	}

	public void StopFollowBottomEnemy()
	{
		bFollow = false;
		goalY = 0;
	}

	public void SetGameCameraPosition(Vector3 position, bool isLocal = false)
	{
		if(isLocal == false)
		{
			GameCamera.transform.position = position;
		}
		else
		{
			GameCamera.transform.localPosition = position;
		}
	}

	#region HANDLER
	private void On_GameManager_GameReset(Notification notification)
	{
		if(moveCoroutine != null)
		{
			StopCoroutine(moveCoroutine);
			moveCoroutine = null;
		}
	}

	private void On_Popup_Open(Notification notification)
	{
		NGUICamera.enabled = false;
	}

	private void On_Popup_Close(Notification notification)
	{
		// Input stays off while any popup is still open; it returns only when the last one closes.
		if (SceneSingleton<PopupManager>.Instance.GetActivePopupCount() <= 0)
		{
			NGUICamera.enabled = true;
		}
	}

	#endregion

	/// <summary>
	/// Repeats the LateUpdate tracking step once per frame and waits while there is no bottom
	/// enemy; the loop only ends when the coroutine is stopped.
	/// </summary>
	IEnumerator MoveCoroutine()
	{
		while (true)
		{
			bottomEnemy = SceneSingleton<EnemyManager>.Instance.bottomEnemy;

			if(bottomEnemy == null)
			{
				yield return null;
				continue;
			}

			// lerp
			Vector3 startPos = GameCamera.transform.position;
			float goalY = bottomEnemy.transform.position.y - 0.45f;
			if(goalY <= -0.1f)
			{
				if(GameCamera.transform.position.y <= -0.1f)
				{
					yield return null;
					continue;
				}
			}
			Vector3 goalPos = new Vector3(0, goalY, 0);
			GameCamera.transform.position = Vector3.Lerp(startPos, goalPos, 0.1f);

			yield return null;
		}
	}

	public delegate void CallBack();
}
