/*
 * Handles the choice of sacrifice items in the making panel and the steps that turn them into a
 * result. SetSacrificeItem checks each picked inventory item against the current makingMode and
 * toggles it in or out of the shared sacrificeSlots array. It keeps item.IsMarked in step with the
 * slot and then calls UpdateState. UpdateStateMakingCnt rebuilds PieceCost and costInfo from the
 * filled slots. The result handlers read costInfo to charge currency after sending a make-material
 * message, then remove the used items and clear every slot. The button handlers check counts and
 * balances and set resultItem before starting the CoPlaying coroutine.
 */
using UnityEngine;
using System;
using ActionMode = ActionLabel.ActionMode;

public partial class MakingPanel : MonoBehaviour
{
	/// <summary>
	/// Returns true only when a slot changed, either by adding the item or by removing it because
	/// it was already slotted. A refusal, an unknown mode, or a branch that finds no free or
	/// matching slot returns false.
	/// </summary>
	public bool SetSacrificeItem(ItemInventory.Item item)
	{
		// A result still shown in the center is confirmed first so a new selection can start. If
		// the state is still not None afterwards, the item is refused without a message.
		if (this.currentState == MakingPanel.MakingState.Result)
		{
			this._OnClickOkBtn();
		}
		if (this.currentState != MakingPanel.MakingState.None)
		{
			return false;
		}
		// Premium items pass only in the three sacrifice-stone modes. In every other mode they get
		// a message and are refused before any mode branch runs.
		if (item.IsPremium && this.makingMode != ActionMode.MAT_SACRIFICESTONE && this.makingMode != ActionMode.MAT_MAGICDAMAGE && this.makingMode != ActionMode.MAT_PHYSICALDAMAGE)
		{
			EventDispatcher.Instance.FireEvent(false, "EVENT_AddCenterMsg", "#MSG_TEST_ITEM");
			return false;
		}
		if (this.makingMode == ActionMode.MAT_SACRIFICESTONE)
		{
			if (item.Grade != 4)
			{
				return false;
			}
			// A false result means the item was not placed, and it shows the max-select message.
			// The same pattern repeats in the other modes that call _SetSacrificeItemMax or
			// _SetSacrificeItem.
			if (!this._SetSacrificeItemMax(item))
			{
				EventDispatcher.Instance.FireEvent(false, "EVENT_AddCenterMsg", "#MSG_CHARACTERISTIC_MAX_SELECT");
				return false;
			}
			this.UpdateState();
			return true;
		}
		else if (this.makingMode == ActionMode.MAT_WEAPONTOMATERIAL)
		{
			// A materialId of 0 means no material has been chosen yet. Once one is set, every
			// further weapon must map to that same material through GetWeaponMaterial. A weapon
			// that maps elsewhere is refused with the same-index message.
			if (this.materialId != 0 && this.materialId != GameDataTables.Instance.GetWeaponMaterial(item.Index))
			{
				EventDispatcher.Instance.FireEvent(false, "EVENT_AddCenterMsg", "#MAKINGPANEL_MSG_SAMEINDEX");
				return false;
			}
			// Picking a weapon that is already slotted deselects it. If that leaves every slot
			// empty, the title is reset and EmptyTargetSlot clears materialId, so the next weapon
			// may choose a new material.
			for (int i = 0; i < this.sacrificeSlots.Length; i++)
			{
				if (item == this.sacrificeSlots[i])
				{
					item.IsMarked = false;
					this.sacrificeSlots[i] = null;
					if (this.IsEmptySacrifice())
					{
						this.TitleLabel.Text = GameContext.GetLocalizeString("#MAKINGPANEL_WEAPONTOMATERIAL");
						this.EmptyTargetSlot();
					}
					this.UpdateState();
					return true;
				}
			}
			// The weapon takes the first free slot. When all slots are full, this loop ends
			// without returning, and control reaches the final return false.
			for (int i = 0; i < this.sacrificeSlots.Length; i++)
			{
				if (this.sacrificeSlots[i] == null)
				{
					item.IsMarked = true;
					this.sacrificeSlots[i] = item;
					// The material is fixed only when none is set and the weapon landed in slot 0.
					// The header icons and title are shown only if that material id exists in
					// ItemsById.
					if (this.materialId == 0 && i == 0)
					{
						this.materialId = GameDataTables.Instance.GetWeaponMaterial(item.Index);
						ItemData materialData = null;
						if (GameDataTables.Instance.ItemsById.TryGetValue(this.materialId, out materialData))
						{
							this.ActionLabel.gameObject.SetActive(true);
							this.CountLabel.gameObject.SetActive(true);
							this.selectedIcon.gameObject.SetActive(true);
							this.TitleLabel.Text = GameDataTables.Instance.GetDisplayName(materialData);
							this.selectedIcon.SpriteName = materialData.IconName;
							this.selectedIcon.Color = GameDataTables.Instance.GetIconColor(materialData);
							// The grade colour is looked up from materialData.Count, truncated to
							// int.
							this.gradeIcon.Color = GameDataTables.Instance.GetGradeColor((int)materialData.Count);
							this.ActionLabel.SpriteName = materialData.IconName;
						}
					}
					this.UpdateState();
					return true;
				}
			}
		}
		else if (this.makingMode == ActionMode.FUNC_EVENTBELT)
		{
			// This mode uses slot 0 only. If slot 0 holds a different item, the new item falls
			// through to the final return false.
			if (item.Index != 450001)
			{
				return false;
			}
			if (this.sacrificeSlots[0] == null)
			{
				item.IsMarked = true;
				this.sacrificeSlots[0] = item;
				this.SetTargetSlot(item);
				this.UpdateState();
				return true;
			}
			if (item == this.sacrificeSlots[0])
			{
				item.IsMarked = false;
				this.sacrificeSlots[0] = null;
				this.EmptyTargetSlot();
				this.UpdateState();
				return true;
			}
		}
		else if (this.makingMode == ActionMode.EventSkull)
		{
			if (item.Index != 10011 && item.Index != 210002 && item.Index != 210005)
			{
				return false;
			}
			// Each accepted index toggles freely across all slots. A new item with no free slot
			// falls through to false.
			for (int j = 0; j < this.sacrificeSlots.Length; j++)
			{
				if (item == this.sacrificeSlots[j])
				{
					item.IsMarked = false;
					this.sacrificeSlots[j] = null;
					this.UpdateState();
					return true;
				}
			}
			for (int j = 0; j < this.sacrificeSlots.Length; j++)
			{
				if (this.sacrificeSlots[j] == null)
				{
					item.IsMarked = true;
					this.sacrificeSlots[j] = item;
					this.UpdateState();
					return true;
				}
			}
		}
		else if (this.makingMode == ActionMode.EventCostume)
		{
			if (item.GetCategory() != 80)
			{
				return false;
			}
			if (item.Grade != 4)
			{
				return false;
			}
			for (int k = 0; k < this.sacrificeSlots.Length; k++)
			{
				if (item == this.sacrificeSlots[k])
				{
					item.IsMarked = false;
					this.sacrificeSlots[k] = null;
					this.UpdateState();
					return true;
				}
			}
			// Caps the selection at two items, whatever the array length. The cap is checked after
			// the deselect loop, so removing an item still works when two are chosen.
			if (this.GetSacrificeCnt() >= 2)
			{
				return false;
			}
			for (int k = 0; k < this.sacrificeSlots.Length; k++)
			{
				if (this.sacrificeSlots[k] == null)
				{
					item.IsMarked = true;
					this.sacrificeSlots[k] = item;
					this.UpdateState();
					return true;
				}
			}
		}
		else if (this.makingMode == ActionMode.EventSet)
		{
			if (item.Index != 300008 && item.Index != 400008 && item.Index != 500008 && item.Index != 600008)
			{
				return false;
			}
			if (item.Grade != 4)
			{
				return false;
			}
			// Only slot 0 is used. Filling it sets the target display, and removing the same item
			// clears that display again.
			if (this.sacrificeSlots[0] == null)
			{
				item.IsMarked = true;
				this.sacrificeSlots[0] = item;
				this.SetTargetSlotForEventSet(item);
				this.UpdateState();
				return true;
			}
			if (item == this.sacrificeSlots[0])
			{
				item.IsMarked = false;
				this.sacrificeSlots[0] = null;
				this.EmptyTargetSlotForEventSet();
				this.UpdateState();
				return true;
			}
		}
		else if (this.makingMode == ActionMode.FUNC_SPECIALWEAPON)
		{
			if (item.Index != 910008 && item.Index != 910015)
			{
				return false;
			}
			if (item.Durability <= 0)
			{
				return false;
			}
			for (int l = 0; l < this.sacrificeSlots.Length; l++)
			{
				if (item == this.sacrificeSlots[l])
				{
					item.IsMarked = false;
					this.sacrificeSlots[l] = null;
					this.UpdateState();
					return true;
				}
			}
			// No two slotted items may share an Index. With the two accepted indexes, at most one
			// item of each can be selected.
			for (int l = 0; l < this.sacrificeSlots.Length; l++)
			{
				if (this.sacrificeSlots[l] != null)
				{
					if (this.sacrificeSlots[l].Index == item.Index)
					{
						return false;
					}
				}
			}
			for (int l = 0; l < this.sacrificeSlots.Length; l++)
			{
				if (this.sacrificeSlots[l] == null)
				{
					item.IsMarked = true;
					this.sacrificeSlots[l] = item;
					this.UpdateState();
					return true;
				}
			}
		}
		else if (this.makingMode == ActionMode.EventSpecialNumber)
		{
			if (item.Grade != 4 || item.IsEquipped || item.IsLocked)
			{
				return false;
			}
			// The main attribute value must exactly equal one of the listed float constants,
			// otherwise the item is refused. An item with value 1777f, for example, fails the
			// first test but passes the second.
			if (item.GetMainAttrValue() != 4444f && item.GetMainAttrValue() != 3333f && item.GetMainAttrValue() != 2222f && item.GetMainAttrValue() != 1111f)
			{
				if (item.GetMainAttrValue() != 999f && item.GetMainAttrValue() != 888f && item.GetMainAttrValue() != 777f && item.GetMainAttrValue() != 1777f && item.GetMainAttrValue() != 2777f && item.GetMainAttrValue() != 3777f && item.GetMainAttrValue() != 666f && item.GetMainAttrValue() != 555f && item.GetMainAttrValue() != 444f && item.GetMainAttrValue() != 333f && item.GetMainAttrValue() != 222f && item.GetMainAttrValue() != 111f)
				{
					return false;
				}
			}
			if (this.sacrificeSlots[0] == null)
			{
				item.IsMarked = true;
				this.sacrificeSlots[0] = item;
				this.SetTargetSlotItem(item.Index, false);
				this.UpdateState();
				return true;
			}
			if (item == this.sacrificeSlots[0])
			{
				item.IsMarked = false;
				this.sacrificeSlots[0] = null;
				this.EmptyTargetSlotForEventSet();
				this.UpdateState();
				return true;
			}
		}
		else if (this.makingMode == ActionMode.FUNC_EVENTBELT2 || this.makingMode == ActionMode.FUNC_EVENTHALLOWEENCOSTUME)
		{
			if (!item.IsStackable2)
			{
				return false;
			}
			if (item.Index != 900006)
			{
				return false;
			}
			// When _SetSacrificeItemSingle returns false, nothing returns here, so the method
			// falls through to return false without a message.
			if (this._SetSacrificeItemSingle(item))
			{
				this.UpdateState();
				return true;
			}
		}
		else if (this.makingMode == ActionMode.MAT_MAGICDEFENCE)
		{
			if (!item.IsBelt())
			{
				return false;
			}
			// MAGICDEFENCE accepts belts of grade 3 or 4, while PHYSICALDEFENCE below accepts
			// grade 4 only.
			if (item.Grade != 3 && item.Grade != 4)
			{
				return false;
			}
			if (!this._SetSacrificeItemMax(item))
			{
				EventDispatcher.Instance.FireEvent(false, "EVENT_AddCenterMsg", "#MSG_CHARACTERISTIC_MAX_SELECT");
				return false;
			}
			this.UpdateState();
			return true;
		}
		else if (this.makingMode == ActionMode.MAT_PHYSICALDEFENCE)
		{
			if (!item.IsBelt())
			{
				return false;
			}
			if (item.Grade != 4)
			{
				return false;
			}
			if (!this._SetSacrificeItemMax(item))
			{
				EventDispatcher.Instance.FireEvent(false, "EVENT_AddCenterMsg", "#MSG_CHARACTERISTIC_MAX_SELECT");
				return false;
			}
			this.UpdateState();
			return true;
		}
		else if (this.makingMode == ActionMode.MAT_WEAPONMATERIALTOSACRIFICESTONE)
		{
			if (!item.IsStackable2)
			{
				return false;
			}
			if (item.Durability <= 0)
			{
				return false;
			}
			// Accepted indexes run from 910000 inclusive to 940000 exclusive.
			if (item.Index < 910000 || item.Index >= 940000)
			{
				return false;
			}
			if (!this._SetSacrificeItemSingle(item))
			{
				EventDispatcher.Instance.FireEvent(false, "EVENT_AddCenterMsg", "#MSG_CHARACTERISTIC_MAX_SELECT");
				return false;
			}
			// materialCounter is reset on each toggle: 1 when slot 0 is filled, 0 when it is
			// empty. UpdateStateMakingCnt then derives PieceCost from it, here as 3 times the
			// counter.
			if (this.sacrificeSlots[0] != null)
			{
				this.materialCounter.Value = 1;
			}
			else
			{
				this.materialCounter.Value = 0;
			}
			this.UpdateState();
			return true;
		}
		else if (this.makingMode == ActionMode.MAT_MAGICDAMAGE)
		{
			if (item.Grade != 2)
			{
				return false;
			}
			if (!this._SetSacrificeItemMax(item))
			{
				EventDispatcher.Instance.FireEvent(false, "EVENT_AddCenterMsg", "#MSG_CHARACTERISTIC_MAX_SELECT");
				return false;
			}
			this.UpdateState();
			return true;
		}
		else if (this.makingMode == ActionMode.MAT_PHYSICALDAMAGE)
		{
			if (item.Grade != 3)
			{
				return false;
			}
			if (!this._SetSacrificeItemMax(item))
			{
				EventDispatcher.Instance.FireEvent(false, "EVENT_AddCenterMsg", "#MSG_CHARACTERISTIC_MAX_SELECT");
				return false;
			}
			this.UpdateState();
			return true;
		}
		else if (this.makingMode == ActionMode.FUNC_GEMPARTS || this.makingMode == ActionMode.FUNC_QUIVER || this.makingMode == ActionMode.FUNC_BELT || this.makingMode == ActionMode.FUNC_PENDANT || this.makingMode == ActionMode.FUNC_MANTLE || this.makingMode == ActionMode.FUNC_RING || this.makingMode == ActionMode.FUNC_AMULET || this.makingMode == ActionMode.FUNC_PSYCHOEGG)
		{
			// An item with no belt-making material count is refused. Up to 3 may be selected, and
			// _OnClickBeltMakingBtn later requires exactly 3.
			if (GameDataTables.Instance.GetBeltMakingMaterialCnt(item.Index) == 0)
			{
				return false;
			}
			if (!this._SetSacrificeItem(item, 3))
			{
				EventDispatcher.Instance.FireEvent(false, "EVENT_AddCenterMsg", "#MSG_CHARACTERISTIC_MAX_SELECT");
				return false;
			}
			this.UpdateState();
			return true;
		}
		else if (this.makingMode == ActionMode.TestHealBelt || this.makingMode == ActionMode.TestWeapon)
		{
			if (!item.IsProtectiveGear())
			{
				return false;
			}
			if (item.Grade != 4)
			{
				return false;
			}
			// These two test modes allow at most 2 protective-gear items of grade 4.
			if (!this._SetSacrificeItem(item, 2))
			{
				EventDispatcher.Instance.FireEvent(false, "EVENT_AddCenterMsg", "#MSG_CHARACTERISTIC_MAX_SELECT");
				return false;
			}
			this.UpdateState();
			return true;
		}
		else if (this.makingMode == ActionMode.TestCostume)
		{
			if (item.GetCategory() != 1)
			{
				return false;
			}
			if (item.Grade != 4)
			{
				return false;
			}
			if (!this._SetSacrificeItem(item, 2))
			{
				EventDispatcher.Instance.FireEvent(false, "EVENT_AddCenterMsg", "#MSG_CHARACTERISTIC_MAX_SELECT");
				return false;
			}
			this.UpdateState();
			return true;
		}
		else if (this.makingMode == ActionMode.TestHealBelt2)
		{
			if (item.GetCategory() != 80)
			{
				return false;
			}
			if (item.Grade != 4)
			{
				return false;
			}
			if (!this._SetSacrificeItem(item, 3))
			{
				EventDispatcher.Instance.FireEvent(false, "EVENT_AddCenterMsg", "#MSG_CHARACTERISTIC_MAX_SELECT");
				return false;
			}
			this.UpdateState();
			return true;
		}
		else if (this.makingMode == ActionMode.MAT_SPEED)
		{
			if (!item.IsStackable2)
			{
				return false;
			}
			if (item.Durability <= 0)
			{
				return false;
			}
			if (item.Index != 900012)
			{
				return false;
			}
			if (!this._SetSacrificeItemSingle(item))
			{
				return false;
			}
			// Same counter reset as the weapon-material mode. Here UpdateStateMakingCnt turns it
			// into PieceCost of 50 and cost of 100 per unit.
			if (this.sacrificeSlots[0] != null)
			{
				this.materialCounter.Value = 1;
			}
			else
			{
				this.materialCounter.Value = 0;
			}
			this.UpdateState();
			return true;
		}
		// Reached for an unlisted mode, or when a branch above found no free or matching slot.
		return false;
	}

