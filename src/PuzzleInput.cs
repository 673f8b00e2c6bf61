using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Touch surface of the 2048 puzzle. NGUI delivers the board's touches here (in a scene this object
/// carries a collider over the play area) and they go out as the messages the board, attack,
/// charge and aim code observe:
/// - press down: Input_PressStart, the start of a hold-to-fire charge (only while play takes
///   input, and in a tutorial only once it allows firing);
/// - drag: once the drag added up since the press passes swipeThreshold on either axis, one
///   Input_Drag {"direction": MoveDirection} from the larger axis, at most one per press (only in
///   the Input state, and in a tutorial only in the direction it allows). A swipe is not a hold,
///   so a charge still running is ended with Input_PressEnd first;
/// - release: Input_PressEnd, if the press started a charge that is still running.
/// </summary>
public class PuzzleInput : MonoBehaviour
{
	/// <summary>
	/// NGUI drag units (screen pixels).
	/// </summary>
	[SerializeField] private float swipeThreshold = 40f;

	private bool isPressing;
	private bool isCharging;
	private bool isSwiped;
	private Vector2 dragAmount;

	void OnPress(bool isDown)
	{
		if (isDown)
		{
			isPressing = true;
			isSwiped = false;
			dragAmount = Vector2.zero;

			if (CanCharge())
			{
				isCharging = true;
				Send(Message.Input_PressStart, null);
			}
		}
		else
		{
			isPressing = false;
			EndCharge();
		}
	}

	void OnDrag(Vector2 delta)
	{
		if (!isPressing || isSwiped)
			return;

		dragAmount += delta;

		if (Mathf.Abs(dragAmount.x) < swipeThreshold && Mathf.Abs(dragAmount.y) < swipeThreshold)
			return;

		isSwiped = true;
		EndCharge();

		MoveDirection direction = GetDirection(dragAmount);

		if (CanMove(direction))
		{
			Dictionary<string, object> userInfo = new Dictionary<string, object>();
			userInfo.Add("direction", direction);
			Send(Message.Input_Drag, userInfo);
		}
	}

	void OnDisable()
	{
		isPressing = false;
		EndCharge();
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

	/// <summary>
	/// Firing is open in normal play and in fever time (where taps fire the fever missiles).
	/// </summary>
	private bool CanCharge()
	{
		GameManager gameManager = SceneSingleton<GameManager>.Instance;
		if (gameManager == null)
			return false;

		eGameState state = gameManager.CurrentState;
		if (state != eGameState.Input && state != eGameState.FeverTime)
			return false;

		TutorialManager tutorialManager = SceneSingleton<TutorialManager>.Instance;
		if (tutorialManager != null && tutorialManager.CurrentTutorial != null && !tutorialManager.CanFireMissile())
			return false;

		return true;
	}

	/// <summary>
	/// Blocks slide only while the game waits for a move, so a swipe never lands on blocks that are
	/// still moving, on the intro or on fever time.
	/// </summary>
	private bool CanMove(MoveDirection direction)
	{
		GameManager gameManager = SceneSingleton<GameManager>.Instance;
		if (gameManager == null || gameManager.CurrentState != eGameState.Input)
			return false;

		TutorialManager tutorialManager = SceneSingleton<TutorialManager>.Instance;
		if (tutorialManager != null && tutorialManager.CurrentTutorial != null && !tutorialManager.CanMoveBlock(direction))
			return false;

		return true;
	}

	private void EndCharge()
	{
		if (!isCharging)
			return;

		isCharging = false;
		Send(Message.Input_PressEnd, null);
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
