using System.Collections;
using UnityEngine;
using AdNetworkStandIn;

/// <summary>
/// The game's ad zones ("ItemRewardVideo", "GameOverVideo", "StageUnlockVideo") over the ad network. A load posts
/// AdsManager_Ads_RequestFinished {"state": EAdsReadyState, "zoneId": string}; a shown video posts
/// AdsManager_Ads_WatchFinished {"result": EAdsResult, "zoneId": string}, through the scene's NotificationCenter.
/// </summary>
public class AdsManager
{
	private static AdsManager _instance = null;

	public static AdsManager Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new AdsManager();
			}

			return _instance;
		}
	}

	public bool IsReady(string zoneId)
	{
		return AdNetwork.IsReady(zoneId);
	}

	public void LoadAd(string zoneId)
	{
		AdNetwork.Load(zoneId, (filled) =>
		{
			Hashtable userInfo = new Hashtable();
			userInfo["state"] = filled ? EAdsReadyState.Ready : EAdsReadyState.NotReady;
			userInfo["zoneId"] = zoneId;
			Send(Message.AdsManager_Ads_RequestFinished, userInfo);
		});
	}

	public void ShowAds(string zoneId)
	{
		AdNetwork.Show(zoneId, (result) =>
		{
			Hashtable userInfo = new Hashtable();
			userInfo["result"] = ToAdsResult(result);
			userInfo["zoneId"] = zoneId;
			Send(Message.AdsManager_Ads_WatchFinished, userInfo);
		});
	}

	private static EAdsResult ToAdsResult(ShowResult result)
	{
		switch (result)
		{
			case ShowResult.Finished: return EAdsResult.Finished;
			case ShowResult.Skipped: return EAdsResult.Skipped;
			default: return EAdsResult.Failed;
		}
	}

	// The answer goes to whichever scene is loaded when it arrives; a scene without a NotificationCenter hears none.
	private static void Send(string message, Hashtable userInfo)
	{
		NotificationCenter notificationCenter = SceneSingleton<NotificationCenter>.Instance;
		if (notificationCenter != null)
		{
			notificationCenter.SendNotification(message, userInfo);
		}
	}
}
