/// <summary>
/// Swipe direction of the board input; None (0) is no move.
/// </summary>
public enum MoveDirection
{
	None = 0,
	Up,
	Down,
	Left,
	Right,
}
