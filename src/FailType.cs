/// <summary>
/// Why a stage was lost.
/// </summary>
public enum FailType
{
	LineOver,
	MissileEmpty,
	Kill,
}
