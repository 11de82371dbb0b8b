using UnityEngine;
public class SettingsRecord
{
    public int Id;
    public string Label = string.Empty;
    public string Detail = string.Empty;
    public bool IsUnderMaintenance = true;
    public void SetJson(JsonReader reader)
    {
        Id = reader.GetInt32("i", 0);
        Label = reader.GetString("n", string.Empty);
        Detail = reader.GetString("d", string.Empty);
        // The server is under maintenance while "m" is 1, and a missing "m" counts as 1. Any other
        // value, such as 0 or 2, means it is open.
        IsUnderMaintenance = 1 == reader.GetInt32("m", 1);
    }
}
