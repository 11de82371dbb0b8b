/*
 * Runs a timed enemy-spawning sequence as a hand-written coroutine state machine. MoveNext
 * dispatches on State, and helpers yield a 0.5 second wait and set the state that the next call
 * resumes from. Each round spawns an enemy at StartPosition and then at TargetPosition, then has
 * the player attack until fewer than three enemies are active. Owner.isExiting stays true until
 * every round is done.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public partial class StageController : MonoBehaviour
{

    private sealed partial class
        KeepAliveLoop :
            System.Collections.IEnumerator,
            System.IDisposable,
        System.Collections.Generic.IEnumerator<object>
    {
        /// <summary>
        /// Returns whatever the loop last stored in CurrentYield.
        /// </summary>
        object System.Collections.IEnumerator.Current
        {
            [System.Diagnostics.DebuggerHiddenAttribute]
            get
            {
                return CurrentYield;
            }
        }
    }

    private sealed partial class
        SpawnEnemyEnumerator :
            System.Collections.IEnumerator,
            System.IDisposable,
        System.Collections.Generic.IEnumerator<object>
    {
        /// <summary>
        /// Number of spawn rounds: 3 by default, 2 in hunt mode at level 10 or below, or in the ice
        /// dungeon.
        /// </summary>
        internal int StepCount;

        internal UnityEngine.Vector3 StartPosition;

        /// <summary>
        /// Second spawn point, set in state 0 to StartPosition shifted 6 units toward negative x.
        /// </summary>
        internal UnityEngine.Vector3 TargetPosition;

        internal int StepIndex;

        internal StageController Owner;
        internal object CurrentYield;

        internal bool Disposed;

        /// <summary>
        /// 0 starts the run; 1 waits for play; 2 follows the first spawn; 3 follows the second
        /// spawn; -1 means finished.
        /// </summary>
        internal int State;

        object System.Collections.IEnumerator.Current
        {
            [System.Diagnostics.DebuggerHiddenAttribute]
            get
            {
                return CurrentYield;
            }
        }

        object System.Collections.Generic.IEnumerator<object>.Current
        {
            [System.Diagnostics.DebuggerHiddenAttribute]
            get
            {
                return CurrentYield;
            }
        }

        [System.Diagnostics.DebuggerHiddenAttribute]
        public void Dispose()
        {
            // With State at -1, the next MoveNext reaches the default case and ends, and WaitThen
            // no longer assigns a resume state.
            Disposed = true;
            State = -1;
        }

        [System.Diagnostics.DebuggerHiddenAttribute]
        public SpawnEnemyEnumerator()
        {
        }

        public bool MoveNext()
        {
            int state = State;
            // Any path that returns without setting a new state leaves -1, so the enumeration
            // ends.
            State = -1;
            switch (state)
            {
                case 0:
                    Owner.isReady = true;
                    Owner.isExiting = true;
                    StepCount = 3;
                    TargetPosition = StartPosition;
                    TargetPosition.x -= 6f;
                    if (Owner.IsHuntMode())
                    {
                        if (Owner.HuntLevel <= 10)
                        {
                            StepCount = 2;
                        }
                    }
                    else if (Owner.IsIceDungeon())
                    {
                        StepCount = 2;
                    }

                    StepIndex = 0;
                    return BeginStep();
                case 1:
                    return SpawnOrWait();
                case 2:
                    Owner.SpawnEnemy(TargetPosition);
                    return WaitThen(3);
                case 3:
                    Owner.playerView.Attack();
                    // With three or more enemies active, the attack repeats every 0.5 seconds
                    // before the next round starts.
                    if (3 <= GameContext.ClientHandler.ActiveEnemyCount)
                    {
                        return WaitThen(3);
                    }

                    StepIndex = StepIndex + 1;
                    return BeginStep();
                default:
                    return false;
            }
        }

        private bool BeginStep()
        {
            // With StepCount 2, rounds run for StepIndex 0 and 1, and the sequence ends at 2.
            if (StepIndex < StepCount)
            {
                return SpawnOrWait();
            }

            Owner.isExiting = false;
            State = -1;
            return false;
        }

        private bool SpawnOrWait()
        {
            if (!GameContext.ClientHandler.IsPlaying())
            {
                // Polls every 0.5 seconds until play resumes.
                return WaitThen(1);
            }

            Owner.SpawnEnemy(StartPosition);
            return WaitThen(2);
        }

        private bool WaitThen(int nextState)
        {
            CurrentYield = new UnityEngine.WaitForSeconds(0.5f);
            if (!Disposed)
            {
                State = nextState;
            }

            return true;
        }

        public void Reset()
        {
            // Create a new enumerator to run the sequence again.
            throw new System.NotSupportedException();
        }
    }
}
