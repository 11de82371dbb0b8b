/// <summary>
/// Session states: local ones from 0 to 7, Closed 14 and Reopened 15, and remote commands from 2000
/// to 2003; None aliases Idle.
/// </summary>
public enum SessionState
{
	Idle,
	Loading,
	Ready,
	Paused,
	Running,
	Stopped,
	Failed,
	Cancelled,
	Closed = 14,
	Reopened,
	RemoteStart = 2000,
	RemoteStop,
	RemotePause,
	RemoteResume,
	None = Idle
}
