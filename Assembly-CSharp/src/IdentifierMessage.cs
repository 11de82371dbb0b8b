/// <summary>
/// StatusCode result whose identifier stays null until SetId stores it; Identifier only reads it
/// back.
/// </summary>
public class IdentifierMessage : StatusCode  {
    private string identifier;

    public string Identifier   {
        get   {
            return this.identifier;
        }
    }

    public IdentifierMessage(string a) : base(a)  {
    }

    public void SetId(string a)  {
        this.identifier = a;
    }
}
