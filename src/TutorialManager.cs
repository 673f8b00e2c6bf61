/*
 * Runs the in-game tutorial for the current stage. Set picks a step component by stage index,
 * takes the pointing finger from the pool and subscribes to the tutorial end message. Game code
 * then routes start blocks, new blocks, move checks and missile checks through the active step.
 * On_Tutorial_End clears IsTutorial when that step reports it has finished, and Clear returns the
 * finger to the pool and destroys the step object. Image popups are added separately by
 * ShowImageTutorial.
 */
using UnityEngine;

public class TutorialManager : SceneSingleton<TutorialManager>
{
    [SerializeField]
    private TutorialFinger fingerPrefab;
    [SerializeField]
    private Transform blockParent;
    [SerializeField]
    private GameObject popupParent;

    [Header("- Image Tutorials")]
    [SerializeField]
    private Popup_Tutorial imageTutorial_2048;
    [SerializeField]
    private Popup_Tutorial imageTutorial_LongTouch;
    [SerializeField]
    private Popup_Tutorial imageTutorial_ComboNFever;
    [SerializeField]
    private Popup_Tutorial imageTutorial_LineMatch;
    [SerializeField]
    private Popup_Tutorial imageTutorial_MoveDown;
    [SerializeField]
    private Popup_Tutorial imageTutorial_MissileCount;


    private eTutorialType curTutorial;
    private BaseTutorial tutorial;
    private bool bTutorial = false; // 보여줘야할 튜토리얼이 남았나?
    private bool bTutorialGameClear;
    public BaseTutorial CurrentTutorial { get { return tutorial; } }
    public bool IsTutorial { get { return bTutorial; } }
    public bool IsTUtorialGameClear { get { return bTutorialGameClear; } set { bTutorialGameClear = value; } }

    private TutorialFinger finger;


    /// <summary>
    /// Unsubscribes from the end message; the null check covers teardown when the notification
    /// center no longer exists.
    /// </summary>
    private void OnDestroy()
    {
        base.OnDestroy();
        var nc = NotificationCenter.Instance;
        if (nc != null)
            nc.RemoveObserver(On_Tutorial_End);
    }

    /// <summary>
    /// Undoes what Set created: the finger goes back through the pool and the step's GameObject is
    /// destroyed. The fields are not reassigned, so Set must run again before the forwarding
    /// methods are used.
    /// </summary>
    public void Clear()
    {
        if (finger != null)
            GameObjectPool.Destroy(finger.gameObject);

        if (tutorial != null)
            Destroy(tutorial.gameObject);
    }

    /// <summary>
    /// Must run before any forwarding method, since they use the finger and the step created here.
    /// Only stage indices 10000 to 10004 create a step; any other index leaves tutorial as it was,
    /// so CurrentTutorial may be null or a previous step while IsTutorial is still set to true.
    /// </summary>
    public void Set()
    {
        curTutorial = UserDataManager.Instance.CurTutorial;
        bTutorial = true;

        NotificationCenter.Instance.AddObserver(On_Tutorial_End, Message.Tutorial_End);

        // The pooled finger is parented under the block container at unit scale and starts
        // switched off.
        finger = GameObjectPool.Instantiate<TutorialFinger>(fingerPrefab.gameObject);
        finger.transform.SetParent(blockParent);
        finger.transform.localScale = Vector3.one;
        finger.Off();

        switch (GameManager.Instance.rawStageData.index)
        {
            case 10000:
                {
                    // Each step gets its own new GameObject under this manager, which is the
                    // object Clear later destroys.
                    GameObject tutorialGo = new GameObject("Tutorial Step 1. 2048");
                    tutorialGo.transform.SetParent(transform);
                    tutorial = tutorialGo.AddComponent<Tutorial_Step1_2048>();
                }
                break;
            case 10001:
                {
                    GameObject tutorialGo = new GameObject("Tutorial Step 2. Combo and Fever");
                    tutorialGo.transform.SetParent(transform);
                    tutorial = tutorialGo.AddComponent<Tutorial_Step2_ComboNFever>();
                }
                break;
            case 10002:
                {
                    GameObject tutorialGo = new GameObject("Tutorial Step 3. Line Match");
                    tutorialGo.transform.SetParent(transform);
                    tutorial = tutorialGo.AddComponent<Tutorial_Step3_LineMatch>();
                }
                break;
            case 10003:
                {
                    GameObject tutorialGo = new GameObject("Tutorial Step 4. Do It");
                    tutorialGo.transform.SetParent(transform);
                    tutorial = tutorialGo.AddComponent<Tutorial_Step4_DoIt>();
                }
                break;
            case 10004:
                {
                    GameObject tutorialGo = new GameObject("Tutorial Step 5. Move Down and Missile Count");
                    tutorialGo.transform.SetParent(transform);
                    tutorial = tutorialGo.AddComponent<Tutorial_Step5_MoveDownNMissileCount>();
                }
                break;

        }
    }

