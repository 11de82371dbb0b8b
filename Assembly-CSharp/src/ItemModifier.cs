/// <summary>
/// Describes one modifier: its id, kind, value range, weight, tier and label.
/// </summary>
public class ItemModifier
{
    public int Id;
    public short Kind;
    public float MinValue;
    public float MaxValue;
    public float Weight;
    public int Tier;
    public string Label = string.Empty;
};
