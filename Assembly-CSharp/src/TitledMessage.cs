/// <summary>
/// StatusCode result carrying a Title string that stays null until assigned.
/// </summary>
public class TitledMessage : StatusCode  {
	public string Title;

    public TitledMessage(string a) : base(a)  {
    }
}
