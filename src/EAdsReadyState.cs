/// <summary>
/// Answer of an ad load; sent as "state" of AdsManager_Ads_RequestFinished.
/// </summary>
public enum EAdsReadyState
{
	NotReady,
	Ready,
}
