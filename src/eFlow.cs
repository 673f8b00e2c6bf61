/// <summary>
/// Where the player is in the menus. ModeSelect is the default (0), so a first launch can use the
/// mode buttons.
/// </summary>
public enum eFlow
{
	ModeSelect = 0,
	PressToStart,
	StageSelect,
	InGame,
}
