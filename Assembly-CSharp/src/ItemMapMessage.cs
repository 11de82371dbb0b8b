/// <summary>
/// StatusCode result mapping string keys to MatchRecords; ItemsByKey stays null until assigned.
/// </summary>
public class ItemMapMessage : StatusCode  {
	public System.Collections.Generic.Dictionary<string, MatchRecord> ItemsByKey;

    public ItemMapMessage(string a) : base(a)  {
    }
}
