/*
 * An iterator for a coroutine: it waits 0.65 s, fades the owner's five text graphics to
 * transparent and, if ActivateOnShow is set, waits 0.1 s more and deactivates the owner's
 * GameObject. State picks the step MoveNext resumes at, and -1 ends the sequence.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public partial class FloatingText : TagPrefabDestroyer
{
	private sealed partial class FadeSequence : IEnumerator, IDisposable, IEnumerator<object>
	{
		internal FloatingText Owner;
		internal object Current;
		internal bool Disposed;
		internal int State;

		object IEnumerator<object>.Current
		{
			get { return Current; }
		}

		object IEnumerator.Current
		{
			get { return Current; }
		}

		public bool MoveNext()
		{
			int state = State;
			// Clearing State first means any step that sets no new state ends the sequence, and so
			// does any step reached after Dispose.
			State = -1;
			switch (state)
			{
				case 0:
					Current = new WaitForSeconds(0.65f);
					if (!Disposed)
					{
						State = 1;
					}
					return true;
				case 1:
					// MainText fades over 0.3 s and the other four over 0.2 s.
					Owner.MainText.CrossFadeAlpha(0f, 0.3f, false);
					Owner.ShadowText.CrossFadeAlpha(0f, 0.2f, false);
					Owner.OutlineText.CrossFadeAlpha(0f, 0.2f, false);
					Owner.GlowText.CrossFadeAlpha(0f, 0.2f, false);
					Owner.CopyTextD.CrossFadeAlpha(0f, 0.2f, false);
					if (Owner.ActivateOnShow)
					{
						Current = new WaitForSeconds(0.1f);
						if (!Disposed)
						{
							State = 2;
						}
						return true;
					}
					break;
				case 2:
					Owner.gameObject.SetActive(false);
					break;
				default:
					return false;
			}
			State = -1;
			return false;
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
}