	private bool _OnClickEventBeltBtn()
	{
		int sacrificeCnt = this.GetSacrificeCnt();
		// Exactly one selected item is required, and a wrong count fails without a message.
		if (sacrificeCnt != 1)
		{
			return false;
		}
		// The fixed cost of 1000 is only compared against GemBalance here. Nothing is deducted in
		// this method.
		this.costInfo.Value = 1000;
		if (GameContext.Options.GemBalance < this.costInfo.Value)
		{
			MessagePopup.SimpleMsg("#MSG_CHECK_GEM", true);
			return false;
		}
		// resultItem must be prepared before the coroutine starts. A null result aborts with an
		// error message.
		this.resultItem = ItemInventory.Instance.GetEventBelt();
		if (this.resultItem == null)
		{
			EventDispatcher.Instance.FireEvent(false, "EVENT_AddCenterMsg", "#MSG_ERROR");
			return false;
		}
		// The coroutine is started by name with argument false, while the belt-making path passes
		// true.
		base.StartCoroutine("CoPlaying", false);
		return true;
	}

	/// <summary>
	/// Shows the material chosen by SelectedMaterialId in the target slot. It returns silently,
	/// leaving the display unchanged, when the id is not in ItemsById.
	/// </summary>
	private void SetTargetSlotItem(bool showName = false)
	{
		ItemData domainData = null;
		if (!GameDataTables.Instance.ItemsById.TryGetValue(this.SelectedMaterialId, out domainData))
		{
			return;
		}
		this.selectedIcon.gameObject.SetActive(true);
		this.selectedIcon.SpriteName = domainData.IconName;
		this.selectedIcon.Color = GameDataTables.Instance.GetIconColor(domainData);
		this.gradeIcon.Color = GameDataTables.Instance.GetGradeColor((int)domainData.Count);
		// BonusText is overwritten with DetailText here, so a later UpdateStateMakingCnt call
		// replaces it with the piece bonus.
		this.BonusText.Text = this.DetailText;
		if (showName)
		{
			this.TitleLabel.Text = GameDataTables.Instance.GetDisplayName(domainData);
		}
	}

