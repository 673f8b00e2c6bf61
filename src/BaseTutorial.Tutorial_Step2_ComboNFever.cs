/*
 * A scripted four-step tutorial on a fixed board that accepts one drag direction per step, in the
 * order left, up, down, right. CanMoveBlock rejects every other direction while a step is active.
 * Each time all block moves end, the handler shows the finger hint for the next drag and advances
 * currentStep. CreateBlock spawns a block chosen by the current step, and the last step switches
 * to a random tile. After the right drag the hint stops, Tutorial_End is sent and missile firing
 * is enabled.
 */
using UnityEngine;
using System.Collections.Generic;

public class Tutorial_Step2_ComboNFever : BaseTutorial
{
	private enum Step
	{
		Step1_DragLeft,
		Step2_DragUp,
		Step3_DragDown,
		Step4_DragRight,
		End
	}

	/// <summary>
	/// Starts at Step1_DragLeft; serialized, so the starting step can be changed in the inspector.
	/// </summary>
	[SerializeField]
	private Step currentStep;
	/// <summary>
	/// Stays false until the last drag finishes, so CanFireMissile reports false throughout the
	/// scripted drags.
	/// </summary>
	private bool bCanFireMissile;

	private void Awake()
	{
		NotificationCenter center = NotificationCenter.Instance;
		if (center != null)
		{
			center.AddObserver(On_BlockManager_AllBlockMoveEnded, Message.BlockManager_AllBlockMoveEnded, null, 999999);
			center.AddObserver(On_GameManager_GameStart, Message.GameManager_GameStart);
		}
	}

	private void OnDestroy()
	{
		NotificationCenter center = NotificationCenter.Instance;
		if (center != null)
		{
			center.RemoveObserver(On_BlockManager_AllBlockMoveEnded);
			center.RemoveObserver(On_GameManager_GameStart);
		}
	}

	public override void CreateStartBlocks()
	{
		BlockManager manager = BlockManager.Instance;

		manager.CreateBlock(2, 0, 2);
		manager.CreateBlock(2, 2, 2);
		manager.CreateBlock(4, 3, 3);
		manager.CreateBlock(8, 0, 0);
		manager.CreateBlock(16, 1, 0);
	}

	public override void CreateBlock()
	{
		switch (currentStep)
		{
			case Step.Step1_DragLeft:
				BlockManager.Instance.CreateBlock(2, 3, 3);
				break;

			case Step.Step2_DragUp:
				BlockManager.Instance.CreateBlock(2, 3, 2);
				break;

			case Step.Step3_DragDown:
				BlockManager.Instance.CreateBlock(2, 3, 3);
				break;

			case Step.Step4_DragRight:
				BlockManager.Instance.CreateBlockToRandomTile();
				break;
		}
	}


	/// <summary>
	/// Once currentStep reaches End no case matches, so every direction is allowed again.
	/// </summary>
	public override bool CanMoveBlock(MoveDirection direction)
	{
		switch (currentStep)
		{
			case Step.Step1_DragLeft:
				if (direction != MoveDirection.Left)
					return false;
				break;

			case Step.Step2_DragUp:
				if (direction != MoveDirection.Up)
					return false;
				break;

			case Step.Step3_DragDown:
				if (direction != MoveDirection.Down)
					return false;
				break;

			case Step.Step4_DragRight:
				if (direction != MoveDirection.Right)
					return false;
				break;
		}
		return true;
	}

	public override void Image_OnClick_Ok()
	{
		// Starts the right-to-left hint for the first step; later hints are started from the
		// move-end handler.
		Vector3 start = new Vector3(200f, 42f);
		Vector3 end = new Vector3(-200f, 42f);
		TutorialManager.Instance.FingerMove(start, end);
	}

	public override bool CanFireMissile()
	{
		return bCanFireMissile;
	}

	// ------------------------------------------------------------------------------------------
	// Notification
	// ------------------------------------------------------------------------------------------
	private void On_BlockManager_AllBlockMoveEnded( Notification notification )
	{
		// Each case shows the hint for the next drag, then advances. Example: a finished left drag
		// in Step1 shows a bottom-to-top swipe from (0,-200) to (0,200) and moves to Step2_DragUp.
		switch (currentStep)
		{
			case Step.Step1_DragLeft:
				{
					Vector3 start = new Vector3(0, -200f);
					Vector3 end = new Vector3(0, 200f);
					TutorialManager.Instance.FingerMove(start, end);

					++currentStep;
				}
				break;

			case Step.Step2_DragUp:
				{
					Vector3 start = new Vector3(0, 200f);
					Vector3 end = new Vector3(0, -200f);
					TutorialManager.Instance.FingerMove(start, end);

					++currentStep;
				}
				break;

			case Step.Step3_DragDown:
				{
					Vector3 start = new Vector3(-200f, 42f);
					Vector3 end = new Vector3(200f, 42f);
					TutorialManager.Instance.FingerMove(start, end);

					++currentStep;
				}
				break;

			case Step.Step4_DragRight:
				TutorialManager.Instance.StopFingerMove();
				// Moving to End makes later move-end events match no case, so Tutorial_End is sent
				// only once.
				++currentStep;

				Dictionary<string, object> userInfo = new Dictionary<string, object>();
				userInfo.Add("tutorial", this);
				NotificationCenter.Instance.SendNotification(Message.Tutorial_End, userInfo);
				bCanFireMissile = true;
				break;
		}
	}

	private void On_GameManager_GameStart( Notification notification )
	{
		TutorialManager.Instance.ShowImageTutorial(eImageTutorial.IMAGE_COMBO_FEVER);
	}

}
