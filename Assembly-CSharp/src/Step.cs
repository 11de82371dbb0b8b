/// <summary>
/// Ordered steps numbered from 1, so First is 1 and Fourth is 4.
/// </summary>
public enum Step
{
	First = 1,
	Second,
	Third,
	Fourth
}
