/*
 * A string-keyed state machine where callers register enter, update and exit callbacks per state
 * name. ChangeState runs the old state's exit and then the new state's enter, and Run calls the
 * current state's update each tick. The current entry is cached in a field, so Run and the next
 * exit use it without a lookup, and an optional handler hears each change with the old and new
 * names.
 */
using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// Simple FSM, changable status.
/// 1, record status, run status
/// 2, status change handling
/// </summary>
public class StateMachine2
{
    public delegate void StateAction();
    public delegate void StateChangedHandler(string o, string n);

    // status handling
    private class StateEntry
    {
        public StateAction EnterAction;
        public StateAction UpdateAction;
        public StateAction ExitAction;
    }

    private Dictionary<string, StateEntry> states = new Dictionary<string, StateEntry>();

    /// <summary>
    /// An empty string means no state, so ChangeState("") from a fresh or reset machine returns
    /// false.
    /// </summary>
    private string currState = string.Empty;
    private string prevState = string.Empty;

    /// <summary>
    /// Cached entry for currState; it is null when that name has no registered entry, and then the
    /// change still succeeds but no callbacks run.
    /// </summary>
    private StateEntry state = null;
    
    //--------------------------------------------------
    public StateMachine2()
    {
        Reset();
    }

    public string CurrentState
    {
        get
        {
            return currState;
        }
    }

    public void Reset()
    {
        currState = string.Empty;
        prevState = string.Empty;
        state = null;
    }

    //--------------------------------------------------
    
    public void AddState(string name, StateAction onstart, StateAction onrun = null, StateAction onend = null)
    {
        StateEntry s = new StateEntry();
        s.EnterAction = onstart;
        s.UpdateAction = onrun;
        s.ExitAction = onend;

        // Dictionary.Add throws on a duplicate name, so a name must be removed with DelState
        // before it is registered again.
        states.Add(name, s);
    }

    public void DelState(string name)
    {
        // Removing the current state leaves its cached entry, so its update and exit still run
        // until the next change.
        states.Remove(name);
    }

    /// <summary>
    /// When state from prev change to curr, prev state's end will be invoked, curr
    /// state's start will be invoked.
    /// </summary>
    /// <param name="state">State.</param>
    public bool ChangeState(string state)
    {
        if (state == null)
            return false;

        // Re-entering the current state runs no exit or enter and does not call the handler.
        if (currState == state)
            return false;

        prevState = currState;
        // EndState must run before currState and the cache change, or the exit of the new state
        // would run instead.
        EndState();
        currState = state;
        StartState();


        if (onChange != null)
            onChange(prevState, currState);

        return true;
    }

    /// <summary>
    /// For poll mode.
    /// </summary>
    // Other names the stage pieces use for ChangeState and the previous state.
    public bool Trigger(string state) { return ChangeState(state); }
    public bool Push(string state) { return ChangeState(state); }
    public bool Enter(string state) { return ChangeState(state); }
    public bool Exit(string state) { return ChangeState(state); }
    public bool Send(string state) { return ChangeState(state); }
    public bool Notify(string state) { return ChangeState(state); }
    public bool Post(string state) { return ChangeState(state); }
    public bool Fire(string state) { return ChangeState(state); }
    public bool QueueState(string state) { return ChangeState(state); }
    /// <summary>
    /// Example: after A then B, prevState is A, so this returns to A; prevState is then B, so a
    /// second call toggles back.
    /// </summary>
    public bool RestorePreviousState() { return ChangeState(prevState); }
    public string GetLastEvent() { return prevState; }

    public void Run()
    {
        UpdateState();
    }

    public void SetChangeHandler(StateChangedHandler func)
    {
        onChange = func;
    }

    #region call func

    private void StartState()
    {
        state = null;
        if (states.TryGetValue(currState, out state))
        {
            if (state.EnterAction != null)
                state.EnterAction();
        }
    }

    private void UpdateState()
    {
        if (state != null)
        {
            if (state.UpdateAction != null)
                state.UpdateAction();
        }
    }

    private void EndState()
    {
        if (state != null)
        {
            if (state.ExitAction != null)
                state.ExitAction();
        }
    }

    #endregion

    //------------------------------------------

    private StateChangedHandler onChange;
}
