/// <summary>
/// Enum with two members numbered in declaration order: Default is 0 and _06_China is 1.
/// </summary>
public enum SdVersion
{
	Default,
	_06_China,
}
