/// <summary>
/// Wraps a string fixed at construction and exposes it read-only through Text.
/// </summary>
public class TextHolder {
    private string text;

    public TextHolder(string a) : base()  {
        this.text = a;
    }

    public string Text   {
        get   {
            return this.text;
        }
    }
}
