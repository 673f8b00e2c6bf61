/// <summary>
/// Picture tutorials TutorialManager can show.
/// </summary>
public enum eImageTutorial
{
	IMAGE_2048,
	IMAGE_LONGTOUCH,
	IMAGE_COMBO_FEVER,
	IMAGE_LINEMATCH,
	IMAGE_MOVEDOWN,
	IMAGE_MISSILECOUNT,
}
