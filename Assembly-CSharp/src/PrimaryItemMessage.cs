/// <summary>
/// StatusCode result whose PrimaryItem MatchRecord stays null until a caller assigns it.
/// </summary>
public class PrimaryItemMessage : StatusCode  {
	public MatchRecord PrimaryItem;

    public PrimaryItemMessage(string a) : base(a)  {
    }
}
