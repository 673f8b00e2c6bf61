using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>The rules the jobs rest on: saved progress, CSV reading, tile occupancy, the popup cycle, the swipe
/// direction, and the data the game ships with.</summary>
public class RulesTests : GameTest
{
	static NotificationCenter Center { get { return SceneSingleton<NotificationCenter>.Instance; } }

	static void StartStage1()
	{
		Run("click GameSceneFlowManager.OnClick_Stage4x4Mode");
		Run("stage 1");
		Run("press PressToStart");
		Run("wait 3");
		Assert.Equal(eGameState.Input, SceneSingleton<GameManager>.Instance.CurrentState);
	}

	[Fact]
	public void ProgressIsSavedAndAnEmptyStoreGivesDefaults()
	{
		UserDataManager user = UserDataManager.Instance;
		Assert.Equal(eTutorialType.Step1_2048, user.CurTutorial);
		Assert.False(user.TutorialFinished);
		Assert.False(user.IsSubscriptionUser);
		Assert.Empty(user.UnlockStageIndexList);
		Assert.Equal(eStageSuccessType.None, user.GetSuccessType(1));
		Assert.False(Utility.isValueStored("rules_nothing"));
		Assert.Null(Utility.LoadValue<string>("rules_nothing"));
		Assert.Empty(Utility.loadList<string>("rules_nothing"));
		Assert.Empty(Utility.loadDictionary<string, object>("rules_nothing"));

		Run("click GameSceneFlowManager.OnClick_Stage4x4Mode");
		Run("stage 1");
		user = UserDataManager.Instance;
		user.AddSuccessStageIndex(1, eStageSuccessType.Perfact);
		user.AddUnlockStageIndex(3);
		user.CurTutorial = eTutorialType.Step3_LineMatch;
		Utility.saveDictionary("rules_mixed", new Dictionary<string, object> { { "count", 3 }, { "name", "x" } });

		// The next launch reads it all back from the store.
		ExampleHost.Boot();
		user = UserDataManager.Instance;
		Assert.Equal(1, user.LAST_SELECT_STAGE_INDEX);
		Assert.Equal(eStageSuccessType.Perfact, user.GetSuccessType(1));
		Assert.Equal(new[] { 3 }, user.UnlockStageIndexList);
		Assert.Equal(eTutorialType.Step3_LineMatch, user.CurTutorial);
		Assert.True(user.IsShowSubscriptionPopup);
		Dictionary<string, object> mixed = Utility.loadDictionary<string, object>("rules_mixed");
		Assert.Equal(3, mixed["count"]);
		Assert.Equal("x", mixed["name"]);
	}

	[Fact]
	public void CsvHeaderNamesPrivateFieldsAndAMissingColumnKeepsTheInitializer()
	{
		EnemyData first = CSVReader.Read<EnemyData>("CSV/enemyList")[0];
		Assert.Equal(1, first.Index);
		Assert.Equal("normalA", first.Prefab);

		string file = Path.Combine(AppContext.BaseDirectory, "Resources", "CSV", "rules_enemies.csv");
		File.WriteAllText(file, "index,prefab,value\n7,bossA,128\n\n8,\"normal, B\",\n");
		try
		{
			List<EnemyData> rows = CSVReader.Read<EnemyData>("CSV/rules_enemies");
			Assert.Equal(2, rows.Count);
			Assert.Equal(7, rows[0].Index);
			Assert.Equal("bossA", rows[0].Prefab);
			Assert.Equal(128, rows[0].Value);
			Assert.Equal(0, rows[0].Down_Tile_Count);
			Assert.Equal(1, rows[0].Count_Of_Tile_Occupying);
			Assert.Equal("normal, B", rows[1].Prefab);
			Assert.Equal(0, rows[1].Value);
		}
		finally { File.Delete(file); }
	}

	[Fact]
	public void ATileIsTakenByItsBlockOrAReservation()
	{
		StartStage1();
		Run("swipe left");
		Tile[] tiles = UnityEngine.Object.FindObjectsOfType<Tile>();
		Assert.Equal(16, tiles.Length);
		Assert.All(tiles.Where(t => t.CurrentBlock != null), t => Assert.Equal(t.location, t.CurrentBlock.Location));

		Tile empty = tiles.First(t => t.CurrentBlock == null);
		Tile full = tiles.First(t => t.CurrentBlock != null);
		Assert.True(empty.IsEmpty);
		empty.IsWillBeSetBlock = true;
		Assert.False(empty.IsEmpty);

		Block block = full.CurrentBlock;
		full.MakeEmpty();
		Assert.True(full.IsEmpty);
		empty.SetBlock(block);
		Assert.Same(block, empty.CurrentBlock);
		Assert.False(empty.IsWillBeSetBlock);
		Assert.Equal(empty.location, block.Location);
		Assert.Equal(empty.transform.localPosition, block.transform.localPosition);
	}

