/*
 * Wraps a ResponseStatus parsed from numeric text and treats ResponseStatus.None as unassigned.
 */
using System;

public class OptionalSlot
{
	public bool IsAssigned
	{
		get
		{
			return !IsUnassigned;
		}
	}

	public bool IsUnassigned
	{
		get
		{
			return slot == ResponseStatus.None;
		}
	}

	public ResponseStatus CurrentSlot
	{
		get
		{
			return slot;
		}
	}

	public OptionalSlot(string slotText)
	{
		// Null text parses to 0; non-numeric text throws a FormatException.
		slot = (ResponseStatus)(Convert.ToInt32(slotText));
	}

	private ResponseStatus slot;

}
