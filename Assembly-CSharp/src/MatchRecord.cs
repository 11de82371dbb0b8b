/// <summary>
/// Mutable record of strings, ranks, long timestamps, Grade and Heading values and an entry list,
/// plus two byte payloads that the setters fill by decoding Base64 text; the payloads and Entries
/// stay null until set.
/// </summary>
public class MatchRecord {
	public string Key;

	public string Name;

	public string Kind;

	public string Category;

	public string Tag;

	public int Rank;

	public string Description;

	public int Priority;

	public long StartedAt;

	public long EndedAt;

	public Grade State;

	public Heading Mode;

	public bool IsActive;

	public int Width;

	public int Height;

	public byte[] Data;

	public byte[] PreviousMatchData;

	public System.Collections.Generic.List<Message> Entries;

    public MatchRecord() : base()  {
        return;
    }

    public void SetPreviousMatchData(string a)  {
        // FromBase64String throws on null or malformed text before the assignment, so
        // PreviousMatchData keeps its old value.
        byte[] bytes = System.Convert.FromBase64String(a);
        this.PreviousMatchData = bytes;

        return;
    }

    public void SetData(string a)  {
        // Same decoding as SetPreviousMatchData; a throw leaves Data unchanged.
        byte[] bytes = System.Convert.FromBase64String(a);
        this.Data = bytes;

        return;
    }
}
