/// <summary>
/// Priority levels ordered Low (0), Medium (1) and High (2).
/// </summary>
public enum PriorityLevel
{
	Low,
	Medium,
	High
}
