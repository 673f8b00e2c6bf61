using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Game scene jobs 13-18: press to start, swipes, combo and fever, line match, attack, full board; then the rules
/// they rest on. Boards are laid out by the test (as a position the player reached), then the player's commands run.
/// </summary>
public class PlayTests : GameTest
{
	static GameManager Game { get { return SceneSingleton<GameManager>.Instance; } }

	/// <summary>Stage select of that board size, the stage's button, press to start, the intro.</summary>
	static void StartStage(string mode, int stage)
	{
		Random.InitState(7);
		Run("click GameSceneFlowManager.OnClick_" + mode);
		Run("stage " + stage);
		Run("press PressToStart");
		Run("wait 2");
		Assert.Equal(eGameState.Input, Game.CurrentState);
	}

	/// <summary>Rows top first as the screen prints them; '.' is an empty tile.</summary>
	static void SetBoard(params string[] rows)
	{
		foreach (Tile t in TileManager.Instance.tileList)
		{
			if (t.CurrentBlock != null)
			{
				BlockManager.Instance.RemoveActiveBlock(t.CurrentBlock);
				GameObjectPool.Destroy(t.CurrentBlock.gameObject);
			}
			t.MakeEmpty();
		}
		for (int r = 0; r < rows.Length; r++)
		{
			string[] cells = rows[r].Split(' ', System.StringSplitOptions.RemoveEmptyEntries);
			for (int x = 0; x < cells.Length; x++)
				if (cells[x] != ".") BlockManager.Instance.CreateBlock(int.Parse(cells[x]), x, rows.Length - 1 - r);
		}
		Host.Step();
	}

	static int Cell(int x, int y)
	{
		Block b = TileManager.Instance.GetTile(x, y).CurrentBlock;
		return b == null ? 0 : b.Num;
	}

	static int[] Row(int y) { return Enumerable.Range(0, TileManager.Instance.TILE_COUNT_X).Select(x => Cell(x, y)).ToArray(); }

	static int BlockCount() { return TileManager.Instance.tileList.Count(t => t.CurrentBlock != null); }

	static Enemy EnemyAt(int x, int y)
	{
		return EnemyManager.Instance.curCore.enemyList.FirstOrDefault(e => e.location == new Vector2(x, y));
	}

	static void Has(string screen, string text) { Assert.True(screen.Contains(text), "no '" + text + "' on\n" + screen); }

	static void Lacks(string screen, string text) { Assert.False(screen.Contains(text), "'" + text + "' on\n" + screen); }

	/// <summary>The text of the HUD widget's label (UI_Turn: turns left, UI_EnemyCount: enemies left).</summary>
	static string Hud<T>() where T : Component { return Object.FindObjectOfType<T>().GetComponentInChildren<UILabel>().text; }

	static int Moves { get { return Singleton<RecordManager>.Instance.blockMoveCnt; } }

	// Job 13
	[Fact]
	public void PressToStartPlaysTheIntroThenPlayBeginsAndBackReturnsToStageSelect()
	{
		Run("click GameSceneFlowManager.OnClick_Stage4x4Mode");
		string screen = Run("stage 1");
		Has(screen, "stageLabel: Stage 1");
		Has(screen, "sprite: press_to_start");
		Lacks(screen, "danger:");
		Assert.Equal(eGameState.PressToStart, Game.CurrentState);
		Assert.Equal(eFlow.PressToStart, FlowManager.Instance.Current_Flow);

		// The intro runs about two seconds: one second after the touch it is still playing.
		screen = Run("press PressToStart");
		Assert.Equal(eGameState.StartProduction, Game.CurrentState);
		Assert.Equal(eFlow.InGame, FlowManager.Instance.Current_Flow);
		Lacks(screen, "stageLabel");
		Lacks(screen, "press_to_start");
		Lacks(screen, "currentLabel");

		screen = Run("wait 1.5");
		Assert.Equal(eGameState.Input, Game.CurrentState);
		// HUD: turns left, missiles (icons and count), enemies left.
		Assert.Equal("3", Hud<UI_Turn>());
		Assert.Equal("2", Hud<UI_EnemyCount>());
		Has(screen, "currentLabel: 5");
		Has(screen, "missileParent 4: icon_missile");
		Lacks(screen, "missileParent 5:");
		Lacks(screen, "! [");

		// Another stage, and back from its press to start.
		Run("click PressToStart_BackButton.OnClickButton");
		Run("wait 1");
		Run("stage 2");
		Assert.Contains("stageLabel: Stage 2", Screen());
		screen = Run("click PressToStart_BackButton.OnClickButton");
		Has(screen, "== scene: Main");
		Assert.Equal(eFlow.StageSelect, FlowManager.Instance.Current_Flow);
		Has(screen, "number: 1 | 2 | 3 | 4");

		// A tutorial's label counts tutorials.
		Run("click GameSceneFlowManager.OnClick_BackButton");
		Run("click GameSceneFlowManager.OnClick_TutorialMode");
		Has(Run("stage 1"), "stageLabel: Tutorial 1");
	}

