/// <summary>
/// What clears a stage (StageData.Success_Condition).
/// </summary>
public enum eSuccessCondition
{
	AllWaveClear,
	KillingAs,
}
