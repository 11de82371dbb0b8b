using UnityEngine;
public class SettingsRecord
{
    public int Id;
    public string Label = string.Empty;
    public string Detail = string.Empty;
    public bool IsEnabled = true;
    public void SetJson(JsonReader reader)
    {
        Id = reader.GetInt32("i", 0);
        Label = reader.GetString("n", string.Empty);
        Detail = reader.GetString("d", string.Empty);
        // Any value of "m" other than 1, such as 0 or 2, disables the entry.
        IsEnabled = 1 == reader.GetInt32("m", 1);
    }
}
