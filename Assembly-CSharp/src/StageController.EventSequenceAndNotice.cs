/*
 * Two hand-written coroutine state machines for StageController, run by Unity's coroutine runner,
 * which calls MoveNext and honours each yielded WaitForSeconds. One repeats a 10-second wait and
 * fires the next-wave event until the owning StageController reports isReady. The other waits a
 * set delay once, then plays a sound and revives the owner's hero if there is one. Each sets its
 * state to -1 when MoveNext is entered, so a finished or disposed routine ends on its next call.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
#pragma warning disable 0108

public partial class StageController : MonoBehaviour
{
    private sealed partial class EventSequenceEnumerator : IEnumerator, System.IDisposable, IEnumerator<object>
    {
        internal StageController Spawner;
        internal object CurrentItem;
        internal bool Disposed;
        /// <summary>
        /// Resume point: 0 before the first wait, 1 after a wait, and -1 when finished or disposed.
        /// Any other value ends the routine.
        /// </summary>
        internal int State;

        object System.Collections.IEnumerator.Current
        {
            [DebuggerHidden]
            get
            {
                return CurrentItem;
            }
        }

        object IEnumerator<object>.Current
        {
            get
            {
                return CurrentItem;
            }
        }

        /// <summary>
        /// The steps of RunEventSequence: after 10 s, announce the next wave every 10 s until the
        /// stage is ready again.
        /// </summary>
        public bool MoveNext()
        {
            int step = State;
            State = -1;
            if (step == 1)
            {
                // isReady is checked only after a wait completes, so at least one 10 s wait always
                // happens, and no event fires if the stage became ready during that wait.
                if (Spawner.isReady)
                {
                    return false;
                }
                EventDispatcher.Instance.FireEvent(false, "EVENT_NotifyNextWave");
            }
            else if (step != 0)
            {
                return false;
            }
            CurrentItem = new WaitForSeconds(10f);
            // After Dispose, State stays -1, so this wait is still yielded but the next MoveNext
            // returns false.
            if (!Disposed)
            {
                State = 1;
            }
            return true;
        }

        public void Dispose()
        {
            Disposed = true;
            State = -1;
        }

        public void Reset()
        {
            throw new NotSupportedException();
        }
    }

    private sealed partial class NoticeRoutine : IEnumerator, System.IDisposable, IEnumerator<object>
    {
        internal float delay;
        internal StageController owner;
        internal object current;
        internal bool disposed;
        internal int state;

        [DebuggerHidden]
        public NoticeRoutine()
        {
        }

        object System.Collections.IEnumerator.Current
        {
            [DebuggerHidden]
            get
            {
                return current;
            }
        }

        object IEnumerator<object>.Current
        {
            [DebuggerHidden]
            get
            {
                return current;
            }
        }

        public bool MoveNext()
        {
            // The uint cast turns -1 into a large value that matches no case, so a finished
            // routine falls through and returns false.
            uint step = (uint)state;
            state = -1;
            switch (step)
            {
                case 0:
                    current = new WaitForSeconds(delay);
                    if (!disposed)
                    {
                        state = 1;
                    }
                    return true;
                case 1:
                    // With no hero, the routine ends without the sound or the revive.
                    if (null != owner.Hero)
                    {
                        SoundManager.Instance.PlaySND("Revive", 0f);
                        owner.Hero.Revive();
                    }

                    state = -1;
                    break;
            }

            return false;
        }

        [DebuggerHidden]
        public void Reset()
        {
            throw new NotSupportedException();
        }

        [DebuggerHidden]
        public void Dispose()
        {
            disposed = true;
            state = -1;
        }
    }
}
