/// <summary>
/// Up 0, Right 1, Down 2, Left 3. Reordering changes the stored values.
/// </summary>
public enum SwipeDirection
{
	Up,
	Right,
	Down,
	Left
}
