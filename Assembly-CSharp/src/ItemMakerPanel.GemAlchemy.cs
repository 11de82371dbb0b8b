/*
 * Sets up the crafting panel's item grid, runs the gem-paid alchemy path, and selects an item for
 * touch crafting. Awake builds one ItemSlot per shop level, and OnUpdateInventory shows only as
 * many of them as there are sorted items. A gem confirmation stores the handler for the current
 * craftMode in pendingCallback and then starts CoProgress. OnAlchemyByGem sends the alchemy
 * request, deducts the cost on the client and removes the sacrificed item. The chest helpers
 * switch the result animation's idle view, base renderer and animator together.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using MessageDef;


public partial class ItemMakerPanel : UiPanel
{
	private List<ItemSlot> itemSlots = new List<ItemSlot>();
	private ItemInventory.ItemFilter currentCategory = ItemInventory.ItemFilter.MIX_WEAPON;
	private CraftMode craftMode = CraftMode.Revive;
	private float holdDelay = 1.5f;
	private Vector3 leftPosition = new Vector3(140f, -237f, 0f);
	private Vector3 rightPosition = new Vector3(-140f, -237f, 0f);
	private Vector3 centerPosition = new Vector3(0f, -237f, 0f);

	public override void Awake() 
	{
		base.Awake();
		
	    GameObject invenItemPrefab = ResourceLoader.Instance.Load<GameObject>("Prefabs/InventoryPanelItem", false);
		GameObject tempItem = null;
		
		ItemInventory.Instance.SortItemByContents(currentCategory, 3, 4, false, false);
        
		// The slot count equals GameContext.Options.ShopLevel. OnUpdateInventory hides slots
		// beyond the sorted item count, and sorted items beyond the slot count get no slot.
		for (int i = 0; i < GameContext.Options.ShopLevel; i++) 
		{
			tempItem = GameObject.Instantiate(invenItemPrefab) as GameObject;
			tempItem.transform.parent = ItemGrid.transform;
			tempItem.transform.localScale = Vector3.one;
			tempItem.GetComponent<ItemSlot>().Init(i, ItemSlot.SlotKind.Alchemy);
            
			itemSlots.Add(tempItem.GetComponent<ItemSlot>());
		}

		ItemScroll.ResetPosition();
	}

	private void PlayChest()
	{
		ChestIdleView.enabled = true;
		ChestBaseRenderer.enabled = true;
		ChestAnimator.enabled = true;
	}

	private void CloseChest()
	{
		StopChest();

		ChestBaseRenderer.transform.localPosition = Vector3.zero;
		ChestBaseRenderer.transform.localEulerAngles = Vector3.zero;
	}

	private void OnAlchemyByGem()
	{
		int category = selectedItem.GetCategory();

		// Categories 21, 22 and 23 are treated as 20 when picking the alchemy result, while 80
		// draws a random costume instead.
		if(category == 21 ||
			category == 22 ||
			category == 23)
			category = 20;

		ItemInventory.Item item = null;

		if(category == 80)
		{
			item = ItemInventory.Instance.GetRandomCostume(4, 4);
		} else {
			item = ItemInventory.Instance.GetRandomItemForAlchemy(category, 4);
		}

		if(item == null)
		{
			MessagePopup.SimpleMsg("#MSG_ERROR", true);
			return;
		}

		MessageDef.Send_Msg_C_ItemAlchemy msg = new Send_Msg_C_ItemAlchemy();

		// Balances are sent as they were before the local deduction below.
		msg.cost_type = 1;
		msg.gem = GameContext.Options.GemBalance;
		msg.herb = GameContext.Options.HerbCount;
		msg.shard = GameContext.Options.ShardCount;
		msg.sacrifice_item_id = selectedItem.Key;
		msg.equipment_info = new Send_Msg_C_ItemAlchemy.EquipmentInfo();
		msg.equipment_info.index = item.Index;
		msg.equipment_info.grade = (int)item.Grade;
		msg.equipment_info.main_attr = item.GetMainAttrBinary();
		msg.equipment_info.attr = item.GetAttrBinary();
		msg.equipment_info.legend_attr = item.GetLegendAttrBinary();
		msg.equipment_info.main_attr_type = item.GetMainAttrType();
		msg.equipment_info.main_attr_value = item.GetMainAttrValue();

		GameContext.LoginNetwork.Send(msg);

		// 클라이언트에서 보유재화 차감
		GameContext.Options.GemBalance -= 500;

		EventDispatcher.Instance.FireEvent(false, "EVENT_UpdateMoney");

		// The sacrificed item leaves the inventory and the selection is cleared as soon as the
		// request is sent, without waiting for a reply.
		ItemInventory.Instance.RemoveItem(selectedItem);
		selectedItem = null;
	}
	
	private void OnAskGemResult(int val)
	{
		// Only 1 counts as confirmation; any other value leaves the panel unchanged.
		if( val == 1 )
		{
			if( craftMode == CraftMode.Revive )
			{
				pendingCallback = new VoidCallback(OnItemReviveByGem);
				StartCoroutine("CoProgress");
			}
			else if( craftMode == CraftMode.Alchemy )
			{
				pendingCallback = new VoidCallback(OnAlchemyByGem);
				StartCoroutine("CoProgress");
			}
			else if( craftMode == CraftMode.Quenching )
			{
				pendingCallback = new VoidCallback(OnQuenchingByGem);
				StartCoroutine("CoProgress");
			}
			else if( craftMode == CraftMode.Touch )
			{
				pendingCallback = new VoidCallback(OnTouchByGem);
				StartCoroutine("CoProgress");
			}
		}
	}

	private void OnOpenTouchPanel(object obj)
	{
		if( panelState == PanelState.Playing )
			return;

		if( panelState == PanelState.Result )
		{
			panelState = PanelState.Idle;
			CloseChest();
		}

		if( selectedItem != null )
			selectedItem.IsMarked = false;

		selectedItem = (ItemInventory.Item)obj;

		// A null argument still unmarks and replaces the previous selection before returning.
		if( selectedItem == null )
			return;

		craftMode = CraftMode.Touch;
		selectedItem.IsMarked = true;

		materialItem = ItemInventory.Instance.GetMaterial(900009);

		// The touch material is kept only while its durability is above zero.
		if( materialItem != null && materialItem.Durability <= 0 )
			materialItem = null;

		UpdateState();

		EventDispatcher.Instance.FireEvent(true, "EVENT_UpdateInventory");
	}
}
