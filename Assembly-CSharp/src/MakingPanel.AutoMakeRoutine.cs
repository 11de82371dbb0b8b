using System.Collections;
using UnityEngine;

public partial class MakingPanel : MonoBehaviour {
	delegate void VoidCallback();
	
	enum MakingState {
		None = 0,
		Playing = 1,
		Requesting = 2,
		Result = 3,
	}

	/// <summary>
	/// Loops forever; only a failed selection or start ends it, firing EVENT_AutoMaking false.
	/// </summary>
	IEnumerator AutoMakeRoutine() {
		while (true) {
			if (!_OnClickAutoSelectionBtn()) {
				EventDispatcher.Instance.FireEvent(false, "EVENT_AutoMaking", false);
				yield break;
			}
			yield return new WaitForSeconds(0.3f);

			if (!ClickActions[(int)makingMode]()) {
				EventDispatcher.Instance.FireEvent(false, "EVENT_AutoMaking", false);
				yield break;
			}

			// Polls each second; confirming needs both Result state and a visible panel, so a
			// hidden panel stalls the loop.
			while (currentState != MakingState.Result || !ContentRoot.activeSelf) {
				yield return new WaitForSeconds(1f);
			}
			yield return new WaitForSeconds(0.3f);

			_OnClickOkBtn();
			yield return new WaitForSeconds(0.3f);
		}
	}
}
