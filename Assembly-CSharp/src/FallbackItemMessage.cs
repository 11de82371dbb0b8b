/// <summary>
/// StatusCode result whose FallbackItem MatchRecord stays null until a caller assigns it.
/// </summary>
public class FallbackItemMessage : StatusCode  {
	public MatchRecord FallbackItem;

    public FallbackItemMessage(string a) : base(a)  {
    }
}
