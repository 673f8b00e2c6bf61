/*
 * Opens the game scene's popups in response to notifications. Each handler adds a new copy of one
 * prefab under popupParent with NGUITools.AddChild, and the game result handlers also tell the
 * copy which outcome to show. Awake registers seven handlers with NotificationCenter, and
 * OnDestroy removes the same seven. Nothing here checks whether a popup of that type is already
 * open, so repeated notifications stack copies.
 */
using UnityEngine;

public class GameScenePopupUIManager : MonoBehaviour
{
    /// <summary>
    /// Parent of every popup this class creates.
    /// </summary>
    [SerializeField]
    GameObject popupParent;

    [Space( 10f )]
    [SerializeField]
    UI_GameSuccessPopup gameSuccessPopupPrefab;

    [SerializeField]
    UI_GameFailPopup gameFailPopupPrefab;

    [SerializeField]
    Popup_Ads adsPopupPrefab;

    [SerializeField]
    Popup_AdsReward adsRewardPopupPrefab;

    [SerializeField]
    Popup_Option optionPopupPrefab;

    [SerializeField]
    Popup_ComboTutorial comboTutorialPopupPrefab;

    [SerializeField]
    Popup_GameResult gameResultPopupPrefab;

    [SerializeField]
    Popup_Subscription subscriptionPopupPrefab;

    [SerializeField]
    Popup_Subscription_Full subscriptionFullPopupPrefab;

    // Must Use Awake method for NotificationCenter initialization.
    void Awake()
    {
        NotificationCenter notificationCenter = NotificationCenter.Instance;

        // If NotificationCenter is missing, registration is skipped instead of throwing.
        if( notificationCenter != null )
        {
            notificationCenter.AddObserver( On_GameManager_GameClear , Message.GameManager_GameClear );
            notificationCenter.AddObserver( On_GameManager_GameOver , Message.GameManager_GameOver );
            notificationCenter.AddObserver( On_AdsPopup_NoButton_OnClicked , Message.AdsPopup_NoButton_OnClicked );
            notificationCenter.AddObserver( On_AdsManager_Ads_WatchFinished , Message.AdsManager_Ads_WatchFinished );
            notificationCenter.AddObserver( On_On_Puase , Message.On_Puase );
            notificationCenter.AddObserver( On_Create_Subcription_Popup , Message.Create_Subscription_Popup );
            notificationCenter.AddObserver( On_Create_Subcription_Full_Popup , Message.Create_Subscription_Full_Popup );
        }
    }


    void OnDestroy()
    {
        NotificationCenter notificationCenter = NotificationCenter.Instance;

        if( notificationCenter != null )
        {
            notificationCenter.RemoveObserver( On_GameManager_GameClear );
            notificationCenter.RemoveObserver( On_GameManager_GameOver );
            notificationCenter.RemoveObserver( On_AdsPopup_NoButton_OnClicked );
            notificationCenter.RemoveObserver( On_AdsManager_Ads_WatchFinished );
            notificationCenter.RemoveObserver( On_On_Puase );
            notificationCenter.RemoveObserver( On_Create_Subcription_Popup );
            notificationCenter.RemoveObserver( On_Create_Subcription_Full_Popup );
        }
    }



    void On_GameManager_GameClear( Notification notification )
    {

        GameObject resultPopupGo = NGUITools.AddChild( popupParent , gameResultPopupPrefab.gameObject );

        if( resultPopupGo != null )
        {
            Popup_GameResult resultPopup = resultPopupGo.GetComponent<Popup_GameResult>();
            if( resultPopup != null )
            {
                // A clear with no normal missile fired counts as a perfect win: a count of 0 gives
                // PerfactWin, and a count of 3 gives NormalWin.
                if( RecordManager.Instance.normalMissileFireCnt <= 0 )
                {
                    resultPopup.Set( eGameResultType.PerfactWin );
                }
                else
                {
                    resultPopup.Set( eGameResultType.NormalWin );
                }
            }
        }
    }

