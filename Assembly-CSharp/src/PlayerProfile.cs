/*
 * Holds a player's two ids, name and server number, filling them from a JSON reader and writing
 * them back as a JSON string under the same four keys. The ids live in SecureLong fields reached
 * through properties, and the name is Base64-encoded in both directions.
 */
using System;
using System.Text;

public class PlayerProfile
{
    public long PlayerId
    {
        get
        {
            return this.playerIdValue.Value;
        }
        set
        {
            this.playerIdValue.Value = value;
        }
    }
    public long GameId
    {
        get
        {
            return this.gameIdValue.Value;
        }
        set
        {
            this.gameIdValue.Value = value;
        }
    }
    private SecureLong playerIdValue;
    private SecureLong gameIdValue;
    public string PlayerName;
    public int ServerId;
    public PlayerProfile()
    {
        this.playerIdValue = new SecureLong();
        this.gameIdValue = new SecureLong();
        this.PlayerName = string.Empty;
    }

    public void SetJson(JsonReader reader)
    {
        this.PlayerId = reader.GetInt64("nPlayerID", 0L);
        this.GameId = reader.GetInt64("nGameID", 0L);
        this.PlayerName = reader.GetString("sName", "Unknown HERO");
        // The fallback name is kept as plain text, while any other value must be valid Base64 or
        // FromBase64String throws.
        if (this.PlayerName.CompareTo("Unknown HERO") != 0)
        {
            this.PlayerName = Encoding.Default.GetString(Convert.FromBase64String(this.PlayerName));
        }
        this.ServerId = reader.GetInt32("nServerId", 0);
        // A missing key gives 0, so 0 or any negative value such as -3 becomes server 1.
        if (this.ServerId < 1)
        {
            this.ServerId = 1;
        }
    }

    public string GetJson()
    {
        StringBuilder builder = new StringBuilder();
        builder.Append("{\"");
        builder.Append("nPlayerID");
        builder.Append("\":");
        builder.Append(this.PlayerId.ToString());
        builder.Append(",\"");
        builder.Append("nGameID");
        builder.Append("\":");
        builder.Append(this.GameId.ToString());
        builder.Append(",\"");
        builder.Append("sName");
        builder.Append("\":\"");
        // Base64 output holds only letters, digits, '+', '/' and '=', so the name needs no JSON
        // escaping inside the quotes.
        builder.Append(Convert.ToBase64String(Encoding.Default.GetBytes(this.PlayerName)));
        builder.Append("\"");
        builder.Append(",\"");
        builder.Append("nServerId");
        builder.Append("\":");
        builder.Append(this.ServerId.ToString());
        builder.Append("}");
        return builder.ToString();
    }
}
