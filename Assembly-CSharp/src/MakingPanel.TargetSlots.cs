/*
 * Draws the panel's target slot and sacrifice slots, and runs the event-set, skull-gem and
 * event-costume making paths. UpdateSelectedItem copies sacrificeSlots into the SelectedItems
 * widgets, and the SetTargetSlot methods fill the single target icon and description.
 * _OnClickEventSetBtn and _OnClickEventSkullGemBtn check the request and start CoPlaying. The
 * _OnResult handlers then send a make message built from resultItem and the slots, charge the
 * cost, remove the consumed items and reset the slots. _SetSacrificeItemSingle treats slot 0 as a
 * one-item toggle.
 */
using System;
using UnityEngine;
using ActionMode = ActionLabel.ActionMode;

public partial class MakingPanel : MonoBehaviour
{
	/// <summary>
	/// Widgets set in the inspector for one sacrifice slot; SelectedItems[i] shows
	/// sacrificeSlots[i].
	/// </summary>
	[Serializable]
	public class SelectedItem
	{
		public UISprite iconSpr;

		public UISprite gradeSpr;

		public UILabel valueLbl;
	}

	private void UpdateSelectedItem(bool IsFail = false)
	{
		ItemData itemData = null;
		for (int i = 0; i < sacrificeSlots.Length; i++)
		{
			// If there are more slots than widgets, the loop stops and the extra slots are not
			// drawn.
			if (SelectedItems.Length <= i)
			{
				break;
			}
			if (sacrificeSlots[i] != null)
			{
				// A slot whose item index has no table entry is hidden, the same as an empty slot.
				if (GameDataTables.Instance.ItemsById.TryGetValue(sacrificeSlots[i].Index, out itemData))
				{
					SelectedItems[i].iconSpr.gameObject.SetActive(true);
					SelectedItems[i].gradeSpr.gameObject.SetActive(true);
					SelectedItems[i].valueLbl.gameObject.SetActive(true);
					SelectedItems[i].iconSpr.spriteName = itemData.IconName;
					SelectedItems[i].iconSpr.color = GameDataTables.Instance.GetIconColor(itemData);
					SelectedItems[i].gradeSpr.color = GameDataTables.Instance.GetGradeColor(itemData.Count);
					// Durability is shown as a count with thousands separators, so 12345 becomes
					// "12,345".
					SelectedItems[i].valueLbl.text = sacrificeSlots[i].Durability.ToString("#,0");
					// After a failed attempt in the accessory modes, the count turns red when it
					// is below the required material count and green otherwise. Other modes keep
					// the label color they had.
					if (IsFail)
					{
						if (makingMode == ActionMode.FUNC_GEMPARTS || makingMode == ActionMode.FUNC_QUIVER || makingMode == ActionMode.FUNC_BELT || makingMode == ActionMode.FUNC_PENDANT || makingMode == ActionMode.FUNC_MANTLE || makingMode == ActionMode.FUNC_RING || makingMode == ActionMode.FUNC_AMULET || makingMode == ActionMode.FUNC_PSYCHOEGG)
						{
							if (sacrificeSlots[i].Durability < GameDataTables.Instance.GetBeltMakingMaterialCnt(sacrificeSlots[i].Index))
							{
								SelectedItems[i].valueLbl.color = Color.red;
							}
							else
							{
								SelectedItems[i].valueLbl.color = Color.green;
							}
						}
					}
				}
				else
				{
					SelectedItems[i].iconSpr.gameObject.SetActive(false);
					SelectedItems[i].gradeSpr.gameObject.SetActive(false);
					SelectedItems[i].valueLbl.gameObject.SetActive(false);
				}
			}
			else
			{
				SelectedItems[i].iconSpr.gameObject.SetActive(false);
				SelectedItems[i].gradeSpr.gameObject.SetActive(false);
				SelectedItems[i].valueLbl.gameObject.SetActive(false);
			}
		}
	}

