/*
 * Boots a new player's game, checks the Main scene, mode select flow, the full subscription popup,
 * store, social and ad services, and English text, then boots again on the same data folder to
 * check what carried over.
 */
using AdNetworkStandIn;
using Facebook.Unity;
using UnityEngine;
using Xunit;

public class LaunchTest : GameTest
{
	[Fact]
	public void LaunchShowsModeSelectAndTheFullSubscriptionPopupOnce()
	{
		string screen = Screen();
		Assert.Contains("== scene: Main", screen);
		Assert.Contains("popups: Popup_Subscription_Full", screen);
		Assert.DoesNotContain("! [", screen);
		Assert.Equal(eFlow.ModeSelect, FlowManager.Instance.Current_Flow);
		Assert.True(UserDataManager.Instance.IsShowSubscriptionPopup);
		Assert.True(IAPHelper.Instance.IsInitialized());
		Assert.True(FB.IsInitialized);
		Assert.True(AdNetwork.IsReady("ItemRewardVideo"));
		Assert.True(AdNetwork.IsReady("GameOverVideo"));
		Assert.Equal("English", Localization.language);
		// The first boot counts as play 1; each further boot on the same folder adds one.
		Assert.Equal(1, SceneSingleton<UserDataTrackingManager>.Instance.GetPlayCount());

		// A second launch on the same device: the flag is saved, so the popup stays away.
		ExampleHost.Boot();
		Assert.Contains("popups: -", Screen());
		Assert.Equal(2, SceneSingleton<UserDataTrackingManager>.Instance.GetPlayCount());
	}
}
