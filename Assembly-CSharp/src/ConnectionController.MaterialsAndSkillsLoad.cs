/*
 * Two coroutine state machines request materials and skills from the login server during login. On
 * the first MoveNext each fires a login progress event and yields a 0.1-second Unity wait. On the
 * next call it builds its request and sends it through GameContext.LoginNetwork, then ends. If
 * Dispose runs before that second call, nothing is sent.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using MessageDef;
using UnityEngine;

public partial class ConnectionController : MonoBehaviour
{
	private sealed partial class MaterialsLoadCoroutine : IDisposable, IEnumerator, IEnumerator<object>
	{
		[DebuggerHidden]
		public MaterialsLoadCoroutine()
		{
		}

		public bool MoveNext()
		{
			int num = this.State;
			// State drops to -1 before dispatch, so a finished run or an exception in a step
			// leaves the enumerator ended.
			this.State = -1;
			switch (num)
			{
			case 0:
				EventDispatcher.Instance.FireEvent(true, "EVENT_LoginProgressMsg", "#LOGINPROGRESS_GETMATERIALS");
				this.CurrentValue = new WaitForSeconds(0.1f);
				if (!this.Disposing)
				{
					this.State = 1;
				}
				return true;
			case 1:
				this.MaterialsRequest = new Send_Msg_C_GetMaterials();
				GameContext.LoginNetwork.Send(this.MaterialsRequest);
				this.State = -1;
				break;
			}
			// Any state other than 0 or 1, such as -1 after Dispose or completion, ends the
			// coroutine.
			return false;
		}

		[DebuggerHidden]
		public void Dispose()
		{
			this.Disposing = true;
			this.State = -1;
		}

		[DebuggerHidden]
		public void Reset()
		{
			// Reset is unsupported, so a new instance is needed to run the sequence again.
			throw new NotSupportedException();
		}

		object IEnumerator<object>.Current
		{
			[DebuggerHidden]
			get
			{
				return this.CurrentValue;
			}
		}

		object IEnumerator.Current
		{
			[DebuggerHidden]
			get
			{
				return this.CurrentValue;
			}
		}
	}

	private sealed partial class SkillsLoader : IDisposable, IEnumerator, IEnumerator<object>
	{
		internal Send_Msg_C_GetSkills SkillsMessage;
		internal object CurrentValue;
		internal bool Disposing;
		internal int State;

		/// <summary>
		/// Follows the same two-step sequence as MaterialsLoadCoroutine, with the skills progress
		/// key and request.
		/// </summary>
		public bool MoveNext()
		{
			int num = this.State;
			this.State = -1;
			switch (num)
			{
			case 0:
				EventDispatcher.Instance.FireEvent(true, "EVENT_LoginProgressMsg", "#LOGINPROGRESS_GETSKILLS");
				this.CurrentValue = new WaitForSeconds(0.1f);
				if (!this.Disposing)
				{
					this.State = 1;
				}
				return true;
			case 1:
				this.SkillsMessage = new Send_Msg_C_GetSkills();
				GameContext.LoginNetwork.Send(this.SkillsMessage);
				this.State = -1;
				break;
			}
			return false;
		}

		[DebuggerHidden]
		public void Reset()
		{
			throw new NotSupportedException();
		}

		object IEnumerator<object>.Current
		{
			[DebuggerHidden]
			get
			{
				return this.CurrentValue;
			}
		}
	}
}