	/// <summary>
	/// Returns true when every slot is null, and also for a zero-length array.
	/// </summary>
	private bool IsEmptySacrifice()
	{
		for (int num = 0; num < this.sacrificeSlots.Length; num++)
		{
			if (this.sacrificeSlots[num] != null)
			{
				return false;
			}
		}
		return true;
	}

	private void EmptyTargetSlot()
	{
		// Setting materialId back to 0 lets the weapon-to-material mode accept any weapon again.
		// TitleLabel is left unchanged, so callers set it themselves.
		this.materialId = 0;
		this.ActionLabel.gameObject.SetActive(false);
		this.CountLabel.gameObject.SetActive(false);
		this.selectedIcon.gameObject.SetActive(false);
	}

	/// <summary>
	/// Rebuilds the cost display from scratch on each call. PieceCost starts at 0, and an unlisted
	/// mode keeps the previous costInfo, yet both labels are still rewritten.
	/// </summary>
	private void UpdateStateMakingCnt()
	{
		this.PieceCost.Value = 0;
		if (this.makingMode == ActionMode.MAT_MAGICDEFENCE)
		{
			for (int i = 0; i < this.sacrificeSlots.Length; i++)
			{
				if (this.sacrificeSlots[i] != null)
				{
					// Each filled slot adds a piece count looked up by its grade, and the shard
					// cost is then taken from the total. For example, two slotted belts each worth
					// p pieces give PieceCost 2p.
					this.PieceCost.Value += GameDataTables.Instance.GetLesserBeltPieceCnt((int)this.sacrificeSlots[i].Grade);
				}
			}
			this.costInfo.Value = GameDataTables.Instance.GetLesserBeltPieceShardCost(this.PieceCost.Value);
		}
		else if (this.makingMode == ActionMode.MAT_PHYSICALDEFENCE)
		{
			for (int j = 0; j < this.sacrificeSlots.Length; j++)
			{
				if (this.sacrificeSlots[j] != null)
				{
					this.PieceCost.Value += GameDataTables.Instance.GetGreaterBeltPieceCnt((int)this.sacrificeSlots[j].Grade);
				}
			}
			this.costInfo.Value = GameDataTables.Instance.GetGreaterBeltPieceShardCost(this.PieceCost.Value);
		}
		else if (this.makingMode == ActionMode.MAT_WEAPONMATERIALTOSACRIFICESTONE)
		{
			if (this.sacrificeSlots[0] != null)
			{
				// PieceCost is set only while slot 0 is filled, and this mode costs nothing. With
				// a counter of 2, the bonus reads "+6".
				this.PieceCost.Value = 3 * this.materialCounter.Value;
			}
			this.costInfo.Value = 0;
		}
		else if (this.makingMode == ActionMode.MAT_MAGICDAMAGE)
		{
			for (int k = 0; k < this.sacrificeSlots.Length; k++)
			{
				if (this.sacrificeSlots[k] != null)
				{
					// This mode and the two below simply count filled slots, so three selected
					// items give PieceCost 3 before the gold lookup.
					this.PieceCost.Value++;
				}
			}
			this.costInfo.Value = GameDataTables.Instance.GetRareSacrificeStoneGoldCost(this.PieceCost.Value);
		}
		else if (this.makingMode == ActionMode.MAT_PHYSICALDAMAGE)
		{
			for (int l = 0; l < this.sacrificeSlots.Length; l++)
			{
				if (this.sacrificeSlots[l] != null)
				{
					this.PieceCost.Value++;
				}
			}
			this.costInfo.Value = GameDataTables.Instance.GetAncientSacrificeStoneGoldCost(this.PieceCost.Value);
		}
		else if (this.makingMode == ActionMode.MAT_SACRIFICESTONE)
		{
			for (int m = 0; m < this.sacrificeSlots.Length; m++)
			{
				if (this.sacrificeSlots[m] != null)
				{
					this.PieceCost.Value++;
				}
			}
			this.costInfo.Value = GameDataTables.Instance.GetLegendSacrificeStoneGoldCost(this.PieceCost.Value);
		}
		else if (this.makingMode == ActionMode.MAT_SPEED)
		{
			if (this.sacrificeSlots[0] != null)
			{
				// With a counter of 3, PieceCost becomes 150 and costInfo becomes 300, shown as
				// "300" and "+150".
				this.PieceCost.Value = 50 * this.materialCounter.Value;
			}
			this.costInfo.Value = this.materialCounter.Value * 100;
		}
		// The "#,0" format groups thousands and drops decimals, so 1234 is shown with a group
		// separator.
		this.CostLabel.Text = this.costInfo.Value.ToString("#,0");
		this.BonusText.Text = "+" + this.PieceCost.Value.ToString("#,0");
	}

