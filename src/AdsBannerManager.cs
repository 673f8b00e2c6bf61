using UnityEngine;
using AdNetworkStandIn;

/// <summary>
/// The banner ad of a scene. Subscribers see no banner; a granted subscription hides it (IAPHelper).
/// </summary>
public class AdsBannerManager : SceneSingleton<AdsBannerManager>
{
	[SerializeField]
	private string bannerZoneId = "Banner";

	public void Load()
	{
		if (UserDataManager.Instance.IsSubscriptionUser)
		{
			return;
		}

		AdNetwork.ShowBanner(bannerZoneId);
	}

	public void Hide()
	{
		AdNetwork.HideBanner();
	}
}
