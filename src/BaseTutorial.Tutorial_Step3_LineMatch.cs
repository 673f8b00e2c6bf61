/*
 * A one-step tutorial: a fixed twelve-block board on which only a left drag is accepted.
 * Image_OnClick_Ok starts a right-to-left finger hint. When that first move finishes, the hint
 * stops, Tutorial_End is sent with this tutorial under "tutorial", and missile firing is switched
 * on. Spawning new blocks is left to the base class, since CreateBlock is not overridden here.
 */
using UnityEngine;
using System.Collections.Generic;

public class Tutorial_Step3_LineMatch : BaseTutorial
{

	private enum Step
	{
		Step1_DragLeft,
		End
	}

	[SerializeField]
	private Step currentStep;
	/// <summary>
	/// False until the left drag finishes; CanFireMissile returns it directly.
	/// </summary>
	private bool bCanFireMissile;

	private void Awake()
	{
		NotificationCenter center = NotificationCenter.Instance;
		if (center != null)
		{
			center.AddObserver(On_BlockManager_AllBlockMoveEnded, Message.BlockManager_AllBlockMoveEnded, null);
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

	/// <summary>
	/// Fixed opening board, identical on every run.
	/// </summary>
	public override void CreateStartBlocks()
	{
		BlockManager manager = BlockManager.Instance;

		manager.CreateBlock(4, 0, 3);
		manager.CreateBlock(4, 0, 2);
		manager.CreateBlock(2048, 0, 1);
		manager.CreateBlock(8, 0, 0);

		manager.CreateBlock(2, 1, 0);
		manager.CreateBlock(8, 2, 0);
		manager.CreateBlock(1024, 3, 0);

		manager.CreateBlock(2, 2, 1);
		manager.CreateBlock(2, 2, 2);
		manager.CreateBlock(2, 2, 3);

		manager.CreateBlock(64, 3, 1);
		manager.CreateBlock(64, 3, 3);
	}

	/// <summary>
	/// After the step reaches End every direction returns true.
	/// </summary>
	public override bool CanMoveBlock(MoveDirection direction)
	{
		switch (currentStep)
		{
			case Step.Step1_DragLeft:
				if (direction != MoveDirection.Left)
					return false;
				break;
		}
		return true;
	}

	public override void Image_OnClick_Ok()
	{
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
		switch (currentStep)
		{
			case Step.Step1_DragLeft:
				TutorialManager.Instance.StopFingerMove();
				// Advancing to End before notifying means any later move-end event matches no
				// case, so the tutorial ends only once.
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
		TutorialManager.Instance.ShowImageTutorial(eImageTutorial.IMAGE_LINEMATCH);
	}

}
