/*
 * Holds 236 integer slots, each wrapped in a ProtectedInt, read and written by index, saved as a
 * bracketed comma list like "[0,5,...]" that SetLoadBinary restores from parsed JSON numbers.
 */
using UnityEngine;
using System.Collections;

public class SlotBank
{
	public bool IsEnabled = false;
	public bool IsLocked = false;
	private ProtectedInt[] slots = new ProtectedInt[236];

	public SlotBank ()
	{
		for (int i = 0; i < slots.Length; ++i) {
			slots [i] = new ProtectedInt ();
		}
	}

	public int this [int index] {
		set {
			slots [index].Value = value;
		}

		get {
			return slots [index].Value;
		}
	}

	public int Capacity {
		get {
			return slots.Length;
		}
	}

	public string GetSaveBinary ()
	{
		string rs = "[";
		for (int i = 0; i < slots.Length; ++i) {
			if (i > 0) {
				rs += ",";
			}
			rs += slots [i].Value;
		}
		rs += "]";
		return rs;
	}

	public void SetLoadBinary (System.Collections.ArrayList dlist)
	{
		JsonReader dt = null;
		for (int i = 0; i < dlist.Count; ++i) {
			dt = dlist [i] as JsonReader;
			// The double is truncated toward zero by the cast; slots beyond the list's count keep
			// their previous values.
			slots [i].Value = (int)dt.DoubleValue;
		}
	}
}
