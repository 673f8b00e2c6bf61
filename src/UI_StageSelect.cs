/*
 * Builds the stage-select screen as horizontal pages of stage buttons under gridNLabelParent, and
 * turns button clicks into play, ad, free-link or subscription unlock flows. SetTutorialStage or
 * SetStage fills the pages, placing each grid page 630 units right of the previous one, and
 * gridCount tracks how many pages exist. Clear, which also runs on disable, removes the pages and
 * resets the offset. OnSwipe tweens the parent one page at a time within that count. Notification
 * handlers fade the panel around subscription popups, reload the scene when subscription state
 * changes and finish ad unlocks, while OnApplicationPause finishes free-link unlocks when the app
 * resumes.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using DG.Tweening;

public class UI_StageSelect : BaseObject
{
    /// <summary>
    /// Which stage set the screen shows. SetStage changes it only for square 4, 5 or 6 boards, and
    /// SetTutorialStage sets Tutorial.
    /// </summary>
    public enum eStageSelectState
    {
        Tutorial,
        NormalStage4x4,
        NormalStage5x5,
        NormalStage6x6,
    }

    [Header("for Editing")]
    [SerializeField]
    private UIGrid gridPrefab;
    [SerializeField]
    private Transform gridNLabelParent;
    [SerializeField]
    private BaseObject stageButtonPrefab;
    [SerializeField]
    private UILabel stageCoordLabelPrefab;

    /// <summary>
    /// Offset of a size or tutorial label relative to its page origin; CreateLabel adds the page
    /// offset to its x.
    /// </summary>
    private Vector3 stageCoordLabelLocalposition;

    /// <summary>
    /// Number of grid pages created by CreateGrid since the last Clear. CreateGrid uses it to place
    /// each new page, and OnSwipe uses it as the upper page bound.
    /// </summary>
    private int gridCount;
    /// <summary>
    /// Latest swipe move tween, checked so that a swipe during a running move is chained rather
    /// than started at once.
    /// </summary>
    private Tween swipeTween;

    /************** For Swipe **************/
    private Vector3 swipeGoalPos;
    /***************************************/

    private bool isOutOfFocusByFreeStageUnlock;

    public eStageSelectState state = eStageSelectState.NormalStage4x4;

    private void Awake()
    {
        stageCoordLabelLocalposition = new Vector3(-260, 360);

        // Observers are registered once for the component's lifetime and removed in OnDestroy, so
        // they stay registered while the object is only disabled.
        NotificationCenter nc = SceneSingleton<NotificationCenter>.Instance;
        if(nc != null)
        {
            nc.AddObserver(On_Popup_Open, Message.Popup_Open);
            nc.AddObserver(On_Popup_Close, Message.Popup_Close);
            nc.AddObserver(On_Update_Subscription_State, Message.Update_Subscription_State);

            nc.AddObserver(On_AdsManager_Ads_WatchFinished, Message.AdsManager_Ads_WatchFinished);
        }
    }

    private void OnDestroy()
    {
        NotificationCenter nc = SceneSingleton<NotificationCenter>.Instance;
        if(nc != null)
        {
            nc.RemoveObserver(On_Popup_Open);
            nc.RemoveObserver(On_Popup_Close);
            nc.RemoveObserver(On_Update_Subscription_State);
            nc.RemoveObserver(On_AdsManager_Ads_WatchFinished);
        }
    }

	private void OnEnable()
    {
	}

    private void OnDisable()
    {
        // Disabling tears down all pages, so the screen has to be rebuilt with SetStage or
        // SetTutorialStage each time it is shown again.
        Clear();
    }

    /// <summary>
    /// Builds one page of five tutorial buttons from stage data indices 10000 to 10004 (i = 1 to
    /// 5). Each button's state comes from comparing the user's current tutorial step with i:
    /// earlier steps are Star, the current one is Normal and later ones are Lock. For example, if
    /// CurTutorial has value 3, buttons 1 and 2 are Star, 3 is Normal, and 4 and 5 are Lock.
    /// </summary>
    public void SetTutorialStage()
    {
        state = eStageSelectState.Tutorial;

        // The tutorial grid is added directly rather than through CreateGrid, so gridCount does
        // not grow and the label goes to the unshifted label position.
        GameObject tutorialGridObj = NGUITools.AddChild(gridNLabelParent.gameObject, gridPrefab.gameObject);
        Vector3 localpos = tutorialGridObj.transform.localPosition;
        localpos.y = 240;
        tutorialGridObj.transform.localPosition = localpos;

        UILabel tutoLabel = NGUITools.AddChild(gridNLabelParent.gameObject, stageCoordLabelPrefab.gameObject).GetComponent<UILabel>();
        tutoLabel.text = Localization.Get("localize_tutorial");
        tutoLabel.transform.localPosition = stageCoordLabelLocalposition;

        eTutorialType curTutorial = UserDataManager.Instance.CurTutorial;
        for (int i = 1; i < 6; ++i)
        {
            GameObject stageButtonObj = NGUITools.AddChild(tutorialGridObj, stageButtonPrefab.gameObject);
            if(stageButtonObj != null)
            {
                StageButton stageButton = stageButtonObj.GetComponent<StageButton>();
                if(stageButton != null)
                {
                    RawStageData rawStageData = Singleton<GameDataManager>.Instance.GetRawStageDataByIndex(10000 + i - 1);
                    if(curTutorial > (eTutorialType)i)
                    {
                        stageButton.Set(rawStageData, eStageButtonState.Star);
                    }
                    else if(curTutorial == (eTutorialType)i)
                    {
                        stageButton.Set(rawStageData, eStageButtonState.Normal);    
                    }
                    else
                    {
                        stageButton.Set(rawStageData, eStageButtonState.Lock);
                    }

                    stageButton.onClickDelegate = OnClick_StageButton;
                }
            }
        }

        // Reposition runs once, after all five buttons are added, so the grid lays them out
        // together.
        tutorialGridObj.GetComponent<UIGrid>().Reposition();
    }

    /// <summary>
    /// Builds pages for one square board size from GameDataManager's stage table, which is keyed by
    /// board size and then by stage index. Only 4x4, 5x5 and 6x6 are accepted; any other size
    /// returns before state changes or anything is built. Each matching size gets one label and
    /// then grid pages of at most 25 buttons, so 60 stages give pages of 25, 25 and 10. New pages
    /// are appended after any existing ones, because CreateGrid continues from gridCount.
    /// </summary>
    public void SetStage(int colSize, int rawSize)
    {
        if(colSize == 4 && rawSize == 4)
        {
            state = eStageSelectState.NormalStage4x4;
        }
        else if(colSize == 5 && rawSize == 5)
        {
            state = eStageSelectState.NormalStage5x5;
        }
        else if(colSize == 6 && rawSize == 6)
        {
            state = eStageSelectState.NormalStage6x6;
        }
        else
        {
            return;
        }
        // The last selected stage decides which page starts in view.
        int selectStageIndex = UserDataManager.Instance.LAST_SELECT_STAGE_INDEX;

        Dictionary<Vector2, Dictionary<int, RawStageData>>.Enumerator rowStageByCoordEnumerator = Singleton<GameDataManager>.Instance.rawStageByCoordNStage.GetEnumerator();
        while (rowStageByCoordEnumerator.MoveNext())
        {
            Vector2 coord = rowStageByCoordEnumerator.Current.Key;

            // The Vector2 key holds the board size; entries of any other size are skipped.
            if(coord.x != colSize || coord.y != rawSize)
            {
                continue;
            }

            Dictionary<int, RawStageData> rawStageByStageIndex = rowStageByCoordEnumerator.Current.Value;

            // This local counts buttons on the current page and hides the gridCount field, which
            // counts pages; the code below writes this.gridCount where it means pages.
            int gridCount = 0;
            Dictionary<int, RawStageData>.Enumerator rowStageByStageIndexEnumerator = rawStageByStageIndex.GetEnumerator();
            // The label is created before the first grid of this size, so both get the same page x
            // offset.
            UILabel label = CreateLabel();
            label.text = string.Format("{0}x{1}", coord.x, coord.y);

            UIGrid grid = CreateGrid();
            while (rowStageByStageIndexEnumerator.MoveNext())
            {
                // A full page of 25 is laid out before a new page is opened to its right.
                if (gridCount >= 25)
                {
                    gridCount = 0;
                    grid.Reposition();
                    grid = CreateGrid();
                }

                RawStageData stageData = rowStageByStageIndexEnumerator.Current.Value;

                // When the last selected stage is reached, the parent moves left so that stage's
                // page is in view, and the swipe goal is synced to it. this.gridCount is the
                // number of the current page, so for a stage on the third page it is 3 and x
                // shifts by -1260.
                if (stageData.index == selectStageIndex)
                {
                    Vector3 localpos = gridNLabelParent.transform.localPosition;
                    localpos.x -= (this.gridCount - 1) * 630;
                    gridNLabelParent.transform.localPosition = localpos;
                    swipeGoalPos = localpos;
                }

                // Cleared stages show Check and perfect clears show Star. Uncleared stages are
                // Normal for subscribers; for everyone else they are locked behind a subscription,
                // an ad or a free link, unless the stage is plain or already unlocked.
                switch (UserDataManager.Instance.GetSuccessType(stageData.index))
                {
                    case eStageSuccessType.None:
                        if (!UserDataManager.Instance.IsSubscriptionUser)
                        {
                            if (stageData.isSubscription)
                            {
                                // 잠금 + subscription 상황
                                // 즉 subscription으로만 열림.
                                CreateStageButton(stageData, eStageButtonState.Subscription, grid.gameObject);
                            }
                            else if (stageData.isAds)
                            {
                                // Ad and free stages become Normal once their index is in
                                // UnlockStageIndexList, which the ad and resume handlers below add
                                // to.
                                if (!UserDataManager.Instance.UnlockStageIndexList.Contains(stageData.index))
                                {
                                    CreateStageButton(stageData, eStageButtonState.Ads, grid.gameObject);
                                }
                                else
                                {
                                    CreateStageButton(stageData, eStageButtonState.Normal, grid.gameObject);
                                }
                            }
                            else if (stageData.isFree)
                            {
                                if (!UserDataManager.Instance.UnlockStageIndexList.Contains(stageData.index))
                                {
                                    CreateStageButton(stageData, eStageButtonState.Free, grid.gameObject);   
                                }
                                else
                                {
                                    CreateStageButton(stageData, eStageButtonState.Normal, grid.gameObject);
                                }
                            }
                            else
                            {
                                CreateStageButton(stageData, eStageButtonState.Normal, grid.gameObject);
                            }
                        }
                        else
                        {
                            CreateStageButton(stageData, eStageButtonState.Normal, grid.gameObject);
                        }

                        break;
                    case eStageSuccessType.Normal:
                        CreateStageButton(stageData, eStageButtonState.Check, grid.gameObject);
                        break;
                    case eStageSuccessType.Perfact:
                        CreateStageButton(stageData, eStageButtonState.Star, grid.gameObject);
                        break;
                }

                gridCount++;
            }
        }
    }

    /// <summary>
    /// Adds one button instance under the given page and wires its click to OnClick_StageButton. If
    /// the StageButton component is missing, the child is left unwired.
    /// </summary>
    private void CreateStageButton(RawStageData _stageData, eStageButtonState _state, GameObject parent)
    {
        GameObject stageButtonObj = NGUITools.AddChild(parent, stageButtonPrefab.gameObject);
        if (stageButtonObj != null)
        {
            StageButton stageButton = stageButtonObj.GetComponent<StageButton>();
            if (stageButton != null)
            {
                stageButton.Set(_stageData, _state);
                stageButton.onClickDelegate = OnClick_StageButton;
            }
        }
    }

    public void Clear()
    {
        // Destroy is deferred until the end of the frame, so childCount does not shrink during the
        // loop and every child is visited.
        for (int i = 0; i < gridNLabelParent.childCount ; ++i)
        {
            Transform transform = gridNLabelParent.GetChild(i);
            Destroy(transform.gameObject);
        }
        gridCount = 0;
        // Resetting the parent offset undoes the page scroll applied by SetStage and OnSwipe.
        gridNLabelParent.transform.localPosition = Vector3.zero;
    }

    /// <summary>
    /// Creates a page at y 240 and x = gridCount * 630, then counts it. After Clear, the first page
    /// therefore sits at 0, the next at 630, and so on.
    /// </summary>
    private UIGrid CreateGrid()
    {
        UIGrid grid = NGUITools.AddChild(gridNLabelParent.gameObject, gridPrefab.gameObject).GetComponent<UIGrid>();
        Vector3 localpos = grid.transform.localPosition;
        localpos.y = 240;
        localpos.x += this.gridCount * 630f;
        grid.transform.localPosition = localpos;
        gridCount++;
        return grid;
    }

    /// <summary>
    /// Places a label at the fixed label offset shifted by the current page count, which lines it
    /// up with the page CreateGrid will make next.
    /// </summary>
    private UILabel CreateLabel()
    {
        UILabel label = NGUITools.AddChild(gridNLabelParent.gameObject, stageCoordLabelPrefab.gameObject).GetComponent<UILabel>();
        label.transform.localPosition = stageCoordLabelLocalposition;
        Vector3 pos = label.transform.localPosition;
        pos.x += this.gridCount * 630f;
        label.transform.localPosition = pos;
        return label;
    }

    /// <summary>
    /// Every branch first records the stage as last selected and hands its data to RecordManager;
    /// the ad and resume unlock handlers later use LAST_SELECT_STAGE_INDEX.
    /// </summary>
    private void OnClick_StageButton(StageButton button)
    {
        if(button.STAGE_STATE == eStageButtonState.Ads)
        {
            UserDataManager.Instance.LAST_SELECT_STAGE_INDEX = button.STAGE_DATA.index;
            Singleton<RecordManager>.Instance.rawStageData = button.STAGE_DATA;

            if(AdsManager.Instance.IsReady("StageUnlockVideo")) // 바로 쓸 수 있음
            {
                AdsManager.Instance.ShowAds("StageUnlockVideo");
            }
            else
            {
                // The video is not ready yet, so a one-time observer is added, the loading panel
                // is shown and the ad is loaded; On_AdsManager_Ads_RequestFinished continues from
                // there.
                NotificationCenter nc = SceneSingleton<NotificationCenter>.Instance;
                if(nc != null)
                {
                    nc.AddObserver(On_AdsManager_Ads_RequestFinished, Message.AdsManager_Ads_RequestFinished);
                }

                SceneSingleton<LoadingUIPannel>.Instance.Show();
                AdsManager.Instance.LoadAd("StageUnlockVideo");
            }
        }
        else if(button.STAGE_STATE == eStageButtonState.Free)
        {
            UserDataManager.Instance.LAST_SELECT_STAGE_INDEX = button.STAGE_DATA.index;
            Singleton<RecordManager>.Instance.rawStageData = button.STAGE_DATA;

            // Opening the link sets the flag that OnApplicationPause uses to unlock the stage when
            // the app resumes. The flow moves to PressToStart whether or not a link exists.
            if (!string.IsNullOrEmpty(button.STAGE_DATA.freeUrl))
            {
                isOutOfFocusByFreeStageUnlock = true;
                Application.OpenURL(button.STAGE_DATA.freeUrl);
            }
            SceneSingleton<GameSceneFlowManager>.Instance.SetFlow(eFlow.PressToStart);
        }
        else if(button.STAGE_STATE == eStageButtonState.Subscription)
        {
            UserDataManager.Instance.LAST_SELECT_STAGE_INDEX = button.STAGE_DATA.index;
            Singleton<RecordManager>.Instance.rawStageData = button.STAGE_DATA;

            // Subscription stages only open the subscription popup. The flow does not change here;
            // On_Update_Subscription_State reloads the scene once the user subscribes.
            if (SceneSingleton<NotificationCenter>.Instance != null)
            {
                SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.Create_Subscription_Popup);
            }
        }
        else
        {
            UserDataManager.Instance.LAST_SELECT_STAGE_INDEX = button.STAGE_DATA.index;
            Singleton<RecordManager>.Instance.rawStageData = button.STAGE_DATA;
            SceneSingleton<GameSceneFlowManager>.Instance.SetFlow(eFlow.PressToStart);
        }
    }

    #region Swipe

    /// <summary>
    /// Moves one page per call, reading the current page back from the parent position: x = -1260
    /// gives round(-2) * -1 = 2. A negative delta.x goes to the next page while below gridCount -
    /// 1, and a positive one goes to the previous page while above 0; at either end nothing moves.
    /// A zero delta.x keeps the page and just snaps to it.
    /// </summary>
    public void OnSwipe(Vector2 _delta)
    {
        Debug.Log("OnSwipe");
        Vector3 localpos = gridNLabelParent.transform.localPosition;

        int _gridNum = (int)Mathf.Round(localpos.x / 630) * (- 1);

        if(_delta.x < 0)
        {
            if(_gridNum + 1 >= gridCount)
            {
                return;
            }
            _gridNum += 1;
        }
        else if(_delta.x > 0)
        {
            if(_gridNum - 1 < 0)
            {
                return;
            }
            _gridNum -= 1;
        }

        // Only x is rewritten; y and z keep whatever swipeGoalPos held, which is the parent
        // position stored by SetStage or zero.
        swipeGoalPos.x = _gridNum * - 630;

        // If a move is still playing, the next move is queued on its completion. The lambda reads
        // swipeGoalPos when it runs, so it goes to the newest goal. The queued tween is not stored
        // in swipeTween.
        if (swipeTween == null || !swipeTween.IsPlaying())
        {
            swipeTween = gridNLabelParent.DOLocalMove(swipeGoalPos, 0.5f).SetEase(Ease.OutSine);
        }
        else if (swipeTween.IsPlaying())
        {
            swipeTween.OnComplete(() =>
            {
                gridNLabelParent.DOLocalMove(swipeGoalPos, 0.5f).SetEase(Ease.OutSine);
            });
        }        
    }

    #endregion

    #region Message

    /// <summary>
    /// Fades this panel out over 0.55 s while a subscription popup opens during the stage-select
    /// flow; On_Popup_Close fades it back to full alpha.
    /// </summary>
    private void On_Popup_Open(Notification notification)
    {
        PopupBase popup = (PopupBase)notification.userInfo["popup"];

        if(popup is Popup_Subscription || popup is Popup_Subscription_Full)
        {
            if (Singleton<FlowManager>.Instance.Current_Flow == eFlow.StageSelect)
            {
                DOTween.To(() => { return SelfComponent<UIPanel>().alpha; }, (a) => { this.SelfComponent<UIPanel>().alpha = a; }, 0, 0.55f).OnComplete(() => { });
            }
        }
    }

    private void On_Popup_Close(Notification notification)
    {
        PopupBase popup = (PopupBase)notification.userInfo["popup"];

        if (popup is Popup_Subscription || popup is Popup_Subscription_Full)
        {
            if (Singleton<FlowManager>.Instance.Current_Flow == eFlow.StageSelect)
            {
                DOTween.To(() => { return SelfComponent<UIPanel>().alpha; }, (a) => { this.SelfComponent<UIPanel>().alpha = a; }, 1, 0.55f);
            }
        }
    }

    /// <summary>
    /// Once the user is a subscriber, the Main scene is reloaded with the flow set to StageSelect,
    /// so the screen is rebuilt and subscription-locked buttons become Normal.
    /// </summary>
    private void On_Update_Subscription_State(Notification notification)
    {
        if(UserDataManager.Instance.IsSubscriptionUser)
        {
            Singleton<FlowManager>.Instance.Current_Flow = eFlow.StageSelect;
            Singleton<Scene_Manager>.Instance.LoadScene(eSceneType.Main);
        }
    }

    #endregion

    #region Ads

    /// <summary>
    /// Handles the result of the load started by an ad button click. The loading panel is hidden
    /// for any zone, but the observer removes itself only for StageUnlockVideo. A Ready result is
    /// checked again with IsReady before the ad is shown.
    /// </summary>
    private void On_AdsManager_Ads_RequestFinished(Notification notification)
    {
        SceneSingleton<LoadingUIPannel>.Instance.Hide();

        EAdsReadyState state = (EAdsReadyState)notification.userInfo["state"];
        string zoneId = (string)notification.userInfo["zoneId"];

        if(zoneId.Equals("StageUnlockVideo"))
        {
            if(state == EAdsReadyState.Ready)
            {
                if(AdsManager.Instance.IsReady("StageUnlockVideo"))
                {
                    AdsManager.Instance.ShowAds("StageUnlockVideo");
                }
                else
                {
                    SceneSingleton<MessagePopupManager>.Instance.MessagePopup("message_no_ads");
                }
            }
            else if(state == EAdsReadyState.NotReady)
            {
                SceneSingleton<MessagePopupManager>.Instance.MessagePopup("message_no_ads");
            }

            SceneSingleton<NotificationCenter>.Instance.RemoveObserver(On_AdsManager_Ads_RequestFinished);
        }
    }

    /// <summary>
    /// A fully watched unlock video adds the last selected stage to the unlock list and starts it;
    /// any other result leaves the stage locked.
    /// </summary>
    private void On_AdsManager_Ads_WatchFinished(Notification notification)
    {
        EAdsResult result = (EAdsResult)notification.userInfo["result"];
        string zoneId = (string)notification.userInfo["zoneId"];

        if (zoneId.Equals("StageUnlockVideo"))
        {
            if (result == EAdsResult.Finished)
            {
                UserDataManager.Instance.AddUnlockStageIndex(UserDataManager.Instance.LAST_SELECT_STAGE_INDEX);
                SceneSingleton<GameSceneFlowManager>.Instance.SetFlow(eFlow.PressToStart);
            }
        }
    }

    #endregion

    /// <summary>
    /// On resume after a free-stage link was opened, the flag is cleared first, so the unlock and
    /// the PressToStart flow run only once per link.
    /// </summary>
    private void OnApplicationPause(bool pauseStatus)
    {
        if(!pauseStatus)
        {
            if(isOutOfFocusByFreeStageUnlock)
            {
                isOutOfFocusByFreeStageUnlock = false;
                UserDataManager.Instance.AddUnlockStageIndex(UserDataManager.Instance.LAST_SELECT_STAGE_INDEX);
                SceneSingleton<GameSceneFlowManager>.Instance.SetFlow(eFlow.PressToStart);
            }
        }
    }
}
