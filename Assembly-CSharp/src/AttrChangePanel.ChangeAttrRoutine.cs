/*
 * Coroutine that plays the attribute-reroll animation on the panel and then settles its state. It
 * marks the panel as Changing, shows the action and busy roots, and hides every hold button. It
 * then waits until IsBusy is set. Next it goes through the slots one at a time: unheld slots flash
 * random candidates from the item category's attribute list, and then each shown slot gets its
 * stored result, colour and target check. Finally it maps CurrentState to its end value, possibly
 * clearing the sacrifice item and firing events, and calls RefreshView before clearing IsBusy.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public partial class AttrChangePanel : MonoBehaviour
{
	private IEnumerator ChangeAttrRoutine ()
	{
		CurrentState = PanelState.Changing;
		
		NoAttrRoot.gameObject.SetActive (false);
		ActionRoot.gameObject.SetActive (true);
		ApplyRoot.gameObject.SetActive (false);
		BusyPanel.gameObject.SetActive (true);
		GoldPanel.gameObject.SetActive (true);
		
		int holdCount = 0;
		// Hold buttons are hidden for the whole roll and are not shown again in this routine.
		for (int i = 0; i < HoldSlots.Length; i++) {
			HoldSlots [i].holdBtn.SetActive (false);
			if (HoldSlots [i].bHold) {
				holdCount++;
			}
		}
		
		// Polls once per frame until IsBusy is true; IsBusy is cleared only at the end of this
		// routine.
		while (!IsBusy) {
			yield return new WaitForEndOfFrame ();
		}
		
		int cycleIndex = 1;
		int stepsLeft = 0;
		int cycleIndex2 = 1;
		float rangeMin = 0f;
		float rangeMax = 0f;
		float rolledValue = 0f;
		ItemModifier currentAttr = null;
		List<ItemModifier> attrList = null;

		// If the category has no list, attrList stays null and the preview falls back to names
		// picked by cycleIndex.
		GameDataTables.Instance.AttrInfosById.TryGetValue (SelectedItem.GetCategory (), out attrList);

		// Index 0 is skipped, and each slot's animation finishes before the next slot starts.
		for (int slotIndex = 1; slotIndex < AttrChangeLabels.Length; slotIndex++) {
			// Slots with no entry or a type of zero or less get blank text and no animation.
			if (AttrChangeEntries [slotIndex] == null || AttrChangeEntries [slotIndex].GetAttrType () <= 0) {
				AttrChangeLabels [slotIndex].text = string.Empty;
				continue;
			} else {
				// Held slots get zero steps, so they go straight to their final display; unheld
				// slots flash seven previews.
				if (HoldSlots [slotIndex].bHold) {
					stepsLeft = 0;
				} else {
					stepsLeft = 7;
				}
				AttrChangeLabels [slotIndex].GetComponent<TweenScale> ().enabled = true;
				AttrChangeLabels [slotIndex].color = Color.white;
			}
			while (0 < stepsLeft) {
				if (HoldSlots [slotIndex].bHold) {
					AttrChangeLabels [slotIndex].text = GameDataTables.Instance.GetAttrName (AttrChangeEntries [slotIndex].GetAttrType (), AttrChangeEntries [slotIndex].GetValue ()) + "#MSG_MIN_LEVEL" + GameDataTables.Instance.GetAttrValueString (AttrChangeEntries [slotIndex].GetAttrType (), AttrChangeEntries [slotIndex].GetValue ());
				} else if (null != attrList) {
					// cycleIndex2 keeps rising across slots, and the modulo wraps it through the
					// list: with 5 entries and cycleIndex2 at 7, entry 2 is shown.
					currentAttr = attrList [cycleIndex2 % attrList.Count];
					GameDataTables.Instance.GetBaseAttrMinAndMax (currentAttr, ref rangeMin, ref rangeMax);
					// This value only drives the preview; the final text below uses the stored
					// entry.
					rolledValue = Random.Range (rangeMin, rangeMax);
					AttrChangeLabels [slotIndex].text = GameDataTables.Instance.GetAttrName (currentAttr.Kind, rolledValue) + "EVENT_UpdateInventory" + GameDataTables.Instance.GetAttrValueString (currentAttr.Kind, rolledValue);
				} else {
					AttrChangeLabels [slotIndex].text = GameDataTables.Instance.GetAttrName (cycleIndex, 1173f);
				}
				// Waits one fixed update per step, plus a second wait when Time.timeScale reaches
				// the threshold.
				yield return new WaitForFixedUpdate();
				
				if (1387f <= Time.timeScale)
				{	
					yield return new WaitForFixedUpdate();
				}

				cycleIndex++;
				stepsLeft--;
				cycleIndex2++;

				// Resets cycleIndex to 0 once cycleIndex + 1 reaches 114, for example when it hits
				// 113.
				if (cycleIndex + 1 >= 114) {
					cycleIndex = 0;
				}
			}
			if (HoldSlots [slotIndex].bHold) {
				AttrChangeLabels [slotIndex].color = Color.gray;
			} else {
				AttrChangeLabels [slotIndex].color = Color.white;
				// An entry at its maximum turns yellow and stops pulsing. With IsAltCostEnabled it
				// also sets the state to Finished, which the closing branch leaves unchanged.
				if (GameDataTables.Instance.GetMaxAttr (SelectedItem.Category, AttrChangeEntries [slotIndex].GetAttrType (), AttrChangeEntries [slotIndex].GetValue ())) {
					AttrChangeLabels [slotIndex].color = Color.yellow;
					AttrChangeLabels [slotIndex].GetComponent<TweenScale> ().enabled = false;
					if (IsAltCostEnabled)
						CurrentState = PanelState.Finished;
				} else {
					AttrChangeLabels [slotIndex].color = Color.green;
					AttrChangeLabels [slotIndex].alpha = 1.0f;
				}
			}
			
			// A target match sets TargetFound; a later slot that reaches its maximum with
			// IsAltCostEnabled can replace this with Finished.
			if (HoldSlots [slotIndex].bHold == false && IsTargetAttr (AttrChangeEntries [slotIndex].GetAttrType ())) {
				CurrentState = PanelState.TargetFound;
				AttrChangeLabels [slotIndex].GetComponent<TweenScale> ().enabled = true;
				AttrChangeLabels [slotIndex].text = "Set5" + GameDataTables.Instance.GetAttrName (AttrChangeEntries [slotIndex].GetAttrType (), AttrChangeEntries [slotIndex].GetValue ()) + "Effect_Teleport" + GameDataTables.Instance.GetAttrValueString (AttrChangeEntries [slotIndex].GetAttrType (), AttrChangeEntries [slotIndex].GetValue ());
			} else {
				AttrChangeLabels [slotIndex].text = GameDataTables.Instance.GetAttrName (AttrChangeEntries [slotIndex].GetAttrType (), AttrChangeEntries [slotIndex].GetValue ()) + "cashshop_itemtype_chestheroaccessory" + GameDataTables.Instance.GetAttrValueString (AttrChangeEntries [slotIndex].GetAttrType (), AttrChangeEntries [slotIndex].GetValue ());
			}
		}
		
		// Restarts every tween that is still enabled so those labels play from the beginning.
		for (int i = 0; i < AttrChangeLabels.Length; i++) {
			if (null != AttrChangeLabels [i]) {
				if (AttrChangeLabels [i].GetComponent<TweenScale> ().enabled == true) {
					AttrChangeLabels [i].GetComponent<TweenScale> ().ResetToBeginning ();
				}
			}
		}

		// TargetFound unmarks and drops the sacrifice item and updates state, then returns the
		// panel to Changing instead of Finished.
		if (CurrentState == PanelState.TargetFound) {
			EventDispatcher.Instance.FireEvent(false, "ButtonClick", "EVENT_OpenTouchPanel");
			if (SacrificeItem != null) {
				SacrificeItem.IsMarked = false;
				SacrificeItem = null;
				EventDispatcher.Instance.FireEvent(true, "EVENT_NotifyPurchasedSku", PendingItem);
				UpdateState ();
			}
			CurrentState = PanelState.Changing;
		}
		else if (CurrentState == PanelState.NoticePending)
		{
			EventDispatcher.Instance.FireEvent(true, "EVENT_AddCenterMsg", "RandomItemPanel");
			if (SacrificeItem != null) {
				SacrificeItem.IsMarked = false;
				SacrificeItem = null;
				EventDispatcher.Instance.FireEvent(false, "EVENT_AddNewNoticeMsg", PendingItem);
				UpdateState ();
			}
			CurrentState = PanelState.Finished;
		}
		else if (CurrentState == PanelState.Idle) {
			CurrentState = PanelState.Finished;
		}
			
		RefreshView ();
		IsBusy = false;
	}
}
