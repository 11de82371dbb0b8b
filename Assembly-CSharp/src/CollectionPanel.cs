/*
 * Shows a panel of collectible items and skills grouped by tab, in one of the modes Attributes,
 * Calculation and Collection (Main has no layout of its own), with all data read from
 * ItemInventory.Instance. Awake builds pools of tab buttons, item slots and attribute labels once.
 * It also builds a per-tab list of entries from the game data tables, so later refreshes only fill
 * those pooled objects and show or hide them. The main-tab buttons set the mode through
 * _OnClickMainTab: Attributes lists the collection's attributes, Calculation lists the attributes
 * of items clicked for selection, and Collection shows the inventory beside the collection for
 * moving items. A move is sent as a network message, one at a time, and its reply arrives as an
 * event that refreshes the grids.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public class CollectionPanel : UiPanel
{
	public enum PanelMode : int
	{
		Main,
		Attributes,
		Calculation,
		Collection
	}

	public UIScrollView TabScrollView;
	public UIGrid TabGrid;
	public UIScrollView ItemScrollView;
	public UIGrid ItemGrid;
	public UIScrollView InvenScrollView;
	public UIGrid InvenGrid;
	public UIScrollView AttrScrollView;
	public UIGrid AttrGrid;
	public UILabel TitleLabel;
	public GameObject CalcObject;
	public GameObject CollectionRoot;
	public GameObject InventoryRoot;
	public UILabel CountLabel;
	public UILabel CapacityLabel;
	public UILabel DetailToggleSprite;
	public UISprite DetailToggleObject;
	public GameObject ExtraRoot;
	/// <summary>
	/// These sizes match the loop counts in Awake and the refresh methods. An entry list longer
	/// than the pool is shown only up to the pool size.
	/// </summary>
	private const int MaxCollectionSlots = 100;
	private const int MaxAttrLabels = 40;
	private const int MaxInvenSlots = 300;
	/// <summary>
	/// Starts as Attributes, so the first UpdateState lays the panel out in attribute mode.
	/// </summary>
	private CollectionPanel.PanelMode currentMode = CollectionPanel.PanelMode.Attributes;
	/// <summary>
	/// Starts as Max so the OnClickTab call in Awake is never skipped by its same-tab check.
	/// </summary>
	private TabLabelView.TabIndex currentTab = TabLabelView.TabIndex.Max;
	private List<ItemSlot> collectionSlots = new List<ItemSlot>();
	private List<ItemSlot> invenSlots = new List<ItemSlot>();
	/// <summary>
	/// One list per tab index. Each list holds Tier values for item tabs and Level values for the
	/// Skill tab, and the slot order follows the list order.
	/// </summary>
	private List<int>[] collectionIndices = new List<int>[(int)TabLabelView.TabIndex.Max];
	private List<UILabel> attrLabels = new List<UILabel>();
	private List<ItemInventory.Item> invenItems = new List<ItemInventory.Item>();
	/// <summary>
	/// Count of entries on the current tab that the player owns. It is recomputed by
	/// UpdateCollectionItems and shown by UpdateCollectionUI.
	/// </summary>
	private int ownedCount = 0;
	private int pendingRequests = 0;
	/// <summary>
	/// A single message object reused for every move request; only its fields are rewritten before
	/// each send.
	/// </summary>
	private MessageDef.Send_Msg_C_SetCollectionItem setCollectionItemMsg = new MessageDef.Send_Msg_C_SetCollectionItem();
	private ItemDetailPanel collectionDetail;
	private ItemDetailPanel invenDetail;
	private bool showDetail;
	private bool showTip;

	public CollectionPanel.PanelMode Mode
	{
		get { return this.currentMode; }
	}

	public override void Awake()
	{
		base.Awake();
		// The Costume tab is created first, so it comes ahead of the indexed tabs in the grid. The
		// loop then adds tabs 0 to 9 and skips 10.
		GameObject original = ResourceLoader.Instance.Load<GameObject>("Prefabs/CollectionItemTab", false);
		GameObject gameObject = null;
		gameObject = GameObject.Instantiate(original);
		gameObject.transform.parent = this.TabGrid.transform;
		gameObject.transform.localScale = Vector3.one;
		gameObject.GetComponent<TabLabelView>().Init(this, TabLabelView.TabIndex.Costume);
		for (int i = 0; i < 11; i++)
		{
			if (i == 10)
			{
				continue;
			}
			gameObject = GameObject.Instantiate(original);
			gameObject.transform.parent = this.TabGrid.transform;
			gameObject.transform.localScale = Vector3.one;
			gameObject.GetComponent<TabLabelView>().Init(this, (TabLabelView.TabIndex)i);
		}

		this.TabGrid.Reposition();
		this.TabScrollView.ResetPosition();
		original = ResourceLoader.Instance.Load<GameObject>("Prefabs/CollectionPanelItem", false);
		for (int i = 0; i < 100; i++)
		{
			gameObject = GameObject.Instantiate(original);
			gameObject.transform.parent = this.ItemGrid.transform;
			gameObject.transform.localScale = Vector3.one;
			this.collectionSlots.Add(gameObject.GetComponent<ItemSlot>());
		}

		this.ItemGrid.Reposition();
		this.ItemScrollView.ResetPosition();
		// Sorts every item that is neither stackable nor equipped into a tab by its category. A
		// list is created only for a tab that receives at least one entry.
		int category = 0;
		foreach (KeyValuePair<int, ItemData> current in GameDataTables.Instance.ItemsById)
		{
			if (current.Value.IsStackable || current.Value.IsEquipped)
			{
				continue;
			}
			category = this.GetCollectionCategory(current.Value.Tier);
			if (this.collectionIndices[category] == null)
			{
				this.collectionIndices[category] = new List<int>();
			}
			this.collectionIndices[category].Add(current.Value.Tier);
		}
		// The Skill list is always created, even when no equipment row passes the filter below.
		category = (int)TabLabelView.TabIndex.Skill;
		if (this.collectionIndices[category] == null)
		{
			this.collectionIndices[category] = new List<int>();
		}
		foreach (KeyValuePair<int, CharacterStats> current2 in GameDataTables.Instance.EquipmentById)
		{
			if (current2.Value.IsBoss || current2.Value.IsElite)
			{
				continue;
			}
			// Boss and elite rows are skipped, as are rows whose Gold equals 2; each remaining row
			// adds its Level.
			if (current2.Value.Gold != 2)
			{
				this.collectionIndices[category].Add(current2.Value.Level);
			}
		}
		// Fills the item grid for the Costume tab. This must come after the index lists exist,
		// because UpdateCollectionItems reads the current tab's list.
		this.OnClickTab(TabLabelView.TabIndex.Costume);

		// Attribute labels and inventory slots start hidden; the refresh methods switch on only
		// the ones in use.
		original = ResourceLoader.Instance.Load<GameObject>("Prefabs/CollectionPanelAttr", false);
		for (int i = 0; i < 40; i++)
		{
			gameObject = GameObject.Instantiate(original);
			gameObject.transform.parent = this.AttrGrid.transform;
			gameObject.transform.localScale = Vector3.one;
			gameObject.SetActive(false);
			this.attrLabels.Add(gameObject.GetComponent<UILabel>());
		}

		this.AttrGrid.Reposition();
		this.AttrScrollView.ResetPosition();
		original = ResourceLoader.Instance.Load<GameObject>("Prefabs/CollectionPanelItem", false);
		for (int i = 0; i < 300; i++)
		{
			gameObject = GameObject.Instantiate(original);
			gameObject.transform.parent = this.InvenGrid.transform;
			gameObject.transform.localScale = Vector3.one;
			gameObject.SetActive(false);
			this.invenSlots.Add(gameObject.GetComponent<ItemSlot>());
		}

		this.InvenGrid.Reposition();
		this.InvenScrollView.ResetPosition();
	}

	private void OnEnable()
	{
		EventDispatcher.Instance.AddListener("EVENT_ClickCollectionItem", new ValueCallback<object>(this.OnClickCollectionItem));
		EventDispatcher.Instance.AddListener("EVENT_NotifySetCollectionIitem", new ValueCallback<object>(this.OnNotifySetCollectionIitem));
		// Awake has already run by this point in Unity's order, so the tab lists and pools exist
		// for the refresh.
		this.UpdateState();
	}

	private void OnDisable()
	{
		EventDispatcher.Instance.RemoveListener("EVENT_ClickCollectionItem", new ValueCallback<object>(this.OnClickCollectionItem));
		EventDispatcher.Instance.RemoveListener("EVENT_NotifySetCollectionIitem", new ValueCallback<object>(this.OnNotifySetCollectionIitem));
		// Closing the panel drops any reply still awaited, so reopening it does not block new
		// moves.
		this.pendingRequests = 0;
	}

	private void Update()
	{
		if (base.IsEscape())
		{
			this.OnClickCloseBtn();
		}
	}

	private void UpdateState()
	{
		// Re-reads ownership for the current tab, then re-applies the current mode's layout. The
		// inventory grid is refreshed first only in Collection mode.
		this.UpdateCollectionItems(true);
		if (this.currentMode == CollectionPanel.PanelMode.Collection)
		{
			this.UpdateInventItems(true);
		}
		this._OnClickMainTab(this.currentMode);
	}

	/// <summary>
	/// The clicked button's GameObject name picks the mode: "1" Attributes, "2" Calculation, "3"
	/// Collection. Any other name only refreshes the item grid.
	/// </summary>
	public void OnClickMainTab(GameObject a)
	{
		SoundManager.Instance.PlaySND("ButtonClick", 0f);
		// Only one request may be outstanding at a time. The counter is decremented when the reply
		// arrives in Collection mode, and cleared when the panel closes.
		if (0 < this.pendingRequests)
		{
			EventDispatcher.Instance.FireEvent(true, "EVENT_AddCenterMsg", "#MSG_MOVE_COLLECTION_ITEM");
			return;
		}
		this.UpdateCollectionItems(true);
		if (a.name.CompareTo("1") == 0)
		{
			// Clicking the mode already shown returns after the grid refresh, so its layout and
			// selections are kept.
			if (this.currentMode == CollectionPanel.PanelMode.Attributes)
			{
				return;
			}
			this._OnClickMainTab(CollectionPanel.PanelMode.Attributes);
			return;
		}
		else
		{
			if (a.name.CompareTo("2") == 0)
			{
				if (this.currentMode == CollectionPanel.PanelMode.Calculation)
				{
					return;
				}
				this._OnClickMainTab(CollectionPanel.PanelMode.Calculation);
				return;
			}
			else
			{
				if (a.name.CompareTo("3") == 0)
				{
					if (this.currentMode == CollectionPanel.PanelMode.Collection)
					{
						return;
					}

					this._OnClickMainTab(CollectionPanel.PanelMode.Collection);
					return;
				}
			}
		}
	}

	/// <summary>
	/// Handles a slot click raised as an event with the slot's item. A null item is ignored, and in
	/// Main mode nothing happens.
	/// </summary>
	private void OnClickCollectionItem(object a)
	{
		ItemInventory.Item item = (ItemInventory.Item)a;
		bool flag = false;
		if (item == null)
		{
			return;
		}
		// With the detail toggle on, a click in Collection mode opens the comparison popups
		// instead of sending a move.
		if (this.currentMode == CollectionPanel.PanelMode.Collection && this.showDetail)
		{
			this.OnShowCollectionItemDetail(item);
			return;
		}
		switch (this.currentMode)
		{
		case CollectionPanel.PanelMode.Attributes:
			if (!UiPanel.IsShow("ChatItemDetail"))
			{
				UiPanel.Show("ChatItemDetail", item, 0, null);
			}
			break;
		case CollectionPanel.PanelMode.Calculation:
			// The return value of AddCollectionSelectedItem becomes the slot's check mark. The
			// attribute list is re-sorted and redrawn on each click.
			flag = ItemInventory.Instance.AddCollectionSelectedItem(item);
			ItemInventory.Instance.SortCollectionSelectedItemsAttrs();
			this.UpdateSelectedAttr();
			this.UpdateItemCheck(item, flag);
			break;
		case CollectionPanel.PanelMode.Collection:
			this.OnClickCollectionItemCollection(item);
			break;
		}
	}

	/// <summary>
	/// Finds the slot holding this exact item object by reference and sets its check. Only the
	/// first match is changed.
	/// </summary>
	private void UpdateItemCheck(ItemInventory.Item a, bool b)
	{
		for (int i = 0; i < this.collectionSlots.Count; i++)
		{
			if (object.ReferenceEquals(this.collectionSlots[i].CurrentItem, a))
			{
				this.collectionSlots[i].SetCheck(b);
				break;
			}
		}
	}

	/// <summary>
	/// Hides both detail popups if they exist and are visible. Either may still be null before its
	/// first use.
	/// </summary>
	private void DefautUpdateUI()
	{
		if (null != this.invenDetail && this.invenDetail.gameObject.activeSelf)
		{
			this.invenDetail.gameObject.SetActive(false);
		}
		if (null != this.collectionDetail && this.collectionDetail.gameObject.activeSelf)
		{
			this.collectionDetail.gameObject.SetActive(false);
		}
	}

	private void _OnClickMainTab(CollectionPanel.PanelMode a)
	{
		// The mode is stored before the layout runs, because the layout methods and the refreshes
		// they call read currentMode.
		this.currentMode = a;
		switch (a)
		{
		case CollectionPanel.PanelMode.Attributes:
			this.SetDisplay();
			break;
		case CollectionPanel.PanelMode.Calculation:
			this.SetCalculation();
			break;
		case CollectionPanel.PanelMode.Collection:
			this.SetCollection();
			break;
		}
		this.DefautUpdateUI();
	}

	/// <summary>
	/// Fills the first N pooled slots from the current tab's list and hides the rest. For example,
	/// 42 entries show slots 0 to 41 and hide 42 to 99. The current tab's list must exist. The
	/// argument chooses whether to scroll back to the top; replies pass false to keep the scroll
	/// position.
	/// </summary>
	private void UpdateCollectionItems(bool a = true)
	{
		List<int> collections = this.collectionIndices[(int)this.currentTab];
		ItemInventory.Item myItem = null;
		this.ownedCount = 0;
		for (int i = 0; i < 100; i++)
		{
			ItemSlot slot = this.collectionSlots[i];
			if (i < collections.Count)
			{
				if (this.currentTab == TabLabelView.TabIndex.Skill)
				{
					myItem = ItemInventory.Instance.GetCollectionSkill(collections[i]);
					slot.SetSkillInfo(collections[i], myItem);
				}
				else
				{
					myItem = ItemInventory.Instance.GetCollectionItem(collections[i]);
					slot.SetItemInfo(collections[i], myItem);
				}

				if (myItem != null)
				{
					this.ownedCount++;
					// Calculation mode checks the slots that are currently selected. Other modes
					// check the items already registered as collection items.
					if (this.currentMode == CollectionPanel.PanelMode.Calculation)
					{
						slot.SetCheck(ItemInventory.Instance.IsCollectionSelectedItem(myItem));
					}
					else
					{
						slot.SetCheck(myItem.IsCollectionItem);
					}
				}

				slot.gameObject.SetActive(true);
			}
			else
			{
				slot.gameObject.SetActive(false);
			}
		}

		this.ItemGrid.Reposition();
		if (a)
		{
			this.ItemScrollView.ResetPosition();
		}
	}

	/// <summary>
	/// Gathers the player's inventory items for the current tab, using the same tab-to-category
	/// mapping as GetCollectionCategory in reverse. Tab 3 appends categories 20 to 23 into one list
	/// through the shared ref list. A tab with no case here leaves the list empty and hides every
	/// inventory slot.
	/// </summary>
	private void UpdateInventItems(bool a = true)
	{
		this.invenItems.Clear();
		switch ((int)this.currentTab)
		{
		case 0:
			ItemInventory.Instance.GetItemsByCategory(1, ref this.invenItems);
			break;
		case 1:
			ItemInventory.Instance.GetItemsByCategory(2, ref this.invenItems);
			break;
		case 2:
			ItemInventory.Instance.GetItemsByCategory(3, ref this.invenItems);
			break;
		case 3:
			ItemInventory.Instance.GetItemsByCategory(20, ref this.invenItems);
			ItemInventory.Instance.GetItemsByCategory(21, ref this.invenItems);
			ItemInventory.Instance.GetItemsByCategory(22, ref this.invenItems);
			ItemInventory.Instance.GetItemsByCategory(23, ref this.invenItems);
			break;
		case 4:
			ItemInventory.Instance.GetItemsByCategory(30, ref this.invenItems);
			break;
		case 5:
			ItemInventory.Instance.GetItemsByCategory(40, ref this.invenItems);
			break;
		case 6:
			ItemInventory.Instance.GetItemsByCategory(45, ref this.invenItems);
			break;
		case 7:
			ItemInventory.Instance.GetItemsByCategory(50, ref this.invenItems);
			break;
		case 8:
			ItemInventory.Instance.GetItemsByCategory(60, ref this.invenItems);
			break;
		case 9:
			ItemInventory.Instance.GetItemsByCategory(70, ref this.invenItems);
			break;
		case 10:
			ItemInventory.Instance.GetItemsByCategory(80, ref this.invenItems);
			break;
		}

		for (int i = 0; i < 300; i++)
		{
			ItemSlot slot = this.invenSlots[i];
			if (i < this.invenItems.Count)
			{
				ItemInventory.Item item = this.invenItems[i];
				// IsInventoryItem decides whether the slot draws item info or skill info. All
				// inventory slots start unchecked.
				if (item.IsInventoryItem)
				{
					slot.SetItemInfo(item.Index, item);
				}
				else
				{
					slot.SetSkillInfo(item.Index, item);
				}
				slot.SetCheck(false);
				slot.gameObject.SetActive(true);
			}
			else
			{
				slot.gameObject.SetActive(false);
			}
		}

		this.InvenGrid.Reposition();
		if (a)
		{
			this.InvenScrollView.ResetPosition();
		}
	}

	/// <summary>
	/// Attribute layout: shows the collection grid, hides the inventory, restores checks for
	/// registered items and rebuilds the attribute list.
	/// </summary>
	private void SetDisplay()
	{
		this.CollectionRoot.SetActive(true);
		this.InventoryRoot.SetActive(false);
		this.ItemGrid.maxPerLine = 5;
		this.ItemGrid.Reposition();
		this.TitleLabel.text = GameContext.GetLocalizeString("#COLLECTIONPANLE_ATTRINFO");
		this.TitleLabel.color = UnityEngine.Color.white;
		this.CalcObject.SetActive(false);
		this.ResetCheck(true);
		this.UpdateAttr();
	}

	private void SetCalculation()
	{
		this.CollectionRoot.SetActive(true);
		this.InventoryRoot.SetActive(false);
		this.ItemGrid.maxPerLine = 5;
		this.ItemGrid.Reposition();
		this.TitleLabel.text = GameContext.GetLocalizeString("#COLLECTIONPANLE_ATTRCALCULATION");
		this.TitleLabel.color = UnityEngine.Color.green;
		this.CalcObject.SetActive(true);
		// Entering Calculation clears every check and the stored selection, so each visit starts
		// with nothing selected.
		this.ResetCheck(false);
		ItemInventory.Instance.ResetCollectionSelectedItems();
		this.UpdateSelectedAttr();
	}

	/// <summary>
	/// Collection layout: replaces the attribute side with the inventory grid and then refreshes
	/// the counters. The counters rely on the ownedCount set by the latest UpdateCollectionItems.
	/// </summary>
	private void SetCollection()
	{
		this.CollectionRoot.SetActive(false);
		this.InventoryRoot.SetActive(true);
		this.ItemGrid.maxPerLine = 5;
		this.ItemGrid.Reposition();
		this.ResetCheck(true);
		this.UpdateInventItems(true);
		this.UpdateCollectionUI();
	}

	private void UpdateCollectionUI()
	{
		if (this.showDetail)
		{
			this.DetailToggleSprite.color = UnityEngine.Color.green;
			this.DetailToggleObject.gameObject.SetActive(this.showDetail);
		}
		else
		{
			this.DetailToggleSprite.color = UnityEngine.Color.gray;
			this.DetailToggleObject.gameObject.SetActive(this.showDetail);
		}
		// Shows owned over total for the tab; for example, 7 owned of 42 entries gives "7 / 42".
		this.CountLabel.text = this.ownedCount + " / " + this.collectionIndices[(int)this.currentTab].Count;
		this.CapacityLabel.text = ItemInventory.Instance.GetCapacityString();
		if (ItemInventory.Instance.IsFull())
		{
			this.CapacityLabel.color = UnityEngine.Color.red;
		}
		else
		{
			this.CapacityLabel.color = UnityEngine.Color.white;
		}
	}

	private void AddEquippedAttr(ref int index, ItemInventory.Item item, string key)
	{
		// Takes the next free label and advances the shared index, so each equipped line uses one
		// label in order.
		UILabel label = this.attrLabels[index++];
		label.text = item.GetDisplayName() + GameContext.GetLocalizeString(key);
		label.color = GameDataTables.Instance.GetGradeColor(4);
		label.gameObject.SetActive(true);
	}

	private void UpdateAttr()
	{
		// Recomputes and sorts the collection attributes before reading them, so the labels
		// reflect the current ownership.
		ItemInventory.Instance.UpdateCollectionStat();
		ItemInventory.Instance.SortCollectionItemsAttrs();
		int index = 0;
		ItemInventory.Item item = null;
		for (int i = 0; i < this.attrLabels.Count; i++)
		{
			this.attrLabels[i].gameObject.SetActive(false);
		}
		if (this.attrLabels.Count == 0)
		{
			return;
		}

		// Up to five equipped lines come first: staff, sword and bow for categories 1 to 3, one
		// sub line for the first category found among 20 to 23, and costume for 80.
		item = ItemInventory.Instance.GetCollectionEquippedItem(1);
		if (item != null)
		{
			this.AddEquippedAttr(ref index, item, "#COLLECTIONPANLE_EQUIP_STAFF");
		}
		item = ItemInventory.Instance.GetCollectionEquippedItem(2);
		if (item != null)
		{
			this.AddEquippedAttr(ref index, item, "#COLLECTIONPANLE_EQUIP_SWORD");
		}
		item = ItemInventory.Instance.GetCollectionEquippedItem(3);
		if (item != null)
		{
			this.AddEquippedAttr(ref index, item, "#COLLECTIONPANLE_EQUIP_BOW");
		}
		item = ItemInventory.Instance.GetCollectionEquippedItem(20);
		if (item == null)
		{
			item = ItemInventory.Instance.GetCollectionEquippedItem(21);
		}
		if (item == null)
		{
			item = ItemInventory.Instance.GetCollectionEquippedItem(22);
		}
		if (item == null)
		{
			item = ItemInventory.Instance.GetCollectionEquippedItem(23);
		}
		if (item != null)
		{
			this.AddEquippedAttr(ref index, item, "#COLLECTIONPANLE_EQUIP_SUB");
		}
		item = ItemInventory.Instance.GetCollectionEquippedItem(80);
		if (item != null)
		{
			this.AddEquippedAttr(ref index, item, "#COLLECTIONPANLE_EQUIP_COSTUME");
		}

		// Attribute lines fill the labels after the equipped lines, offset by their count. With 2
		// equipped lines, label 2 shows attribute 0. The first empty text ends the list, and that
		// label stays hidden.
		for (int i = index; i < this.attrLabels.Count; i++)
		{
			UILabel label = this.attrLabels[i];
			label.text = ItemInventory.Instance.GetCollectionItemsAttrs(i - index, this.showTip);
			label.color = ItemInventory.Instance.GetCollectionItemsAttrsColor(i - index, this.currentTab);
			if (label.text.CompareTo(string.Empty) == 0)
			{
				break;
			}
			label.gameObject.SetActive(true);
		}

		this.AttrGrid.Reposition();
	}

	/// <summary>
	/// Unlike UpdateAttr, this does not stop at an empty text. Each label is set from the selection
	/// and shown only if its text is not empty.
	/// </summary>
	private void UpdateSelectedAttr()
	{
		for (int i = 0; i < this.attrLabels.Count; i++)
		{
			UILabel label = this.attrLabels[i];
			label.text = ItemInventory.Instance.GetCollectionSelectedItemsAttrs(i);
			label.gameObject.SetActive(label.text.CompareTo(string.Empty) != 0);
		}

		this.AttrGrid.Reposition();
		this.AttrScrollView.ResetPosition();
	}

	/// <summary>
	/// Reply to a move, with a bool payload. In Collection mode a true result refreshes both grids
	/// and the counters without scrolling, and the pending count drops for any result. In other
	/// modes the grid and attributes are refreshed and the count is left as it is.
	/// </summary>
	private void OnNotifySetCollectionIitem(object a)
	{
		bool flag = (bool)a;
		if (this.currentMode == CollectionPanel.PanelMode.Collection)
		{
			if (flag)
			{
				this.UpdateCollectionItems(false);
				this.UpdateInventItems(false);
				this.UpdateCollectionUI();
			}
			this.pendingRequests--;
			return;
		}
		else
		{
			this.UpdateCollectionItems(false);
			this.UpdateAttr();
			return;
		}
	}

	/// <summary>
	/// Creates the left-hand popup on first use, parented to this panel, and reuses it afterwards.
	/// </summary>
	private void ShowItemDetailInCollection(ItemInventory.Item a)
	{
		if (null == this.collectionDetail)
		{
			GameObject original = ResourceLoader.Instance.Load<GameObject>("Prefabs/CollectionItemDetail", false);
			GameObject gameObject = GameObject.Instantiate(original);
			this.collectionDetail = gameObject.GetComponent<ItemDetailPanel>();
			gameObject.transform.parent = base.transform;
			gameObject.transform.localScale = Vector3.one;
			gameObject.transform.localPosition = new Vector3(87f, 68f, 0f);
		}
		this.collectionDetail.SetInfoForCollection(a, ItemDetailPanel.DetailMode.ItemInCollection);
		this.collectionDetail.gameObject.SetActive(true);
	}

	private void OnClickCollectionItemCollection(ItemInventory.Item a)
	{
		// Checks run in this order: lobby mode, RewardStage of at least 250, no reply pending,
		// then the per-item rule. The first failing check shows its message and stops.
		if (!GameContext.ClientHandler.IsLobbyMode())
		{
			MessagePopup.SimpleMsg("#MSG_CANT_INGAME", true);
			return;
		}
		if (GameContext.Options.RewardStage < 250)
		{
			EventDispatcher.Instance.FireEvent(true, "EVENT_AddCenterMsg", "#MSG_COLLECTION_LEVEL");
			return;
		}
		if (0 < this.pendingRequests)
		{
			EventDispatcher.Instance.FireEvent(true, "EVENT_AddCenterMsg", "#MSG_MOVE_COLLECTION_ITEM");
			return;
		}
		// An item whose HasStack is true needs free inventory space. Any other item is refused
		// when HasCollectionItem finds one with the same Index.
		if (a.HasStack)
		{
			if (ItemInventory.Instance.IsFull())
			{
				EventDispatcher.Instance.FireEvent(true, "EVENT_AddCenterMsg", "#MSG_INVENTORY_IS_FULL");
				return;
			}
		}
		else if (ItemInventory.Instance.HasCollectionItem(a.Index) != null)
		{
			EventDispatcher.Instance.FireEvent(true, "EVENT_AddCenterMsg", "#MSG_SAME_COLLECTION_ITEM");
			return;
		}

		this.setCollectionItemMsg.item_id = a.Key;
		// The collection field is 0 for HasStack items and 1 otherwise. The pending count rises
		// only after the send, blocking further moves until the reply.
		this.setCollectionItemMsg.collection = a.HasStack ? 0 : 1;
		GameContext.LoginNetwork.Send(this.setCollectionItemMsg);
		this.pendingRequests++;
	}

	/// <summary>
	/// For a HasStack item only the left popup is shown. For any other item, the matching owned
	/// collection item, if one exists, goes on the left and the clicked item on the right for
	/// comparison.
	/// </summary>
	private void OnShowCollectionItemDetail(ItemInventory.Item a)
	{
		if (this.currentMode != CollectionPanel.PanelMode.Collection)
		{
			return;
		}
		if (a.HasStack)
		{
			this.ShowItemDetailInCollection(a);
			if (null != this.invenDetail)
			{
				this.invenDetail.gameObject.SetActive(false);
			}
		}
		else
		{
			ItemInventory.Item myItem = ItemInventory.Instance.HasCollectionItem(a.Index);
			if (myItem != null)
			{
				this.ShowItemDetailInCollection(myItem);
			}
			else if (null != this.collectionDetail)
			{
				this.collectionDetail.gameObject.SetActive(false);
			}

			this.ShowItemDetailInInven(a);
		}
	}

	/// <summary>
	/// Created at x 431, to the right of the collection popup at x 87, so the two can be shown side
	/// by side.
	/// </summary>
	private void ShowItemDetailInInven(ItemInventory.Item a)
	{
		if (null == this.invenDetail)
		{
			GameObject original = ResourceLoader.Instance.Load<GameObject>("Prefabs/CollectionItemDetail", false);
			GameObject gameObject = GameObject.Instantiate(original);
			this.invenDetail = gameObject.GetComponent<ItemDetailPanel>();
			gameObject.transform.parent = base.transform;
			gameObject.transform.localScale = Vector3.one;
			gameObject.transform.localPosition = new Vector3(431f, 68f, 0f);
		}
		this.invenDetail.SetInfoForCollection(a, ItemDetailPanel.DetailMode.Inventory);
		this.invenDetail.gameObject.SetActive(true);
	}

	public void OnClickCloseBtn()
	{
		SoundManager.Instance.PlaySND("ButtonClick", 0f);
		this._OnClickCloseBtn(false);
	}

	/// <summary>
	/// In lobby mode this refreshes stats and equip state before hiding. A true argument skips
	/// going back and showing PadPanel, so a caller can open another panel instead. It always
	/// returns true.
	/// </summary>
	private bool _OnClickCloseBtn(bool a = false)
	{
		if (GameContext.ClientHandler.IsLobbyMode())
		{
			ItemInventory.Instance.UpdateStat();
			EventDispatcher.Instance.FireEvent(true, "EVENT_UpdateEquipState");
			this.Hide();
			if (!a)
			{
				this.Back();
				UiPanel.Show("PadPanel");
			}
		}
		else
		{
			this.Hide();
			UiPanel.Hide("TopBarPanel");
		}
		return true;
	}

	public void OnClickInvenBtn()
	{
		SoundManager.Instance.PlaySND("ButtonClick", 0f);
		if (GameContext.ClientHandler.IsLobbyMode())
		{
			if (this._OnClickCloseBtn(true))
			{
				UiPanel.Show("InventoryPanel");
				return;
			}
		}
		else
		{
			// Outside the lobby, the inventory opens only while playing, and the top bar is shown
			// again after the close hid it.
			if (GameContext.ClientHandler.IsPlaying() && this._OnClickCloseBtn(false))
			{
				UiPanel.Show("InventoryPanel");
				UiPanel.Show("TopBarPanel");
				return;
			}
		}
	}

	public void OnClickDetail()
	{
		SoundManager.Instance.PlaySND("ButtonClick", 0f);
		// Flipping the toggle also hides any open popups, so none stay from the previous setting.
		this.showDetail = !this.showDetail;
		this.UpdateCollectionUI();
		this.DefautUpdateUI();
	}

	public void OnClickTipBtn()
	{
		SoundManager.Instance.PlaySND("ButtonClick", 0f);
		// The flag is passed to GetCollectionItemsAttrs, so the attribute list is rebuilt with it.
		this.showTip = !this.showTip;
		this.UpdateAttr();
	}

	public void OnClickResetCalculationBtn()
	{
		SoundManager.Instance.PlaySND("ButtonClick", 0f);
		// Does the same reset that entering Calculation mode does, without changing the mode.
		this.ResetCheck(false);
		ItemInventory.Instance.ResetCollectionSelectedItems();
		this.UpdateSelectedAttr();
	}

	public void OnClickTab(TabLabelView.TabIndex a)
	{
		SoundManager.Instance.PlaySND("ButtonClick", 0f);
		// Reselecting the current tab only plays the sound. In modes other than Collection, the
		// attribute list is rebuilt for the new tab.
		if (this.currentTab == a)
		{
			return;
		}
		this.currentTab = a;
		this.UpdateCollectionItems(true);
		if (this.currentMode == CollectionPanel.PanelMode.Collection)
		{
			this.UpdateInventItems(true);
			this.UpdateCollectionUI();
		}
		else
		{
			this.UpdateAttr();
		}
		this.DefautUpdateUI();
	}

	private void ResetCheck(bool a = false)
	{
		if (a)
		{
			// Slots whose item is already a collection item are checked. All other checks are
			// cleared.
			for (int i = 0; i < this.collectionSlots.Count; i++)
			{
				if (this.collectionSlots[i].CurrentItem != null)
				{
					this.collectionSlots[i].SetCheck(this.collectionSlots[i].CurrentItem.IsCollectionItem);
				}
			}
		}
		else
		{
			for (int i = 0; i < this.collectionSlots.Count; i++)
			{
				this.collectionSlots[i].SetCheck(false);
			}
		}
	}

	/// <summary>
	/// Maps an item category to a tab index; for example, category 21 gives 3, and an unlisted
	/// category gives 0.
	/// </summary>
	private int GetCollectionCategory(int a)
	{
		switch (GameDataTables.Instance.GetItemIndexToCategory(a))
		{
		case 1: return 0;
		case 2: return 1;
		case 3: return 2;
		case 20:
		case 21:
		case 22:
		case 23: return 3;
		case 30: return 4;
		case 40: return 5;
		case 45: return 6;
		case 50: return 7;
		case 60: return 8;
		case 70: return 9;
		case 80: return 10;
		case 90: return 11;
		default: return 0;
		}
	}

	/// <summary>
	/// Returns the first hidden attribute label, or null when all of them are shown.
	/// </summary>
	private UILabel GetUsableAttrLabel()
	{
		UILabel result = null;
		for (int i = 0; i < this.attrLabels.Count; i++)
		{
			if (!this.attrLabels[i].gameObject.activeSelf)
			{
				result = this.attrLabels[i];
				break;
			}
		}
		return result;
	}

}
