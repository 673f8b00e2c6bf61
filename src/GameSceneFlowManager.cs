/*
 * Moves the game scene's UI between the mode select, stage select, press-to-start and in-game
 * screens, and keeps the current step in FlowManager.Instance.Current_Flow. Init reads that stored
 * step when the scene starts and rebuilds the matching screen. The button handlers and
 * OnClick_BackButton go through SetFlow, which cross-fades NGUI panels with DOTween tweens tagged
 * "FlowTween". SetFlow animates only certain from/to pairs and chooses the pair by reading
 * Current_Flow before it overwrites it. Going from stage select to press-to-start loads the Game
 * scene instead of showing a panel here.
 */
using DG.Tweening;
using UnityEngine;

public class GameSceneFlowManager : SceneSingleton<GameSceneFlowManager>
{

    public eFlow currentFlow;
    Camera gameCamera;

    [SerializeField]
    Transform startCameraPosition;

    [SerializeField]
    UIPanel modeSelect;

    [SerializeField]
    UI_StageSelect stageSelect;

    [SerializeField]
    UIPanel stageSelectPanel;


    [SerializeField]
    UIPanel pressToStartPanel;

    [SerializeField]
    UIPanel inGameUI;

    private void Awake()
    {
        IAPHelper iapHelper = IAPHelper.Instance;


        NotificationCenter notificationCenter = NotificationCenter.Instance;

        gameCamera = Utility.MainCamera;

        // Preloads both ad zones used in this scene; when a watch finishes,
        // GameScenePopupUIManager reacts only to the "ItemRewardVideo" zone.
        AdsManager.Instance.LoadAd( "ItemRewardVideo" );
        AdsManager.Instance.LoadAd( "GameOverVideo" );

        Init();
    }

    private void Start()
    {
        // Non-subscribers see the full subscription popup once. The flag is set right after
        // sending, so later Start calls skip the popup while the flag stays true.
        // GameScenePopupUIManager registers its handler in Awake, and Unity runs every Awake in
        // the loaded scene before any Start, so the handler is there when this message goes out.
        if( !UserDataManager.Instance.IsSubscriptionUser
            && !UserDataManager.Instance.IsShowSubscriptionPopup )
        {
            NotificationCenter.Instance.SendNotification( Message.Create_Subscription_Full_Popup );
            UserDataManager.Instance.IsShowSubscriptionPopup = true;
        }
    }

    private void OnDestroy()
    {
        NotificationCenter notificationCenter = NotificationCenter.Instance;
    }

    void Init()
    {
        OptionManager.sharedManager.SetLanguage();

        // Replaces the serialized stageSelectPanel with the UIPanel taken from stageSelect, so
        // every fade of that panel acts on this component.
        stageSelectPanel = stageSelect.SelfComponent<UIPanel>();

        // Initial setting
        stageSelect.gameObject.SetActive( false );
        pressToStartPanel.gameObject.SetActive( false );
        inGameUI.gameObject.SetActive( false );
        // Only ModeSelect and StageSelect change anything here. For PressToStart or InGame,
        // modeSelect keeps whatever active state it has in the scene.
        switch( FlowManager.Instance.Current_Flow )
        {
            case eFlow.ModeSelect:
                FlowManager.Instance.Current_Flow = eFlow.ModeSelect;
                modeSelect.gameObject.SetActive( true );
                break;
            case eFlow.StageSelect:
                FlowManager.Instance.Current_Flow = eFlow.StageSelect;
                modeSelect.gameObject.SetActive( false );


                int stageIndex = UserDataManager.Instance.LAST_SELECT_STAGE_INDEX;

                // Indices of 10000 and above select the tutorial. A lower index takes the board
                // size from stage data: index 3 with tileCountX 5 and tileCountY 5 gives
                // SetStage(5, 5). A missing entry falls back to 4x4.
                if( stageIndex >= 10000 )
                {
                    stageSelect.SetTutorialStage();
                }
                else
                {
                    RawStageData rawData = GameDataManager.Instance.GetRawStageDataByIndex( stageIndex );

                    if( rawData != null )
                    {
                        stageSelect.SetStage( rawData.tileCountX , rawData.tileCountY );
                    }
                    else
                    {
                        stageSelect.SetStage( 4 , 4 );
                    }
                }


                stageSelect.gameObject.SetActive( true );

                // Fades from alpha 0 to 1 over 0.55 s. This tween has no "FlowTween" id, so the
                // DOTween.Kill in SetFlow does not stop it.
                stageSelectPanel.alpha = 0f;
                DOTween.To( () => stageSelectPanel.alpha , ( a ) => stageSelectPanel.alpha = a , 1f , 0.55f );

                break;
            case eFlow.PressToStart:

                break;
            case eFlow.InGame:

                break;
            default:
                break;
        }
    }

