/*
 * Carries a SessionState parsed from numeric text, an optional item index, and data and signature
 * bytes decoded as UTF-8 on read; a None state means empty.
 */
using System;
using System.Text;

public class TextPayload
{
	public TextPayload(string stateId)
	{
		state = (SessionState)Convert.ToInt32(stateId);
		// Enum ToString gives the member name, or the digits for an undefined number.
		stateName = state.ToString();
	}

	public TextPayload(string stateId, string itemIndexText)
	{
		state = (SessionState)Convert.ToInt32(stateId);
		stateName = state.ToString();
		// The one-argument constructor leaves itemIndex at 0.
		itemIndex = Convert.ToInt32(itemIndexText);
	}

	public SessionState CurrentState
	{
		get
		{
			return state;
		}
	}

	public string DataText
	{
		get
		{
			// Null bytes read as empty text.
			if (Data == null)
			{
				return string.Empty;
			}
			return Encoding.UTF8.GetString(Data);
		}
	}

	public string SignatureText
	{
		get
		{
			if (Signature == null)
			{
				return string.Empty;
			}
			return Encoding.UTF8.GetString(Signature);
		}
	}

	public string StateName
	{
		get
		{
			return stateName;
		}
	}

	public bool IsEmpty
	{
		get
		{
			return state == SessionState.None;
		}
	}

	public bool HasValue
	{
		get
		{
			return !IsEmpty;
		}
	}

	public int ItemIndex
	{
		get
		{
			return itemIndex;
		}
	}

	private SessionState state;

	private string stateName;

	private int itemIndex;

	public byte[] Data;

	public byte[] Signature;

	public string Tag;

}