    /// <summary>
    /// This method and the other forwarders below assume Set has created a step; with none they
    /// fail on the null reference.
    /// </summary>
    public void CreateStartBlocks()
    {
        CurrentTutorial.CreateStartBlocks();
    }

    public void CreateBlock()
    {
        CurrentTutorial.CreateBlock();
    }

    /// <summary>
    /// Uses the finger created in Set, so Set must have run first.
    /// </summary>
    public void FingerMove(Vector3 from, Vector3 to)
    {
        finger.Move(from, to);
    }

    public void StopFingerMove()
    {
        finger.Off();
    }

    public bool CanMoveBlock(MoveDirection direction)
    {
        return CurrentTutorial.CanMoveBlock(direction);
    }

    /// <summary>
    /// Adds a fresh copy of the matching popup prefab under popupParent on every call; any other
    /// value adds nothing.
    /// </summary>
    public void ShowImageTutorial(eImageTutorial imageTutorial)
    {
        switch (imageTutorial)
        {
            case eImageTutorial.IMAGE_2048:
                NGUITools.AddChild(popupParent, imageTutorial_2048.gameObject);
                break;
            case eImageTutorial.IMAGE_COMBO_FEVER:
                NGUITools.AddChild(popupParent, imageTutorial_ComboNFever.gameObject);
                break;
            case eImageTutorial.IMAGE_LINEMATCH:
                NGUITools.AddChild(popupParent, imageTutorial_LineMatch.gameObject);
                break;
            case eImageTutorial.IMAGE_MOVEDOWN:
                NGUITools.AddChild(popupParent, imageTutorial_MoveDown.gameObject);
                break;
            case eImageTutorial.IMAGE_MISSILECOUNT:
                NGUITools.AddChild(popupParent, imageTutorial_MissileCount.gameObject);
                break;
            case eImageTutorial.IMAGE_LONGTOUCH:
                NGUITools.AddChild(popupParent, imageTutorial_LongTouch.gameObject);
                break;
        }
    }


    public bool CanFireMissile()
    {
        return CurrentTutorial.CanFireMissile();
    }

    /// <summary>
    /// Unlike the other forwarders, this one does nothing when there is no active step.
    /// </summary>
    private void OnClick_Ok()
    {
        if (CurrentTutorial != null)
        {
            CurrentTutorial.Image_OnClick_Ok();
        }
    }

    /// <summary>
    /// Reads the step from the notification's user info under the key "tutorial" and clears
    /// IsTutorial only when it is the step this manager created, so end messages from any other
    /// step are ignored.
    /// </summary>
    private void On_Tutorial_End(Notification notification)
    {
        BaseTutorial tutorial = (BaseTutorial)notification.userInfo["tutorial"];

        if(tutorial == CurrentTutorial)
        {
            bTutorial = false;
        }
    }
}