    public void OnClick_TutorialMode()
    {
        // Clicks count only on the mode select screen. SetFlow switches Current_Flow to
        // StageSelect at once, so a second tap during the fade returns here.
        if( FlowManager.Instance.Current_Flow != eFlow.ModeSelect )
        {
            return;
        }



        stageSelect.SetTutorialStage();
        SetFlow( eFlow.StageSelect );

        NotificationCenter.Instance.SendNotification( Message.OnClick_TutorialModeButton );
    }


    public void OnClick_Stage4x4Mode()
    {
        if( FlowManager.Instance.Current_Flow != eFlow.ModeSelect )
        {
            return;
        }



        // Same steps as the tutorial button but with a 4x4 board; the 5x5 and 6x6 handlers differ
        // only in size.
        stageSelect.SetStage( 4 , 4 );
        SetFlow( eFlow.StageSelect );

        NotificationCenter.Instance.SendNotification( Message.OnClick_StageModeButton );
    }

    public void OnClick_Stage5x5Mode()
    {
        if( FlowManager.Instance.Current_Flow != eFlow.ModeSelect )
        {
            return;
        }



        stageSelect.SetStage( 5 , 5 );
        SetFlow( eFlow.StageSelect );

        NotificationCenter.Instance.SendNotification( Message.OnClick_StageModeButton );
    }

    public void OnClick_Stage6x6Mode()
    {
        if( FlowManager.Instance.Current_Flow != eFlow.ModeSelect )
        {
            return;
        }



        stageSelect.SetStage( 6 , 6 );
        SetFlow( eFlow.StageSelect );

        NotificationCenter.Instance.SendNotification( Message.OnClick_StageModeButton );
    }

