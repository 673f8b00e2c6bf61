/*
 * Scripts the first 2048 tutorial. It lays out six fixed starting blocks and allows only one swipe
 * direction per step: right, down, left, then up. After each completed move it shows a finger hint
 * for the next direction and advances the step. After ten completed moves it allows missiles,
 * shows the long-touch image and sends Tutorial_End. curStep is shared by all the hooks, so the
 * order of move-ended notifications drives the whole tutorial.
 */
using System.Collections.Generic;
using UnityEngine;

public class Tutorial_Step1_2048 : BaseTutorial
{
    private enum Step
    {
        Step1_DragRight,
        Step2_DragDown,
        Step3_DragLeft,
        Step4_DragUp,

        End,
    }

    [SerializeField]
    private Step curStep;

    /// <summary>
    /// Counts every completed move, scripted or free, until the fire tutorial appears; after that
    /// it stops counting.
    /// </summary>
    private int moveCount;

    /// <summary>
    /// Stays false until the tenth move, so CanFireMissile blocks missiles until then.
    /// </summary>
    private bool bCanFireMissile;

    private bool alreadyShowFireTutorial;

    private void Awake()
    {
        // The observers are registered in Awake and removed in OnDestroy, so they stay active even
        // while the object is disabled. The move-ended observer gets the extra argument 99999,
        // which the game start observer does not.
        var ntfCenter = SceneSingleton<NotificationCenter>.Instance;
        if (ntfCenter != null)
        {
            ntfCenter.AddObserver(On_BlockManager_AllBlockMoveEnded, Message.BlockManager_AllBlockMoveEnded, null, 99999);
            ntfCenter.AddObserver(On_GameManager_GameStart, Message.GameManager_GameStart);
        }
    }

    private void OnDestroy()
    {
        var ntfCenter = SceneSingleton<NotificationCenter>.Instance;
        if (ntfCenter != null)
        {
            ntfCenter.RemoveObserver(On_BlockManager_AllBlockMoveEnded);
            ntfCenter.RemoveObserver(On_GameManager_GameStart);
        }
    }

    public override void CreateStartBlocks()
    {
        // Six fixed blocks replace the base class's five random ones, so the scripted swipes
        // always act on a known board.
        var blockMgr = SceneSingleton<BlockManager>.Instance;
        blockMgr.CreateBlock(2, 3.0f, 2.0f);
        blockMgr.CreateBlock(4, 2.0f, 2.0f);
        blockMgr.CreateBlock(4, 0.0f, 2.0f);
        blockMgr.CreateBlock(2, 3.0f, 0.0f);
        blockMgr.CreateBlock(4, 0.0f, 0.0f);
        blockMgr.CreateBlock(4, 1.0f, 0.0f);
    }

    /// <summary>
    /// curStep is still the step just played, as the move-ended handler advances it; after the
    /// scripted swipes (Step.End) a random tile gets the block, as in the last step.
    /// </summary>
    public override void CreateBlock()
    {
        switch(curStep)
        {
            case Step.Step1_DragRight:
                SceneSingleton<BlockManager>.Instance.CreateBlock(2, 1.0f, 1.0f);
                break;
            case Step.Step2_DragDown:
                SceneSingleton<BlockManager>.Instance.CreateBlock(2, 0.0f, 2.0f);
                break;
            case Step.Step3_DragLeft:
                SceneSingleton<BlockManager>.Instance.CreateBlockToRandomTile();
                break;
            case Step.Step4_DragUp:
            case Step.End:
                SceneSingleton<BlockManager>.Instance.CreateBlockToRandomTile();
                break;
        }
    }

    public override bool CanMoveBlock(MoveDirection direction)
    {
        // Each scripted step allows only its own direction. Step.End allows any direction.
        switch (curStep)
        {
            case Step.Step1_DragRight:
                if (direction != MoveDirection.Right)
                {
                    return false;
                }
                break;
            case Step.Step2_DragDown:
                if (direction != MoveDirection.Down)
                {
                    return false;
                }
                break;
            case Step.Step3_DragLeft:
                if (direction != MoveDirection.Left)
                {
                    return false;
                }
                break;
            case Step.Step4_DragUp:
                if (direction != MoveDirection.Up)
                {
                    return false;
                }
                break;
            case Step.End:
                break;
        }

        return true;
    }

    public override void Image_OnClick_Ok()
    {
        // Only the first step's hint comes from this click. The hints for the later steps are
        // shown by the move-ended handler.
        if (curStep == Step.Step1_DragRight)
        {
            Vector3 start = new Vector3(-200.0f, 42.0f);
            Vector3 target = new Vector3(200.0f, 42.0f);
            SceneSingleton<TutorialManager>.Instance.FingerMove(start, target);
        }
    }

    public override bool CanFireMissile()
    {
        return bCanFireMissile;
    }

    private void On_BlockManager_AllBlockMoveEnded(Notification notification)
    {
        // Example: the tenth move-ended notification makes moveCount 10. That enables missiles,
        // shows the image and sends Tutorial_End with this tutorial under "tutorial". Setting
        // alreadyShowFireTutorial stops both the counting and any repeat of this block.
        if (alreadyShowFireTutorial == false)
        {
            moveCount += 1;
            if (moveCount >= 10)
            {
                bCanFireMissile = true;
                SceneSingleton<TutorialManager>.Instance.ShowImageTutorial(eImageTutorial.IMAGE_LONGTOUCH);
                alreadyShowFireTutorial = true;

                Dictionary<string, object> @params = new Dictionary<string, object>();
                @params.Add("tutorial", this);
                SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.Tutorial_End, @params);
            }
        }

        // Each case shows the finger for the next direction before it advances curStep. Example:
        // after the right swipe ends, the finger runs from (0, 200) to (0, -200) and curStep
        // becomes Step2_DragDown, so CanMoveBlock then allows only Down. Once the step is End, no
        // case matches and nothing changes.
        switch (curStep)
        {
            case Step.Step1_DragRight:
                {
                    Vector3 start = new Vector3(0.0f, 200.0f);
                    Vector3 target = new Vector3(0.0f, -200.0f);
                    SceneSingleton<TutorialManager>.Instance.FingerMove(start, target);
                    curStep = Step.Step2_DragDown;
                }
                break;
            case Step.Step2_DragDown:
                {
                    Vector3 start = new Vector3(200.0f, 42.0f);
                    Vector3 target = new Vector3(-200.0f, 42.0f);
                    SceneSingleton<TutorialManager>.Instance.FingerMove(start, target);
                    curStep = Step.Step3_DragLeft;
                }
                break;
            case Step.Step3_DragLeft:
                {
                    Vector3 start = new Vector3(0.0f, -200.0f);
                    Vector3 target = new Vector3(0.0f, 200.0f);
                    SceneSingleton<TutorialManager>.Instance.FingerMove(start, target);
                    curStep = Step.Step4_DragUp;
                }
                break;
            case Step.Step4_DragUp:
                {
                    SceneSingleton<TutorialManager>.Instance.StopFingerMove();
                    curStep = Step.End;
                }
                break;
        }
    }

    private void On_GameManager_GameStart(Notification notification)
    {
        // Shows the opening image once the game starts; its OK click starts the first finger hint.
        SceneSingleton<TutorialManager>.Instance.ShowImageTutorial(eImageTutorial.IMAGE_2048);
    }
}