	private void SetTargetSlotForEventSet(ItemInventory.Item item)
	{
		ItemData itemData = null;
		// Reset to 0 first. An item index outside the four cases keeps 0, and the method returns
		// early if the table has no entry for that id, leaving the earlier icon on screen.
		SelectedMaterialId = 0;
		if (item.Index == 300008)
		{
			SelectedMaterialId = 300019;
		}
		else if (item.Index == 400008)
		{
			SelectedMaterialId = 400018;
		}
		else if (item.Index == 500008)
		{
			SelectedMaterialId = 500023;
		}
		else if (item.Index == 600008)
		{
			SelectedMaterialId = 600017;
		}
		if (!GameDataTables.Instance.ItemsById.TryGetValue(SelectedMaterialId, out itemData))
		{
			return;
		}
		selectedIcon.gameObject.SetActive(true);
		selectedIcon.spriteName = itemData.IconName;
		selectedIcon.color = GameDataTables.Instance.GetIconColor(itemData);
		gradeIcon.color = GameDataTables.Instance.GetGradeColor(itemData.Count);
		BonusText.text = "?";
		// Opens the grade-4 color code before the name, and the "[-]" appended after the name
		// closes it.
		DescriptionLabel.text = GameDataTables.Instance.GetGradeBBCode(4);
		DescriptionLabel.text += GameDataTables.Instance.GetDisplayName(itemData);
		DescriptionLabel.text += "[-]";
	}

	private bool _OnClickEventSetBtn()
	{
		int sacrificeCnt = GetSacrificeCnt();
		// An event set takes exactly one sacrifice item.
		if (sacrificeCnt != 1)
		{
			EventDispatcher.Instance.FireEvent(false, "EVENT_AddCenterMsg", "#MAKINGPANEL_SELECTITEM");
			return false;
		}
		// The event set costs a flat 200 gems, which _OnResultEventSet later charges from
		// costInfo.Value.
		costInfo.Value = 200;
		if (GameContext.Options.GemBalance < costInfo.Value)
		{
			MessagePopup.SimpleMsg("#MSG_CHECK_GEM", true);
			return false;
		}
		resultItem = ItemInventory.Instance.GetRandomProtectiveGearForEventSet(SelectedMaterialId);
		if (resultItem == null)
		{
			EventDispatcher.Instance.FireEvent(false, "EVENT_AddCenterMsg", "#MSG_ERROR");
			return false;
		}
		StartCoroutine("CoPlaying", false);
		return true;
	}

	private void SetTargetSlot(ItemInventory.Item item)
	{
		if (item == null)
		{
			selectedIcon.gameObject.SetActive(false);
		}
		else
		{
			ItemData itemData = null;
			if (GameDataTables.Instance.ItemsById.TryGetValue(item.Index, out itemData))
			{
				selectedIcon.gameObject.SetActive(true);
				selectedIcon.spriteName = itemData.IconName;
				selectedIcon.color = GameDataTables.Instance.GetIconColor(itemData);
				gradeIcon.color = GameDataTables.Instance.GetGradeColor(itemData.Count);
				BonusText.text = item.GetMainThumbnailWithBBCode();
			}
		}
	}

	/// <summary>
	/// Does nothing unless the animation is running. The state is reset before UpdateState so the
	/// panel redraws as idle.
	/// </summary>
	private void StopProgress()
	{
		if (currentState == MakingState.Playing)
		{
			currentState = MakingState.None;
			UpdateState();
			StopCoroutine("CoPlaying");
		}
	}

	private void SetTargetSlotItem(int index, bool isFail = false)
	{
		// Sets the material id and a "?" detail text, then hands over to the bool overload.
		SelectedMaterialId = index;
		DetailText = "?";
		SetTargetSlotItem(isFail);
	}

	private void _OnClickEventSkullGemBtn()
	{
		int sacrificeCnt = GetSacrificeCnt();
		if (sacrificeCnt <= 0)
		{
			return;
		}
		// The counter is doubled before pricing and halved back if the player cannot pay. For
		// example, 4 becomes 8 for the price check and returns to 4 on failure. Unlike the other
		// paths, this one passes true to CoPlaying.
		skullCounter.Value *= 2;
		GemCost.Value = GameDataTables.Instance.GetEventSkullGemCost(skullCounter.Value);
		if (GameContext.Options.GemBalance < GemCost.Value)
		{
			skullCounter.Value /= 2;
			MessagePopup.SimpleMsg("#MSG_CHECK_GEM", true);
			return;
		}
		StartCoroutine("CoPlaying", true);
	}

