/*
 * Two hand-written coroutine state machines drive the login steps: on the first MoveNext each
 * fires an "EVENT_LoginProgressMsg" event and yields a WaitForSeconds, and on the next call it
 * builds a request and sends it through GameContext.LoginNetwork, which ends the coroutine. The
 * integer state field holds where to resume. A Dispose call made during the wait stops the request
 * from being sent.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class ConnectionController : MonoBehaviour
{
    private sealed partial class LoginCoroutine : IEnumerator, IDisposable, IEnumerator<object>
    {
        /// <summary>
        /// Kept in a field so the sent login request stays on the coroutine after step 1.
        /// </summary>
        internal MessageDef.Send_Msg_C_Login LoginMessage;
        internal object CurrentItem;
        internal bool Disposed;
        /// <summary>
        /// Resume point: 0 at start, 1 after the wait, and -1 when finished or disposed.
        /// </summary>
        internal int State;

        public bool MoveNext()
        {
            uint num = (uint)this.State;
            // Setting -1 before the switch means any value other than 0 or 1 returns false, and so
            // does a call after the coroutine finished.
            this.State = -1;
            switch (num)
            {
                case 0U:
                    EventDispatcher.Instance.FireEvent(true, "EVENT_LoginProgressMsg", "#LOGINPROGRESS_LOGIN");
                    this.CurrentItem = new WaitForSeconds(0.2f);
                    // If Dispose already ran, State stays -1, so the next MoveNext returns false
                    // and the login is never sent.
                    if (!this.Disposed)
                        this.State = 1;
                    return true;
                case 1U:
                    GameContext.LoginNetwork.ClearBufferPacket();
                    this.LoginMessage = new MessageDef.Send_Msg_C_Login();
                    this.LoginMessage.platform = 1;
                    this.LoginMessage.version = 241;
                    this.LoginMessage.player_id = GameContext.Options.PlayerId;
                    // A player id of 0 means no stored id, so a new key is sent instead of the
                    // stored GameId.
                    if (GameContext.Options.PlayerId == 0L)
                        this.LoginMessage.machine_id = GameContext.GenerateUniqueKey();
                    else
                        this.LoginMessage.machine_id = GameContext.Options.GameId;
                    GameContext.LoginNetwork.Send(this.LoginMessage);
                    // The state stays at -1, so this call and any later one return false once the
                    // login has gone out.
                    this.State = -1;
                    break;
            }

            return false;
        }

        object IEnumerator.Current
        {
            [System.Diagnostics.DebuggerHidden]
            get
            {
                return this.CurrentItem;
            }
        }

        [System.Diagnostics.DebuggerHidden]
        public void Dispose()
        {
            this.Disposed = true;
            this.State = -1;
        }

        object IEnumerator<object>.Current
        {
            [System.Diagnostics.DebuggerHidden]
            get
            {
                return this.CurrentItem;
            }
        }

        public void Reset()
        {
            // The coroutine cannot be rewound, so running the login again needs a new instance.
            throw new NotSupportedException();
        }
    }

    private sealed partial class PlayerInfoCoroutine : IEnumerator, IDisposable, IEnumerator<object>
    {
        internal MessageDef.Send_Msg_C_GetPlayerInfo PlayerInfoMessage;
        internal object CurrentItem;
        internal bool IsDisposed;
        /// <summary>
        /// Plays the same role as State in LoginCoroutine.
        /// </summary>
        internal int StepIndex;

        [System.Diagnostics.DebuggerHidden]
        public void Dispose()
        {
            this.IsDisposed = true;
            this.StepIndex = -1;
        }

        [System.Diagnostics.DebuggerHidden]
        public void Reset()
        {
            throw new NotSupportedException();
        }

        [System.Diagnostics.DebuggerHidden]
        public PlayerInfoCoroutine()
        {
        }

        public bool MoveNext()
        {
            uint num = (uint)this.StepIndex;
            this.StepIndex = -1;
            switch (num)
            {
                case 0U:
                    EventDispatcher.Instance.FireEvent(true, "EVENT_LoginProgressMsg", "#LOGINPROGRESS_GETPLAYERINFO");
                    this.CurrentItem = new WaitForSeconds(0.1f);
                    // A disposed coroutine keeps the index at -1, so the player info request is
                    // skipped.
                    if (!this.IsDisposed)
                        this.StepIndex = 1;
                    return true;
                case 1U:
                    // A new request is built and sent with no fields set here.
                    this.PlayerInfoMessage = new MessageDef.Send_Msg_C_GetPlayerInfo();
                    GameContext.LoginNetwork.Send(this.PlayerInfoMessage);
                    this.StepIndex = -1;
                    break;
            }

            return false;
        }

        object IEnumerator.Current
        {
            [System.Diagnostics.DebuggerHidden]
            get
            {
                return this.CurrentItem;
            }
        }
    }
}
