/// <summary>
/// How a shown ad video ended; sent as "result" of AdsManager_Ads_WatchFinished. Only Finished earns a reward.
/// </summary>
public enum EAdsResult
{
	Finished,
	Skipped,
	Failed,
}
