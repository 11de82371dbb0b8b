/*
 * Two coroutine enumerators used by ConnectionController2. ConnectRoutine sets the owner's
 * hasEnabled flag and tries to connect. On success it waits ten seconds and then clears the flag;
 * on failure it asks the player whether to disconnect. LoadPanelsRoutine waits for the end of the
 * frame, then shows the loading panel and saves the game. Each keeps its position in an integer
 * state that MoveNext reads and then resets.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public partial class ConnectionController2 : UiPanel
{
    private sealed partial class ConnectRoutine : System.Collections.IEnumerator, System.IDisposable, System.Collections.Generic.IEnumerator<object>
    {
        public bool MoveNext()
        {
            // The state is read and then set to -1 before any work. If a step throws, or no new
            // state is set, the next MoveNext falls through and returns false.
            int step = this.StateIndex;
            this.StateIndex = -1;
            switch (step)
            {
                case 0:
                    this.Owner.hasEnabled = true;
                    // On a successful connect the routine yields a ten-second wait. When run as a
                    // Unity coroutine, the next MoveNext (state 1) comes after that delay and
                    // clears hasEnabled again.
                    if (ConnectionManager.Connect())
                    {
                        this.CurrentResult = new WaitForSeconds(10f);
                        // If Dispose has already run, the state stays -1, so the routine ends
                        // instead of resuming.
                        if (!this.IsDisposed)
                        {
                            this.StateIndex = 1;
                        }
                        return true;
                    }
                    // A failed connect ends the routine at once with hasEnabled still true, and
                    // the player's yes/no answer goes to the owner's OnAskDisconnect.
                    MessagePopup.SimpleYesNoMsg("#MSG_CONNECT_TIMEOUT", new MessagePopup.ChoiceCallback(this.Owner.OnAskDisconnect));
                    return false;
                case 1:
                    this.Owner.hasEnabled = false;
                    return false;
            }
            return false;
        }

        object System.Collections.IEnumerator.Current
        {
            [System.Diagnostics.DebuggerHiddenAttribute]
            get
            {
                return this.CurrentResult;
            }
        }

        [System.Diagnostics.DebuggerHiddenAttribute]
        public void Reset()
        {
            // Rewinding is not supported, so running the sequence again needs a fresh instance.
            throw new System.NotSupportedException();
        }
    }

    private sealed class LoadPanelsRoutine : System.Collections.IEnumerator, System.IDisposable, System.Collections.Generic.IEnumerator<object>
    {
        internal object current;
        internal bool disposing;
        internal int state;

        [System.Diagnostics.DebuggerHiddenAttribute]
        public void Reset()
        {
            throw new System.NotSupportedException();
        }

        [System.Diagnostics.DebuggerHiddenAttribute]
        public LoadPanelsRoutine()
        {
        }

        public bool MoveNext()
        {
            int step = this.state;
            this.state = -1;
            switch (step)
            {
                case 0:
                    // Yielding WaitForEndOfFrame holds back the panel switch and the save until
                    // the current frame has finished.
                    this.current = new WaitForEndOfFrame();
                    if (!this.disposing)
                    {
                        this.state = 1;
                    }
                    return true;
                case 1:
                    UiPanel.Show("LoadingPanel");
                    MonetizationManager.Instance.SaveGame();
                    // State -1 makes any further MoveNext return false.
                    this.state = -1;
                    break;
            }
            return false;
        }

        object System.Collections.IEnumerator.Current
        {
            [System.Diagnostics.DebuggerHiddenAttribute]
            get
            {
                return this.current;
            }
        }

        object System.Collections.Generic.IEnumerator<object>.Current
        {
            [System.Diagnostics.DebuggerHiddenAttribute]
            get
            {
                return this.current;
            }
        }

        [System.Diagnostics.DebuggerHiddenAttribute]
        public void Dispose()
        {
            // With the state at -1, any later MoveNext does nothing and returns false, even one
            // made before the first step.
            this.disposing = true;
            this.state = -1;
        }
    }
}
