using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityStandardAssets.ImageEffects;

/// <summary>
/// The host's part (what Unity and the device do): names the root scripts of each scene as the missing scene files
/// would hold them, loads Main, runs frames, turns typed commands into the player's touches and prints the screen.
/// It holds no game rule.
/// </summary>
public static class ExampleHost
{
	/// <summary>Root objects of the Main scene (title, mode select, stage select). A Type[] is one object with several
	/// components (the first names it).</summary>
	public static readonly object[] MainRoots =
	{
		typeof(NotificationCenter),
		typeof(PopupManager),
		typeof(MessagePopupManager),
		typeof(GameScenePopupUIManager),
		typeof(LoadingUIPannel),
		new[] { typeof(GameSceneSound), typeof(AudioSource) },
		typeof(BgmSoundManager),
		typeof(UserDataTrackingManager),
		typeof(IAPHelper),
		typeof(AdsBannerManager),
		typeof(BackKeyManager),
		new[] { typeof(GameCamera), typeof(Camera), typeof(BlurOptimized) },
		new[] { typeof(Invaders2048Logo), typeof(UISprite) },
		new[] { typeof(UI_ModeSelect), typeof(UIPanel) },
		new[] { typeof(UI_StageSelect), typeof(UIPanel) },
		typeof(UI_Pause),
		typeof(MainSceneLayout),
		typeof(GameSceneFlowManager),
	};

	/// <summary>Root objects of the Game scene (press to start, the board, enemies, HUD, popups). Those after UIRoot sit under
	/// it, as NGUI's UI Root holds the UI (its scale makes the world unit the screen's half height).</summary>
	public static readonly object[] GameRoots =
	{
		typeof(NotificationCenter),
		typeof(PopupManager),
		typeof(MessagePopupManager),
		typeof(GameScenePopupUIManager),
		typeof(LoadingUIPannel),
		new[] { typeof(GameSceneSound), typeof(AudioSource) },
		typeof(BgmSoundManager),
		typeof(UserDataTrackingManager),
		typeof(AdsBannerManager),
		typeof(UIRoot),
		new[] { typeof(GameCamera), typeof(Camera), typeof(BlurOptimized), typeof(UICamera) },
		typeof(GameCameraManager),
		typeof(InputController),
		typeof(TileManager),
		typeof(BlockManager),
		typeof(EnemyTileManager),
		typeof(EnemyManager),
		typeof(EnemySkillManager),
		typeof(MissileManager),
		typeof(EffectManager),
		typeof(TutorialManager),
		typeof(UIManager),
		typeof(UI_Turn),
		typeof(UI_MissileCount),
		typeof(UI_AttackButton),
		typeof(UI_EnemyCount),
		typeof(UI_MissileCharging2),
		typeof(UI_AdsButton),
		typeof(UI_PracticeModeButton),
		typeof(UI_Pause),
		typeof(FeverTime),
		new[] { typeof(PuzzleBG), typeof(UIPanel) },
		new[] { typeof(BottomNeonBG), typeof(UISprite) },
		new[] { typeof(MissileDestroyArea), typeof(BoxCollider2D) },
		typeof(GameSceneLayout),
		typeof(PuzzleInput),
		typeof(PressToStart),
		new[] { typeof(PressToStart_BackButton), typeof(UISprite) },
		typeof(GameManager),
	};

	/// <summary>Resets the engine stand-in, registers both scenes, loads Main and lets it settle.</summary>
	public static void Boot()
	{
		Host.Reset();
		ResetStatics();
		Commands.Reset();
		Host.RegisterScene("Main", MainRoots);
		Host.RegisterScene("Game", GameRoots);
		Host.LoadScene("Main");
		Host.RunSeconds(2f);
		ScreenPrinter.MarkLogRead(0);
	}

	static List<FieldInfo> madeOnDemand;

	/// <summary>A launch is a new process: the game's static fields that start empty (cached singletons, the store
	/// connection, pools) are empty again, also when a test launches twice in one process. They are found at the first
	/// launch, before any game code runs.</summary>
	static void ResetStatics()
	{
		if (madeOnDemand == null)
		{
			madeOnDemand = new List<FieldInfo>();
			foreach (Type t in typeof(GameManager).Assembly.GetTypes())
			{
				if (t.ContainsGenericParameters) continue;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsLiteral && !f.IsInitOnly && !f.FieldType.IsValueType && f.GetValue(null) == null) madeOnDemand.Add(f);
			}
		}
		foreach (FieldInfo f in madeOnDemand) f.SetValue(null, null);
	}

	/// <summary>Executes one typed command, runs frames, returns the screen.</summary>
	public static string Run(string command)
	{
		string error = Commands.Execute(command);
		string screen = Screen();
		return error == null ? screen : "? " + error + "\n" + screen;
	}

	public static string Screen()
	{
		return ScreenPrinter.Print();
	}
}
