/// <summary>
/// Holds one key and value of a JSON object, parsing them from key:value text and writing them back
/// out in that form.
/// </summary>
public class JsonPair
{
    public string Key;
    public JsonValue Value;

    public void FromString (string text)
    {
        text = text.Trim ();
        var parts = JsonHelper._Split (text, ':', true);
        // Any text that does not split into exactly two pieces on the colon is rejected.
        if (parts.Length != 2) {
            throw new System.Exception ("Bad JSON Object: " + text);
        }
        // Every double quote is removed from the key, not only the surrounding ones.
        Key = parts [0].Trim ().Replace ("\"", string.Empty);
        Value = new JsonValue ();
        Value.FromString (parts [1]);
    }

    public JsonPair (string text)
    {
        FromString (text);
    }

    public JsonPair (string key, JsonValue value)
    {
        Key = key;
        Value = value;
    }

    public override string ToString ()
    {
        // A null Value is written as the literal null.
        return "\"" + Key + "\":" + (Value == null ? "null" : Value.ToString ());
    }
}