	private void _OnResultSacrificeStone()
	{
		MessageDef.Send_Msg_C_MakeMaterial send_Msg_C_MakeMaterial = new MessageDef.Send_Msg_C_MakeMaterial();
		// Only the three sacrifice-stone modes send a request. Any other mode returns before
		// anything is sent or charged.
		if (this.makingMode == ActionMode.MAT_SACRIFICESTONE)
		{
			send_Msg_C_MakeMaterial.script_index = 1;
		}
		else if (this.makingMode == ActionMode.MAT_MAGICDAMAGE)
		{
			send_Msg_C_MakeMaterial.script_index = 16;
		}
		else if (this.makingMode == ActionMode.MAT_PHYSICALDAMAGE)
		{
			send_Msg_C_MakeMaterial.script_index = 17;
		}
		else
		{
			return;
		}
		// The current gold, gem and shard balances go with the request, together with the Key of
		// each selected item as an entry to delete.
		send_Msg_C_MakeMaterial.gold = GameContext.Options.CoinCount;
		send_Msg_C_MakeMaterial.gem = GameContext.Options.GemBalance;
		send_Msg_C_MakeMaterial.shard = GameContext.Options.ShardCount;
		for (int i = 0; i < this.sacrificeSlots.Length; i++)
		{
			if (this.sacrificeSlots[i] != null)
			{
				MessageDef.Default_DelItem item = new MessageDef.Default_DelItem();
				item.id = this.sacrificeSlots[i].Key;
				send_Msg_C_MakeMaterial.del_items.Add(item);
			}
		}
		GameContext.LoginNetwork.Send(send_Msg_C_MakeMaterial);
		// Gold is reduced locally by the costInfo that UpdateStateMakingCnt computed, after the
		// send and before the save. The cost therefore has to be current when this runs.
		GameContext.Options.CoinCount -= this.costInfo.Value;
		EventDispatcher.Instance.FireEvent(true, "EVENT_UpdateMoney");
		GameContext.Options.SaveGameInfo();
		// Every slot is cleared, and only the filled ones are removed from the inventory.
		// UpdateState at the end then sees an empty selection.
		for (int j = 0; j < this.sacrificeSlots.Length; j++)
		{
			if (this.sacrificeSlots[j] != null)
			{
				ItemInventory.Instance.RemoveItem(this.sacrificeSlots[j]);
			}
			this.sacrificeSlots[j] = null;
		}
		// Only items of the grade just made are re-sorted.
		if (this.makingMode == ActionMode.MAT_SACRIFICESTONE)
		{
			ItemInventory.Instance.SortItemByContents(ItemInventory.ItemFilter.All, 4, 4);
		}
		else if (this.makingMode == ActionMode.MAT_MAGICDAMAGE)
		{
			ItemInventory.Instance.SortItemByContents(ItemInventory.ItemFilter.All, 2, 2);
		}
		else if (this.makingMode == ActionMode.MAT_PHYSICALDAMAGE)
		{
			ItemInventory.Instance.SortItemByContents(ItemInventory.ItemFilter.All, 3, 3);
		}
		EventDispatcher.Instance.FireEvent(false, "EVENT_UpdateInventory");
		this.UpdateState();
	}

