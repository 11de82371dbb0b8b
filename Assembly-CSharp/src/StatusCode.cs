/*
 * Wraps an ErrorCode given directly or as numeric text and caches its enum name; it counts as
 * empty when the code equals the enum's default value.
 */
using System;

public class StatusCode
{
	private ErrorCode code;

	private string stringCode;

	public StatusCode(ErrorCode code)
	{
		SetCode(code);
	}

	public StatusCode(string rawCode)
	{
		// A null string converts to 0, which gives the default (empty) code; non-numeric text
		// throws.
		SetCode((ErrorCode)Convert.ToInt32(rawCode));
	}

	private void SetCode(ErrorCode code)
	{
		this.code = code;
		stringCode = this.code.ToString();
	}

	public ErrorCode Level
	{
		get
		{
			return code;
		}
	}

	public string Code
	{
		get
		{
			return stringCode;
		}
	}

	public bool IsEmpty
	{
		get
		{
			return code == default(ErrorCode);
		}
	}

	public bool IsNotEmpty
	{
		get
		{
			return !IsEmpty;
		}
	}
}
