/// <summary>
/// Holds a character's eight situation lines, from greeting through farewell, each empty by
/// default.
/// </summary>
public class DialogueLines
{
    public string Greeting = string.Empty;
    public string Idle = string.Empty;
    public string Attack = string.Empty;
    public string Hurt = string.Empty;
    public string Death = string.Empty;
    public string Victory = string.Empty;
    public string Taunt = string.Empty;
    public string Farewell = string.Empty;
};
