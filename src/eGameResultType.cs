/// <summary>
/// Result shown by the game result popup.
/// </summary>
public enum eGameResultType
{
	NormalWin,
	PerfactWin,
	LineOverFail,
	MissileEmptyFail,
}
