/*
 * Holds an ErrorCode parsed from numeric text, plus a label.
 */
using System;

public class CodeLabel
{
	public CodeLabel(string codeText, string label)
	{
		// Non-numeric text throws; null text becomes code 0.
		Code = (ErrorCode)(Convert.ToInt32(codeText));
		Label = label;
	}

	public ErrorCode CurrentCode
	{
		get
		{
			return Code;
		}
	}

	public string CurrentLabel
	{
		get
		{
			return Label;
		}
	}

	public ErrorCode Code;

	public string Label;

}