	[Fact]
	public void PopupsAnnounceOpenAndCloseAroundTheirMoveOut()
	{
		var events = new List<string>();
		Center.AddObserver(n => events.Add("open " + n.userInfo["popup"].GetType().Name), Message.Popup_Open);
		Center.AddObserver(n => events.Add("close " + n.userInfo["popup"].GetType().Name), Message.Popup_Close);
		Center.AddObserver(n => events.Add("message"), "Rules_Closed");

		// Fading (AlphaPopupBase): the launch's full subscription popup has faded in; closing fades it out.
		Popup_Subscription_Full full = UnityEngine.Object.FindObjectOfType<Popup_Subscription_Full>();
		UIPanel panel = full.GetComponent<UIPanel>();
		Assert.Equal(1f, panel.alpha);
		full.MoveOut();
		Host.RunSeconds(0.1f);
		Assert.InRange(panel.alpha, 0.01f, 0.99f);
		Assert.Empty(events);
		Host.RunSeconds(0.3f);
		Assert.True(full == null);
		Assert.Equal(new[] { "close Popup_Subscription_Full" }, events);

		events.Clear();
		Run("click GameSceneFlowManager.OnClick_Stage4x4Mode");
		Run("stage 4");
		Assert.Equal(new[] { "open Popup_Subscription" }, events);
		Assert.Equal(1f, UnityEngine.Object.FindObjectOfType<Popup_Subscription>().GetComponent<UIPanel>().alpha);
		Run("click Popup_Subscription.OnClick_Close");
		Assert.Equal(new[] { "open Popup_Subscription", "close Popup_Subscription" }, events);

		// Scaling (ScalingPopupBase): the options popup grows in, and MoveOut(message) shrinks it and sends the message.
		events.Clear();
		Run("click UI_Pause.OnClick_Pause");
		Assert.Equal(new[] { "open Popup_Option" }, events);
		Popup_Option option = UnityEngine.Object.FindObjectOfType<Popup_Option>();
		Transform content = option.transform.Cast<Transform>().First(t => t.name == "popupObject");
		Assert.Equal(Vector3.one, content.localScale);
		option.MoveOut("Rules_Closed");
		Host.RunSeconds(0.1f);
		Assert.InRange(content.localScale.x, 0.11f, 0.99f);
		Host.RunSeconds(0.3f);
		Assert.True(option == null);
		Assert.Equal("open Popup_Option", events[0]);
		Assert.Equal(new[] { "close Popup_Option", "message" }, events.Skip(1).OrderBy(s => s));
	}

	/// <summary>One touch on the board; the board's own turn is not under test, so each touch starts from Input.</summary>
	static void Touch(params Vector2[] moves)
	{
		GameManager game = SceneSingleton<GameManager>.Instance;
		if (game.CurrentState == eGameState.BlockMoving) game.CurrentState = eGameState.Input;
		GameObject board = UnityEngine.Object.FindObjectOfType<PuzzleInput>().gameObject;
		UICamera.Press(board, true);
		Host.Step();
		foreach (Vector2 d in moves) { UICamera.Drag(board, d); Host.Step(); }
		UICamera.DragEnd(board);
		UICamera.Press(board, false);
		Host.RunSeconds(1f);
	}

	[Fact]
	public void TheLargerAxisOfASwipeDecidesItsDirection()
	{
		var drags = new List<string>();
		Run("click GameSceneFlowManager.OnClick_Stage4x4Mode");
		Run("stage 1");
		Center.AddObserver(n => drags.Add(n.userInfo["direction"].ToString()), Message.Input_Drag);
		Touch(new Vector2(0, -100));   // before play starts: nothing
		Run("press PressToStart");
		Run("wait 3");
		Assert.Empty(drags);

		Touch(new Vector2(50, -60));
		Touch(new Vector2(-70, 40));
		Touch(new Vector2(45, -45));
		Touch(new Vector2(30, -20));   // too short
		Touch(new Vector2(25, 0), new Vector2(25, 5), new Vector2(0, -100));   // adds up; one swipe a press
		Assert.Equal(new[] { "Down", "Left", "Right", "Right" }, drags);
	}

	static string SourceDir()
	{
		for (DirectoryInfo d = new DirectoryInfo(AppContext.BaseDirectory); d != null; d = d.Parent)
		{
			string src = Path.Combine(d.FullName, "src");
			if (File.Exists(Path.Combine(src, "Game.csproj"))) return src;
		}
		throw new DirectoryNotFoundException("src/Game.csproj above " + AppContext.BaseDirectory);
	}

	[Fact]
	public void EveryStageLoadsWithKnownEnemiesAndEveryKeyHasAText()
	{
		GameDataManager data = GameDataManager.Instance;
		string[] files = Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "Resources", "Json"), "*.json");
		Assert.True(files.Length >= 10);
		foreach (string file in files)
		{
			int index = JsonDocument.Parse(File.ReadAllText(file)).RootElement.GetProperty("index").GetInt32();
			RawStageData stage = data.GetRawStageDataByIndex(index);
			Assert.True(stage != null, file);
			Assert.True(stage.missileCount >= 1 && stage.enemyAttackTurn >= 1 && stage.maxValue > 0, file);
			if (!stage.isTutorial) Assert.Same(stage, data.GetRawStageData(stage.TileCoord, stage.stage));
			foreach (RawEnemyData enemy in stage.enemyList)
			{
				EnemyData known = data.GetEnemyData(enemy.enemy);
				Assert.True(known != null, file + ": enemy " + enemy.enemy);
				Assert.Matches("^(normal|boss)[A-D]$", known.Prefab);
			}
		}

		var keyUse = new Regex("(?:Localization\\.Get|MessagePopup|Warning_In2048Puzzle)\\(\\s*\"([^\"]+)\"|\\.key\\s*=\\s*\"([^\"]+)\"");
		var keys = new SortedSet<string>(Localization.knownLanguages);
		foreach (string cs in Directory.GetFiles(SourceDir(), "*.cs"))
			foreach (Match m in keyUse.Matches(File.ReadAllText(cs)))
				keys.Add(m.Groups[1].Success ? m.Groups[1].Value : m.Groups[2].Value);
		Assert.True(keys.Count >= 15);
		Assert.All(keys, key => Assert.True(Localization.Exists(key), "no text for " + key));
	}
}
