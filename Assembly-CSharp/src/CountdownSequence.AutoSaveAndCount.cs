/*
 * Two hand-written coroutine state machines nested in CountdownSequence, each advanced by Unity
 * through MoveNext, with State, YieldedValue and StopRequested carried between calls. One plays a
 * ticking sound, waits a second, then asks its owner to start CoTicTac again unless play is paused
 * or AllMenuOut is set. The other writes a falling count into the owner's CountdownLabel once per
 * second, then hides the label and fires the game-start event.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;

public partial class CountdownSequence : UiPanel
{
    private sealed partial class AutoSaveRoutine : IDisposable, IEnumerator, IEnumerator<object>
    {
        object IEnumerator.Current
        {
            [DebuggerHidden]
            get
            {
                return this.YieldedValue;
            }
        }

        [DebuggerHidden]
        public void Dispose()
        {
            // With State at -1, any later MoveNext falls to the default path and returns false.
            this.StopRequested = true;
            this.State = -1;
        }

        object IEnumerator<object>.Current
        {
            [DebuggerHidden]
            get
            {
                return this.YieldedValue;
            }
        }

        [DebuggerHidden]
        public AutoSaveRoutine()
        {
        }

        public bool MoveNext()
        {
            // State is cleared before branching, so only a path that reassigns it can resume; an
            // exception or unknown state leaves the routine finished.
            uint num = (uint)this.State;
            this.State = -1;
            switch (num)
            {
                case 0u:
                    if (GameContext.ClientHandler.IsPlaying() && !GameContext.ClientHandler.MenuState.AllMenuOut)
                    {
                        SoundManager.Instance.PlaySND("TicTac", 0f);
                    }
                    this.YieldedValue = new WaitForSeconds(1f);
                    // After Dispose, the wait is still yielded but State stays -1, so the next
                    // MoveNext returns false.
                    if (!this.StopRequested)
                    {
                        this.State = 1;
                    }
                    return true;
                case 1u:
                    if (!GameContext.ClientHandler.IsPaused && !GameContext.ClientHandler.MenuState.AllMenuOut)
                    {
                        // The sound check above uses IsPlaying while this restart check uses
                        // IsPaused, so the two conditions can differ.
                        this.Owner.StartCoroutine("CoTicTac");
                    }
                    this.State = -1;
                    break;
            }
            return false;
        }
    }

    private sealed partial class CountRoutine : IDisposable, IEnumerator, IEnumerator<object>
    {
        internal int State;

        internal CountdownSequence Owner;

        internal object YieldedValue;

        internal bool StopRequested;

        internal int Counter;

        object IEnumerator.Current
        {
            get
            {
                return this.YieldedValue;
            }
        }

        object IEnumerator<object>.Current
        {
            get
            {
                return this.YieldedValue;
            }
        }

        /// <summary>
        /// Shows 3, 2, 1 a second apart, then hides the label and fires EVENT_NotifyGameStart,
        /// which StageController hands to the mode's GameStart.
        /// </summary>
        public bool MoveNext()
        {
            int num = this.State;
            this.State = -1;
            if (num == 0)
            {
                // Counter is set only on the first call; resuming from state 1 keeps the
                // decremented value.
                this.Counter = 3;
            }
            else if (num != 1)
            {
                return false;
            }
            // Trace: the first three calls show 3, 2 and 1 as Counter falls to 0, and the fourth
            // skips this branch, about three seconds after the start.
            if (0 < this.Counter)
            {
                this.Owner.CountdownLabel.text = this.Counter.ToString();
                this.Counter--;
                this.YieldedValue = new WaitForSeconds(1f);
                if (!this.StopRequested)
                {
                    this.State = 1;
                }
                return true;
            }
            this.Owner.CountdownLabel.gameObject.SetActive(false);
            EventDispatcher.Instance.FireEvent(false, "EVENT_NotifyGameStart");
            return false;
        }

        public void Dispose()
        {
            this.StopRequested = true;
            this.State = -1;
        }

        public void Reset()
        {
            // Running the countdown again needs a new instance.
            throw new NotSupportedException();
        }
    }
}
