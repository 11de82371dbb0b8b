/*
 * Two hand-built coroutine iterators for StageController. DelayRoutine waits delaySeconds and then
 * fires the lobby-mode event once. KeepAliveLoop waits for the end of the frame and sends one
 * keep-alive message. It then polls the login connection every two seconds until it is connected,
 * and shows the result panel if the owner reports a result.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MessageDef;

public partial class StageController : MonoBehaviour
{
	private sealed class DelayRoutine : IEnumerator<object>, IEnumerator, IDisposable
	{
		internal float delaySeconds;
		internal object currentValue;
		internal bool stopped;
		internal int state;

		object System.Collections.IEnumerator.Current
		{
			[System.Diagnostics.DebuggerHiddenAttribute]
			get
			{
				return this.currentValue;
			}
		}

		[System.Diagnostics.DebuggerHiddenAttribute]
		public void Reset()
		{
			throw new System.NotSupportedException();
		}

		public bool MoveNext()
		{
			uint step = (uint)this.state;
			// Clearing the state before the switch means any unrecognised or repeated call falls
			// through and returns false.
			this.state = -1;
			switch (step)
			{
				case 0u:
					this.currentValue = new WaitForSeconds(this.delaySeconds);
					// If Dispose ran first, state stays -1, so the next MoveNext returns false and
					// the event is never fired.
					if (!this.stopped)
					{
						this.state = 1;
					}
					return true;
				case 1u:
					// This fires at most once per instance, because state is reset to -1 right
					// after.
					EventDispatcher.Instance.FireEvent(false, "EVENT_StartLobbyMode");
					this.state = -1;
					break;
			}
			return false;
		}

		object System.Collections.Generic.IEnumerator<object>.Current
		{
			[System.Diagnostics.DebuggerHiddenAttribute]
			get
			{
				return this.currentValue;
			}
		}

		[System.Diagnostics.DebuggerHiddenAttribute]
		public void Dispose()
		{
			this.stopped = true;
			this.state = -1;
		}

		[System.Diagnostics.DebuggerHiddenAttribute]
		public DelayRoutine()
		{
		}
	}

	private sealed partial class KeepAliveLoop : IEnumerator<object>, IEnumerator, IDisposable
	{
		/// <summary>
		/// KeepAliveMessage is assigned in state 1, so it is null until the first frame has passed.
		/// </summary>
		internal Send_eMI_C_KeepAlive KeepAliveMessage;
		internal StageController Owner;
		internal object CurrentYield;
		internal bool Disposed;
		internal int State;

		[System.Diagnostics.DebuggerHiddenAttribute]
		public KeepAliveLoop()
		{
		}

		public bool MoveNext()
		{
			uint step = (uint)this.State;
			this.State = -1;
			switch (step)
			{
				case 0u:
					this.CurrentYield = new WaitForEndOfFrame();
					if (!this.Disposed)
					{
						this.State = 1;
					}
					return true;
				case 1u:
					this.KeepAliveMessage = new Send_eMI_C_KeepAlive();
					GameContext.LoginNetwork.Send(this.KeepAliveMessage);
					// LoadingPanel is shown here only once, right after the send, not on each
					// retry.
					if (!GameContext.LoginNetwork.IsConnected())
					{
						UiPanel.Show("LoadingPanel");
					}
					break;
				// Resuming after a two-second wait skips the send and only checks the connection
				// again.
				case 2u:
					break;
				default:
					return false;
			}
			if (!GameContext.LoginNetwork.IsConnected())
			{
				// For example, three failed checks give three two-second waits, about six seconds,
				// before the result check.
				this.CurrentYield = new WaitForSeconds(2f);
				if (!this.Disposed)
				{
					this.State = 2;
				}
				return true;
			}
			// This is reached only once the connection is up.
			if (this.Owner.IsResult())
			{
				UiPanel.Show("ResultPanel", 0, null, null);
			}
			this.State = -1;
			return false;
		}

		[System.Diagnostics.DebuggerHiddenAttribute]
		public void Dispose()
		{
			this.Disposed = true;
			this.State = -1;
		}

		object IEnumerator<object>.Current
		{
			[System.Diagnostics.DebuggerHiddenAttribute]
			get
			{
				return this.CurrentYield;
			}
		}

		[System.Diagnostics.DebuggerHiddenAttribute]
		public void Reset()
		{
			throw new System.NotSupportedException();
		}
	}
}