	private bool _OnClickSpecialNumberBtn()
	{
		int sacrificeCnt = this.GetSacrificeCnt();
		// Unlike the other event buttons, this path checks no balance and prepares no resultItem
		// before starting the coroutine.
		if (sacrificeCnt != 1)
		{
			return false;
		}
		base.StartCoroutine("CoPlaying", false);
		return true;
	}

	private bool _OnClickHalloweenBeltBtn()
	{
		int sacrificeCnt = this.GetSacrificeCnt();
		if (sacrificeCnt != 1)
		{
			EventDispatcher.Instance.FireEvent(false, "EVENT_AddCenterMsg", "#MAKINGPANEL_SELECTITEM");
			return false;
		}
		// This path requires 7 ShardCount and 40 of item 900006. Neither is deducted here.
		this.costInfo.Value = 7;
		// The shard check happens before the material check, so a player short of both sees only
		// the shard message.
		if (GameContext.Options.ShardCount < this.costInfo.Value)
		{
			MessagePopup.SimpleMsg("#MSG_CHECK_SHARD", true);
			return false;
		}
		if (!ItemInventory.Instance.CheckMaterial(900006, 40))
		{
			MessagePopup.SimpleMsg("#MSG_ASK_CHECK_MATERIAL", true);
			return false;
		}
		this.resultItem = ItemInventory.Instance.GetEventHalloweenBelt();
		if (this.resultItem == null)
		{
			EventDispatcher.Instance.FireEvent(false, "EVENT_AddCenterMsg", "#MSG_ERROR");
			return false;
		}
		base.StartCoroutine("CoPlaying", false);
		return true;
	}

