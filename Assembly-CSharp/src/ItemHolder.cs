/// <summary>
/// Wraps one MatchRecord given at construction, with no way to replace it afterwards.
/// </summary>
public class ItemHolder {
    private MatchRecord item;

    public MatchRecord Item   {
        get   {
            return this.item;
        }
    }

    public ItemHolder(MatchRecord a) : base()  {
        this.item = a;
    }
}
