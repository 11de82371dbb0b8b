/// <summary>
/// Response states: Cancelled is -1, Idle and Active are 0 and 1, and errors run from Timeout 10001
/// to ServerFailure 10008; None aliases Idle.
/// </summary>
public enum ResponseStatus
{
	Cancelled = -1,
	Idle,
	Active,
	Timeout = 10001,
	NetworkFailure,
	InvalidToken,
	NotFound,
	Forbidden,
	Conflict,
	RateLimited,
	ServerFailure,
	None = Idle
}