	private void _OnResultEventSet()
	{
		MessageDef.Send_Msg_C_MakeItem msg = new MessageDef.Send_Msg_C_MakeItem();
		// Script index 8. Only slot 0 is listed for deletion, so slot 0 must hold the item and any
		// other filled slots are removed locally without being sent.
		msg.script_index = 8;
		msg.shard = GameContext.Options.ShardCount;
		msg.gem = GameContext.Options.GemBalance;
		msg.add_item = new MessageDef.Default_EquipmentInfo();
		msg.add_item.index = resultItem.Index;
		msg.add_item.grade = (int)resultItem.Grade;
		msg.add_item.main_attr = resultItem.GetMainAttrBinary();
		msg.add_item.attr = resultItem.GetAttrBinary();
		msg.add_item.legend_attr = resultItem.GetLegendAttrBinary();
		msg.add_item.main_attr_type = resultItem.GetMainAttrType();
		msg.add_item.main_attr_value = resultItem.GetMainAttrValue();
		MessageDef.Default_DelItem delItem = null;
		delItem = new MessageDef.Default_DelItem();
		delItem.id = sacrificeSlots[0].Key;
		msg.del_items.Add(delItem);
		GameContext.LoginNetwork.Send(msg);
		// Gems, not shards, are charged here, again after Send.
		GameContext.Options.GemBalance -= costInfo.Value;
		EventDispatcher.Instance.FireEvent(true, "EVENT_UpdateMoney");
		GameContext.Options.SaveGameInfo();
		for (int i = 0; i < sacrificeSlots.Length; i++)
		{
			if (sacrificeSlots[i] != null)
			{
				ItemInventory.Instance.RemoveItem(sacrificeSlots[i]);
			}
			sacrificeSlots[i] = null;
		}
		ItemInventory.Instance.SortItemByContents(ItemInventory.ItemFilter.SET_ITEM, 0);
		EventDispatcher.Instance.FireEvent(false, "EVENT_UpdateInventory");
		UpdateState();
	}

	/// <summary>
	/// Same as the int overload, but with a caller-supplied detail text and isFail always false.
	/// </summary>
	private void SetTargetSlotItem(int index, string subName)
	{
		SelectedMaterialId = index;
		DetailText = subName;
		SetTargetSlotItem(false);
	}

	/// <summary>
	/// Toggles slot 0. An empty slot takes the item, the same item clicked again is unmarked and
	/// removed, and a different item while the slot is full returns false with no change.
	/// </summary>
	private bool _SetSacrificeItemSingle(ItemInventory.Item item)
	{
		if (sacrificeSlots[0] == null)
		{
			item.IsMarked = true;
			sacrificeSlots[0] = item;
			return true;
		}
		if (item == sacrificeSlots[0])
		{
			item.IsMarked = false;
			sacrificeSlots[0] = null;
			return true;
		}
		return false;
	}

	private void _OnResultEventCostume1()
	{
		MessageDef.Send_Msg_C_MakeItem msg = new MessageDef.Send_Msg_C_MakeItem();
		// Material 800033 uses script 25 and 800034 uses script 26. This path also sends the gold
		// balance, which the other make packets here do not set.
		if (SelectedMaterialId == 800033)
		{
			msg.script_index = 25;
		}
		else if (SelectedMaterialId == 800034)
		{
			msg.script_index = 26;
		}
		msg.shard = GameContext.Options.ShardCount;
		msg.gem = GameContext.Options.GemBalance;
		msg.gold = GameContext.Options.CoinCount;
		msg.add_item = new MessageDef.Default_EquipmentInfo();
		msg.add_item.index = resultItem.Index;
		msg.add_item.grade = (int)resultItem.Grade;
		msg.add_item.main_attr = resultItem.GetMainAttrBinary();
		msg.add_item.attr = resultItem.GetAttrBinary();
		msg.add_item.legend_attr = resultItem.GetLegendAttrBinary();
		msg.add_item.main_attr_type = resultItem.GetMainAttrType();
		msg.add_item.main_attr_value = resultItem.GetMainAttrValue();
		MessageDef.Default_DelItem delItem = null;
		for (int i = 0; i < sacrificeSlots.Length; i++)
		{
			if (sacrificeSlots[i] != null)
			{
				delItem = new MessageDef.Default_DelItem();
				delItem.id = sacrificeSlots[i].Key;
				msg.del_items.Add(delItem);
			}
		}
		GameContext.LoginNetwork.Send(msg);
		// Shards are charged by costInfo.Value, and the re-sort uses the current
		// SelectedMaterialId.
		GameContext.Options.ShardCount -= costInfo.Value;
		EventDispatcher.Instance.FireEvent(true, "EVENT_UpdateMoney");
		GameContext.Options.SaveGameInfo();
		for (int j = 0; j < sacrificeSlots.Length; j++)
		{
			if (sacrificeSlots[j] != null)
			{
				ItemInventory.Instance.RemoveItem(sacrificeSlots[j]);
			}
			sacrificeSlots[j] = null;
		}
		ItemInventory.Instance.SortItemByContents(ItemInventory.ItemFilter.COSTUME_MATERIAL, SelectedMaterialId);
		EventDispatcher.Instance.FireEvent(false, "EVENT_UpdateInventory");
		UpdateState();
	}
}
