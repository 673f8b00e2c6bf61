/*
 * Runs one puzzle stage: it picks the stage data and mode, sets up and clears the scene managers,
 * counts enemy-attack turns and missiles, and decides when the stage is cleared or failed. Other
 * managers reach it through NotificationCenter; it registers observers in Awake, removes them in
 * OnDestroy, and posts messages back when the turn, wave, missile count or state changes. Most
 * state moves go through TryChangeState, which accepts only moves listed in a transition table,
 * while the CurrentState setter is used wherever a move must happen regardless. The expected order
 * is GameInit, then StartProduction or PracticeModeStart, then GameStart, with GameReset before a
 * new GameInit on restart.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameManager : SceneSingleton<GameManager>
{
	[HeaderAttribute( "- for Start Production" )]
	[SerializeField] private Camera gameCamera;
	[SerializeField] private UISprite pressToStartSprite;
	[SerializeField] private UILabel stageLabel;
	[SerializeField] private GameObject go2048Parent;
	[SerializeField] private StartProduction startProduction;
	[SerializeField] private PressToStart pressToStart;
	[SerializeField] private UI_PracticeModeButton practiceButton;
	private bool finishedFirstMove;

	[HeaderAttribute( "- InGame Information" )]
	public StageData stageData;
	public RawStageData rawStageData;

	[SerializeField] private float feverDuration = 2f;
	
	[SerializeField] private int debugTileX = -1;
	[SerializeField] private int debugTileY = -1;
	[SerializeField] private int debugStage = -1;

	[SpaceAttribute(5)]
	private bool isNextTurnGameOver;
	[SerializeField] private eGameState curState;

	/// <summary>
	/// 현재 스테이지에 어떤 모드인지?
	/// </summary>
	[SerializeField] private eGameMode curMode;
	public eTutorialStep curTutorialStep;

	/// <summary>
	/// Reads the total of regular and bonus missiles, but the setter writes only the regular count.
	/// For example, with attackCount 2 and bonusAttackCount 1, the getter returns 3, and assigning
	/// 5 makes it 6.
	/// </summary>
	public int Attack_Count 
	{
		get 
		{ 
			return attackCount + bonusAttackCount; 
		}
		set 
		{ 
			attackCount = value;
			SceneSingleton<NotificationCenter>.Instance.PostNotification(Message.GameManager_SetAttackCount);
		}
	}
	[SerializeField] private int attackCount;
	
	/// <summary>
	/// Assigning here skips the transition table that TryChangeState checks, so it is used where a
	/// state must be forced, such as Input at game start or Fail on game over.
	/// </summary>
	public eGameState CurrentState 
	{
		get 
		{ 
			return curState; 
		}
		set 
		{ 
			curState = value; 
			SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.GameManager_ChangeState);
		}
	}

	public int Bonus_Attack 
	{
		get 
		{
			return bonusAttackCount;
		}
		set 
		{
			bonusAttackCount = value;
			SceneSingleton<NotificationCenter>.Instance.SendNotification (Message.GameManager_SetBonusAttackCnt);
		}
	}

	private int bonusAttackCount;
	public bool isBonusMissile;

	public int Turn 
	{
		get 
		{
			return mTurn;
		}
		set 
		{
			mTurn = value;
		}
	}

	private int mTurn;
	public int mCurrentWaveListIndex;
	public bool NextTurnIsGameOver 
	{
		get 
		{ 
			return isNextTurnGameOver;
		}
	}

	/// <summary>
	/// The transition table: the key is the current state and the list holds the states
	/// TryChangeState may move to from it. A state with no key, such as StartProduction, Success or
	/// Fail, cannot be left through TryChangeState.
	/// </summary>
	private Dictionary<eGameState, List<eGameState>> dicGameStateCondition = new Dictionary<eGameState, List<eGameState>>();
	/// <summary>
	/// Set by NextWave; while it is true, On_Enemy_Dead skips its all-dead clear check. GameReset
	/// sets it back to false.
	/// </summary>
	private bool nextWaveCheck;

	public float FeverTimeDuration 
	{
		get 
		{ 
			return feverDuration;
		} 
	}

	private Coroutine feverTimerCoroutine;
	private Coroutine pressToStartCoroutine;
	
	private WaitForSeconds waitForFever;
	private WaitForSeconds waitForFeverEndDelay;

	/// <summary>
	/// 현재 스테이지에 어떤 모드인지?
	/// </summary>
	public eGameMode CurrentGameMode
	{
		get
		{
			return curMode;
		}
		set
		{
			curMode = value;
		}
	}

	/// <summary>
	/// Awake registers the observers and builds the transition table before any Start runs, so
	/// messages and TryChangeState calls made during GameInit already find them.
	/// </summary>
	void Awake()
	{
		Application.targetFrameRate = 60;

		Screen.sleepTimeout = SleepTimeout.NeverSleep;

		NotificationCenter notificationCenter = SceneSingleton<NotificationCenter>.Instance;
		if (notificationCenter != null)
		{
			notificationCenter.AddObserver( On_BlockManager_BlockMoveStart	, Message.BlockManager_BlockMoveStart, null);
			notificationCenter.AddObserver( On_Enemy_Dead					, Message.Enemy_Dead, null);
			notificationCenter.AddObserver( On_BlockManager_MissileFire_Start, Message.BlockManager_MissileFire_Start, null);
			notificationCenter.AddObserver( On_BlockManager_MissileFire_End	, Message.BlockManager_MissileFire_End, null);
			notificationCenter.AddObserver( On_EnemyManager_EnemyAttack_Start, Message.EnemyManager_EnemyAttack_Start, null);
			notificationCenter.AddObserver( On_EnemyManager_EnemyAttack_End	, Message.EnemyManager_EnemyAttack_End, null);
			notificationCenter.AddObserver( On_MissileManager_AllMissileEnded	, Message.MissileManager_AllMissileEnded, null);
			notificationCenter.AddObserver( On_FeverTime_On					, Message.FeverTime_On, null);
			notificationCenter.AddObserver( On_EnemyManager_Enemy_GoToTomb		, Message.EnemyManager_Enemy_GoToTomb, null );
		}
		GameObject BackKeyManager = new GameObject("Back Key Manager");
		BackKeyManager.AddComponent<global::BackKeyManager>();


		// The wait objects are built once from the values at Awake time, so a later change to
		// feverDuration does not change the fever length. FeverTimeDuration still reports the new
		// value.
		waitForFever = new WaitForSeconds(feverDuration);
		waitForFeverEndDelay = new WaitForSeconds(1.5f);


		SetStateCondition();

		// The puzzle stays hidden until GameStart shows it through PuzzleAppearAnimation.
		this.go2048Parent.SetActive(false);
	}

	void Start()
	{
		// GameInit chooses its branch from this value. A null here selects the stage that was
		// cleared last, in practice mode.
		this.rawStageData = Singleton<RecordManager>.Instance.rawStageData;
		this.GameInit();

		SceneSingleton<BgmSoundManager>.Instance.ChangeBGM(BgmSoundManager.EBgm.Normal);
	}
	
	void OnDestroy()
	{
		base.OnDestroy();
		NotificationCenter notificationCenter = SceneSingleton<NotificationCenter>.Instance;
		if( notificationCenter != null)
		{
			notificationCenter.RemoveObserver(On_BlockManager_BlockMoveStart);
			notificationCenter.RemoveObserver(On_Enemy_Dead);
			notificationCenter.RemoveObserver(On_BlockManager_MissileFire_Start);
			notificationCenter.RemoveObserver(On_BlockManager_MissileFire_End);
			notificationCenter.RemoveObserver(On_EnemyManager_EnemyAttack_Start);
			notificationCenter.RemoveObserver(On_EnemyManager_EnemyAttack_End);
			notificationCenter.RemoveObserver(On_MissileManager_AllMissileEnded);
			notificationCenter.RemoveObserver(On_FeverTime_On);
			notificationCenter.RemoveObserver(On_EnemyManager_Enemy_GoToTomb);
		}
	}

	/// <summary>
	/// The moves are directed. For example, Input may go to BlockMoving, EnemyMoving, MissileFire
	/// or UseEnemySkill, and each of those may return to Input. PressToStart may go only to
	/// StartProduction, and FeverTime and FeverTimeProduction lead only to each other.
	/// </summary>
	void SetStateCondition()
	{
		this.AddStateCondition(eGameState.PressToStart,		eGameState.StartProduction);

		this.AddStateCondition(eGameState.UseEnemySkill, eGameState.Input);
		this.AddStateCondition(eGameState.BlockMoving, eGameState.Input);
		this.AddStateCondition(eGameState.EnemyMoving, eGameState.Input);
		this.AddStateCondition(eGameState.MissileFire, eGameState.Input);
		
		this.AddStateCondition(eGameState.Input, eGameState.BlockMoving);
		this.AddStateCondition(eGameState.Input, eGameState.EnemyMoving);
		this.AddStateCondition(eGameState.BlockMoving, eGameState.EnemyMoving);
		this.AddStateCondition(eGameState.MissileFire, eGameState.EnemyMoving);
		this.AddStateCondition(eGameState.Input, eGameState.MissileFire);
		this.AddStateCondition(eGameState.BlockMoving, eGameState.MissileFire);
		this.AddStateCondition(eGameState.EnemyMoving, eGameState.UseEnemySkill);
		this.AddStateCondition(eGameState.Input, eGameState.UseEnemySkill);
		this.AddStateCondition(eGameState.BlockMoving, eGameState.UseEnemySkill);
		this.AddStateCondition(eGameState.MissileFire, eGameState.UseEnemySkill);

		this.AddStateCondition(eGameState.FeverTimeProduction, eGameState.FeverTime);
		this.AddStateCondition(eGameState.FeverTime, eGameState.FeverTimeProduction);

	}

	#region Condition
	private bool CheckSuccess()
	{
		switch( stageData.Success_Condition )
		{
			case eSuccessCondition.AllWaveClear:
			{

			}
			break;
			case eSuccessCondition.KillingAs:
			{
				
			}
			break;

			default:
			break;
		}

		return false;
	}
	#endregion

	/// <summary>
	/// Counts down the turns left before enemies attack. For example, with enemyAttackTurn 3, the
	/// calls take Turn from 3 to 2 and then 1, returning to Input each time. The third call reaches
	/// 0, which makes the enemies attack in Normal mode, and Turn goes back to 3.
	/// </summary>
	public void NextTurn()
	{
		Turn--;
		// Reaching 0 triggers the attack. A Turn already at 0 before this call (NextWave and
		// GameReset set it to 0) becomes -1, which attacks and refills as well.
		if (Turn <= 0)
		{
			if (CurrentGameMode == eGameMode.Normal)
			{
				SceneSingleton<EnemyManager>.Instance.EnemyAttack();
			}
			else
			{
				TryChangeState(eGameState.Input);
			}

			// The refill happens in both modes, so practice mode cycles its turns too but never
			// calls EnemyAttack.
			Turn = rawStageData.enemyAttackTurn;
		}
		else
		{
			TryChangeState(eGameState.Input);
		}

		SceneSingleton<NotificationCenter>.Instance.PostNotification(Message.GameManager_NextTurn);
	}

	// 이것은 모드랑 상관없이 처리 되도록 !
	public void NextWave()
	{
		
		this.nextWaveCheck = true;

		List<WaveData> waveDataList = Singleton<GameDataManager>.Instance.GetWaveDataListByStageIndex(stageData.Index);

		// Advances only while a later wave exists. For example, with 3 waves, index 0 becomes 1
		// and index 1 becomes 2, but at index 2 the test reads 2 > 2, which is false, so the stage
		// clears. That path calls GameClear at once, not GameClearCoroutine.
		if (waveDataList.Count -1 > mCurrentWaveListIndex)
		{
			mCurrentWaveListIndex++;

			Dictionary<string, object> info = new Dictionary<string, object>();

			info.Add("curWave", mCurrentWaveListIndex);

			SceneSingleton<NotificationCenter>.Instance.PostNotification(Message.GameManager_NextWave, info);

			Turn = 0;
		}
		else
		{
			GameClear();
		}
	}

	/// <summary>
	/// The branches are checked in this order: infinity flow, tutorial indices 10000 to 10003, no
	/// stage data, and otherwise a normal stage. Only the last branch uses Normal mode. Index 10004
	/// is not below 10004, so it takes the normal branch.
	/// </summary>
	public void GameInit()
	{
		// The last selected index is saved before any branch can replace rawStageData with stage 1
		// or the last cleared stage.
		if (rawStageData != null)
		{
			UserDataManager.Instance.LAST_SELECT_STAGE_INDEX = this.rawStageData.index;
		}
		if (Singleton<FlowManager>.Instance.isInfinity)
		{
			this.rawStageData = Singleton<GameDataManager>.Instance.GetRawStageData(1);

			this.pressToStart.Set(PressToStart.Type.PressToStart, false);
			SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.GameManager_ComingSoon);
			
			this.stageLabel.gameObject.SetActive(false);
			this.practiceButton.gameObject.SetActive(false);

			CurrentGameMode = eGameMode.PracticeMode;
		}
		else if (rawStageData != null && rawStageData.index >= 10000 && rawStageData.index < 10004)// 튜토리얼
		{
			this.pressToStart.Set(PressToStart.Type.PressToStart, true);
			SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.GameManager_ComingSoon);

			this.stageLabel.gameObject.SetActive(true);
			this.practiceButton.gameObject.SetActive(false);

			CurrentGameMode = eGameMode.PracticeMode;
		}
		else if (rawStageData == null)
		{
			this.rawStageData = Singleton<GameDataManager>.Instance.GetRawStageData(UserDataManager.Instance.LastClearStage);

			this.pressToStart.Set(PressToStart.Type.ComingSoon, false);
			SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.GameManager_ComingSoon);

			this.stageLabel.gameObject.SetActive(false);
			this.practiceButton.gameObject.SetActive(true);

			CurrentGameMode = eGameMode.PracticeMode;
		}
		else
		{
			this.pressToStart.Set(PressToStart.Type.PressToStart, false);

			this.stageLabel.gameObject.SetActive(true);
			this.practiceButton.gameObject.SetActive(false);

			CurrentGameMode = eGameMode.Normal;
		}

		// rawStageData must be set by this point. All four branches ensure that unless the
		// GameDataManager lookup returns null.
		Turn = rawStageData.enemyAttackTurn;
		// Going through the setter posts GameManager_SetAttackCount. The bonus count is left
		// unchanged here.
		Attack_Count = rawStageData.missileCount;
		stageData = new StageData { Index = rawStageData.index, MaxBlockValue = rawStageData.maxValue };

		if (rawStageData.index >= 10000)
		{
			SceneSingleton<TutorialManager>.Instance.Set();
		}

		// The managers are set up in this order after stageData exists, because the other managers
		// may read GameManager's fields during their own Set.
		SceneSingleton<EnemyTileManager>.Instance.Set();
		SceneSingleton<EnemyManager>.Instance.Set();
		SceneSingleton<TileManager>.Instance.Set();
		SceneSingleton<BlockManager>.Instance.Set();
		SceneSingleton<EffectManager>.Instance.Set();


		if (rawStageData.index >= 10000)
		{
			// For tutorial stages, the label shows a 1-based number. For example, index 10000
			// shows 1 and index 10003 shows 4.
			StringEditorGH.AppendFormat("{0} {1}", Localization.Get("localize_tutorial", true), rawStageData.index - 9999);
		}
		else
		{
			StringEditorGH.AppendFormat("Stage {0}", rawStageData.stage);
		}
		this.stageLabel.text = StringEditorGH.GetString();

		this.pressToStartSprite.gameObject.SetActive(true);

		SceneSingleton<BgmSoundManager>.Instance.ChangeBGM(BgmSoundManager.EBgm.Normal);

		SceneSingleton<NotificationCenter>.Instance.PostNotification(Message.GameManager_GameInit);
	}

	/// <summary>
	/// The StartProduction state is reached only from PressToStart. From any other state, the
	/// production still plays and the UI still hides, but the state stays the same.
	/// </summary>
	public void StartProduction()
	{
		this.startProduction.gameObject.SetActive(true);
		this.startProduction.Play();

		this.pressToStartSprite.gameObject.SetActive(false);
		this.stageLabel.gameObject.SetActive(false);

		TryChangeState(eGameState.StartProduction);

		SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.GameManager_PressToStart);
	}

	public void PracticeModeStart()
	{
		this.StartProduction();
		// The mode is set after StartProduction, so GameManager_PressToStart is sent while the
		// mode chosen by GameInit is still in place.
		this.CurrentGameMode = eGameMode.PracticeMode;
		this.pressToStart.gameObject.SetActive (false);
	}

	public void GameStart()
	{
		// Set directly, because StartProduction has no entry in the transition table.
		CurrentState = eGameState.Input;

		PuzzleAppearAnimation();

		SceneSingleton<GameCameraManager>.Instance.FollowBottomEnemy();

		CheckNextMoveIsGameOver();

		SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.GameManager_GameStart);
	}

	/// <summary>
	/// The fields are cleared without their setters, so no SetBonusAttackCnt message is sent. The
	/// regular missile count and Turn are refilled later by GameInit.
	/// </summary>
	public void GameReset()
	{
		CurrentState = eGameState.PressToStart;

		mCurrentWaveListIndex = 0;
		Turn = 0;
		nextWaveCheck = false;
		bonusAttackCount = 0;
		
		SceneSingleton<EnemyTileManager>.Instance.Clear();
		SceneSingleton<EnemyManager>.Instance.Clear();
		SceneSingleton<TileManager>.Instance.Clear();
		SceneSingleton<BlockManager>.Instance.Clear();
		SceneSingleton<MissileManager>.Instance.Clear();
		
		SceneSingleton<TutorialManager>.Instance.Clear();

		go2048Parent.gameObject.SetActive(false);

		// Stopping the timer stops it from later forcing Input on the next game.
		if (feverTimerCoroutine != null)
		{
			StopCoroutine(feverTimerCoroutine);
			feverTimerCoroutine = null;
		}

		SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.GameManager_GameReset);
	}
	
	public void GameReStart()
	{
		SceneSingleton<BgmSoundManager>.Instance.pauseBGM(false);

		this.GameReset();
		this.GameInit();
	}


	/// <summary>
	/// The success type keeps the best result. A stage cleared without normal missile fire is
	/// stored as Perfact. Any other clear is stored as Normal, but only if the stage is not already
	/// Perfact.
	/// </summary>
	public void GameClear()
	{
		SceneSingleton<NotificationCenter>.Instance.PostNotification(Message.GameManager_GameClear);

		UserDataManager.Instance.LastClearStage = UserDataManager.Instance.CurrentStage;

		UserDataManager.Instance.CurStageIndex++;
		UserDataManager.Instance.CurrentStage ++;

		if( Singleton<RecordManager>.Instance.normalMissileFireCnt <= 0 )
		{
			UserDataManager.Instance.AddSuccessStageIndex( rawStageData.index, eStageSuccessType.Perfact );
		}
		else
		{
			if( UserDataManager.Instance.GetSuccessType( rawStageData.index ) != eStageSuccessType.Perfact )
			{
				UserDataManager.Instance.AddSuccessStageIndex( rawStageData.index, eStageSuccessType.Normal);
			}
		}
	}

	/// <summary>
	/// Checking the Fail state makes repeated calls do nothing, so only one WaitNGameOver runs per
	/// game.
	/// </summary>
	public void GameOver(FailType failType)
	{
		if( CurrentState != eGameState.Fail )
		{
			CurrentState = eGameState.Fail;

			StartCoroutine(WaitNGameOver(failType));
		}
	}

	void PuzzleAppearAnimation()
	{
		this.go2048Parent.gameObject.SetActive(true);
		// The zero-duration tween sets alpha to 0 at once, so the following 0.2-second tween
		// always fades in from fully transparent.
		TweenAlpha.Begin(this.go2048Parent, 0f, 0f, 0f);
		TweenAlpha ta = TweenAlpha.Begin(this.go2048Parent, 0.2f, 1f, 0f);
	}


	#region private Function
	#region State Function
	/// <summary>
	/// Duplicate pairs are appended again and do no harm, because TryChangeState only checks
	/// Contains.
	/// </summary>
	public void AddStateCondition(eGameState key, eGameState value)
	{
		if (this.dicGameStateCondition.ContainsKey(key))
		{
			this.dicGameStateCondition[key].Add(value);
		}
		else
		{
			List<eGameState> gameStateList = new List<eGameState>();
			gameStateList.Add(value);

			this.dicGameStateCondition.Add(key, gameStateList);
		}
	}

	/// <summary>
	/// If the move is not listed, the call does nothing and sends no message. Callers are expected
	/// to use this for moves that are optional in the current state.
	/// </summary>
	public void TryChangeState(eGameState state)
	{
		if (this.dicGameStateCondition.ContainsKey(CurrentState))
		{
			if (this.dicGameStateCondition[CurrentState].Contains(state) == true)
			{
				CurrentState = state;
			}
		}
	}

	/// <summary>
	/// Only the first enemy list in coreList is examined. An enemy flags danger when its row minus
	/// the tiles it moves down falls below 0. For example, y 1 with Down_Tile_Count 2 gives -1 and
	/// sets the flag, while y 2 with a count of 2 gives 0 and does not.
	/// </summary>
	void CheckNextMoveIsGameOver()
	{
		isNextTurnGameOver = false;
		
		EnemyManagerCore enemyManagerCore = SceneSingleton<EnemyManager>.Instance.coreList[0];
		List<Enemy> enemyList = enemyManagerCore.enemyList;
		for (int i = 0; i < enemyList.Count; ++i)
		{
			Enemy enemy = enemyList[i];
			int curDownTileCount = enemy.Enemy_Data.Down_Tile_Count;
			float curPivotPosY = enemy.location.y;

			if ((curPivotPosY - curDownTileCount) < 0)
			{
				isNextTurnGameOver = true;
			}
		}

		if (isNextTurnGameOver)
		{
			SceneSingleton<EffectManager>.Instance.PlayDangerEffect();
		}

		
		// The message is sent whether or not danger was found, so listeners can also clear a
		// warning.
		SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.GameManager_NextMoveIsGameOver);
	}
	#endregion
	
	#region Tutorial

	/// <summary>
	/// When the tutorial is already finished, it returns without changing curTutorialStep.
	/// </summary>
	void CheckTutorialNCreate()
	{
		if (UserDataManager.Instance.TutorialFinished)
		{
			return;
		}

		this.curTutorialStep = eTutorialStep.RightMove;
		SceneSingleton<UIManager>.Instance.Tutorial();
	}
	#endregion


	#endregion


	#region Button FUnciton
	public void OnClick_AttackButton()
	{
		// The check uses the total including bonus missiles, so a player with only bonus missiles
		// can still fire.
		if (this.Attack_Count > 0)
		{
			SceneSingleton<NotificationCenter>.Instance.PostNotification(Message.AttackButton_OnClick);
		}
	}

	#endregion

	#region Button FUnciton
	/// <summary>
	/// Sets saved progress back to stage 1 with the tutorial unfinished, then runs the full reset
	/// and init.
	/// </summary>
	public void OnClick_Reset_TEST()
	{
		UserDataManager.Instance.CurrentStage = 1;
		UserDataManager.Instance.TutorialFinished = false;
		
		this.GameReStart();
	}

	public void OnClick_Fever_TEST()
	{
		if (CurrentState != eGameState.FeverTime && CurrentState != eGameState.FeverTimeProduction)
		{
			// The state is forced directly, because FeverTimeProduction is not reachable from
			// Input through the transition table.
			CurrentState = eGameState.FeverTimeProduction;
			SceneSingleton<EffectManager>.Instance.PlayFeverTime(1);
		}
	}
	#endregion

	#region coroutine
	/// <summary>
	/// After feverDuration, it sends FeverTime_Off and moves to FeverTimeProduction. After a
	/// further 1.5 seconds it returns to Input, unless the stage has reached Success, Fail or
	/// CheckToFinalMissile in the meantime.
	/// </summary>
	IEnumerator FeverTimer()
	{
		float stack = 0;

		yield return waitForFever;
		
		SceneSingleton<BgmSoundManager>.Instance.ChangeBGM(BgmSoundManager.EBgm.Normal);
		
		SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.FeverTime_Off);

		TryChangeState(eGameState.FeverTimeProduction);

		yield return waitForFeverEndDelay;

		if (CurrentState != eGameState.Success &&
		    CurrentState != eGameState.Fail &&
		    CurrentState != eGameState.CheckToFinalMissile)
		    {
			    CurrentState = eGameState.Input;
			}
	}

	IEnumerator GameClearCoroutine()
	{
		FBLog.StageSuccess( this.rawStageData.stage );

		// Success is set before the wait, which stops On_Enemy_Dead from starting a second clear
		// while death animations finish.
		CurrentState = eGameState.Success;

		SceneSingleton<BgmSoundManager>.Instance.pauseBGM(true);

		// The coroutine waits one frame at a time until every enemy death animation has ended,
		// then records the clear.
		while (SceneSingleton<EnemyManager>.Instance.deadAnimatingEnemies.Count > 0)
		{
			yield return null;
		}
		
		this.GameClear();
	}

	IEnumerator WaitNGameOver(FailType failType)
	{
		FBLog.StageFail( this.rawStageData.stage );

		SceneSingleton<BgmSoundManager>.Instance.pauseBGM(true);

		// The 0.85-second delay runs before the fail message or the line-over production. A
		// FailType other than MissileEmpty or LineOver sends nothing.
		yield return new WaitForSeconds(0.85f);
		if (failType == FailType.MissileEmpty)
		{
			Dictionary<string, object> dict = new Dictionary<string, object>();
			dict.Add("failType",failType);

			SceneSingleton<NotificationCenter>.Instance.PostNotification(Message.GameManager_GameOver, dict);
		}
		else if (failType == FailType.LineOver)
		{
			SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.GameManager_LineOverProduction);
			GameObject.Instantiate(Resources.Load("Prefab/LineOverGameFailProduction"));
		}
	}


	#endregion

	#region NotificationCenter Function
	void On_BlockManager_BlockMoveStart(Notification notification)
	{
		TryChangeState(eGameState.BlockMoving);
	}

	void On_BlockManager_AllBlockMoveEnded(Notification notification)
	{
		NextTurn();
	}

	void On_Enemy_Dead(Notification notification)
	{
		// The sender must put the dead enemy under the key "enemy". The cast throws if the value
		// is of another type.
		Enemy enemy = (Enemy)notification.userInfo["enemy"];
		CheckNextMoveIsGameOver();

		if (this.stageData != null)
		{
			if (nextWaveCheck == false)
			{
				// The all-dead check runs only outside a wave change and before Success. In Normal
				// mode this clears the stage. In practice mode it clears only the tutorial indices
				// listed below.
				if (SceneSingleton<EnemyManager>.Instance.CheckEnemyAllDead() && CurrentState != eGameState.Success)
				{
					if (CurrentGameMode == eGameMode.Normal)
					{
						// Reaching the tutorial's final step in a Normal-mode stage marks the
						// tutorial as finished and also clears the stage.
						if (UserDataManager.Instance.CurTutorial == eTutorialType.Step5_MoveDownNMissileCount)
						{
							UserDataManager.Instance.CurTutorial = eTutorialType.Finished;

							StartCoroutine(GameClearCoroutine());
							SceneSingleton<GameCameraManager>.Instance.StopFollowBottomEnemy();
							SceneSingleton<TutorialManager>.Instance.IsTUtorialGameClear = true;
						}
						else
						{
							StartCoroutine(GameClearCoroutine());
						}
					}
					else
					{
						eTutorialType curType = UserDataManager.Instance.CurTutorial;

						switch(rawStageData.index)
						{
							case 10000:
								UserDataManager.Instance.CurTutorial = eTutorialType.Step2_ComboNFever;

								StartCoroutine(GameClearCoroutine());
								SceneSingleton<GameCameraManager>.Instance.StopFollowBottomEnemy();
								SceneSingleton<TutorialManager>.Instance.IsTUtorialGameClear = true;
								break;

							case 10001:
								UserDataManager.Instance.CurTutorial = eTutorialType.Step3_LineMatch;

								StartCoroutine(GameClearCoroutine());
								SceneSingleton<GameCameraManager>.Instance.StopFollowBottomEnemy();
								SceneSingleton<TutorialManager>.Instance.IsTUtorialGameClear = true;
								break;

							case 10002:
								UserDataManager.Instance.CurTutorial = eTutorialType.Step4_DoIt;
								
								StartCoroutine(GameClearCoroutine());
								SceneSingleton<GameCameraManager>.Instance.StopFollowBottomEnemy();
								SceneSingleton<TutorialManager>.Instance.IsTUtorialGameClear = true;
								break;

							case 10003:
								// This stage clears only when the last enemy to die has
								// OriginValue 64. Otherwise the enemies are all dead but no clear
								// starts.
								if (enemy.OriginValue == 64)
								{
									UserDataManager.Instance.CurTutorial = eTutorialType.Step5_MoveDownNMissileCount;

									StartCoroutine(GameClearCoroutine());
									SceneSingleton<GameCameraManager>.Instance.StopFollowBottomEnemy();
									SceneSingleton<TutorialManager>.Instance.IsTUtorialGameClear = true;
								}
								break;

							case 10004:
								UserDataManager.Instance.CurTutorial = eTutorialType.Finished;
								
								StartCoroutine(GameClearCoroutine());
								SceneSingleton<GameCameraManager>.Instance.StopFollowBottomEnemy();
								SceneSingleton<TutorialManager>.Instance.IsTUtorialGameClear = true;
								break;
							default:
								break;
						}
					}
				}
			}
		}
	}
	
	void On_EnemyManager_NextWaveMovingEnd(Notification notification)
	{
		this.nextWaveCheck = false;
	}

	void On_BlockManager_MissileFire_Start(Notification notification)
	{
		// The state moves to MissileFire only from Input or BlockMoving. The missile accounting
		// below runs in any case, unless the state is FeverTime or the mode is practice.
		TryChangeState(eGameState.MissileFire);

		if (CurrentState == eGameState.FeverTime || CurrentGameMode == eGameMode.PracticeMode)
		{
			return;
		}

		// Regular missiles are spent before bonus ones. For example, with 1 regular and 2 bonus
		// missiles: the first shot leaves a total of 2; the second leaves 1 and shows the final
		// warning; the third leaves 0 and forces CheckToFinalMissile.
		if (attackCount > 0)
		{
			this.isBonusMissile = false;
			// The backing field is changed directly here, so GameManager_SetAttackCount is posted
			// as the Attack_Count setter posts it; Bonus_Attack goes through its setter and does
			// notify.
			attackCount--;
			SceneSingleton<NotificationCenter>.Instance.PostNotification(Message.GameManager_SetAttackCount);
		}
		else
		{
			this.isBonusMissile = true;
			Bonus_Attack--;
		}
		
		if (this.Attack_Count == 1)
		{
			
			SceneSingleton<UIManager>.Instance.Warning_In2048Puzzle("warning_final_missile", 0.8f );	// 최종 경고
		}

		if (this.Attack_Count <= 0)
		{
			CurrentState = eGameState.CheckToFinalMissile;
		}
	}

	void On_BlockManager_MissileFire_End(Notification notification)
	{
		// During fever the state stays FeverTime and no block is added after a shot.
		if (CurrentState != eGameState.FeverTime)
		{
			TryChangeState(eGameState.Input);
			SceneSingleton<BlockManager>.Instance.CreateBlockToRandomTile();
		}
	}

	void On_EnemyManager_EnemyAttack_Start(Notification notification)
	{
		TryChangeState(eGameState.EnemyMoving);
	}

	void On_EnemyManager_EnemyAttack_End(Notification notification)
	{
		this.CheckNextMoveIsGameOver();
	}

	void On_MissileManager_AllMissileEnded(Notification notification)
	{
		// Failure needs both no missiles left, bonus included, and at least one live enemy. If the
		// last missile kills the last enemy, On_Enemy_Dead's clear path applies instead.
		if (this.Attack_Count <= 0 && SceneSingleton<EnemyManager>.Instance.CheckEnemyAllDead() == false)
		{
			GameOver(FailType.MissileEmpty);
		}
	}

	void On_FeverTime_On(Notification notification)
	{
		TryChangeState(eGameState.FeverTime);
		// The handle is kept so GameReset can stop the timer. FeverTimer moves on to
		// FeverTimeProduction only if this move to FeverTime succeeded.
		feverTimerCoroutine = StartCoroutine(FeverTimer());
		SceneSingleton<BgmSoundManager>.Instance.ChangeBGM(BgmSoundManager.EBgm.Fever);
	}
	

	/// <summary>
	/// 현재 스테이지에 따라서 처리해줘야하는 부분이 다름
	/// </summary>
	/// <param name="notification">Notification.</param>
	void On_EnemyManager_Enemy_GoToTomb(Notification notification)
	{
		// After a tutorial clear has started, enemies sent to the tomb are no longer replaced.
		if(SceneSingleton<TutorialManager>.Instance.IsTUtorialGameClear)
			return;
		
		Debug.Log ("여긴ㅏㅏㅏㅏ");
		Enemy enemy = (Enemy)notification.userInfo["enemy"];

		// In practice mode each enemy sent to the tomb is replaced by a new one.
		if (this.CurrentGameMode == eGameMode.PracticeMode)
		{
			SceneSingleton<EnemyManager>.Instance.CreateEnemy_ForPracticeMode(enemy);
		}
	}
	#endregion

}
