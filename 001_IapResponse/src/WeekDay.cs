/// <summary>
/// Monday is 0 here, unlike System.DayOfWeek, where Sunday is 0.
/// </summary>
public enum WeekDay
{
	Monday,
	Tuesday,
	Wednesday,
	Thursday,
	Friday,
	Saturday,
	Sunday
}
