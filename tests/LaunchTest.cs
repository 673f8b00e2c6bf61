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
		Assert.Equal(1, SceneSingleton<UserDataTrackingManager>.Instance.GetPlayCount());

		// A second launch on the same device: the flag is saved, so the popup stays away.
		ExampleHost.Boot();
		Assert.Contains("popups: -", Screen());
		Assert.Equal(2, SceneSingleton<UserDataTrackingManager>.Instance.GetPlayCount());
	}

	[Fact]
	public void StageClickLoadsGameAtPressToStart()
	{
		Run("click GameSceneFlowManager.OnClick_Stage4x4Mode");
		Run("stage 1");
		string screen = Run("wait 1");
		Assert.Contains("== scene: Game", screen);
		Assert.Contains("stageLabel: Stage 1", screen);
		Assert.Equal(eGameState.PressToStart, SceneSingleton<GameManager>.Instance.CurrentState);

		Run("press PressToStart");
		Run("wait 3");
		Assert.Equal(eGameState.Input, SceneSingleton<GameManager>.Instance.CurrentState);
	}
}
