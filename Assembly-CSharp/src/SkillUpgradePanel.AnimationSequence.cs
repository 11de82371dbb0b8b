/*
 * Runs the skill-upgrade animation as a coroutine-style enumerator, yielding WaitForEndOfFrame on
 * every step. It first waits one frame. Next it plays a progress sound, shows the chest-close
 * panel and fills the action bar over 1.5 seconds. Finally it shows the success or failure button
 * with its tweens, unlocks the owning panel, resets it and fires an attribute-change event.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
#pragma warning disable 168
#pragma warning disable 219
public partial class SkillUpgradePanel : MonoBehaviour
{
	private sealed class AnimationSequence : IEnumerator, System.IDisposable, IEnumerator<object>
	{
		internal int Step;
		internal float Delay;
		internal bool IsSuccess;
		internal SkillUpgradePanel Owner;
		internal object CurrentObject;
		/// <summary>
		/// Set by Dispose; while true no step stores a next state, so State stays -1 and the
		/// following MoveNext returns false.
		/// </summary>
		internal bool IsPending;
		/// <summary>
		/// 0 waits one frame, 1 starts the fill, 2 continues the fill, 3 shows the result, and -1
		/// means finished.
		/// </summary>
		internal int State;
		#region IEnumerator implementation
		object IEnumerator.Current
		{
			get
			{
				return this.CurrentObject;
			}
		}
		#endregion
		#region IEnumerator<object> implementation
		object IEnumerator<object>.Current
		{
			get
			{
				return this.CurrentObject;
			}
		}
		#endregion
		public bool MoveNext()
		{
			uint num = (uint)this.State;
			// Clearing State first means any path that stores no new state ends the sequence.
			this.State = -1;
			switch (num)
			{
			case 0u:
				this.CurrentObject = new UnityEngine.WaitForEndOfFrame();
				if (!this.IsPending)
				{
					this.State = 1;
				}
				return true;
			case 1u:
			case 2u:
				if (num == 1u)
				{
					SoundManager.Instance.PlaySND("SkillUpProgress", 0f);
					this.Owner.ChestClosePanel.SetActive(true);
					this.Step = 0;
					this.Delay = UnityEngine.Time.time;
					this.Owner.ActionBar.gameObject.SetActive(true);
				}
				// Once 1.5 seconds have passed, the bar is set to exactly 560, so the formula
				// below never sets a width past full.
				if (UnityEngine.Time.time - this.Delay >= 1.5f)
				{
					this.Owner.ActionBar.width = 560;
					this.Owner.ChestPanel.SetActive(false);
					this.CurrentObject = new UnityEngine.WaitForEndOfFrame();
					if (!this.IsPending)
					{
						this.State = 3;
					}
					return true;
				}
				// For example, 0.75 s elapsed gives 560 × 0.75 / 1.5 = 280.
				this.Step = (int)(560f * (UnityEngine.Time.time - this.Delay) / 1.5f);
				this.Owner.ActionBar.width = this.Step;
				this.CurrentObject = new UnityEngine.WaitForEndOfFrame();
				if (!this.IsPending)
				{
					this.State = 2;
				}
				return true;
			case 3u:
				if (this.IsSuccess)
				{
					this.Owner.DetailButtonA.gameObject.SetActive(true);
					this.Owner.DetailButtonB.gameObject.SetActive(false);
					this.Owner.ChestPanel.SetActive(true);
					this.Owner.DetailButtonA.GetComponent<UITweener>().ResetToBeginning();
					this.Owner.DetailButtonA.GetComponent<UITweener>().enabled = true;
					this.Owner.SkillIcon.GetComponent<UITweener>().ResetToBeginning();
					this.Owner.SkillIcon.GetComponent<UITweener>().enabled = true;
					SoundManager.Instance.PlaySND("SkillUp", 0f);
				}
				else
				{
					this.Owner.DetailButtonA.gameObject.SetActive(false);
					this.Owner.DetailButtonB.gameObject.SetActive(true);
					this.Owner.DetailButtonB.GetComponent<UITweener>().ResetToBeginning();
					this.Owner.DetailButtonB.GetComponent<UITweener>().enabled = true;
				}
				// Only this step unlocks and resets the owner, so disposing earlier skips both.
				this.Owner.Locked = false;
				this.Owner.ResetState();
				EventDispatcher.Instance.FireEvent(true, "EVENT_NotifyChangeAttr");
				this.State = -1;
				return false;
			default:
				return false;
			}
		}
		[System.Diagnostics.DebuggerHiddenAttribute]
		public void Reset()
		{
			throw new System.NotSupportedException();
		}
		[System.Diagnostics.DebuggerHiddenAttribute]
		public void Dispose()
		{
			this.IsPending = true;
			this.State = -1;
		}
	}
}