	private void _OnClickBeltMakingBtn()
	{
		// Belt making needs RewardStage of at least 400, and the same 400 is formatted into the
		// error message.
		if (GameContext.Options.RewardStage < 400)
		{
			EventDispatcher.Instance.FireEvent(false, "EVENT_AddCenterErrorMsg", string.Format(GameContext.GetLocalizeString("#MSG_AVAILABLELEVEL"), 400));
			return;
		}
		int sacrificeCnt = this.GetSacrificeCnt();
		if (sacrificeCnt != 3)
		{
			EventDispatcher.Instance.FireEvent(false, "EVENT_AddCenterMsg", "#MAKINGPANEL_SELECTITEM");
			return;
		}
		int num = 0;
		// Each slotted item needs a nonzero material count, and the inventory must hold that many
		// of its index. A zero count returns silently, without a message.
		for (int i = 0; i < this.sacrificeSlots.Length; i++)
		{
			if (this.sacrificeSlots[i] != null)
			{
				num = GameDataTables.Instance.GetBeltMakingMaterialCnt(this.sacrificeSlots[i].Index);
				if (num == 0)
				{
					return;
				}
				if (!ItemInventory.Instance.CheckMaterial(this.sacrificeSlots[i].Index, num))
				{
					MessagePopup.SimpleMsg("#MSG_ASK_CHECK_MATERIAL", true);
					return;
				}
			}
		}
		// 100 gems are compared against the balance only, with no deduction here.
		this.costInfo.Value = 100;
		if (GameContext.Options.GemBalance < this.costInfo.Value)
		{
			MessagePopup.SimpleMsg("#MSG_CHECK_GEM", true);
			return;
		}
		// The result is chosen from SelectedMaterialId, not from the slotted items.
		this.resultItem = ItemInventory.Instance.GetBeltMaking(this.SelectedMaterialId);
		if (this.resultItem == null)
		{
			EventDispatcher.Instance.FireEvent(false, "EVENT_AddCenterMsg", "#MSG_ERROR");
			return;
		}
		base.StartCoroutine("CoPlaying", true);
	}

