/*
 * Defines the game's message names as public static strings on one class, grouped by the component
 * or event they belong to. Each field holds a name string, so two places that use the same field
 * compare equal strings. Most values repeat the field name exactly. Where a value differs from its
 * field name, matching goes by the stored string and not by the field name.
 */
using UnityEngine;

/// <summary>
/// Holds no instance state; every member is a static string field, and none is const or readonly.
/// </summary>
public class Message
{
	/// <summary>
	/// Ads names: one for a finished watch and one for a finished request.
	/// </summary>
	public static string AdsManager_Ads_WatchFinished = "AdsManager_Ads_WatchFinished";
	public static string AdsManager_Ads_RequestFinished = "AdsManager_Ads_RequestFinished";
	
	public static string NativeAdObject_Button_Clicked = "NativeAdObject_Button_Clicked";
	
	public static string TileManager_Init = "TileManager_Init";
	public static string TileManager_BlockCantMove = "TileManager_BlockCantMove";
	
	/// <summary>
	/// Game flow names, from init and start through turns and waves to clear, game over and reset,
	/// alongside state change and press-to-start.
	/// </summary>
	public static string GameManager_NextWave = "GameManager_NextWave";
	public static string GameManager_NextTurn = "GameManager_NextTurn";
	public static string GameManager_GameClear = "GameManager_GameClear";
	public static string GameManager_LineOverProduction = "GameManager_LineOverProduction";
	public static string GameManager_GameOver = "GameManager_GameOver";	
	public static string GameManager_GameStart = "GameManager_GameStart";
	public static string GameManager_GameReset = "GameManager_GameReset";
	public static string GameManager_GameInit = "GameManager_GameInit";
	public static string GameManager_SetAttackCount = "GameManager_SetAttackCount";
	public static string GameManager_NextMoveIsGameOver = "GameManager_NextMoveIsGameOver";		
	public static string GameManager_ChangeState = "GameManager_ChangeState";
	public static string GameManager_PressToStart = "GameManager_PressToStart";
	/// <summary>
	/// The value reads GameManager_BonusAttackAdd, not the field name, so anything matching on the
	/// literal text must use that value.
	/// </summary>
	public static string GameManager_SetBonusAttackCnt = "GameManager_BonusAttackAdd";
	public static string GameManager_ComingSoon = "GameManager_ComingSoon";

	/// <summary>
	/// Start and end pairs bracket block movement and missile firing; the EnemyManager attack names
	/// below follow the same pairing.
	/// </summary>
	public static string BlockManager_BlockMoveStart = "BlockManager_BlockMoveStart";
	public static string BlockManager_AllBlockMoveEnded = "BlockManager_AllBlockMoveEnded";
	public static string BlockManager_MissileFire_Start = "BlockManager_MissileFire_Start";
	public static string BlockManager_MissileFire_End = "BlockManager_MissileFire_End";
	
	public static string EnemyManager_NextWaveMovingEnd = "EnemyManager_NextWaveMovingEnd";
	public static string EnemyManager_EnemyAttack_Start = "EnemyManager_EnemyAttack_Start";
	public static string EnemyManager_EnemyAttack_End = "EnemyManager_EnemyAttack_End";
	
	/// <summary>
	/// The value is EnemyManager_Enemy_GoTomb, shorter than the field name; comparisons see only
	/// this value.
	/// </summary>
	public static string EnemyManager_Enemy_GoToTomb = "EnemyManager_Enemy_GoTomb";
	
	public static string Block_Disable = "Block_Disable";
	
	/// <summary>
	/// Input names: drag, press start and press end, plus the attack button click.
	/// </summary>
	public static string Input_Drag = "Input_Drag";
	public static string AttackButton_OnClick = "AttackButton_OnClick";
	public static string Input_PressStart = "Input_PressStart";	
	public static string Input_PressEnd = "Input_PressEnd";
	
	public static string MissileManager_AllMissileEnded = "MissileManager_AllMissileEnded";
	public static string ComboManager_AddCombo = "ComboManager_AddCombo";
	
	public static string EnemySkill_End = "EnemySkill_End";
	
	public static string Enemy_Dead = "Enemy_Dead";
	public static string Enemy_Hit = "Enemy_Hit";
	public static string MissileObject_Disable = "MissileObject_Disable";
	public static string MissileObject_Fire = "MissileObject_Fire";
	
	/// <summary>
	/// Fever time comes as an on/off pair, like the popup open/close names below.
	/// </summary>
	public static string FeverTime_On = "FeverTime_On";
	public static string FeverTime_Off = "FeverTime_Off";
	
	public static string AdsPopup_YesButton_OnClicked = "AdsPopup_YesButton_OnClicked";
	public static string AdsPopup_NoButton_OnClicked = "AdsPopup_NoButton_OnClicked";
	
	public static string Popup_Open = "Popup_Open";
	public static string Popup_Close = "Popup_Close";
	
	public static string AdsReward_GET = "AdsReward_GET";
	
	public static string MissileCount_AlphaAppear_Finished = "MissileCount_AlphaAppear_Finished";
	/// <summary>
	/// On_Puase is kept as spelled, and its field name and value are identical.
	/// </summary>
	public static string On_Puase = "On_Puase";
	public static string Tutorial_End = "Tutorial_End";
	
	public static string Language_Change = "Language_Change";

	public static string On_SelectMode = "On_SelectMode";
	public static string On_SelectStage = "On_SelectStage";
	
	public static string OnClick_TutorialModeButton = "OnClick_TutorialModeButton";
	public static string OnClick_StageModeButton = "OnClick_StageModeButton";
	
	/// <summary>
	/// Subscription names: two popup creation names, one of them for the full variant, and a state
	/// update name.
	/// </summary>
	public static string Create_Subscription_Popup = "Create_Subscription_Popup";
	public static string Create_Subscription_Full_Popup = "Create_Subscription_Full_Popup";
	
	public static string Update_Subscription_State = "Update_Subscription_State";
}
