using System.Linq;
using System.Reflection;
using AdNetworkStandIn;
using UnityEngine;
using UnityStandardAssets.ImageEffects;
using Xunit;

/// <summary>
/// Game scene jobs 25-30: tutorials, reward ad, records, music and effects, camera (pause in game: MainMenuTests).
/// </summary>
public class ExtrasTests : GameTest
{
	static GameManager Game { get { return SceneSingleton<GameManager>.Instance; } }

	/// <summary>A component of the loaded scenes, inactive objects included.</summary>
	static T Find<T>() where T : Component
	{
		return Host.AllObjects.Select(go => go.GetComponent<T>()).FirstOrDefault(c => c != null);
	}

	/// <summary>The track the music player holds (its source), or null once it is stopped.</summary>
	static AudioSource Music()
	{
		FieldInfo f = typeof(BgmSoundManager).GetField("currentBGM", BindingFlags.Instance | BindingFlags.NonPublic);
		return (AudioSource)f.GetValue(SceneSingleton<BgmSoundManager>.Instance);
	}

	static string Track(BgmSoundManager.EBgm bgm) { return SceneSingleton<BgmSoundManager>.Instance.bgmList[(int)bgm].name; }

	static string Sfx(EGameSceneSound sound) { return GameSceneSound.Instance.sfxList[(int)sound].name; }

	static void AssertMusic(BgmSoundManager.EBgm bgm)
	{
		AudioSource music = Music();
		Assert.NotNull(music);
		Assert.True(music.isPlaying);
		Assert.Equal(Track(bgm), music.clip.name);
	}

	/// <summary>Tutorial select, then tutorial n's button: the Game scene at press to start.</summary>
	static string OpenTutorial(int n)
	{
		Run("click GameSceneFlowManager.OnClick_TutorialMode");
		Run("stage " + n);
		return Run("wait 1");
	}

	static string OpenStage1()
	{
		Run("click GameSceneFlowManager.OnClick_Stage4x4Mode");
		Run("stage 1");
		return Run("wait 1");
	}

	static int BoardSum() { return TileManager.Instance.tileList.Sum(t => t.CurrentBlock == null ? 0 : t.CurrentBlock.Num); }

	/// <summary>Press to start, then the intro until play begins.</summary>
	static string StartPlay()
	{
		Run("press PressToStart");
		return Run("wait 3");
	}

	/// <summary>Tutorial 1 up to its clear: the image's Got it, then one volley kills its only enemy.</summary>
	static string ClearTutorial1()
	{
		OpenTutorial(1);
		StartPlay();
		Run("click Popup_Tutorial.OnClick_GotIt");
		Run("click GameManager.OnClick_AttackButton");
		return Run("wait 3");
	}

	// ---- 25. Tutorials

	[Fact]
	public void Tutorial1ShowsItsImageAndFingerPlaysItsScriptAndOpensTutorial2()
	{
		Assert.Contains("stageLabel: Tutorial 1", OpenTutorial(1));
		Assert.Equal(eGameMode.PracticeMode, Game.CurrentGameMode);
		string screen = StartPlay();
		Assert.Contains("popups: Popup_Tutorial", screen);
		Assert.Contains("imageTutorial_2048(Clone)", screen);
		Assert.DoesNotContain("! [", screen);
		Assert.Contains(" 4     .     4     2\n", screen);   // the scripted start board

		// Got it: the finger shows the first swipe, sliding along the board from the left to the right.
		Assert.DoesNotContain("finger:", screen);
		screen = Run("click Popup_Tutorial.OnClick_GotIt");
		Assert.DoesNotContain("Popup_Tutorial", screen);
		Assert.Contains("finger: at column 3.0, row 1.8", screen);
		Assert.Contains("finger: at column 0.1, row 1.8", Run("wait 0.3"));

		// A swipe the script does not ask for is held back.
		Assert.Contains(" 4     .     4     2\n", Run("swipe left"));

		// The right swipe merges, the script spawns its 2 at (1, 1), and the finger moves on to the down swipe.
		screen = Run("swipe right");
		Assert.Contains("board:\n      .     .     .     .\n      .     .     8     2\n      .     2     .     .\n      .     .     8     2\n", screen);
		Assert.Contains("finger: at column 1.5, row ", screen);

		// The scripted down and left swipes bring a 16 under the enemy: the first kill clears the tutorial (perfect: no
		// shot was fired by a full board), the progress is saved and Next opens tutorial 2.
		Run("swipe down");
		Run("swipe left");
		Run("click GameManager.OnClick_AttackButton");
		screen = Run("wait 3");
		Assert.Contains("popups: Popup_GameResult", screen);
		Assert.Contains("killLabel: 1", screen);
		Assert.Contains("moveTileLabel: 3", screen);
		Assert.True(Find<Popup_GameResult>().transform.Find("perfactWin").gameObject.activeSelf);
		Assert.Equal(eTutorialType.Step2_ComboNFever, UserDataManager.Instance.CurTutorial);
		Run("click Popup_GameResult.OnClick_NextOrRetryButton");
		Assert.Contains("stageLabel: Tutorial 2", Run("wait 1"));

		ExampleHost.Boot();
		Assert.Equal(eTutorialType.Step2_ComboNFever, UserDataManager.Instance.CurTutorial);
	}

