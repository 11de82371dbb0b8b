/// <summary>
/// Holds a status code, label and optional detail, set only through the constructors; a status of
/// zero marks the entry as empty.
/// </summary>
public class StatusEntry
{
	private int status;

	private string label;

	private DetailData detail;

	public string Label => label;

	public bool IsNotEmpty => !IsEmpty;

	/// <summary>
	/// Only status decides emptiness, so a zero status counts as empty even with a label or detail
	/// set.
	/// </summary>
	public bool IsEmpty => status == 0;

	public DetailData Detail => detail;

	public int Status => status;

	public StatusEntry(int status, string label)
	{
		this.status = status;
		this.label = label;
	}

	public StatusEntry(int status, string label, DetailData detail)
		: this(status, label)
	{
		this.detail = detail;
	}
}
