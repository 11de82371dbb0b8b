/// <summary>
/// Two-state switch where Off is 0 and On is 1.
/// </summary>
public enum Switch
{
	Off,
	On
}