	// Tutorial 1 after its four scripted swipes: each move still spawns a block until firing opens at the tenth. Merges
	// keep the sum of the board's numbers; a spawn raises it.
	[Fact]
	public void Tutorial1KeepsSpawningBlocksAfterItsScriptedSwipes()
	{
		OpenTutorial(1);
		StartPlay();
		Run("click Popup_Tutorial.OnClick_GotIt");
		foreach (string swipe in new[] { "right", "down", "left", "up" }) Run("swipe " + swipe);
		int sum = BoardSum();
		Run("swipe down");
		Run("swipe right");
		Assert.True(BoardSum() > sum, "no block spawned");
	}

	[Fact]
	public void Tutorial5PlaysAsANormalStageWithItsOwnEnemies()
	{
		UserDataManager.Instance.CurTutorial = eTutorialType.Step5_MoveDownNMissileCount;
		string screen = OpenTutorial(5);
		Assert.Contains("stageLabel: Tutorial 5", screen);
		Assert.Equal(eGameMode.Normal, Game.CurrentGameMode);
		Assert.Contains("  6:     .     .     4     .\n", screen);   // the stage's enemies, not the practice one
		Assert.Contains("  4:     .     4     .     .\n", screen);

		screen = StartPlay();
		Assert.Contains("imageTutorial_MoveDown(Clone)", screen);
		Run("click Popup_Tutorial.OnClick_GotIt");

		// Missiles are spent and the first hit shows the missile-count image.
		Run("click GameManager.OnClick_AttackButton");
		screen = Run("wait 2");
		Assert.Equal(4, Game.Attack_Count);
		Assert.Contains("imageTutorial_MissileCount(Clone)", screen);
	}

	// ---- 26. Reward ad

	[Fact]
	public void RewardAdBeforeStartGivesABonusMissile()
	{
		Assert.Contains("localize: Watch Video", OpenStage1());
		Run("click UI_AdsButton.OnClick_AdsButton");
		Assert.Equal(new[] { "ItemRewardVideo" }, AdNetwork.Shown);
		Assert.False(Find<UI_AdsButton>().gameObject.activeSelf);
		Assert.Contains("popups: Popup_AdsReward", Run("wait 1"));
		Assert.Equal(5, Game.Attack_Count);

		Run("click Popup_AdsReward.OnClick_GET");
		Assert.Equal(1, Game.Bonus_Attack);
		Assert.Equal(6, Game.Attack_Count);
		Assert.DoesNotContain("Popup_AdsReward", Run("wait 4"));

		// Play starts with six missiles, the last one the reward rocket.
		string screen = StartPlay();
		Assert.Contains("missileParent 5: reward_roket_04", screen);
		Assert.Contains("totalLabel: 6", screen);
	}

