/// <summary>
/// Holds one event's id and its title, body and footer text.
/// </summary>
public class EventData
{
    public int EventId;
    public string Title = string.Empty;
    public string Body = string.Empty;
    public string Footer = string.Empty;
};
