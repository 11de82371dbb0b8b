/*
 * Runs a crafting panel in which click handlers check the marked sacrifice slots and the player's
 * balances, set costInfo.Value and often resultItem, then start the CoPlaying coroutine, which
 * forwards to AutoMaking. Result handlers turn resultItem and the slots into one
 * Send_Msg_C_MakeItem on LoginNetwork, take the cost from the local balance, save, clear the slots
 * and call UpdateState. sacrificeSlots, resultItem, costInfo, makingMode and currentState are
 * shared by both sides. The Halloween and event costume clicks fill resultItem before starting,
 * because their result handlers read it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;

public partial class MakingPanel : MonoBehaviour
{
	public UILabel TitleLabel;

	public UISprite selectedIcon;

	public UISprite gradeIcon;

	public UISprite ActionLabel;

	public UILabel CountLabel;

	public GameObject ContentRoot;

	public GameObject ConfirmObject;

	public UILabel CostLabel;

	public UISprite ResultIcon;

	public UILabel ResultHint;

	public UILabel HintLabel;

	public UILabel titleLabel;

	public UILabel DescriptionLabel;

	public UISprite CostIcon;

	public UISprite RightIcon;

	public UILabel BonusText;

	public GameObject AutoMakingObject;

	public UILabel AmountLabel;

	public UISprite ExtraText;

	public TweenAlpha EffectTween;

	public GameObject EffectObject;

	public GameObject EventCostumeObject;

	public GameObject EffectRoot;

	public GameObject MaterialRoot;

	public UISprite SelectedIcon;

	public UILabel SelectedLabel;

	public GameObject ExtraSlotRoot;

	public GameObject IdleObjectB;

	public GameObject ItemRoot;

	public SelectedItem[] SelectedItems;

	public GameObject ButtonC;

	public GameObject ButtonD;

	/// <summary>
	/// OnClickCloseBtn branches on this state: None closes the panel, Playing stops progress and
	/// Result confirms.
	/// </summary>
	private MakingState currentState;

	private int materialId;

	private int SelectedMaterialId;

	private int secondaryMaterialId;

	/// <summary>
	/// The UISprite field named ActionLabel hides the ActionLabel type inside this class, so the
	/// enum has to be written with global::.
	/// </summary>
	private global::ActionLabel.ActionMode makingMode;

	/// <summary>
	/// Rolled before the coroutine starts; its index, grade and attributes are copied into add_item
	/// of the outgoing message.
	/// </summary>
	private ItemInventory.Item resultItem;

	private bool isAutoMaking;

	/// <summary>
	/// While set, the close button only plays its click sound.
	/// </summary>
	private bool isBusy;

	private bool _OnClickEventHalloweenCostumeBtn()
	{
		int sacrificeCnt = GetSacrificeCnt();
		// This recipe takes exactly one marked slot; zero or two both get the select-item message.
		if (sacrificeCnt != 1)
		{
			EventDispatcher.Instance.FireEvent(false, "EVENT_AddCenterMsg", "#MAKINGPANEL_SELECTITEM");
			return false;
		}
		// Fixed gem price, stored in costInfo so the result handler deducts the same amount.
		costInfo.Value = 1000;
		if (GameContext.Options.GemBalance < costInfo.Value)
		{
			MessagePopup.SimpleMsg("#MSG_CHECK_GEM", true);
			return false;
		}
		// Checks for 40 of material 900006, the same index and count that
		// _OnResultHalloweenCostume lists in del_materials and subtracts.
		if (!ItemInventory.Instance.CheckMaterial(900006, 40))
		{
			MessagePopup.SimpleMsg("#MSG_ASK_CHECK_MATERIAL", true);
			return false;
		}
		resultItem = ItemInventory.Instance.GetEventHalloweenCostume();
		if (resultItem == null)
		{
			EventDispatcher.Instance.FireEvent(false, "EVENT_AddCenterMsg", "#MSG_ERROR");
			return false;
		}
		// Starting by name lets the coroutine later be stopped by that name; false is passed as
		// isOnlyOpen.
		StartCoroutine("CoPlaying", false);
		return true;
	}

	public void OnClickCloseBtn()
	{
		SoundManager.Instance.PlaySND("ButtonClick", 0f);
		if (isBusy)
		{
			return;
		}
		if (currentState == MakingState.None)
		{
			// Marks on chosen items are reset before hiding, so they don't carry over to the next
			// opening.
			ItemInventory.Instance.ResetSacrificeItem();
			base.gameObject.SetActive(false);
			EventDispatcher.Instance.FireEvent(true, "EVENT_NotifyCloseMakeMaterialPanel");
		}
		else if (currentState == MakingState.Playing)
		{
			StopProgress();
		}
		else if (currentState == MakingState.Result && ContentRoot.activeSelf)
		{
			OnClickOkBtn();
		}
	}

	private void ChangeCurIconAtlas(bool _istemUsed)
	{
		GameObject original = null;
		if (_istemUsed)
		{
			original = ResourceLoader.Instance.Load<GameObject>("Atlas/Atlas_Items", true);
		}
		else
		{
			original = ResourceLoader.Instance.Load<GameObject>("Atlas/Atlas_Icons", true);
		}
		// If the atlas prefab fails to load, the sprite keeps its current atlas.
		if (null != original)
		{
			ActionLabel.atlas = original.GetComponent<UIAtlas>();
		}
	}

	private void _OnResultTestA()
	{
		MessageDef.Send_Msg_C_MakeItem send_Msg_C_MakeItem = new MessageDef.Send_Msg_C_MakeItem();
		// The request's script_index depends on makingMode and, for two modes, on
		// SelectedMaterialId.
		if (makingMode == global::ActionLabel.ActionMode.TestHealBelt)
		{
			send_Msg_C_MakeItem.script_index = 9998;
		}
		else if (makingMode == global::ActionLabel.ActionMode.TestWeapon)
		{
			// An id other than these two leaves script_index unassigned, and the request is still
			// sent.
			switch (SelectedMaterialId)
			{
			case 19998:
				send_Msg_C_MakeItem.script_index = 10018;
				break;
			case 19999:
				send_Msg_C_MakeItem.script_index = 9999;
				break;
			}
		}
		else if (makingMode == global::ActionLabel.ActionMode.TestHealBelt2)
		{
			switch (SelectedMaterialId)
			{
			case 300901:
				send_Msg_C_MakeItem.script_index = 10000;
				break;
			case 400901:
				send_Msg_C_MakeItem.script_index = 10001;
				break;
			case 450901:
				send_Msg_C_MakeItem.script_index = 10002;
				break;
			case 500901:
				send_Msg_C_MakeItem.script_index = 10003;
				break;
			case 600901:
				send_Msg_C_MakeItem.script_index = 10004;
				break;
			case 300902:
				send_Msg_C_MakeItem.script_index = 10005;
				break;
			case 400902:
				send_Msg_C_MakeItem.script_index = 10006;
				break;
			case 450902:
				send_Msg_C_MakeItem.script_index = 10007;
				break;
			case 500902:
				send_Msg_C_MakeItem.script_index = 10008;
				break;
			case 600902:
				send_Msg_C_MakeItem.script_index = 10009;
				break;
			case 300903:
				send_Msg_C_MakeItem.script_index = 10010;
				break;
			case 400903:
				send_Msg_C_MakeItem.script_index = 10011;
				break;
			case 450903:
				send_Msg_C_MakeItem.script_index = 10012;
				break;
			case 500903:
				send_Msg_C_MakeItem.script_index = 10013;
				break;
			case 600903:
				send_Msg_C_MakeItem.script_index = 10014;
				break;
			case 219001:
				send_Msg_C_MakeItem.script_index = 10015;
				break;
			case 500904:
				send_Msg_C_MakeItem.script_index = 10016;
				break;
			case 709001:
				send_Msg_C_MakeItem.script_index = 10017;
				break;
			// Any other id ends the method here, before anything is sent, deducted or removed.
			default:
				return;
			}
		}
		// The balances are sent as they stand before this request's cost is deducted below.
		send_Msg_C_MakeItem.shard = GameContext.Options.ShardCount;
		send_Msg_C_MakeItem.gem = GameContext.Options.GemBalance;
		send_Msg_C_MakeItem.gold = GameContext.Options.CoinCount;
		send_Msg_C_MakeItem.add_item = new MessageDef.Default_EquipmentInfo();
		send_Msg_C_MakeItem.add_item.index = resultItem.Index;
		send_Msg_C_MakeItem.add_item.grade = (int)resultItem.Grade;
		send_Msg_C_MakeItem.add_item.main_attr = resultItem.GetMainAttrBinary();
		send_Msg_C_MakeItem.add_item.attr = resultItem.GetAttrBinary();
		send_Msg_C_MakeItem.add_item.legend_attr = resultItem.GetLegendAttrBinary();
		send_Msg_C_MakeItem.add_item.main_attr_type = resultItem.GetMainAttrType();
		send_Msg_C_MakeItem.add_item.main_attr_value = resultItem.GetMainAttrValue();
		MessageDef.Default_DelItem default_DelItem = null;
		// Each filled slot adds its Key to del_items; empty slots are skipped.
		for (int i = 0; i < sacrificeSlots.Length; i++)
		{
			if (sacrificeSlots[i] != null)
			{
				default_DelItem = new MessageDef.Default_DelItem();
				default_DelItem.id = sacrificeSlots[i].Key;
				send_Msg_C_MakeItem.del_items.Add(default_DelItem);
			}
		}
		GameContext.LoginNetwork.Send(send_Msg_C_MakeItem);
		// This path takes costInfo.Value from coins, while the event belt and Halloween handlers
		// take it from gems.
		GameContext.Options.CoinCount -= costInfo.Value;
		EventDispatcher.Instance.FireEvent(true, "EVENT_UpdateMoney");
		GameContext.Options.SaveGameInfo();
		// Filled slots are removed from the inventory, and every slot, empty or not, is reset to
		// null.
		for (int i = 0; i < sacrificeSlots.Length; i++)
		{
			if (sacrificeSlots[i] != null)
			{
				ItemInventory.Instance.RemoveItem(sacrificeSlots[i]);
			}
			sacrificeSlots[i] = null;
		}
		// Both heal belt modes re-sort by armor contents; other modes re-sort by category.
		if (makingMode == global::ActionLabel.ActionMode.TestHealBelt || makingMode == global::ActionLabel.ActionMode.TestHealBelt2)
		{
			ItemInventory.Instance.SortItemByContents(ItemInventory.ItemFilter.MIX_ARMOR, 4, 4, false, false);
		}
		else
		{
			ItemInventory.Instance.SortItemByCategory(ItemInventory.ItemFilter.MIX_CATEGORY, 1, 4, 4);
		}
		EventDispatcher.Instance.FireEvent(false, "EVENT_UpdateInventory");
		UpdateState();
	}

	private void _OnResultHalloweenCostume()
	{
		MessageDef.Send_Msg_C_MakeItem send_Msg_C_MakeItem = new MessageDef.Send_Msg_C_MakeItem();
		send_Msg_C_MakeItem.script_index = 12;
		send_Msg_C_MakeItem.shard = GameContext.Options.ShardCount;
		send_Msg_C_MakeItem.gem = GameContext.Options.GemBalance;
		send_Msg_C_MakeItem.add_item = new MessageDef.Default_EquipmentInfo();
		send_Msg_C_MakeItem.add_item.index = resultItem.Index;
		send_Msg_C_MakeItem.add_item.grade = (int)resultItem.Grade;
		send_Msg_C_MakeItem.add_item.main_attr = resultItem.GetMainAttrBinary();
		send_Msg_C_MakeItem.add_item.attr = resultItem.GetAttrBinary();
		send_Msg_C_MakeItem.add_item.legend_attr = resultItem.GetLegendAttrBinary();
		send_Msg_C_MakeItem.add_item.main_attr_type = resultItem.GetMainAttrType();
		send_Msg_C_MakeItem.add_item.main_attr_value = resultItem.GetMainAttrValue();
		// Instead of del_items, the consumed material goes out as one del_materials entry of 40
		// units.
		MessageDef.Default_MaterialInfo default_MaterialInfo = null;
		default_MaterialInfo = new MessageDef.Default_MaterialInfo();
		default_MaterialInfo.index = 900006;
		default_MaterialInfo.count = 40;
		send_Msg_C_MakeItem.del_materials.Add(default_MaterialInfo);
		GameContext.LoginNetwork.Send(send_Msg_C_MakeItem);
		GameContext.Options.GemBalance -= costInfo.Value;
		EventDispatcher.Instance.FireEvent(true, "EVENT_UpdateMoney");
		GameContext.Options.SaveGameInfo();
		// With the one slot the click handler requires, this subtracts 40 once and unmarks that
		// item; it is not removed.
		for (int i = 0; i < sacrificeSlots.Length; i++)
		{
			if (sacrificeSlots[i] != null)
			{
				ItemInventory.Instance.SubtractMaterial(sacrificeSlots[i].Index, 40);
				sacrificeSlots[i].IsMarked = false;
				sacrificeSlots[i] = null;
			}
		}
		ItemInventory.Instance.SortItemByContents(ItemInventory.ItemFilter.EVENT_ONLY_MATERIAL_2, 0);
		EventDispatcher.Instance.FireEvent(false, "EVENT_UpdateInventory");
		UpdateState();
	}

	private void OnAutoMaking(object resultObject)
	{
		// A non-bool argument makes this cast throw; true is ignored and only false stops auto
		// making.
		bool flag = (bool)resultObject;
		if (!flag)
		{
			OnClickStopAutoMakingBtn();
		}
	}

	/// <summary>
	/// Same flow as the test result but with script index 4, payment in gems and no inventory
	/// re-sort.
	/// </summary>
	private void _OnResultEventBelt()
	{
		MessageDef.Send_Msg_C_MakeItem send_Msg_C_MakeItem = new MessageDef.Send_Msg_C_MakeItem();
		send_Msg_C_MakeItem.script_index = 4;
		send_Msg_C_MakeItem.shard = GameContext.Options.ShardCount;
		send_Msg_C_MakeItem.gem = GameContext.Options.GemBalance;
		send_Msg_C_MakeItem.add_item = new MessageDef.Default_EquipmentInfo();
		send_Msg_C_MakeItem.add_item.index = resultItem.Index;
		send_Msg_C_MakeItem.add_item.grade = (int)resultItem.Grade;
		send_Msg_C_MakeItem.add_item.main_attr = resultItem.GetMainAttrBinary();
		send_Msg_C_MakeItem.add_item.attr = resultItem.GetAttrBinary();
		send_Msg_C_MakeItem.add_item.legend_attr = resultItem.GetLegendAttrBinary();
		send_Msg_C_MakeItem.add_item.main_attr_type = resultItem.GetMainAttrType();
		send_Msg_C_MakeItem.add_item.main_attr_value = resultItem.GetMainAttrValue();
		MessageDef.Default_DelItem default_DelItem = null;
		for (int i = 0; i < sacrificeSlots.Length; i++)
		{
			if (sacrificeSlots[i] != null)
			{
				default_DelItem = new MessageDef.Default_DelItem();
				default_DelItem.id = sacrificeSlots[i].Key;
				send_Msg_C_MakeItem.del_items.Add(default_DelItem);
			}
		}
		GameContext.LoginNetwork.Send(send_Msg_C_MakeItem);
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
		UpdateState();
	}

	/// <summary>
	/// Toggles an item in the slots: an item already present is unmarked and its slot cleared,
	/// otherwise it goes into the first empty slot. With slots [A, null], picking A empties slot 0
	/// and picking B fills slot 1; with every slot full a new item returns false and stays
	/// unmarked.
	/// </summary>
	private bool _SetSacrificeItemMax(ItemInventory.Item targetItem)
	{
		for (int i = 0; i < sacrificeSlots.Length; i++)
		{
			// The object cast makes this a reference comparison, so only the very same Item
			// instance matches.
			if ((object)targetItem == sacrificeSlots[i])
			{
				targetItem.IsMarked = false;
				sacrificeSlots[i] = null;
				return true;
			}
		}
		for (int i = 0; i < sacrificeSlots.Length; i++)
		{
			if (sacrificeSlots[i] == null)
			{
				targetItem.IsMarked = true;
				sacrificeSlots[i] = targetItem;
				return true;
			}
		}
		return false;
	}

	private bool _OnClickGreaterBeltPieceBtn()
	{
		int sacrificeCnt = GetSacrificeCnt();
		// Between 1 and 10 slots are accepted; outside that range the click is refused without a
		// message.
		if (sacrificeCnt <= 0)
		{
			return false;
		}
		if (10 < sacrificeCnt)
		{
			return false;
		}
		// The shard cost comes from the data table, looked up by PieceCost.Value; resultItem is
		// not set on this path.
		costInfo.Value = GameDataTables.Instance.GetGreaterBeltPieceShardCost(PieceCost.Value);
		if (GameContext.Options.ShardCount < costInfo.Value)
		{
			MessagePopup.SimpleMsg("#MSG_CHECK_SHARD", true);
			return false;
		}
		StartCoroutine("CoPlaying", false);
		return true;
	}

	/// <summary>
	/// Wraps AutoMaking in a method of its own, so the coroutine can be started and stopped by the
	/// name CoPlaying.
	/// </summary>
	[DebuggerHidden]
	private IEnumerator CoPlaying(bool isOnlyOpen)
	{
		return AutoMaking(isOnlyOpen);
	}

	private bool _OnClickEventCostumeBtn()
	{
		int sacrificeCnt = GetSacrificeCnt();
		// EventCostume needs two slots, TestCostume three; any other mode refuses without a
		// message.
		if (makingMode == global::ActionLabel.ActionMode.EventCostume)
		{
			if (sacrificeCnt != 2)
			{
				EventDispatcher.Instance.FireEvent(false, "EVENT_AddCenterMsg", "#MAKINGPANEL_SELECTITEM");
				return false;
			}
		}
		else if (makingMode == global::ActionLabel.ActionMode.TestCostume)
		{
			if (sacrificeCnt != 3)
			{
				EventDispatcher.Instance.FireEvent(false, "EVENT_AddCenterMsg", "#MAKINGPANEL_SELECTITEM");
				return false;
			}
		}
		else
		{
			return false;
		}
		// The price is one shard.
		costInfo.Value = 1;
		if (GameContext.Options.ShardCount < costInfo.Value)
		{
			MessagePopup.SimpleMsg("#MSG_CHECK_SHARD", true);
			return false;
		}
		// The costume is drawn from the pool for SelectedMaterialId; a null draw shows an error
		// and nothing starts.
		resultItem = ItemInventory.Instance.GetRandomCostumeForEventCostume(SelectedMaterialId);
		if (resultItem == null)
		{
			EventDispatcher.Instance.FireEvent(false, "EVENT_AddCenterMsg", "#MSG_ERROR");
			return false;
		}
		StartCoroutine("CoPlaying", false);
		return true;
	}
}