	// Job 14
	[Fact]
	public void SwipeSlidesAndMergesBlocksThenSpawnsOneAndCountsTheMove()
	{
		StartStage("Stage4x4Mode", 1);
		SetBoard(
			". . . .",
			". . . .",
			"4 . . 4",
			"2 2 4 .");
		string screen = Run("swipe left");
		Assert.Equal(new[] { 4, 4, 0, 0 }, Row(0));
		Assert.Equal(new[] { 8, 0, 0, 0 }, Row(1));
		Assert.Equal(4, BlockCount());   // 3 after the merges, 1 new
		Assert.Equal(1, Moves);
		Assert.Equal(2, Game.Turn);
		Assert.Equal("2", Hud<UI_Turn>());
		Assert.Equal(eGameState.Input, Game.CurrentState);
	}

	// Job 15
	[Fact]
	public void RisingMergesRaiseTheComboAndTheThirdStartsAFeverWhereAttacksCostNothing()
	{
		StartStage("Stage4x4Mode", 1);
		int[] values = { 2, 4, 8, 16 };
		for (int i = 0; i < values.Length; i++)
		{
			int v = values[i];
			SetBoard(". . . .", ". . . .", ". . . .", v + " " + v + " " + (v * 2) + " " + (v * 4));
			Run("swipe left");
		}
		// Merges of 4, 8, 16, 32: combos 1, 2, 3; past 2 the fever banner comes up, its Appear clip ends in fever time.
		FeverTimeEffect banner = Object.FindObjectOfType<FeverTimeEffect>();
		Assert.NotNull(banner);
		Assert.Equal("Appear", banner.GetComponent<Animator>().currentState);
		Assert.Equal(eGameState.FeverTime, Game.CurrentState);

		int blocks = BlockCount();
		int fired = Singleton<RecordManager>.Instance.totalFireMissileCnt;
		Run("hold 0.5");
		// One fever missile (value: fever combo 1 + 1) from the bottom row; no block spent, no missile counted.
		Assert.Equal(fired + 1, Singleton<RecordManager>.Instance.totalFireMissileCnt);
		Assert.Equal(5, Game.Attack_Count);
		Assert.Equal(blocks, BlockCount());

		// Fever time lasts its duration (2 s from the banner's end), then the production, then input again.
		Run("wait 0.5");
		Assert.Equal(eGameState.FeverTimeProduction, Game.CurrentState);
		Run("wait 1.5");
		Assert.Equal(eGameState.Input, Game.CurrentState);
	}

	// Job 16
	[Fact]
	public void AFullRowOfEqualBlocksFiresAGuidedMissileFromEachBlock()
	{
		StartStage("Stage4x4Mode", 1);
		SetBoard(
			". . . .",
			". . . .",
			". . . 2",
			"2 2 2 .");
		Run("swipe down");
		Assert.Equal(new[] { 2, 2, 2, 2 }, Row(0));
		GuidedMissile[] missiles = Object.FindObjectsOfType<GuidedMissile>();
		Assert.Equal(4, missiles.Length);
		Assert.All(missiles, m => Assert.Equal("8", m.GetComponentInChildren<UILabel>().text));

		Run("wait 2");
		// Each flies to a random enemy (4 or 8) and hits it; the matched blocks stay.
		Assert.Empty(Object.FindObjectsOfType<GuidedMissile>());
		Assert.True(Singleton<RecordManager>.Instance.kill >= 1);
		Assert.Equal(new[] { 2, 2, 2, 2 }, Row(0));
	}

	// Job 16 in infinite mode: the one enemy dies while a second match waits to fire; that match's turn still ends.
	[Fact]
	public void AMatchWhoseEnemiesAllDieBeforeItFiresStillEndsTheTurn()
	{
		Random.InitState(7);
		Run("click GameSceneFlowManager.OnClick_InfiniteMode");
		Run("wait 2");
		Run("press PressToStart");
		Run("wait 3");
		SetBoard(
			"4 . . .",
			"4 . . .",
			"4 . . .",
			". . 4 .");
		// The column of 4s fires at the enemy; the next swipe leaves the column, which matches again.
		Run("swipe left");
		Run("swipe left");
		Assert.Empty(EnemyManager.Instance.curCore.enemyList);
		Assert.Equal(eGameState.Input, Game.CurrentState);
		Run("swipe up");
		Assert.Equal(3, Moves);
	}

