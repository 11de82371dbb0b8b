using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class SkillUpgradePanel : MonoBehaviour
{
	// The upgrade's waiting view, started by CoUpgrade right after the request is sent: it locks the
	// panel and shows the progress view until the result arrives (AnimationSequence plays the result).
	private sealed class ActionRoutine : IEnumerator, System.IDisposable, IEnumerator<object>
	{
		internal SkillUpgradePanel Owner;
		internal object CurrentObject;
		internal int State;
		object IEnumerator.Current { get { return CurrentObject; } }
		object IEnumerator<object>.Current { get { return CurrentObject; } }
		public bool MoveNext()
		{
			if (State != 0)
			{
				State = -1;
				return false;
			}
			State = 1;
			Owner.Locked = true;
			Owner.CompareRoot.SetActive(false);
			Owner.BonusRoot.SetActive(false);
			Owner.DetailPanel.gameObject.SetActive(true);
			Owner.DetailButtonA.gameObject.SetActive(false);
			Owner.DetailButtonB.gameObject.SetActive(false);
			Owner.ChestClosePanel.SetActive(false);
			Owner.ChanceLabel.gameObject.SetActive(false);
			CurrentObject = new WaitForEndOfFrame();
			return true;
		}
		public void Reset() { throw new System.NotSupportedException(); }
		public void Dispose() { State = -1; }
	}
}
