/// <summary>
/// Phase of a pointer as InputController tracks it.
/// </summary>
public enum EInputState
{
	NONE,
	BEGIN,
	STAY,
	DRAG,
	DRAG_END,
	END,
}
