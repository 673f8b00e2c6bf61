/// <summary>
/// Step of the in-game tutorial guide: swipe right, swipe down, press; None when done.
/// </summary>
public enum eTutorialStep
{
	None,
	RightMove,
	DownMove,
	Press,
}
