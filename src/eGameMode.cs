/// <summary>
/// Kind of stage being played.
/// </summary>
public enum eGameMode
{
	Normal,
	PracticeMode,
}
