/// <summary>
/// Size choices ordered Small (0), Medium (1) and Large (2).
/// </summary>
public enum SizeOption
{
	Small,
	Medium,
	Large
}
