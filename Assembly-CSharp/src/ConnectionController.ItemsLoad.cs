/*
 * Declares enumerator classes inside ConnectionController that serve as Unity coroutines for the
 * login sequence. ItemsLoadCoroutine fires a login progress event, yields a one-second wait, then
 * sends a get-items request over the login network and finishes. UpgradeStatsCoroutine and
 * MaterialsLoadCoroutine are partial, with only a constructor or fields declared here.
 */
using meldelin;
using MessageDef;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;

public partial class ConnectionController : MonoBehaviour
{
    private sealed partial class UpgradeStatsCoroutine : IEnumerator, IDisposable, IEnumerator<object>
    {
        [DebuggerHidden]
        public UpgradeStatsCoroutine()
        {
        }
    }

    private sealed class ItemsLoadCoroutine : IEnumerator, IDisposable, IEnumerator<object>
    {
        internal Send_Msg_C_GetItems request;
        internal object current;
        internal bool disposing;
        /// <summary>
        /// Step counter: 0 on creation, 1 after the wait is yielded, -1 once finished or disposed.
        /// </summary>
        internal int state;

        [DebuggerHidden]
        public ItemsLoadCoroutine()
        {
        }

        object IEnumerator<object>.Current
        {
            [DebuggerHidden]
            get
            {
                return current;
            }
        }

        object IEnumerator.Current
        {
            [DebuggerHidden]
            get
            {
                return current;
            }
        }

        public bool MoveNext()
        {
            int previousState = state;
            // Clearing state first means that if a step throws, later calls fall through the
            // switch and return false.
            state = -1;
            switch (previousState)
            {
                case 0:
                    EventDispatcher.Instance.FireEvent(true, "EVENT_LoginProgressMsg", "#LOGINPROGRESS_GETITEMS");
                    current = new WaitForSeconds(1f);
                    // If disposed, state stays -1, so the next MoveNext ends the coroutine without
                    // sending the request.
                    if (!disposing)
                    {
                        state = 1;
                    }
                    return true;
                case 1:
                    request = new Send_Msg_C_GetItems();
                    GameContext.LoginNetwork.Send(request);
                    state = -1;
                    // The request is sent on the second call, after Unity resumes from the wait,
                    // and false ends the coroutine.
                    break;
            }
            return false;
        }

        [DebuggerHidden]
        public void Dispose()
        {
            disposing = true;
            // With state -1, any later MoveNext returns false.
            state = -1;
        }

        [DebuggerHidden]
        public void Reset()
        {
            throw new NotSupportedException();
        }
    }

    private sealed partial class MaterialsLoadCoroutine : IEnumerator, IDisposable, IEnumerator<object>
    {
        internal Send_Msg_C_GetMaterials MaterialsRequest;
        internal object CurrentValue;
        internal bool Disposing;
        internal int State;
    }
}
