/// <summary>
/// Holds one resource's amounts of wood, stone and iron, its display strings, and its yield,
/// capacity, cost, time and level. Its two bonus slots start at zero.
/// </summary>
public class ResourceData
{
    public int Wood;
    public string Key = string.Empty;
    public string Label = string.Empty;
    public string Icon = string.Empty;
    public string Sprite = string.Empty;
    public int Stone;
    public string Description = string.Empty;
    public string Sound = string.Empty;
    public string Model = string.Empty;
    public int Iron;
    public float Yield;
    public int Capacity;
    public int Storage;
    public int Cost;
    public int[] Bonuses = new int[2];
    public string Category = string.Empty;
    public int Time;
    public int Workers;
    public int ResourceLevel;
};