	// Job 17
	[Fact]
	public void AttackFiresEveryBlockUpItsColumnAndTheLastMissileWarns()
	{
		StartStage("Stage4x4Mode", 1);
		SetBoard(
			". . . .",
			". 2 . .",
			". 2 . .",
			". . . 4");
		Enemy four = EnemyAt(1, 4);
		Assert.Equal(4, four.Value);
		string screen = Run("click GameManager.OnClick_AttackButton");
		Assert.Equal(4, Game.Attack_Count);
		Has(screen, "currentLabel: 4");
		Has(screen, "countLabel: 4");
		Assert.Equal(1, BlockCount());   // all three spent, one spawned after the volley
		Run("wait 2.5");
		// 2 + 2 on the enemy of 4 in column 1: damage, death, explosion, tomb.
		Assert.Equal(1, Singleton<RecordManager>.Instance.kill);
		Assert.Null(EnemyAt(1, 4));
		Assert.Equal("enemyTomb", four.transform.parent.name);   // exploded, then laid in the tomb

		// Holding on the board fires too, one volley a hold; a shot that leaves one missile warns.
		Game.Attack_Count = 2;
		SetBoard(". . . .", ". . . .", ". . . .", ". . 2 .");
		screen = Run("hold 1");
		Assert.Equal(1, Game.Attack_Count);
		Has(screen, "Last missile!");
	}

	// Job 17: a hold released while the charge effects play their attack, then a new press: its charge effect stays.
	[Fact]
	public void APressRightAfterAHoldsVolleyKeepsItsChargeEffect()
	{
		StartStage("Stage4x4Mode", 1);
		SetBoard(". . . .", ". . . .", ". . . .", ". 2 . .");
		GameObject board = Object.FindObjectOfType<PuzzleInput>().gameObject;
		UICamera.Press(board, true);
		for (int i = 0; i < 60 && Game.Attack_Count == 5; i++) Host.Step();
		Assert.Equal(4, Game.Attack_Count);
		UICamera.Press(board, false);
		Host.Step();
		UICamera.Press(board, true);   // the block spawned after the volley charges
		Host.RunSeconds(0.25f);
		BlockMissileChargingEffect charge = Object.FindObjectOfType<BlockMissileChargingEffect>();
		Assert.NotNull(charge);
		Assert.Equal(Vector3.one, charge.transform.localScale);
	}

	// Job 17 on a larger board: the blocks take the board's scale, so a missile still flies up its own column, and a boss
	// two tiles wide is hit from under either of them.
	[Fact]
	public void AttackOnAFiveByFiveBoardHitsTheWideBossAboveTheBlock()
	{
		StartStage("Stage5x5Mode", 3);
		SetBoard(". . . . .", ". . . . .", ". . . . .", ". . . . .", ". . . . 2");
		Enemy boss = EnemyAt(3, 9);
		Assert.Equal(128, boss.Value);
		Run("click GameManager.OnClick_AttackButton");
		Run("wait 2.5");
		Assert.Equal(126, boss.Value);
	}

	// Job 18
	[Fact]
	public void AFullBoardWithNoMoveFiresByItself()
	{
		StartStage("Stage4x4Mode", 1);
		SetBoard(
			"4 2 4 2",
			"2 4 2 4",
			"4 2 4 2",
			"2 4 2 4");
		string screen = Run("swipe left");
		Has(screen, "Board full, auto fire!");
		// One volley: the press the auto fire opens is closed by the finger's release.
		Assert.Equal(4, Game.Attack_Count);
		Assert.Equal(1, BlockCount());
		Assert.Equal(0, Moves);
		Assert.Equal(eGameState.Input, Game.CurrentState);
	}

	// Rules: each cell merges once a move; the cap is the played stage's maxValue; 1/2 spawns on 4/5 boards.
	[Fact]
	public void MergesOncePerCellStopAtTheStageMaxValueAndSpawnsFollowTheBoardSize()
	{
		string[] modes = { "Stage4x4Mode", "Stage5x5Mode" };
		for (int size = 4; size <= 5; size++)
		{
			if (size > 4) ExampleHost.Boot();
			StartStage(modes[size - 4], 1);
			Assert.Equal(Game.rawStageData.maxValue, Game.stageData.MaxBlockValue);
			string pad = string.Concat(Enumerable.Repeat(" .", size - 4));
			string[] rows = Enumerable.Repeat(". . . ." + pad, size).ToArray();
			rows[size - 1] = ". 2048 2048 ." + pad;
			rows[size - 2] = "2 2 2 2" + pad;
			rows[size - 3] = "2 2 4 ." + pad;
			SetBoard(rows);
			Run("swipe left");

			Assert.Equal(new[] { 4, 4 }, new[] { Cell(0, 1), Cell(1, 1) });   // 2 2 2 2 gives 4 4, not 8
			Assert.Equal(new[] { 4, 4 }, new[] { Cell(0, 2), Cell(1, 2) });   // 2 2 4 gives 4 4
			bool capped = size == 4;   // 2048 is the 4x4 stage's maxValue; 5x5 allows 4096
			Assert.Equal(capped ? 2048 : 4096, Cell(0, 0));
			if (capped) Assert.Equal(2048, Cell(1, 0));
			Assert.Equal((capped ? 6 : 5) + (size - 3), BlockCount());
		}
	}

