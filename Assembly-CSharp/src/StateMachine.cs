using System.Collections.Generic;

public class StateMachine
{
    // State data class
    private class StateEntry
    {
        public StateAction EnterAction;
        public StateAction UpdateAction;
        public StateAction ExitAction;
        public StateEntry() { }
    }

    // This stores all state data
    private Dictionary<string, StateEntry> StateMap = new Dictionary<string, StateEntry>( );

    // This handles state change callbacks
    public delegate void StateChangedHandler( string last, string next );
    private StateChangedHandler handleChange;
    /// <summary>
    /// Replaces any earlier handler, so only one listener is kept.
    /// </summary>
    public void SetChangeHandler( StateChangedHandler callback ) { handleChange = callback; }

    // Current and Next state
    private string nextState = "none";
    /// <summary>
    /// Unlike SetNextState, this accepts any name; an unregistered one still becomes current on the
    /// next tick, with no callbacks.
    /// </summary>
    public string NextState { set { nextState = value; } get { return nextState; } }
    private string currentState = "none";
    public string CurrentState { get { return currentState; } }
    private string prevState = "none";

    // Delegate format
    public delegate void StateAction( );

    public StateMachine()
    {
        // Add the none state
        AddState( "none", null, null, null );
    }

    // Initialize a state
    public void AddState( string name, StateAction startDel, StateAction updateDel, StateAction endDel )
    {
        StateEntry data = new StateEntry( );
        data.EnterAction = startDel;
        data.UpdateAction = updateDel;
        data.ExitAction = endDel;
        // Dictionary.Add throws on a duplicate name, including "none", which the constructor
        // already registers.
        StateMap.Add( name, data );
    }

    // Remove a state
    public void DelState( string name ) { StateMap.Remove( name ); }

    // Process state changes
    // Run it only once in the main update loop
    public void Run() { ProcessState( ); }

    // Set next state manually
    public void SetNextState( string name ) { if ( StateMap.ContainsKey( name ) ) nextState = name; }

    // Clear the current and next state
    public void Reset()
    {
        // Both become equal, so no transition is queued and the old state's exit callback never
        // runs.
        currentState = string.Empty;
        nextState = string.Empty;
    }

    // Private state handler
    private void ProcessState()
    {
        // If a change is queued
        if ( currentState != nextState )
        {
            // End the current state
            EndState( currentState );
            // Record the state change
            prevState = currentState;
            // Set and start the new state
            currentState = nextState;
            // A transition tick runs exit and enter but no update; the new state's update first
            // runs on the following tick.
            StartState( currentState );

            // State change callback
            // You can handle it per instance of state machine here
            if ( handleChange != null )
                handleChange( prevState, currentState );
        }
        else
            UpdateState( currentState );
    }

    /// <summary>
    /// Unregistered names and null callbacks are skipped without error.
    /// </summary>
    void StartState( string name ) { StateEntry tmp = null; if ( StateMap.TryGetValue( name, out tmp ) ) { if ( tmp.EnterAction != null ) tmp.EnterAction( ); } }
    void EndState( string name ) { StateEntry tmp = null; if ( StateMap.TryGetValue( name, out tmp ) ) { if ( tmp.ExitAction != null ) tmp.ExitAction( ); } }
    void UpdateState( string name ) { StateEntry tmp = null; if ( StateMap.TryGetValue( name, out tmp ) ) { if ( tmp.UpdateAction != null ) tmp.UpdateAction( ); } }
}
