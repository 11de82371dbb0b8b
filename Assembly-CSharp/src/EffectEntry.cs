/// <summary>
/// Describes one effect: its id, duration, stack count, chance and key.
/// </summary>
public class EffectEntry
{
    public int EffectId;
    public int Duration;
    public short Stacks;
    public float Chance;
    public string Key = string.Empty;
};
