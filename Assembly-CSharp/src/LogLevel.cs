/// <summary>
/// Log severities ordered from Debug (0) up to Error (3).
/// </summary>
public enum LogLevel
{
	Debug,
	Info,
	Warning,
	Error
}
