/*
 * Holds a ToggleState2 code parsed from a numeric result string.
 */
using UnityEngine;

public class AN_InvitationInboxCloseResult : MonoBehaviour {


	private ToggleState2  _resultCode;
	
	
	public AN_InvitationInboxCloseResult(string result)  {
		// Non-numeric text throws, and the cast keeps undefined numbers as they are.
		_resultCode = (ToggleState2) System.Convert.ToInt32(result);
	}
	
	public ToggleState2 ResultCode {
		get {
			return _resultCode;
		}
	}
}
