/// <summary>
/// How a stage was cleared; None (0) = not cleared.
/// </summary>
public enum eStageSuccessType
{
	None = 0,
	Normal,
	Perfact,
}
