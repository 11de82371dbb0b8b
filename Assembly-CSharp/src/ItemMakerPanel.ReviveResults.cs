/*
 * Applies server replies to revive and quenching requests, attaches revive materials, sends the
 * shard-and-herb revive request and keeps the slot grid in step with the sorted inventory. Replies
 * carry each attribute list as a byte block: one count byte, then an Int16 tier and a
 * single-precision amount per entry. Entries are written into the equipment's MainAttrs,
 * LegendAttrs or SubAttrs from index 0. A success value of 1 plays CoSuccess, 2 plays CoFailure
 * and any other value plays CoNothing. Both handlers return early when there is no selected item.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public partial class ItemMakerPanel : UiPanel {

	private void OnItemReviveResult(object param) {
		MessageDef.Recv_Msg_C_ItemRevive result = (MessageDef.Recv_Msg_C_ItemRevive)param;
		if(null == result) {
			return;
		}
		if(null == this.selectedItem) {
			return;
		}
		// In Quenching mode a revive reply is passed on unchanged as EVENT_QuenchingResult instead
		// of being applied here.
		if(ItemMakerPanel.CraftMode.Quenching == this.craftMode) {
			EventDispatcher.Instance.FireEvent(false, "EVENT_QuenchingResult", param);
			return;
		}
		if(1 == result.success) {
			ItemInventory.EquipmentItem equipment = (ItemInventory.EquipmentItem)this.selectedItem;
			if(null == equipment) {
				return;
			}
			ByteReader reader = null;
			reader = new ByteReader(result.main_attr, 0);
			int count = reader.ToByte();
			// Each array needs room for count entries; entries past count keep their previous
			// values.
			for(int i = 0; i < count; ++i) {
				equipment.MainAttrs[i] = new ItemInventory.AttrEntry();
				equipment.MainAttrs[i].Tier = reader.ToInt16();
				equipment.MainAttrs[i].Amount = reader.ToSingle();
			}
			reader = new ByteReader(result.legend_attr, 0);
			count = reader.ToByte();
			for(int i = 0; i < count; ++i) {
				equipment.LegendAttrs[i] = new ItemInventory.AttrEntry();
				equipment.LegendAttrs[i].Tier = reader.ToInt16();
				equipment.LegendAttrs[i].Amount = reader.ToSingle();
			}
			// Sub attributes are replaced only when battr is set.
			if(result.battr) {
				reader = new ByteReader(result.attr, 0);
				count = reader.ToByte();
				for(int i = 0; i < count; ++i) {
					equipment.SubAttrs[i] = new ItemInventory.AttrEntry();
					equipment.SubAttrs[i].Tier = reader.ToInt16();
					equipment.SubAttrs[i].Amount = reader.ToSingle();
				}
			}
			base.StartCoroutine("CoSuccess");
		}
		else if(2 == result.success) {
			// A material with durability left absorbs the failure: the item survives, its sub
			// attributes may still change, and one durability is spent. For example, durability 1
			// drops to 0 and the material is released, so the next failure without a new material
			// removes the item.
			if(null != this.materialItem) {
				if(0 < this.materialItem.Durability) {
					ItemInventory.EquipmentItem equipment = (ItemInventory.EquipmentItem)this.selectedItem;
					if(null == equipment) {
						return;
					}
					if(result.battr) {
						ByteReader reader = null;
						reader = new ByteReader(result.attr, 0);
						int count = reader.ToByte();
						for(int i = 0; i < count; ++i) {
							equipment.SubAttrs[i] = new ItemInventory.AttrEntry();
							equipment.SubAttrs[i].Tier = reader.ToInt16();
							equipment.SubAttrs[i].Amount = reader.ToSingle();
						}
					}
					this.materialItem.Durability--;
					if(this.materialItem.Durability <= 0) {
						this.materialItem = null;
					}
				}
				else {
					// Without usable material the failed item is removed from the inventory and
					// the selection is cleared.
					ItemInventory.Instance.RemoveItem(this.selectedItem);
					this.selectedItem = null;
				}
			}
			else {
				ItemInventory.Instance.RemoveItem(this.selectedItem);
				this.selectedItem = null;
			}
			base.StartCoroutine("CoFailure");
		}
		else {
			base.StartCoroutine("CoNothing");
		}
	}

	private void OnQuenchingResult(object param) {
		MessageDef.Recv_Msg_C_ItemRevive result = (MessageDef.Recv_Msg_C_ItemRevive)param;
		if(null == result) {
			return;
		}
		if(null == this.selectedItem) {
			return;
		}
		// Quenching success rewrites only the main attributes, and failure changes nothing on the
		// client.
		if(1 == result.success) {
			ItemInventory.EquipmentItem equipment = (ItemInventory.EquipmentItem)this.selectedItem;
			if(null == equipment) {
				return;
			}
			ByteReader reader = null;
			reader = new ByteReader(result.main_attr, 0);
			int count = reader.ToByte();
			for(int i = 0; i < count; ++i) {
				equipment.MainAttrs[i] = new ItemInventory.AttrEntry();
				equipment.MainAttrs[i].Tier = reader.ToInt16();
				equipment.MainAttrs[i].Amount = reader.ToSingle();
			}
			base.StartCoroutine("CoSuccess");
		}
		else if(2 == result.success) {
			base.StartCoroutine("CoFailure");
		}
		else {
			base.StartCoroutine("CoNothing");
		}
	}

	/// <summary>
	/// Passing true enables every slot collider and passing false disables them all.
	/// </summary>
	private void SetDontTouchObj(bool enable) {
		for(int i = 0; i < this.SlotColliders.Length; ++i) {
			this.SlotColliders[i].enabled = enable;
		}
	}

	private void OnSetMaterialForItemRevive(object param) {
		if(ItemMakerPanel.PanelState.Playing == this.panelState) {
			return;
		}
		if(ItemMakerPanel.PanelState.Chest == this.panelState) {
			this.panelState = ItemMakerPanel.PanelState.Idle;
			this.CloseChest();
		}
		// The current material is unmarked and dropped first, so a rejected choice leaves no
		// material selected.
		if(null != this.materialItem) {
			this.materialItem.IsMarked = false;
			this.materialItem = null;
		}
		if(ItemMakerPanel.CraftMode.Revive != this.craftMode) {
			return;
		}
		if(null == this.selectedItem) {
			return;
		}
		this.materialItem = (ItemInventory.Item)param;
		if(null == this.materialItem) {
			return;
		}
		if(this.materialItem.Durability <= 0) {
			this.materialItem = null;
			return;
		}
		// Accepts only the material whose index is the selected item's index plus 900000, the same
		// rule OnOpenItemRevivePanel uses.
		if(this.selectedItem.Index + 900000 != this.materialItem.Index) {
			this.materialItem = null;
			return;
		}
		this.materialItem.IsMarked = true;
		this.UpdateState();
		EventDispatcher.Instance.FireEvent(true, "EVENT_UpdateInventory");
	}

	private void PostUpdateState() {
		this.UpdateState();
		// MIX_COSTUME sorts with 3 and 3; Material and every other category use 3 and 4, matching
		// Awake.
		if(ItemInventory.ItemFilter.Material == this.currentCategory) {
			ItemInventory.Instance.SortItemByContents(this.currentCategory, 3, 4, false, false);
		}
		else if(ItemInventory.ItemFilter.MIX_COSTUME == this.currentCategory) {
			ItemInventory.Instance.SortItemByContents(this.currentCategory, 3, 3, false, false);
		}
		else {
			ItemInventory.Instance.SortItemByContents(this.currentCategory, 3, 4, false, false);
		}
		EventDispatcher.Instance.FireEvent(true, "EVENT_UpdateInventory");
	}

	private void OnItemRevive() {
		ItemInventory.Item newItem = ItemInventory.Instance.GetRandomItemByIndex(this.selectedItem.Index, 4);
		if(null == newItem) {
			MessagePopup.SimpleMsg("#MSG_ERROR", true);
			return;
		}
		MessageDef.Send_Msg_C_ItemRevive msg = new MessageDef.Send_Msg_C_ItemRevive();
		// cost_type 2 sets this path apart from the gem path's 1. After sending, 7 shards and 1
		// herb are deducted locally.
		msg.cost_type = 2;
		msg.gem = GameContext.Options.GemBalance;
		msg.herb = GameContext.Options.HerbCount;
		msg.shard = GameContext.Options.ShardCount;
		msg.item_id = this.selectedItem.Key;
		msg.main_attr = newItem.GetMainAttrBinary();
		msg.legend_attr = newItem.GetLegendAttrBinary();
		msg.main_attr_type = newItem.GetMainAttrType();
		msg.main_attr_value = newItem.GetMainAttrValue();
		msg.index = newItem.Index;
		msg.grade = (int)newItem.Grade;
		msg.attr = newItem.GetAttrBinary();
		msg.cur_attr = this.selectedItem.GetAttrBinary();
		msg.cur_main_attr = this.selectedItem.GetMainAttrBinary();
		msg.cur_legend_attr = this.selectedItem.GetLegendAttrBinary();
		msg.cur_main_attr_type = this.selectedItem.GetMainAttrType();
		msg.cur_main_attr_value = this.selectedItem.GetMainAttrValue();
		if(null != this.materialItem) {
			msg.material = new MessageDef.Default_MaterialInfo();
			msg.material.index = this.materialItem.Index;
			msg.material.count = this.materialItem.Durability;
		}
		GameContext.LoginNetwork.Send(msg);
		GameContext.Options.ShardCount -= 7;
		GameContext.Options.HerbCount--;
		EventDispatcher.Instance.FireEvent(false, "EVENT_UpdateMoney");
	}

	private void OnUpdateInventory() {
		int sortedCount = ItemInventory.Instance.GetSortedItemCnt();
		for(int i = 0; i < this.itemSlots.Count; ++i) {
			// Slots up to the sorted item count are shown and refreshed and the rest are hidden;
			// the grid is laid out again afterwards.
			if(i < sortedCount) {
				this.itemSlots[i].gameObject.SetActive(true);
				this.itemSlots[i].UpdateInventory();
			}
			else {
				this.itemSlots[i].gameObject.SetActive(false);
			}
		}
		this.ItemGrid.Reposition();
	}

	/// <summary>
	/// Disables the same three components PlayChest enables, without moving the chest back.
	/// </summary>
	private void StopChest() {
		this.ChestIdleView.enabled = false;
		this.ChestBaseRenderer.enabled = false;
		this.ChestAnimator.enabled = false;
	}
}