	[Fact]
	public void RewardAdNeedsAReadyAdAndAFinishedVideo()
	{
		// The network has no ad ready (the one loaded at launch waits): the button says so in a message and shows nothing.
		Run("ads off");
		OpenStage1();
		string screen = Run("click UI_AdsButton.OnClick_AdsButton");
		Assert.Contains("popups: Popup_Message", screen);
		Assert.Contains("No ads are ready right now", screen);
		Assert.Empty(AdNetwork.Shown);

		// Ads again, but a skipped video gives no reward.
		Run("click Popup_Message.OnClick_OK");
		Run("ads on");
		AdNetwork.WatchResult = ShowResult.Skipped;
		Run("click UI_AdsButton.OnClick_AdsButton");
		Assert.DoesNotContain("Popup_AdsReward", Run("wait 2"));
		Assert.Equal(new[] { "ItemRewardVideo" }, AdNetwork.Shown);
		Assert.Equal(0, Game.Bonus_Attack);
	}

	// ---- 28. Records

	[Fact]
	public void RecordsCountMovesShotsHitsAndKillsWhileAStageRuns()
	{
		OpenStage1();
		StartPlay();
		RecordManager records = RecordManager.Instance;
		Run("swipe right");   // nothing can slide right: no move
		Run("swipe left");
		Run("swipe up");
		Assert.Equal(2, records.blockMoveCnt);

		// Three volleys: 5 missiles, 3 hits, the 4-enemy killed; a hand-fired volley leaves the perfect rule untouched.
		Run("click GameManager.OnClick_AttackButton");
		Run("click GameManager.OnClick_AttackButton");
		Run("click GameManager.OnClick_AttackButton");
		Run("wait 2");
		Assert.Equal(1, records.kill);
		Assert.Equal(5, records.totalFireMissileCnt);
		Assert.Equal(3, records.hitMissileCnt);
		Assert.Equal(60f, records.GetMissileAccuracy(), 3);
		Assert.Equal(6f, records.totalDamage);   // each hit's full damage, also past the enemy's HP
		Assert.Equal(0, records.normalMissileFireCnt);

		// A restart starts the count again; leaving the Game scene clears it.
		Run("click UI_Pause.OnClick_Pause");
		Run("click Popup_Option.OnClick_Restart");
		Run("wait 1");
		Assert.Equal(0, records.kill);
		Assert.Equal(0, records.totalFireMissileCnt);
		StartPlay();
		Run("swipe up");
		Assert.Equal(1, records.blockMoveCnt);
		Run("click UI_Pause.OnClick_Pause");
		Run("click Popup_Option.OnClick_Exit");
		Run("wait 2");
		Assert.Equal(0, records.blockMoveCnt);
	}

	// ---- 29. Music and effects

	[Fact]
	public void FeverChangesTheMusicAndBackAndEffectsPlayUnlessSwitchedOff()
	{
		UserDataManager.Instance.CurTutorial = eTutorialType.Step2_ComboNFever;
		OpenTutorial(2);
		StartPlay();
		AssertMusic(BgmSoundManager.EBgm.Normal);
		Run("click Popup_Tutorial.OnClick_GotIt");

		// Tutorial 2's scripted swipes raise the combo past 2 on the fourth: fever starts, with its own music.
		AudioSource.PlayLog.Clear();
		Run("swipe left");
		Assert.Contains(Sfx(EGameSceneSound.BlockMoved), AudioSource.PlayLog);
		Run("swipe up");
		Run("swipe down");
		Run("swipe right");
		Assert.Equal(eGameState.FeverTime, Game.CurrentState);
		AssertMusic(BgmSoundManager.EBgm.Fever);
		Assert.Contains(Sfx(EGameSceneSound.Fever_01), AudioSource.PlayLog);

		// When fever ends the normal music comes back.
		Run("wait 3");
		Assert.Equal(eGameState.Input, Game.CurrentState);
		AssertMusic(BgmSoundManager.EBgm.Normal);

		// Effects switched off in the options: a swipe plays nothing.
		Run("click UI_Pause.OnClick_Pause");
		Assert.Contains("sfx: icon_sfx_off", Run("click Popup_Option.OnClick_SFX"));
		Run("click Popup_Option.OnClick_Close");
		AudioSource.PlayLog.Clear();
		Run("swipe left");
		Run("swipe right");
		Assert.True(RecordManager.Instance.blockMoveCnt > 4);
		Assert.DoesNotContain(AudioSource.PlayLog, n => n.StartsWith("sfxList"));
	}

