/// <summary>
/// Visibility flag where Hidden is 0 and Shown is 1.
/// </summary>
public enum ShowMode
{
	Hidden,
	Shown
}
