/// <summary>
/// Holds one reward's id, amount and currency as plain ints.
/// </summary>
public class RewardData
{
    public int RewardId;
    public int Amount;
    public int Currency;
};
