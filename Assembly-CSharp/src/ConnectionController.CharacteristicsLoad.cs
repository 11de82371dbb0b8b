/*
 * Two nested iterators drive login steps as Unity coroutines. CharacteristicsRoutine first fires a
 * login-progress event and yields a 0.1-second wait. On its next step it sends a
 * get-characteristics request to the login network and finishes. Dispose on either iterator sets
 * State to -1.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MessageDef;
using UnityEngine;

public partial class ConnectionController : MonoBehaviour
{
	private sealed partial class SkillsLoader : IEnumerator, IDisposable, IEnumerator<object>
	{
		public SkillsLoader()
		{
		}

		object IEnumerator.Current
		{
			get
			{
				return this.CurrentValue;
			}
		}

		public void Dispose()
		{
			this.Disposing = true;
			this.State = -1;
		}
	}

	private sealed partial class CharacteristicsRoutine : IEnumerator, IDisposable, IEnumerator<object>
	{
		internal Send_Msg_C_GetCharacteristics CharacteristicsMessage;

		internal object Current;

		internal bool Disposed;

		internal int State;

		public CharacteristicsRoutine()
		{
		}

		object IEnumerator.Current
		{
			get
			{
				return this.Current;
			}
		}

		public bool MoveNext()
		{
			// State is reset to -1 before the switch, so a finished or disposed routine matches no
			// case and returns false.
			uint state = (uint)this.State;
			this.State = -1;
			switch (state)
			{
			case 0:
				EventDispatcher.Instance.FireEvent(true, "EVENT_LoginProgressMsg", "#LOGINPROGRESS_GETCHARACTERISTICS");
				this.Current = new WaitForSeconds(0.1f);
				// If the routine was disposed during this step, State stays -1, so the request is
				// never sent.
				if (!this.Disposed)
				{
					this.State = 1;
				}
				return true;
			case 1:
				this.CharacteristicsMessage = new Send_Msg_C_GetCharacteristics();
				GameContext.LoginNetwork.Send(this.CharacteristicsMessage);
				this.State = -1;
				break;
			}
			return false;
		}

		object IEnumerator<object>.Current
		{
			get
			{
				return this.Current;
			}
		}

		public void Dispose()
		{
			this.Disposed = true;
			this.State = -1;
		}

		public void Reset()
		{
			throw new NotSupportedException();
		}
	}
}
