using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Touch surface of the 2048 puzzle. NGUI delivers the board's touches here (in a scene this object
/// carries a collider over the play area) and they go out as the messages the board, attack,
/// charge and aim code observe:
/// - press down: Input_PressStart;
/// - drag: once the drag added up since the press passes swipeThreshold on either axis, one
///   Input_Drag {"direction": MoveDirection} from the larger axis, at most one per press. A swipe
///   is not a hold, so Input_PressEnd goes out first and ends the press's charge;
/// - release: Input_PressEnd (again after a swipe: it also closes a press that the swipe's move
///   opened, the full board's auto-fire).
/// In a scene the surface is part of the board, which shows from GameManager_GameStart until
/// GameManager_GameReset; touches outside that span do not reach it. A swipe moves the board only
/// in the states where play goes on (Input, FeverTime), so none once a stage is decided. Which
/// state may fire is the observers' rule; a tutorial's own step locks (TutorialManager's
/// CanMoveBlock/CanFireMissile) hold a press or a swipe back here.
/// </summary>
public class PuzzleInput : MonoBehaviour
{
	/// <summary>
	/// NGUI drag units (screen pixels).
	/// </summary>
	[SerializeField] private float swipeThreshold = 40f;

	private bool isBoardShown;
	private bool isSwiped;
	private Vector2 dragAmount;

	void Awake()
	{
		NotificationCenter center = SceneSingleton<NotificationCenter>.Instance;
		if (center != null)
		{
			center.AddObserver(On_GameManager_GameStart, Message.GameManager_GameStart);
			center.AddObserver(On_GameManager_GameReset, Message.GameManager_GameReset);
		}
	}

	void OnDestroy()
	{
		NotificationCenter center = SceneSingleton<NotificationCenter>.Instance;
		if (center != null)
		{
			center.RemoveObserver(On_GameManager_GameStart);
			center.RemoveObserver(On_GameManager_GameReset);
		}
	}

	void On_GameManager_GameStart(Notification notification)
	{
		isBoardShown = true;
	}

	void On_GameManager_GameReset(Notification notification)
	{
		isBoardShown = false;
	}

	void OnPress(bool isDown)
	{
		if (!isBoardShown)
			return;

		if (isDown)
		{
			isSwiped = false;
			dragAmount = Vector2.zero;
			if (!IsInTutorial() || SceneSingleton<TutorialManager>.Instance.CanFireMissile())
				Send(Message.Input_PressStart, null);
		}
		else
		{
			Send(Message.Input_PressEnd, null);
		}
	}

	void OnDrag(Vector2 delta)
	{
		if (!isBoardShown || isSwiped)
			return;

		dragAmount += delta;

		if (Mathf.Abs(dragAmount.x) < swipeThreshold && Mathf.Abs(dragAmount.y) < swipeThreshold)
			return;

		isSwiped = true;
		Send(Message.Input_PressEnd, null);

		eGameState state = SceneSingleton<GameManager>.Instance.CurrentState;
		if (state != eGameState.Input && state != eGameState.FeverTime)
			return;

		MoveDirection direction = GetDirection(dragAmount);
		if (IsInTutorial() && !SceneSingleton<TutorialManager>.Instance.CanMoveBlock(direction))
			return;

		Dictionary<string, object> userInfo = new Dictionary<string, object>();
		userInfo.Add("direction", direction);
		Send(Message.Input_Drag, userInfo);
	}

	private static bool IsInTutorial()
	{
		TutorialManager tutorialManager = SceneSingleton<TutorialManager>.Instance;
		return tutorialManager != null && tutorialManager.CurrentTutorial != null;
	}

	/// <summary>
	/// Screen y points up, as the board's rows do. An equal split counts as horizontal.
	/// </summary>
	private static MoveDirection GetDirection(Vector2 drag)
	{
		if (Mathf.Abs(drag.x) >= Mathf.Abs(drag.y))
		{
			return drag.x > 0f ? MoveDirection.Right : MoveDirection.Left;
		}

		return drag.y > 0f ? MoveDirection.Up : MoveDirection.Down;
	}

	private void Send(string message, Dictionary<string, object> userInfo)
	{
		NotificationCenter center = SceneSingleton<NotificationCenter>.Instance;
		if (center == null)
			return;

		if (userInfo == null)
		{
			center.SendNotification(message);
		}
		else
		{
			center.SendNotification(message, userInfo);
		}
	}
}