	[Fact]
	public void NextStagePlaysItsMusicAfterAStageEnds()
	{
		ClearTutorial1();
		// The clear stops the music.
		Assert.Equal(eGameState.Success, Game.CurrentState);
		Assert.True(Music() == null || !Music().isPlaying);

		Run("click Popup_GameResult.OnClick_NextOrRetryButton");
		Assert.Contains("stageLabel: Tutorial 2", Run("wait 1"));
		AssertMusic(BgmSoundManager.EBgm.Normal);
	}

	[Fact]
	public void MusicSwitchedOffStaysOffWhenTheStageReloads()
	{
		OpenStage1();
		Run("click UI_Pause.OnClick_Pause");
		Run("click Popup_Option.OnClick_BGM");

		// The reloaded stage asks for its music, but the option keeps it off.
		Run("click Popup_Option.OnClick_Restart");
		Run("wait 1");
		Assert.Null(Music());
	}

	// ---- 30. Camera

	[Fact]
	public void CameraFollowsTheLowestEnemyAndBlursBehindPopups()
	{
		OpenStage1();
		Transform cam = Camera.main.transform;
		float before = cam.position.y;
		Run("wait 1");
		Assert.Equal(before, cam.position.y);   // not before play begins

		StartPlay();
		EnemyManager enemies = SceneSingleton<EnemyManager>.Instance;
		float lowest = enemies.bottomEnemy.transform.position.y;
		Assert.InRange(cam.position.y, lowest - 0.46f, lowest - 0.44f);

		// Three moves: the enemies step down and the camera follows.
		Run("swipe up");
		Run("swipe left");
		Run("swipe up");
		Run("wait 1");
		float lower = enemies.bottomEnemy.transform.position.y;
		Assert.True(lower < lowest);
		Assert.InRange(cam.position.y, lower - 0.46f, lower - 0.44f);

		// A popup blurs the view and stops the game's touch; closing it clears both.
		BlurOptimized blur = Camera.main.GetComponent<BlurOptimized>();
		Assert.Equal(0f, blur.blurSize);
		Run("click UI_Pause.OnClick_Pause");
		Assert.True(blur.enabled);
		Assert.Equal(7f, blur.blurSize);
		Assert.False(Camera.main.GetComponent<UICamera>().enabled);

		// An image tutorial over the options: closing it leaves the touch off while the options stay open.
		Run("click Popup_Option.OnClick_Tutorial");
		Run("click IMAGE_LONGTOUCH.OnClick_TutorialButton");
		Run("click Popup_Tutorial.OnClick_GotIt");
		Assert.False(Camera.main.GetComponent<UICamera>().enabled);
		Run("click Popup_Option.OnClick_TutorialBackButton");
		Run("wait 1");

		Run("click Popup_Option.OnClick_Close");
		Assert.False(blur.enabled);
		Assert.True(Camera.main.GetComponent<UICamera>().enabled);
	}

	[Fact]
	public void BlurStaysWhenAPopupOpensWhileTheLastOneFadesOut()
	{
		Run("click Popup_Subscription_Full.OnClick_Close");
		BlurOptimized blur = Camera.main.GetComponent<BlurOptimized>();
		Run("click GameSceneFlowManager.OnClick_ComingSoon");
		Assert.True(blur.enabled);

		// The back key closes the message (0.25 s); coming soon is tapped again before the blur's 0.3 s fade-out ends.
		Host.PressKey(KeyCode.Escape);
		Host.RunSeconds(0.4f);
		SceneSingleton<GameSceneFlowManager>.Instance.OnClick_ComingSoon();
		Assert.Contains("popups: Popup_Message", Run("wait 1"));
		Assert.True(blur.enabled);
		Assert.Equal(7f, blur.blurSize);
	}
}
