/*
 * Handles the gold-paid attribute reroll for the equipment chosen in the panel. The public gold
 * button and the confirmation callbacks lead into _OnClickGoldBtn. It checks currency and
 * sacrifice, copies the held sub-attributes and rolls new ones through ItemInventory. It then
 * sends the change to the server, applies the same result locally and saves. Premium items take a
 * test path that needs only gold.
 */
using UnityEngine;

public partial class AttrChangePanel : MonoBehaviour {
	// ------------------------------------------------------------
	private bool IsTestItem(bool showMessage = false)
	{
		// A selected premium item counts as a test item. showMessage only decides whether the
		// centre notice appears; the return value is the same either way.
		if ((null != SelectedItem) && SelectedItem.IsPremium)
		{
			if (showMessage)
				EventDispatcher.Instance.FireEvent(false, "EVENT_AddCenterMsg", "#MSG_TEST_ITEM");
			return true;
		}

		return false;
	}
	//
	private void OnAskGoldResult(int result)
	{
		// Confirmation callback. Availability is checked again before acting, and only a result of
		// 1 goes on to the reroll.
		if (!IsAbleToChange(true))
			return;
		if (result == 1)
			_OnClickGoldBtn();
	}
	//
	private void OnAskHerbResult(int result)
	{
		if (!IsAbleToChange(true))
			return;
		if (result == 1)
			_OnClickHerbBtn();
	}
	//
	private bool IsTargetAttr(int attrId)
	{
		// Linear scan; an empty selectedIndices list always yields false.
		for (int i = 0; i < selectedIndices.Count; i++)
		{
			if (attrId == selectedIndices[i])
				return true;
		}
		return false;
	}
	//
	private void _OnClickGoldBtn()
	{
		SoundManager.Instance.PlaySND("ButtonClick", 0f);
		if (CurrentState != PanelState.Idle)
			return;

		// Test items need gold only. A stackable sacrifice must still be held as a material, and
		// any other sacrifice as an inventory item. A cost of zero or less is refused in the same
		// way as a shortage.
		bool isTest = IsTestItem(false);
		if (isTest)
		{
			if (GameContext.Options.CoinCount < GoldCost.Value || GoldCost.Value <= 0)
			{
				MessagePopup.SimpleMsg("#MSG_CHECK_GOLD", true);
				return;
			}
		}
		else if (SacrificeItem.IsStackable2)
		{
			if (GameContext.Options.CoinCount < GoldCost.Value || GoldCost.Value <= 0)
			{
				MessagePopup.SimpleMsg("#MSG_CHECK_GOLD", true);
				return;
			}
			if (!ItemInventory.Instance.HasMaterial(SacrificeItem))
			{
				MessagePopup.SimpleMsg("#MSG_CHECK_SACRIFICE", true);
				return;
			}
		}
		else
		{
			if (GameContext.Options.CoinCount < GoldCost.Value || GoldCost.Value <= 0)
			{
				MessagePopup.SimpleMsg("#MSG_CHECK_GOLD", true);
				return;
			}
			if (!ItemInventory.Instance.HasItem(SacrificeItem))
			{
				MessagePopup.SimpleMsg("#MSG_CHECK_SACRIFICE", true);
				return;
			}
		}

		if (CheckHold())
		{
			MessagePopup.SimpleMsg("#MSG_SO_MANY_HOLD", true);
			return;
		}

		// Held slots keep their current tier and amount and are counted for hold_cnt. Every other
		// slot is zeroed before the entries go to the roll below.
		int holdCount = 0;
		for (int i = 0; i < HoldSlots.Length; i++)
		{
			if (HoldSlots[i].bHold)
			{
				AttrChangeEntries[i].Tier = SelectedItem.SubAttrs[i].Tier;
				AttrChangeEntries[i].Amount = SelectedItem.SubAttrs[i].Amount;
				holdCount++;
			}
			else
			{
				AttrChangeEntries[i].Tier = 0;
				AttrChangeEntries[i].Amount = 0f;
			}
		}

		if (isTest)
		{
			if (!ItemInventory.Instance.GetChangeAttrByTest(SelectedItem, ref AttrChangeEntries))
			{
				MessagePopup.SimpleMsg("#MSG_ERROR", true);
				return;
			}
		}
		else if (SacrificeItem.IsStackable2)
		{
			if (!ItemInventory.Instance.GetChangeAttrByMaterial(SelectedItem, SacrificeItem.Grade, ref AttrChangeEntries))
			{
				MessagePopup.SimpleMsg("#MSG_ERROR", true);
				return;
			}
		}
		else if (!ItemInventory.Instance.GetChangeAttrByGold(SelectedItem, SacrificeItem.Grade, ref AttrChangeEntries))
		{
			MessagePopup.SimpleMsg("#MSG_ERROR", true);
			return;
		}

		// Type is 0 for a test item and 2 otherwise. A stackable sacrifice overrides it to 5 and
		// sends its material index and count instead of an item key.
		MessageDef.Send_Msg_C_ChangeAttr msg = new MessageDef.Send_Msg_C_ChangeAttr();
		if (isTest)
			msg.type = 0;
		else
			msg.type = 2;
		msg.grade = (int)SelectedItem.Grade;
		msg.hold_cnt = holdCount;
		msg.gem = GameContext.Options.GemBalance;
		msg.gold = GameContext.Options.CoinCount;
		msg.herb = GameContext.Options.HerbCount;
		if (null != SacrificeItem)
		{
			if (SacrificeItem.IsStackable2)
			{
				msg.type = 5;
				msg.material = new MessageDef.Default_MaterialInfo();
				msg.material.index = SacrificeItem.Index;
				msg.material.count = SacrificeItem.Durability;
			}
			else
			{
				msg.sacrifice_item_id = SacrificeItem.Key;
			}
		}
		else
		{
			msg.sacrifice_item_id = 0L;
		}
		msg.change_item_id = SelectedItem.Key;
		msg.change_item_attr = ItemInventory.GetAttrBinary(AttrChangeEntries);
		GameContext.LoginNetwork.Send(msg);

		CurrentSubState = PanelSubState.Gold;
		StartCoroutine("CoDisplayAfterAttr");

		// Gold is deducted locally only after the request has been sent, and the money display is
		// refreshed through an event.
		GameContext.Options.CoinCount -= GoldCost.Value;
		EventDispatcher.Instance.FireEvent(false, "EVENT_UpdateMoney");

		if (null != SacrificeItem)
		{
			if (SacrificeItem.IsStackable2)
			{
				// Materials are spent one at a time, so the sacrifice stays selected while any
				// remain. A non-stackable sacrifice is removed and cleared at once.
				ItemInventory.Instance.SubtractMaterial(SacrificeItem.Index, 1);
				if (!ItemInventory.Instance.HasMaterial(SacrificeItem))
					SacrificeItem = null;
			}
			else
			{
				ItemInventory.Instance.RemoveItem(SacrificeItem);
				SacrificeItem = null;
			}
		}

		// The rolled entries are applied and saved locally, so local state matches what was sent.
		ItemInventory.Instance.ChangeAttr(SelectedItem, AttrChangeEntries);
		GameContext.Options.SaveGameInfo();

		ActionLabel.Text = GameContext.GetLocalizeString("#OK");
		UpdateState();

		ItemInventory.Instance.SortItemByGrade(ItemInventory.ItemFilter.Equipment, SelectedItem.Grade, SelectedItem);
		EventDispatcher.Instance.FireEvent(true, "EVENT_NotifyChangeAttr");
		HasChanged = true;
	}
}