	private void _OnResultLesserBeltPiece()
	{
		MessageDef.Send_Msg_C_MakeMaterial send_Msg_C_MakeMaterial = new MessageDef.Send_Msg_C_MakeMaterial();
		// Same request shape as the sacrifice-stone result, with a fixed script index and no mode
		// check.
		send_Msg_C_MakeMaterial.script_index = 13;
		send_Msg_C_MakeMaterial.gold = GameContext.Options.CoinCount;
		send_Msg_C_MakeMaterial.gem = GameContext.Options.GemBalance;
		send_Msg_C_MakeMaterial.shard = GameContext.Options.ShardCount;
		for (int i = 0; i < this.sacrificeSlots.Length; i++)
		{
			if (this.sacrificeSlots[i] != null)
			{
				MessageDef.Default_DelItem item = new MessageDef.Default_DelItem();
				item.id = this.sacrificeSlots[i].Key;
				send_Msg_C_MakeMaterial.del_items.Add(item);
			}
		}
		GameContext.LoginNetwork.Send(send_Msg_C_MakeMaterial);
		// This recipe charges ShardCount, not CoinCount, by the same costInfo amount.
		GameContext.Options.ShardCount -= this.costInfo.Value;
		EventDispatcher.Instance.FireEvent(true, "EVENT_UpdateMoney");
		GameContext.Options.SaveGameInfo();
		for (int j = 0; j < this.sacrificeSlots.Length; j++)
		{
			if (this.sacrificeSlots[j] != null)
			{
				ItemInventory.Instance.RemoveItem(this.sacrificeSlots[j]);
			}
			this.sacrificeSlots[j] = null;
		}
		// After the removals, the inventory is re-sorted for the given category and grade
		// arguments, and listeners are then told to refresh.
		ItemInventory.Instance.SortItemByCategory(ItemInventory.ItemFilter.MIX_CATEGORY, 45, 3, 4);
		EventDispatcher.Instance.FireEvent(false, "EVENT_UpdateInventory");
		this.UpdateState();
	}

	public void OnClickAutoMakingBtn()
	{
		SoundManager.Instance.PlaySND("ButtonClick", 0f);
		// Auto making is offered only in the three sacrifice-stone modes and not while isBusy is
		// set. A confirmation popup then routes the answer to OnResultAutoMaking.
		if (this.makingMode != ActionMode.MAT_SACRIFICESTONE && this.makingMode != ActionMode.MAT_PHYSICALDAMAGE && this.makingMode != ActionMode.MAT_MAGICDAMAGE)
		{
			return;
		}
		if (this.isBusy)
		{
			return;
		}
		MessagePopup.SimpleYesNoMsg("#MSG_ASK_AUTOMAKING", new MessagePopup.ChoiceCallback(this.OnResultAutoMaking));
	}
}