    public void SetFlow( eFlow _flow )
    {
        // Completes and kills any transition still running. Because complete is true, its
        // OnComplete callback runs now, so the screens are settled before the new fade starts.
        DOTween.Kill( "FlowTween" , true );
        // SetFlow_Start is sent on every call, even when no pair below matches. SetFlow_Done is
        // sent only inside the ModeSelect and StageSelect transitions, once the outgoing fade has
        // finished.
        NotificationCenter.Instance.SendNotification( "SetFlow_Start" , _flow );

        switch( _flow )
        {
            case eFlow.ModeSelect:
                if( FlowManager.Instance.Current_Flow == eFlow.StageSelect )
                {
                    UIPanel stagePanel = stageSelect.SelfComponent<UIPanel>();
                    // Going from StageSelect to ModeSelect, stage select fades out over 0.55 s and
                    // is hidden. Mode select is then shown at alpha 0 and fades in over another
                    // 0.55 s, about 1.1 s in all. SetFlow_Done goes out when the fade-in starts,
                    // not when it ends.
                    DOTween.To( () => stagePanel.alpha , ( a ) => stagePanel.alpha = a , 0f , 0.55f ).OnComplete( () =>
                    {
                        stageSelect.gameObject.SetActive( false );
                        modeSelect.gameObject.SetActive( true );
                        modeSelect.alpha = 0f;
                        DOTween.To( () => modeSelect.alpha , ( a ) => modeSelect.alpha = a , 1f , 0.55f ).SetId( "FlowTween" );

                        NotificationCenter.Instance.SendNotification( "SetFlow_Done" , _flow );
                    } ).SetId( "FlowTween" );
                }

                break;
            case eFlow.StageSelect:
                if( FlowManager.Instance.Current_Flow == eFlow.ModeSelect )
                {

                    DOTween.To( () => modeSelect.alpha , ( a ) => modeSelect.alpha = a , 0f , 0.55f ).OnComplete( () =>
                    {
                        modeSelect.gameObject.SetActive( false );
                        stageSelect.gameObject.SetActive( true );
                        stageSelectPanel.alpha = 0f;
                        DOTween.To( () => stageSelectPanel.alpha , ( a ) => stageSelectPanel.alpha = a , 1f , 0.55f ).SetId( "FlowTween" );

                        NotificationCenter.Instance.SendNotification( "SetFlow_Done" , _flow );
                    } ).SetId( "FlowTween" );
                }
                else if( FlowManager.Instance.Current_Flow == eFlow.PressToStart )
                {

                    // Reset problem
                    if( stageSelect.state == UI_StageSelect.eStageSelectState.Tutorial )
                    {
                        // Re-applies the board that matches the current stage select state before
                        // the panel is shown again. A state that matches none of the four checks
                        // leaves the board as it is.
                        stageSelect.SetTutorialStage();
                    }
                    else if( stageSelect.state == UI_StageSelect.eStageSelectState.NormalStage4x4 )
                    {
                        stageSelect.SetStage( 4 , 4 );
                    }
                    else if( stageSelect.state == UI_StageSelect.eStageSelectState.NormalStage5x5 )
                    {
                        stageSelect.SetStage( 5 , 5 );
                    }
                    else if( stageSelect.state == UI_StageSelect.eStageSelectState.NormalStage6x6 )
                    {
                        stageSelect.SetStage( 6 , 6 );
                    }

                    DOTween.To( () => pressToStartPanel.alpha , ( a ) => pressToStartPanel.alpha = a , 0f , 0.55f ).OnComplete( () =>
                    {
                        pressToStartPanel.gameObject.SetActive( false );
                        stageSelect.gameObject.SetActive( true );
                        stageSelectPanel.alpha = 0f;
                        DOTween.To( () => stageSelectPanel.alpha , ( a ) => stageSelectPanel.alpha = a , 1f , 0.55f ).SetId( "FlowTween" );

                        NotificationCenter.Instance.SendNotification( "SetFlow_Done" , _flow );
                    } ).SetId( "FlowTween" );
                }

                break;
            case eFlow.PressToStart:
                if( FlowManager.Instance.Current_Flow == eFlow.StageSelect )
                {

                    // After stage select fades out, Current_Flow is set to PressToStart and the
                    // Game scene loads; no SetFlow_Done is sent on this path.
                    DOTween.To( () => stageSelectPanel.alpha , ( a ) => stageSelectPanel.alpha = a , 0f , 0.55f ).OnComplete( () =>
                    {
                        stageSelect.gameObject.SetActive( false );
                        FlowManager.Instance.Current_Flow = eFlow.PressToStart;
                        Scene_Manager.Instance.LoadScene( eSceneType.Game , true );
                    } ).SetId( "FlowTween" );
                }

                break;
            case eFlow.InGame:
                if( FlowManager.Instance.Current_Flow == eFlow.PressToStart )
                {

                    // Press-to-start fades out and the in-game UI fades in, 0.55 s each, and no
                    // SetFlow_Done is sent.
                    DOTween.To( () => pressToStartPanel.alpha , ( a ) => pressToStartPanel.alpha = a , 0f , 0.55f ).OnComplete( () =>
                    {
                        pressToStartPanel.gameObject.SetActive( false );
                        inGameUI.gameObject.SetActive( true );
                        inGameUI.alpha = 0f;
                        DOTween.To( () => inGameUI.alpha , ( a ) => inGameUI.alpha = a , 1f , 0.55f ).SetId( "FlowTween" );

                    } ).SetId( "FlowTween" );
                }

                break;
            default:
                break;
        }


        // Runs right after the tweens are queued, so Current_Flow reports the target while the
        // fades are still playing. It is also set when no pair matched: SetFlow(ModeSelect) from
        // PressToStart changes the flow with no panel change.
        FlowManager.Instance.Current_Flow = _flow;
    }

    public void OnClick_InfiniteMode()
    {
        // Bypasses SetFlow, its fades and the mode select check. It sets the flow and the infinite
        // flag directly, then loads the Game scene.
        FlowManager.Instance.Current_Flow = eFlow.PressToStart;
        FlowManager.Instance.isInfinity = true;
        Scene_Manager.Instance.LoadScene( eSceneType.Game , true );
    }

    public void OnClick_ComingSoon()
    {
        MessagePopupManager.Instance.MessagePopup( "message_coming_soon" );
    }



    public void OnClick_StageButton()
    {
    }




    void OnClick_BackButton()
    {
        // Back goes one screen back. From StageSelect it returns to ModeSelect. From PressToStart
        // it returns to StageSelect and then resets the game. SetFlow must run before GameReset
        // because it reads Current_Flow as PressToStart to pick the transition. Back is ignored on
        // ModeSelect and InGame.
        switch( FlowManager.Instance.Current_Flow )
        {
            case eFlow.ModeSelect:

                break;
            case eFlow.StageSelect:
                SetFlow( eFlow.ModeSelect );
                break;
            case eFlow.InGame:

                break;
            case eFlow.PressToStart:
                SetFlow( eFlow.StageSelect );
                GameManager.Instance.GameReset();
                break;
            default:
                break;
        }
    }

    void On_PressToStart_OnTouch( Notification notification )
    {
        // SetFlow animates this only when the current flow is PressToStart; from any other flow it
        // just records InGame.
        SetFlow( eFlow.InGame );
    }
}
