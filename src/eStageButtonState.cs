/// <summary>
/// Look of a stage button: playable, cleared (check / star, with or without the reveal
/// animation), locked, or gated by subscription, an ad or a link.
/// </summary>
public enum eStageButtonState
{
	Normal,
	Check,
	CheckAnimation,
	Star,
	StarAnimation,
	Lock,
	Subscription,
	Ads,
	Free,
}
