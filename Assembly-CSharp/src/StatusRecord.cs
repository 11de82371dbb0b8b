/// <summary>
/// Parses numeric code and status strings into an integer code and a ToggleState2.
/// </summary>
public class StatusRecord
{
  protected ToggleState2 Status;
  protected int Code;

  public int CodeValue
  {
    get
    {
      return this.Code;
    }
  }

  public ToggleState2 CurrentStatus
  {
    get
    {
      return this.Status;
    }
  }

  public bool IsUnset
  {
    get
    {
      return CurrentStatus == ToggleState2.Null;
    }
  }

  public bool IsSuccess
  {
    get
    {
      // Any status other than ToggleState2.Null counts as success.
      return !this.IsUnset;
    }
  }

  public StatusRecord(string code, string status)
  {
    // Non-numeric text throws FormatException; a null string yields 0.
    this.Code = System.Convert.ToInt32(code);
    this.Status = (ToggleState2) System.Convert.ToInt32(status);
  }
}
