/// <summary>
/// Parse outcome where Default is 0 and Invalid is -1.
/// </summary>
public enum ParseResult
{
	Default,
	Invalid = -1
}
