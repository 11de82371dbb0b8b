/*
 * Finishes a gold-paid material conversion. It sends the server a make-material message that lists
 * every filled sacrifice slot, charges the gold locally and saves it. It then removes the consumed
 * items, clears the slots and re-sorts the inventory for the current mode. The other methods mark
 * a request as in flight through the mode's cancel action, return the auto-make routine, and hide
 * the working widgets while a request is pending.
 */
using UnityEngine;
using System.Collections;
using MessageDef;

public partial class MakingPanel : MonoBehaviour 
{
	void _OnResultGold()
	{		
		Send_Msg_C_MakeMaterial _MakeMassage = new Send_Msg_C_MakeMaterial();
		// script_index picks the server recipe, 1 for weapon-to-material and 2 for
		// material-to-sacrifice-stone.
		if (makingMode == global::ActionLabel.ActionMode.MAT_WEAPONTOMATERIAL)
			_MakeMassage.script_index = 1;
		else if (makingMode == global::ActionLabel.ActionMode.MAT_WEAPONMATERIALTOSACRIFICESTONE)
			_MakeMassage.script_index = 2;

		// The balances sent are the totals before this make's cost is taken off below.
		_MakeMassage.gold = GameContext.Options.CoinCount;
		_MakeMassage.gem = GameContext.Options.GemBalance;
		Default_DelItem _delData = null;
		for (int i = 0; i < sacrificeSlots.Length; ++i) {
			if (sacrificeSlots[i] != null) {			
				_delData = new Default_DelItem();
				_delData.id = sacrificeSlots[i].Key;
				_MakeMassage.del_items.Add(_delData);
			}
		}
		GameContext.LoginNetwork.Send(_MakeMassage);

		// Gold is charged only after Send, so the message carries the pre-cost amount;
		// costInfo.Value must already hold the price computed when the make was started.
		GameContext.Options.CoinCount -= costInfo.Value;

		EventDispatcher.Instance.FireEvent(true, "EVENT_UpdateMoney");
		GameContext.Options.SaveGameInfo();
						
		// Removal reads the same slots used for del_items, so it must come after the send; nulling
		// every slot leaves UpdateState with an empty selection.
		for (int i = 0; i < sacrificeSlots.Length; ++i) {
			if (sacrificeSlots[i] != null) {
				ItemInventory.Instance.RemoveItem(sacrificeSlots[i]);
			}
			sacrificeSlots[i] = null;
		}
		
		if (makingMode == global::ActionLabel.ActionMode.MAT_WEAPONTOMATERIAL)
			ItemInventory.Instance.SortItemByContents(ItemInventory.ItemFilter.WEAPON_GATHER_ITEM, 4, 4, false, false);
		else if (makingMode == global::ActionLabel.ActionMode.MAT_WEAPONMATERIALTOSACRIFICESTONE)
			ItemInventory.Instance.SortItemByContents(ItemInventory.ItemFilter.GEM_MATERIAL, 4, 4, false, false);

		EventDispatcher.Instance.FireEvent(false, "EVENT_UpdateInventory");
		UpdateState();
	}

	void RequestGem()
	{				
		currentState = MakingState.Requesting;
		// CancelActions is indexed by the mode's integer value, so every mode needs an entry at
		// that position.
		CancelActions[(int)makingMode].Invoke();
	}

	IEnumerator CoAutoMaking()
	{
		return AutoMakeRoutine();
	}

	void OnProgressRequest()
	{
		titleLabel.GetComponent<TweenScale>().enabled = false;

		ContentRoot.SetActive(false);
		ConfirmObject.SetActive(false);
		AutoMakingObject.SetActive(false);
		ButtonC.SetActive(false);
		ButtonD.SetActive(false);
	}	
}
