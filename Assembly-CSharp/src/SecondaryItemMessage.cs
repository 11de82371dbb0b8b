/// <summary>
/// StatusCode result whose SecondaryItem MatchRecord stays null until a caller assigns it.
/// </summary>
public class SecondaryItemMessage : StatusCode  {
	public MatchRecord SecondaryItem;

    public SecondaryItemMessage(string a) : base(a)  {
    }
}
