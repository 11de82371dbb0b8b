/*
 * Tracks a deadline as a Unix timestamp; IsValid holds only while the current universal time is
 * before it.
 */
using UnityEngine;

public class Expiration
{
	public int Duration;

	public bool IsValid ()
	{
		return GameContext.UniversalTimeToUnixTimeStamp () < Deadline.Value;
	}

	public SecureLong StartTime = new SecureLong ();
	public SecureLong Deadline = new SecureLong ();
}
