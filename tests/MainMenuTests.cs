/*
 * Drives the Main scene with typed commands and checks the printed screen, the flow state and
 * saved player data. Each test starts from a freshly booted game in its own data folder, and most
 * close the launch subscription popup first. Relaunch boots again on that same folder, so anything
 * still shown afterwards was saved. Ad readiness, store reachability and subscription grants are
 * set through commands or static test hooks before the screen is read.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using AdNetworkStandIn;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

/// <summary>
/// The Main scene's jobs as a player drives them from the example: board size and tutorial select, back, playing a
/// stage, gated stages, stage pages, infinite mode, coming soon, subscription, options and the back key.
/// </summary>
public class MainMenuTests : GameTest
{
	/// <summary>
	/// Product id used to grant a subscription and to check the full popup's default purchase
	/// request.
	/// </summary>
	const string Week = "invaders2048.subscription.week";

	/// <summary>The stage buttons on the page shown ("stages:" line of the screen).</summary>
	static string Stages(string screen)
	{
		// Only the first line beginning with "stages: " counts; null means no stage grid is on
		// screen, which the back test relies on.
		string line = screen.Split('\n').FirstOrDefault(l => l.StartsWith("stages: "));
		return line == null ? null : line.Substring("stages: ".Length);
	}

	/// <summary>A new player's launch shows the full subscription popup once; most jobs start after closing it.</summary>
	static string CloseLaunchPopup() { return Run("click Popup_Subscription_Full.OnClick_Close"); }

	/// <summary>Started again on the same device (same data folder).</summary>
	static void Relaunch() { ExampleHost.Boot(); }

	static bool MusicPlaying()
	{
		// Any playing source whose clip name starts with "bgmList" counts as music; sources with
		// no clip are skipped before the name is read.
		return Object.FindObjectsOfType<AudioSource>().Any(a => a.isPlaying && a.clip != null && a.clip.name.StartsWith("bgmList"));
	}

	[Fact]
	public void BoardSizeShowsEachStageOfThatSizeWithItsSavedState()
	{
		// Stage 1 saved as a Normal clear shows "check", stage 2 as Perfact shows "star".
		UserDataManager.Instance.AddSuccessStageIndex(1, eStageSuccessType.Normal);
		UserDataManager.Instance.AddSuccessStageIndex(2, eStageSuccessType.Perfact);
		// The launch popup's flag was saved on the first boot, so after this boot the mode button
		// is reachable without closing anything.
		Relaunch();

		string screen = Run("click GameSceneFlowManager.OnClick_Stage4x4Mode");
		Assert.Contains("stageCoordLabelPrefab(Clone): 4x4", screen);
		// Stage 3 carries the ad gate and stage 4 the membership gate; later tests open both.
		Assert.Equal("1 check | 2 star | 3 icon_ads | 4 icon_membership", Stages(screen));
		Assert.Equal(eFlow.StageSelect, FlowManager.Instance.Current_Flow);

		// A mode button pressed outside mode select is ignored.
		screen = Run("click GameSceneFlowManager.OnClick_Stage5x5Mode");
		Assert.Contains("4x4", screen);
		Assert.Equal("1 check | 2 star | 3 icon_ads | 4 icon_membership", Stages(screen));

		Run("click GameSceneFlowManager.OnClick_BackButton");
		screen = Run("click GameSceneFlowManager.OnClick_Stage5x5Mode");
		Assert.Contains("stageCoordLabelPrefab(Clone): 5x5", screen);
		// Stage 2 of 5x5 is the link-gated stage unlocked in the link test.
		Assert.Equal("1 | 2 icon_facebook | 3 | 4", Stages(screen));

		Run("click GameSceneFlowManager.OnClick_BackButton");
		// The 6x6 page shows the plain buttons 1 to 25, with no saved state or gate.
		Assert.Equal(string.Join(" | ", Enumerable.Range(1, 25)), Stages(Run("click GameSceneFlowManager.OnClick_Stage6x6Mode")));
	}

	[Fact]
	public void TutorialSelectFollowsSavedTutorialProgress()
	{
		CloseLaunchPopup();
		string screen = Run("click GameSceneFlowManager.OnClick_TutorialMode");
		Assert.Contains("stageCoordLabelPrefab(Clone): Tutorial", screen);
		// Only tutorial 1 is open for a new player.
		Assert.Equal("1 | 2 locked | 3 locked | 4 locked | 5 locked", Stages(screen));

		// A locked tutorial takes no touch.
		screen = Run("stage 2");
		Assert.Contains("== scene: Main", screen);
		Assert.Equal(eFlow.StageSelect, FlowManager.Instance.Current_Flow);
		// The selected index stays 0, so tapping the locked button selected nothing.
		Assert.Equal(0, UserDataManager.Instance.LAST_SELECT_STAGE_INDEX);

		UserDataManager.Instance.CurTutorial = eTutorialType.Step3_LineMatch;
		Relaunch();
		screen = Run("click GameSceneFlowManager.OnClick_TutorialMode");
		// At Step3_LineMatch, tutorials 1 and 2 show as done with a star, 3 is open, and 4 and 5
		// stay locked.
		Assert.Equal("1 star | 2 star | 3 | 4 locked | 5 locked", Stages(screen));
	}

	[Fact]
	public void BackFromStageSelectReturnsToModeSelect()
	{
		CloseLaunchPopup();
		Assert.DoesNotContain("UI_ModeSelect", Run("click GameSceneFlowManager.OnClick_Stage6x6Mode"));
		string screen = Run("click GameSceneFlowManager.OnClick_BackButton");

		Assert.Equal(eFlow.ModeSelect, FlowManager.Instance.Current_Flow);
		// The trailing "\n" shows UI_ModeSelect is the only panel listed.
		Assert.Contains("panels: UI_ModeSelect\n", screen);
		Assert.Null(Stages(screen));
		Assert.Contains("Invaders2048Logo: English", screen);
		// No live object still carries a StageButton after back; null entries are skipped.
		Assert.DoesNotContain(Host.AllObjects, go => go != null && go.GetComponent<StageButton>() != null);

		// Mode select is the top: back there does nothing; the mode buttons work again.
		Run("click GameSceneFlowManager.OnClick_BackButton");
		Assert.Equal(eFlow.ModeSelect, FlowManager.Instance.Current_Flow);
		Assert.Equal(string.Join(" | ", Enumerable.Range(1, 25)), Stages(Run("click GameSceneFlowManager.OnClick_Stage6x6Mode")));
	}

	[Fact]
	public void LeavingAStageReturnsToItsGrid()
	{
		CloseLaunchPopup();
		Run("click GameSceneFlowManager.OnClick_Stage5x5Mode");
		// Stage 3 of 5x5 has no gate, so the tap opens the Game scene's press to start.
		Run("stage 3");

		string screen = Run("click PressToStart_BackButton.OnClickButton");
		Assert.Contains("== scene: Main", screen);
		Assert.Contains("stageCoordLabelPrefab(Clone): 5x5", screen);
		// The same 5x5 page is rebuilt, including stage 2's link icon.
		Assert.Equal("1 | 2 icon_facebook | 3 | 4", Stages(screen));
		Assert.Equal(eFlow.StageSelect, FlowManager.Instance.Current_Flow);
	}

	[Fact]
	public void ASceneAskedForWhileAnotherLoadsIsLoadedAfterIt()
	{
		CloseLaunchPopup();
		Run("click GameSceneFlowManager.OnClick_Stage4x4Mode");
		Run("stage 1");
		// Main is asked for, and Game again while Main still loads: Game follows it.
		Scene_Manager scenes = Singleton<Scene_Manager>.Instance;
		// The request goes to Scene_Manager directly; one frame lets Main start loading so the
		// Game request arrives mid-load.
		scenes.LoadScene(eSceneType.Main);
		Host.RunFrames(1);
		scenes.LoadScene(eSceneType.Game);
		string screen = Run("wait 1");
		// After the wait Game is current, so the second request was kept and run after Main rather
		// than lost.
		Assert.Contains("== scene: Game", screen);
		Assert.Equal(eSceneType.Game, scenes.CURRENT_SCENE);
	}

	[Fact]
	public void SubscriptionStageOpensThePopupAndAdStageUnlocksAfterTheAd()
	{
		CloseLaunchPopup();
		Run("click GameSceneFlowManager.OnClick_Stage4x4Mode");
		string screen = Run("stage 4");
		// The membership gate opens the popup inside Main instead of starting the stage; the "\n"
		// shows it is the only popup.
		Assert.Contains("popups: Popup_Subscription\n", screen);
		Assert.DoesNotContain("! [", screen);
		Assert.Contains("== scene: Main", screen);
		// The tap is recorded as the last selection even though the stage did not start.
		Assert.Equal(4, UserDataManager.Instance.LAST_SELECT_STAGE_INDEX);
		Run("click Popup_Subscription.OnClick_Close");

		Run("stage 3");
		screen = Run("wait 2");
		// Two seconds let the unlock ad play; its id is recorded, stage 3 joins the unlock list
		// and the stage opens.
		Assert.Contains("StageUnlockVideo", AdNetwork.Shown);
		Assert.Contains(3, UserDataManager.Instance.UnlockStageIndexList);
		Assert.Contains("stageLabel: Stage 3", screen);

		screen = Run("click PressToStart_BackButton.OnClickButton");
		Assert.Equal("1 | 2 | 3 | 4 icon_membership", Stages(screen));
		Relaunch();
		// The unlock survives a relaunch: stage 3 has no ad icon.
		Assert.Equal("1 | 2 | 3 | 4 icon_membership", Stages(Run("click GameSceneFlowManager.OnClick_Stage4x4Mode")));
	}

	[Fact]
	public void AdStageWithNoAdReadySaysSoAndStaysLocked()
	{
		CloseLaunchPopup();
		// With ads off none is ready, so the ad-gated tap falls back to a message.
		Run("ads off");
		Run("click GameSceneFlowManager.OnClick_Stage4x4Mode");
		Run("stage 3");
		string screen = Run("wait 1");

		Assert.Contains("popups: Popup_Message", screen);
		Assert.Contains("No ads are ready right now", screen);
		Assert.Contains("== scene: Main", screen);
		Assert.DoesNotContain(3, UserDataManager.Instance.UnlockStageIndexList);
		Assert.Empty(AdNetwork.Shown);

		screen = Run("click Popup_Message.OnClick_OK");
		Assert.Contains("popups: -", screen);
		// After OK the stage still shows its ad icon.
		Assert.Equal("1 | 2 | 3 icon_ads | 4 icon_membership", Stages(screen));

		// Ads again: the stage's ad plays and the stage starts.
		Run("ads on");
		Run("stage 3");
		// The same tap with ads on plays the ad and opens the stage.
		Assert.Contains("stageLabel: Stage 3", Run("wait 2"));
	}

	[Fact]
	public void LinkStageOpensItsUrlAndUnlocksOnReturnToTheApp()
	{
		CloseLaunchPopup();
		// Coming back to the app without having followed a link unlocks nothing.
		Run("pause");
		Run("resume");
		// A return to the app with no link followed unlocks nothing.
		Assert.Empty(UserDataManager.Instance.UnlockStageIndexList);

		Run("click GameSceneFlowManager.OnClick_Stage5x5Mode");
		Run("stage 2");
		// The tap hands the stage's link to the host.
		Assert.Equal(new[] { "https://example.com/free" }, Host.OpenedUrls);
		// While the app is in the background the host answers commands with this notice, and the
		// stage stays locked.
		Assert.StartsWith("? the app is in the background", Run("wait 1"));
		Assert.Empty(UserDataManager.Instance.UnlockStageIndexList);

		string screen = Run("resume");
		// The resume unlocks it; the unlock list stores this stage as 102, not as its button
		// number 2.
		Assert.Equal(new[] { 102 }, UserDataManager.Instance.UnlockStageIndexList);
		Run("wait 1");
		Assert.Contains("stageLabel: Stage 2", Screen());

		Relaunch();
		// After relaunch stage 2 shows no link icon.
		Assert.Equal("1 | 2 | 3 | 4", Stages(Run("click GameSceneFlowManager.OnClick_Stage5x5Mode")));
	}

	[Fact]
	public void SwipeMovesBetweenStagePagesStoppingAtBothEnds()
	{
		CloseLaunchPopup();
		string page1 = string.Join(" | ", Enumerable.Range(1, 25));
		Assert.Equal(page1, Stages(Run("click GameSceneFlowManager.OnClick_Stage6x6Mode")));

		// A positive x swipe on the first page stays there; a negative one moves to page 2, which
		// holds only stage 26, and a second one stays on that last page.
		Assert.Equal(page1, Stages(Run("click UI_StageSelect.OnSwipe 200,0")));
		Assert.Equal("26", Stages(Run("click UI_StageSelect.OnSwipe -200,0")));
		Assert.Equal("26", Stages(Run("click UI_StageSelect.OnSwipe -200,0")));

		// Leaving a stage of page 2 comes back to page 2.
		Assert.Contains("stageLabel: Stage 26", Run("stage 26"));
		string screen = Run("click PressToStart_BackButton.OnClickButton");
		Assert.Equal("26", Stages(screen));
		// Back from stage 26 returns to page 2, and a right swipe reaches page 1 again.
		Assert.Equal(page1, Stages(Run("click UI_StageSelect.OnSwipe 200,0")));
	}

	[Fact]
	public void InfiniteModePlaysStageOneInPracticeMode()
	{
		CloseLaunchPopup();
		string screen = Run("click GameSceneFlowManager.OnClick_InfiniteMode");

		Assert.Contains("== scene: Game", screen);
		GameManager game = SceneSingleton<GameManager>.Instance;
		// Infinite mode skips stage select: stage 1 runs in practice mode with no stage label.
		Assert.Equal(eGameMode.PracticeMode, game.CurrentGameMode);
		Assert.Equal(1, game.rawStageData.stage);
		Assert.True(FlowManager.Instance.isInfinity);
		Assert.DoesNotContain("stageLabel:", screen);

		screen = Run("click PressToStart_BackButton.OnClickButton");
		Assert.Contains("== scene: Main", screen);
		Assert.Equal(eFlow.ModeSelect, FlowManager.Instance.Current_Flow);
		// Back leads to mode select, not stage select, and the infinite flag is cleared.
		Assert.False(FlowManager.Instance.isInfinity);
	}

	[Fact]
	public void ComingSoonShowsTheMessageAndOkOrNoCloseIt()
	{
		CloseLaunchPopup();
		string screen = Run("click GameSceneFlowManager.OnClick_ComingSoon");
		Assert.Contains("popups: Popup_Message", screen);
		Assert.Contains("localize: Coming soon!", screen);
		Assert.Contains("popups: -", Run("click Popup_Message.OnClick_OK"));

		Run("click GameSceneFlowManager.OnClick_ComingSoon");
		Assert.Contains("popups: -", Run("click Popup_Message.OnClick_NO"));
		// NO only closes this message; unlike the quit prompt it requests no quit.
		Assert.False(Host.QuitRequested);
	}

	[Fact]
	public void SubscriptionPopupAsksTheStoreWhichLeavesThePlayerUnsubscribed()
	{
		CloseLaunchPopup();
		Run("click GameSceneFlowManager.OnClick_Stage4x4Mode");
		string screen = Run("stage 4");
		Assert.Contains("priceLabelWeek: $0.99 / week", screen);
		Assert.Contains("priceLabelMonth: $0.99 / month", screen);
		Assert.Contains("priceLabelYear: $0.99 / year", screen);
		// Every price label shows the store's $0.99, and box_02 marks the week option as chosen.
		Assert.Contains("optionButtonWeek: box_02", screen);

		screen = Run("click Popup_Subscription.OnClick_Option_Year");
		Assert.Contains("optionButtonYear: box_02", screen);
		// Choosing year moves box_02 to year and gives week box_01.
		Assert.Contains("optionButtonWeek: box_01", screen);

		screen = Run("click Popup_Subscription.OnClick_Purchase");
		// One purchase request goes to the store, whose failure answer is logged.
		Assert.Equal(new[] { "nvaders2048.subscription.year" }, StandInStore.PurchaseRequests);
		Assert.Contains("PurchaseFailed:nvaders2048.subscription.year", Host.Log);
		// After the failed purchase this popup stays open and the player is still not subscribed.
		Assert.Contains("popups: Popup_Subscription\n", screen);
		Assert.False(UserDataManager.Instance.IsSubscriptionUser);

		Run("click Popup_Subscription.OnClick_RestorePurchase");
		Assert.Contains("IAppleExtensions->RestoreTransactions Callback ::True", Host.Log);
		Assert.False(UserDataManager.Instance.IsSubscriptionUser);
		// The restore callback reports True, yet no subscription appears and the loading overlay
		// ends off.
		Assert.False(SceneSingleton<LoadingUIPannel>.Instance.loadingObject.activeSelf);

		screen = Run("click Popup_Subscription.OnClick_Close");
		Assert.Contains("popups: -", screen);
		// Closing leaves the grid as before, with stage 4 still gated.
		Assert.Equal("1 | 2 | 3 icon_ads | 4 icon_membership", Stages(screen));

		// A click reaches only a button's handler, so no typed command passes the purchase check.
		Assert.StartsWith("? no handler", Run("click UserDataManager.set_IsSubscriptionUser true"));
		Assert.StartsWith("? no handler", Run("click IAPHelper.ProcessPurchasedIapReward " + Week));
		Assert.False(UserDataManager.Instance.IsSubscriptionUser);
	}

	[Fact]
	public void FullSubscriptionPopupClosesWhenTheStoreAnswersUnpaid()
	{
		string screen = Screen();
		Assert.Contains("popups: Popup_Subscription_Full", screen);
		Assert.Contains("priceLabelWeek: $0.99 / week", screen);

		Run("click Popup_Subscription_Full.OnClick_RestorePurchase");
		Assert.False(UserDataManager.Instance.IsSubscriptionUser);
		Assert.Contains("popups: Popup_Subscription_Full", Screen());

		// The full popup sends the week product and closes even though the player stays unpaid,
		// unlike Popup_Subscription.
		screen = Run("click Popup_Subscription_Full.OnClick_Purchase");
		Assert.Equal(new[] { Week }, StandInStore.PurchaseRequests);
		Assert.Contains("popups: -", screen);
		Assert.False(UserDataManager.Instance.IsSubscriptionUser);
	}

	[Fact]
	public void StoreThatCannotStartTellsThePopupAndLeavesNoOverlay()
	{
		// A new player's first launch while the store can't be reached (another, empty data folder).
		StandInStore.Reachable = false;
		// A new subfolder of DataDir makes this boot a new player's, and Dispose deletes it with
		// DataDir.
		System.Environment.SetEnvironmentVariable("GAME_DATA_DIR", Path.Combine(DataDir, "offline"));
		Relaunch();
		Assert.False(IAPHelper.Instance.IsInitialized());
		Assert.Contains("popups: Popup_Subscription_Full", Screen());
		// The store never initializes, but the full popup still shows; the failed request is
		// logged.
		Assert.Contains("RequestFailed", Host.Log);
		GameObject loading = SceneSingleton<LoadingUIPannel>.Instance.loadingObject;

		Run("click Popup_Subscription_Full.OnClick_RestorePurchase");
		// Restore with an uninitialized store logs no exception and leaves the overlay off.
		Assert.DoesNotContain(Host.Log, l => l.StartsWith("[Exception]"));
		Assert.False(loading.activeSelf);

		Assert.Contains("popups: -", Run("click Popup_Subscription_Full.OnClick_Purchase"));
		Assert.False(loading.activeSelf);
		// Purchase closes the popup without any request reaching the store.
		Assert.Empty(StandInStore.PurchaseRequests);
		Assert.False(UserDataManager.Instance.IsSubscriptionUser);
	}

	[Fact]
	public void SubscriberSeesEveryUnclearedStageOpen()
	{
		// A week's grant is in the store before boot, and the boot reads it into
		// IsSubscriptionUser.
		StandInStore.GrantForTest(Week, System.TimeSpan.FromDays(7));
		Relaunch();
		Assert.True(UserDataManager.Instance.IsSubscriptionUser);
		// A subscriber sees no gate icon on any stage, ad and membership stages included.
		Assert.Equal("1 | 2 | 3 | 4", Stages(Run("click GameSceneFlowManager.OnClick_Stage4x4Mode")));
	}

	[Fact]
	public void OptionsInMainSwitchSoundLanguageAndShowImageTutorials()
	{
		CloseLaunchPopup();
		string screen = Run("click UI_Pause.OnClick_Pause");
		Assert.Contains("popups: Popup_Option", screen);
		// Opening options in Main hides the mode panel.
		Assert.DoesNotContain("UI_ModeSelect", screen);
		Assert.Contains("bgm: icon_bgm_off", screen);
		Assert.Contains("sfx: icon_sfx_on", screen);

		Assert.Contains("bgm: icon_bgm_on", Run("click Popup_Option.OnClick_BGM"));
		Assert.Contains("sfx: icon_sfx_off", Run("click Popup_Option.OnClick_SFX"));

		screen = Run("click Popup_Option.OnClick_Language");
		Assert.Contains("localize: English | 한국어", screen);
		Run("tap Korean");
		screen = Run("click Popup_Option.OnClick_LanguageBackButton");
		Assert.Equal("Korean", Localization.language);
		// Tapping Korean and going back applies it at once; the logo switches to its Korean image.
		Assert.Contains("Invaders2048Logo: Korean", screen);

		// The tutorial panel holds a button for each image tutorial.
		Run("click Popup_Option.OnClick_Tutorial");
		foreach (string image in System.Enum.GetNames(typeof(eImageTutorial)))
		{
			// The loop relies on each eImageTutorial name being the name of its button object.
			screen = Run("click " + image + ".OnClick_TutorialButton");
			Assert.Contains("popups: Popup_Option, Popup_Tutorial", screen);
			Assert.DoesNotContain("! [", screen);
			// GotIt closes only the tutorial popup; options stays as the sole popup.
			Assert.Contains("popups: Popup_Option\n", Run("click Popup_Tutorial.OnClick_GotIt"));
		}
		Assert.Contains("popupObject", Run("click Popup_Option.OnClick_TutorialBackButton"));

		screen = Run("click Popup_Option.OnClick_Close");
		Assert.Contains("popups: -", screen);
		Assert.Contains("UI_ModeSelect", screen);
		// The coming soon message now shows the Korean text.
		Assert.Contains("localize: 곧 찾아옵니다!", Run("click GameSceneFlowManager.OnClick_ComingSoon"));

		// All three choices are saved.
		Relaunch();
		Assert.Equal("Korean", Localization.language);
		Assert.False(OptionManager.sharedManager.bgm);
		Assert.False(OptionManager.sharedManager.sfx);
	}

	[Fact]
	public void OptionsClosedRightAfterOpeningBringTheModePanelBack()
	{
		CloseLaunchPopup();
		// The back key a moment after the tap, before the mode panel's 0.55 s fade-out ends.
		Object.FindObjectOfType<UI_Pause>().OnClick_Pause();
		Host.RunSeconds(0.1f);
		string screen = Run("back");
		Assert.Contains("popups: -", screen);
		Assert.Contains("panels: UI_ModeSelect\n", screen);
		// The mode panel returns fully opaque, not at the fade's midpoint.
		Assert.Equal(1f, Object.FindObjectOfType<UI_ModeSelect>().GetComponent<UIPanel>().alpha);
	}

	[Fact]
	public void OptionsInGameStopMusicAndEffectsRestartAndExit()
	{
		CloseLaunchPopup();
		Run("click GameSceneFlowManager.OnClick_Stage4x4Mode");
		Run("stage 1");
		// Entering a stage starts background music.
		Assert.True(MusicPlaying());

		Run("click UI_Pause.OnClick_Pause");
		Run("click Popup_Option.OnClick_BGM");
		Assert.False(MusicPlaying());
		Run("click Popup_Option.OnClick_BGM");
		Assert.True(MusicPlaying());
		Run("click Popup_Option.OnClick_SFX");
		Run("click Popup_Option.OnClick_Close");

		// Clearing the play log keeps only sounds played after SFX was switched off.
		AudioSource.PlayLog.Clear();
		Run("press PressToStart");
		Run("wait 3");
		// No sfxList clip plays through the intro.
		Assert.DoesNotContain(AudioSource.PlayLog, clip => clip.StartsWith("sfxList"));

		GameManager before = SceneSingleton<GameManager>.Instance;
		Assert.Equal(eGameState.Input, before.CurrentState);
		Run("click UI_Pause.OnClick_Pause");
		// Behind the popup the board takes no touch: a swipe and a hold change nothing.
		Run("swipe left");
		Run("hold 1");
		// With the popup open, no block moves and all 5 missiles are kept.
		Assert.Equal(0, Singleton<RecordManager>.Instance.blockMoveCnt);
		Assert.Equal(5, before.Attack_Count);
		string screen = Run("click Popup_Option.OnClick_Restart");
		Assert.Contains("== scene: Game", screen);
		Assert.NotSame(before, SceneSingleton<GameManager>.Instance);
		// Restart builds a new GameManager that waits at press to start.
		Assert.Equal(eGameState.PressToStart, SceneSingleton<GameManager>.Instance.CurrentState);

		Run("click UI_Pause.OnClick_Pause");
		screen = Run("click Popup_Option.OnClick_Exit");
		Assert.Contains("== scene: Main", screen);
		// Exit returns to Main and rebuilds the 4x4 grid with its gates.
		Assert.Equal("1 | 2 | 3 icon_ads | 4 icon_membership", Stages(screen));
	}

	[Fact]
	public void BackKeyClosesOptionsOrMessageElseAsksToQuit()
	{
		CloseLaunchPopup();
		Run("click UI_Pause.OnClick_Pause");
		Assert.Contains("popups: -", Run("back"));

		Run("click GameSceneFlowManager.OnClick_ComingSoon");
		Assert.Contains("popups: -", Run("back"));

		// With nothing open, back raises the quit prompt.
		string screen = Run("back");
		Assert.Contains("localize: Do you want to quit the game?", screen);
		Assert.Contains("popups: -", Run("click Popup_Message.OnClick_NO"));
		Assert.False(Host.QuitRequested);

		// OK quits the app: the example ends there, exit 0 (started again on this device, the launch popup is not shown).
		TextReader stdin = System.Console.In;
		TextWriter stdout = System.Console.Out;
		StringWriter output = new StringWriter();
		// The commands run through Program.Main on a swapped console, restored in finally so later
		// tests keep the real one.
		System.Console.SetIn(new StringReader("back\nclick Popup_Message.OnClick_OK\nscreen\n"));
		System.Console.SetOut(output);
		try { Assert.Equal(0, Program.Main(new string[0])); }
		finally { System.Console.SetIn(stdin); System.Console.SetOut(stdout); }
		Assert.True(Host.QuitRequested);
		// The output ends at the quit line and the trailing "screen" command never runs, so input
		// stops at the quit.
		Assert.EndsWith("> click Popup_Message.OnClick_OK\nthe app quit\n", output.ToString());
	}
}