	[Fact]
	public void TheStateMachineTakesOnlyTheListedChanges()
	{
		StartStage("Stage4x4Mode", 1);
		GameManager g = Game;
		void Try(eGameState to, eGameState expected)
		{
			g.TryChangeState(to);
			Assert.Equal(expected, g.CurrentState);
		}
		Try(eGameState.StartProduction, eGameState.Input);
		Try(eGameState.FeverTime, eGameState.Input);
		Try(eGameState.BlockMoving, eGameState.BlockMoving);
		Try(eGameState.MissileFire, eGameState.MissileFire);
		Try(eGameState.EnemyMoving, eGameState.EnemyMoving);
		Try(eGameState.BlockMoving, eGameState.EnemyMoving);
		Try(eGameState.UseEnemySkill, eGameState.UseEnemySkill);
		Try(eGameState.Input, eGameState.Input);

		g.CurrentState = eGameState.FeverTimeProduction;
		Try(eGameState.Input, eGameState.FeverTimeProduction);
		Try(eGameState.FeverTime, eGameState.FeverTime);
		Try(eGameState.MissileFire, eGameState.FeverTime);
		Try(eGameState.FeverTimeProduction, eGameState.FeverTimeProduction);

		g.CurrentState = eGameState.PressToStart;
		Try(eGameState.Input, eGameState.PressToStart);
		Try(eGameState.StartProduction, eGameState.StartProduction);
		Try(eGameState.Input, eGameState.StartProduction);   // only GameStart sets Input

		// The end states have no way out through TryChangeState.
		foreach (eGameState end in new[] { eGameState.Success, eGameState.Fail, eGameState.CheckToFinalMissile })
		{
			g.CurrentState = end;
			Try(eGameState.Input, end);
			Try(eGameState.MissileFire, end);
		}
	}

	[Fact]
	public void ASwipeThatMovesNothingChangesNothing()
	{
		StartStage("Stage4x4Mode", 1);
		SetBoard(
			". . . .",
			". . . .",
			"4 . . .",
			"2 4 . .");
		string screen = Run("swipe left");
		Assert.Equal(new[] { 2, 4, 0, 0 }, Row(0));
		Assert.Equal(new[] { 4, 0, 0, 0 }, Row(1));
		Assert.Equal(3, BlockCount());
		Assert.Equal(0, Moves);
		Assert.Equal(3, Game.Turn);
		Assert.Equal(5, Game.Attack_Count);
		Assert.Equal(eGameState.Input, Game.CurrentState);
		Lacks(screen, "auto fire");
	}

	[Fact]
	public void MissilesAreSpentRegularFirstThenBonusAndWithNoneLeftNothingFires()
	{
		StartStage("Stage4x4Mode", 1);
		Game.Attack_Count = 1;
		Game.Bonus_Attack = 1;   // as the ad reward adds one
		SetBoard(". . . .", ". . . .", ". . . .", ". 2 . .");
		string screen = Run("click GameManager.OnClick_AttackButton");
		Assert.False(Game.isBonusMissile);
		Assert.Equal(1, Game.Attack_Count);
		Has(screen, "Last missile!");
		Assert.Empty(Object.FindObjectsOfType<GuidedMissile>());

		SetBoard(". . . .", ". . . .", ". . . .", ". 2 . .");
		Run("click GameManager.OnClick_AttackButton");
		Assert.True(Game.isBonusMissile);   // the bonus shot's blocks fly as guided missiles
		Assert.Equal(0, Game.Bonus_Attack);
		Assert.Equal(0, Game.Attack_Count);
		Assert.Equal(2, Singleton<RecordManager>.Instance.totalFireMissileCnt);

		// No missile left: neither the button nor a hold fires the board.
		SetBoard(". . . .", ". . . .", ". 8 . .", ". 2 . .");
		Run("click GameManager.OnClick_AttackButton");
		Run("hold 1");
		Assert.Equal(2, BlockCount());
		Assert.Equal(2, Singleton<RecordManager>.Instance.totalFireMissileCnt);
	}
}
