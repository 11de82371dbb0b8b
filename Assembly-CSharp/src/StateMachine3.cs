/// <summary>
/// Tracks current and previous states for the owner passed to Init; before Init, states receive
/// default(T). ChangeState rejects null or the current state, otherwise ends the old and starts the
/// new, so repeated BeforeState calls alternate between two states.
/// </summary>
public class StateMachine3<T> {
	private T owner = default(T);
	private Lifecycle<T> currentState;
	private Lifecycle<T> previousState;

	public bool ChangeState(Lifecycle<T> a) {
		if (a == null) {
			return false;	
		}
		else if (currentState == a) {
			return false;	
		}
		previousState = currentState;
		if (previousState != null) {
			previousState.End(owner);	
		}
		currentState = a;
		currentState.Start(owner);
		return true;
	}

	public void Init(T a) {
		owner = a;
	}

	public bool BeforeState() {
		return ChangeState(previousState);
	}

	public string StateName {
		get { return currentState != null ? currentState.Description : null; }
	}

	public void Run() {
		if (currentState != null) {
			currentState.Run(owner);
		}
	}
}
