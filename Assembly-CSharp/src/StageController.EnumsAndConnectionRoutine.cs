/*
 * Declares StageController's difficulty and event-kind enumerations and a hand-written coroutine
 * that shows the loading panel and then connects. The routine is stepped by its state field: the
 * first MoveNext yields a three-second wait, and the second increments the owner's activeEffects
 * and calls ConnectionManager.Connect. owner must be set before that second step.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class StageController : MonoBehaviour
{
    #region Enumeration

    /// <summary>
    /// 난이도 단계
    /// </summary>
    public enum Difficulty
    {
        None = 0,
        STEP_1 = 1,
        STEP_2 = 2,
        STEP_3 = 3,
        STEP_4 = 4,
        STEP_5 = 5,
        STEP_6 = 6,
        STEP_SECRETROOM = 7,
    }

    /// <summary>
    /// 이벤트 종류
    /// </summary>
    public enum EventKind
    {
        Lobby = 0,
        Hunt = 1,
        IceDungeon = 2,
        Boss = 3,
        Legend = 4,
        Defense = 5,
        Raid = 6,
        Pvp = 7,
        RankDungeon = 8,
        Event = 9,
        /// <summary>
        /// Halloween is another name for value 9, so it compares equal to Event.
        /// </summary>
        Halloween = Event,
        TrainingGround = 10,
        SecretRoom = 11,
    }

    #endregion

    #region Routines

    /// <summary>
    /// 로딩 판넬을 띄우고 잠시 기다린 뒤 서버에 접속한다.
    /// </summary>
    private sealed class ConnectionRoutine : IEnumerator<object>, IEnumerator, IDisposable
    {
        internal StageController owner;
        internal object current;
        internal bool disposed;
        /// <summary>
        /// 0 starts the routine, 1 is waiting to connect, and -1 means finished or disposed.
        /// </summary>
        internal int state;

        public ConnectionRoutine()
        {
        }

        object IEnumerator<object>.Current
        {
            get { return current; }
        }

        object IEnumerator.Current
        {
            get { return current; }
        }

        public bool MoveNext()
        {
            int step = state;
            // State is cleared first, so any unknown state ends the routine by returning false.
            state = -1;
            switch (step)
            {
                case 0:
                    UiPanel.Show("LoadingPanel");
                    current = new WaitForSeconds(3f);
                    // If disposed during the first step, state stays -1, so the wait is still
                    // yielded but the connect step never runs.
                    if (!disposed)
                    {
                        state = 1;
                    }
                    return true;
                case 1:
                    owner.activeEffects++;
                    ConnectionManager.Connect();
                    state = -1;
                    break;
            }
            return false;
        }

        public void Dispose()
        {
            disposed = true;
            state = -1;
        }

        public void Reset()
        {
            // Rerunning needs a new instance.
            throw new NotSupportedException();
        }
    }

    #endregion
}
