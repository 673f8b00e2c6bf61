/// <summary>
/// Tutorial progress: step i has the value i (UI_StageSelect compares with 1..5); Finished follows them.
/// </summary>
public enum eTutorialType
{
	Step1_2048 = 1,
	Step2_ComboNFever = 2,
	Step3_LineMatch = 3,
	Step4_DoIt = 4,
	Step5_MoveDownNMissileCount = 5,
	Finished = 6,
}
