/// <summary>
/// Holds a Pattern2 status and an enabled flag; IsOk is true only for Pattern2.None.
/// </summary>
public class StatusChecker
{
	public Pattern2 Status;

	public bool Enabled;

	public bool IsOk
	{
		get
		{
			if (Status == Pattern2.None)
			{
				return true;
			}
			return false;
		}
	}

}
