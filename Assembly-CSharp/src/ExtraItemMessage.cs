/// <summary>
/// StatusCode result whose ExtraItem MatchRecord stays null until a caller assigns it.
/// </summary>
public class ExtraItemMessage : StatusCode  {
    public MatchRecord ExtraItem;

    public ExtraItemMessage(string a) : base(a)  {
    }
}
