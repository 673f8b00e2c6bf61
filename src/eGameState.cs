/// <summary>
/// States of GameManager's machine, in the order a stage flows through them.
/// </summary>
public enum eGameState
{
	PressToStart,
	StartProduction,
	Input,
	BlockMoving,
	MissileFire,
	EnemyMoving,
	UseEnemySkill,
	FeverTimeProduction,
	FeverTime,
	CheckToFinalMissile,
	Success,
	Fail,
}
