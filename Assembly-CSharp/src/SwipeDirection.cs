/// <summary>
/// Up 0, Right 1, Down 2, Left 3. Reordering changes the stored values.
/// </summary>
public enum SwipeDirection
{
	Up,
	Right,
	Down,
	Left,
	// Play Games connection states (GooglePlayConnection.State) carry the same values.
	STATE_UNCONFIGURED = Up,
	STATE_DISCONNECTED = Right,
	STATE_CONNECTING = Down,
	STATE_CONNECTED = Left
}