    void On_GameManager_GameOver( Notification notification )
    {
        // The sender must put a FailType under "failType"; the cast throws if the entry is absent
        // or of another type.
        FailType failType = (FailType) notification.userInfo[ "failType" ];

        GameObject resultPopupGo = NGUITools.AddChild( popupParent , gameResultPopupPrefab.gameObject );

        if( resultPopupGo != null )
        {
            Popup_GameResult resultPopup = resultPopupGo.GetComponent<Popup_GameResult>();
            if( resultPopup != null )
            {
                // Only LineOver and MissileEmpty set a result; any other fail type leaves the new
                // popup without a Set call.
                if( failType == FailType.LineOver )
                {
                    resultPopup.Set( eGameResultType.LineOverFail );
                }
                else if( failType == FailType.MissileEmpty )
                {
                    resultPopup.Set( eGameResultType.MissileEmptyFail );
                }
            }
        }
    }

    /// <summary>
    /// Declining the ads popup goes straight to the game fail popup.
    /// </summary>
    void On_AdsPopup_NoButton_OnClicked( Notification notification )
    {
        GameObject gameFailPopupGo = NGUITools.AddChild( popupParent , gameFailPopupPrefab.gameObject );

        if( gameFailPopupGo != null )
        {
            UI_GameFailPopup gameFailPopup = gameFailPopupGo.GetComponent<UI_GameFailPopup>();
            if( gameFailPopup != null )
            {
            }
        }
    }

    void On_AdsManager_Ads_WatchFinished( Notification notification )
    {
        // The notification must carry both a "result" entry and a "zoneId" entry.
        EAdsResult result = (EAdsResult) notification.userInfo[ "result" ];
        string zoneId = (string) notification.userInfo[ "zoneId" ];

        // A reward popup appears only for the "ItemRewardVideo" zone with a Finished result. Other
        // zones, such as "GameOverVideo", and any other result are ignored here.
        if( zoneId.Equals( "ItemRewardVideo" ) )
        {
            if( result == EAdsResult.Finished )
            {
                GameObject gameAdsRewardPopupGo = NGUITools.AddChild( popupParent , adsRewardPopupPrefab.gameObject );

                if( gameAdsRewardPopupGo != null )
                {
                    Popup_AdsReward gameAdsRewardPopup = gameAdsRewardPopupGo.GetComponent<Popup_AdsReward>();
                    if( gameAdsRewardPopup != null )
                    {
                    }
                }
            }
        }
    }

    void On_On_Puase( Notification notification )
    {
        // The pause message opens the option popup.
        GameObject optionPopupGo = NGUITools.AddChild( popupParent , optionPopupPrefab.gameObject );

        if( optionPopupGo != null )
        {
            Popup_Option optionPopup = optionPopupGo.GetComponent<Popup_Option>();
            if( optionPopup != null )
            {
            }
        }
    }

    void On_Tutorial_End( Notification notification )
    {
        GameObject comboTutorialPopupPopupGo = NGUITools.AddChild( popupParent , comboTutorialPopupPrefab.gameObject );
    }


    void On_Create_Subcription_Popup( Notification notification )
    {
        GameObject subscriptionPopupGo = NGUITools.AddChild( popupParent , subscriptionPopupPrefab.gameObject );

        if( subscriptionPopupGo != null )
        {
            Popup_Subscription subscriptionPopup = subscriptionPopupGo.GetComponent<Popup_Subscription>();
            if( subscriptionPopup != null )
            {
            }
        }
    }

    /// <summary>
    /// Answers the Create_Subscription_Full_Popup message that GameSceneFlowManager.Start sends.
    /// </summary>
    void On_Create_Subcription_Full_Popup( Notification notification )
    {
        GameObject subscriptionPopupGo = NGUITools.AddChild( popupParent , subscriptionFullPopupPrefab.gameObject );

        if( subscriptionPopupGo != null )
        {
            Popup_Subscription_Full subscriptionPopup = subscriptionPopupGo.GetComponent<Popup_Subscription_Full>();
            if( subscriptionPopup != null )
            {
            }
        }
    }
}
