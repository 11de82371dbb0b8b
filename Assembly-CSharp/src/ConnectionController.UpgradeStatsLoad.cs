/*
 * Hand-written coroutine iterators for ConnectionController: UpgradeStatsCoroutine reports login
 * progress, yields a 0.1-second wait, and on its next step sends a get-upgrade-stats request over
 * the login network and ends.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MessageDef;

public partial class ConnectionController
    : MonoBehaviour
{
	private sealed partial class PlayerInfoCoroutine : IEnumerator, IDisposable, IEnumerator<object>
	{
		object IEnumerator<object>.Current
		{
			get
			{
				return CurrentItem;
			}
		}
	}

	private sealed partial class UpgradeStatsCoroutine : IEnumerator, IDisposable, IEnumerator<object>
	{
		internal Send_Msg_C_GetUpgradeStats request;

		internal object current;

		internal bool disposed;

		internal int state;

		public bool MoveNext()
		{
			int step = state;
			// State drops to -1 first so that any path that does not set it again ends the
			// iterator.
			state = -1;
			if (step == 0)
			{
				EventDispatcher.Instance.FireEvent(true, "EVENT_LoginProgressMsg", "#LOGINPROGRESS_GETITEMS");
				current = new WaitForSeconds(0.1f);
				// If Dispose ran during the first step, state stays -1, so the request is never
				// sent.
				if (!disposed)
				{
					state = 1;
				}
				return true;
			}

			if (step == 1)
			{
				request = new Send_Msg_C_GetUpgradeStats();
				GameContext.LoginNetwork.Send(request);
				state = -1;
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
			throw new NotSupportedException();
		}

		object IEnumerator.Current
		{
			get
			{
				return current;
			}
		}

		object IEnumerator<object>.Current
		{
			get
			{
				return current;
			}
		}
	}
}
