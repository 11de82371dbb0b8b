/*
 * Runs the inventory screen over the ItemInventory singleton. Awake builds chest slots and item
 * slots once under ItemGrid. Tab, sort and panel actions re-sort the inventory by currentFilter,
 * currentSortOrder and currentDisplayMode, refresh chests and toolbars, and fire
 * EVENT_UpdateInventory, whose handler OnUpdateInventory shows one slot per sorted item. The
 * attribute change, composition, extraction and skill upgrade panels are created from prefabs on
 * their events and set an Open flag. That flag hides chests and toolbars until the panel's close
 * event restores the user's sort. Capacity purchases, sales and equip-set changes update
 * GameContext.Options locally and send a packet.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Relies on Unity's lifecycle order: Awake builds the slot objects once, and OnEnable runs on
/// every showing to reset sub-panels and view state. currentFilter and currentSortOrder are not
/// reset in OnEnable, so they carry over from one showing to the next.
/// </summary>
public class InventoryPanel : UiPanel
{
    #region Constants

    /// <summary>
    /// Only OnClickSortBtn switches between these two values and OnEnable sets Default again.
    /// Within this class the value only decides which of SortOnIcon and SortOffIcon UpdateState
    /// shows.
    /// </summary>
    private enum PanelMode
    {
        Default = 1,
        Sorted = 2
    }
    #endregion

    #region Fields
    /// <summary>
    /// Widgets wired in the inspector. The code uses them without null checks, so each one must be
    /// assigned in the prefab before the panel is enabled.
    /// </summary>
    public UIScrollView ItemScrollView;
    public UIGrid ItemGrid;
    public UILabel CapacityLabel;
    public GameObject MaterialTabRoot;
    public GameObject SkillTabRoot;
    public GameObject SortBar;
    public GameObject SortOnIcon;
    public UILabel ExtraStatLabel;
    public UILabel EquipStatLabelOne;
    public UILabel EquipStatLabelTwo;
    public UILabel EquipStatLabelThree;
    public UILabel EquipStatLabelFour;
    public UILabel FooterLabel;
    public GameObject ExpandButton;
    public UILabel PlayerInfoLabel;
    public GameObject CostumeToggleIcon;
    public GameObject FilterBar;
    public GameObject ShowTabBadge;
    public GameObject ButtonRowA;
    public GameObject SellPanel;
    public UILabel SelectSellPriceLabel;
    public GameObject ButtonRowB;
    /// <summary>
    /// Parallel to SetTabValueLabels: index i is equip set i, and UpdateSetInfo colours both arrays
    /// with the same index.
    /// </summary>
    public UISprite[] SetTabLabels;
    public UILabel[] SetTabValueLabels;
    public UISprite SetLinkLabel;
    public UISprite SetLinkValueLabel;
    public GameObject SortOffIcon;
    public GameObject LinkRoot;
    /// <summary>
    /// Parallel to ShowTabLabels. UpdateShowTabs indexes both arrays up to 4, so each needs at
    /// least five entries.
    /// </summary>
    public GameObject[] ShowTabButtons;
    public UILabel[] ShowTabLabels;
    public UIToggle ShowTabToggle;

    /// <summary>
    /// Two separate detail popups, each created on first use and then reused. itemDetail sits on
    /// the right and answers EVENT_OpenItemDetail; leftItemDetail sits on the left and serves
    /// equipped slots and the selective sell list.
    /// </summary>
    private ItemDetailPanel leftItemDetail;
    private ItemDetailPanel itemDetail;
    private StatUpgradePanel statUpgradePanel;
    private SellPanel allSellPanel;

    /// <summary>
    /// HideInInspector keeps these public fields out of the Unity inspector while other scripts can
    /// still read them. Each panel reference is filled lazily by its Open handler. Its paired bool
    /// marks a mode in which UpdateChest hides every chest and UpdateState hides the toolbars.
    /// </summary>
    [HideInInspector]
    public AttrChangePanel ChangeAttrPanel;
    [HideInInspector]
    public bool ChangeAttrOpen;
    [HideInInspector]
    public CompositionPanel ItemCompositionPanel;
    [HideInInspector]
    public bool CompositionOpen;
    [HideInInspector]
    public SkillUpgradePanel SkillUpPanel;
    [HideInInspector]
    public bool SkillUpOpen;
    [HideInInspector]
    public bool SkillCompositionOpen;
    [HideInInspector]
    public CompositionPanel SkillCompositionPanel;
    [HideInInspector]
    public ItemExtractionPanel ItemExtractionPanel;
    [HideInInspector]
    public bool ExtractionOpen;

    /// <summary>
    /// Starting view state. Awake sets the Weapon filter again, and OnEnable re-applies whatever
    /// filter and order are current rather than restoring these values.
    /// </summary>
    private ItemInventory.ItemFilter currentFilter = ItemInventory.ItemFilter.Weapon;
    private ItemInventory.SortOrder currentSortOrder = ItemInventory.SortOrder.SetItem;
    private ItemInventory.ItemDisplayMode currentDisplayMode = ItemInventory.ItemDisplayMode.All;
    /// <summary>
    /// chestSlots holds the 13 chest entries made in Awake. itemSlots holds inventory slots in
    /// index order: it starts with ShopLevel entries and grows by 10 on each capacity purchase.
    /// </summary>
    private List<ItemSlot> chestSlots = new List<ItemSlot>();
    private List<ItemSlot> itemSlots = new List<ItemSlot>();
    /// <summary>
    /// sellPrice keeps the last sale total. capacityCost must keep its value from
    /// OnClickCapacityBtn until the popup answer reaches OnAskResult, which checks and charges the
    /// same amount.
    /// </summary>
    private ProtectedInt sellPrice = new ProtectedInt();
    private ProtectedInt capacityCost = new ProtectedInt();
    private PanelMode panelMode = PanelMode.Default;
    #endregion

    #region Unity

    public override void Awake()
    {
        base.Awake();
        // The same prefab serves chests and inventory slots; whether InitChest or Init runs
        // decides the role.
        GameObject prefab = ResourceLoader.Instance.Load<GameObject>("Prefabs/InventoryPanelItem", false);
        GameObject slotObject = null;
        currentFilter = ItemInventory.ItemFilter.Weapon;
        // Sorting before any slot exists means ItemInventory already holds a sorted Weapon list
        // when UpdateChest and the first inventory event run.
        ItemInventory.Instance.SortItemWithOrder(currentFilter, currentSortOrder, true, null);
        // The loop values 1 to 13 are cast straight to ItemSlot.SlotKind, so the loop depends on
        // that enum's numeric values. Every chest starts hidden, and UpdateChest later picks which
        // ones to show for the current filter.
        for (int kind = 1; kind <= 13; kind++)
        {
            slotObject = Instantiate(prefab);
            slotObject.transform.parent = ItemGrid.transform;
            slotObject.transform.localScale = Vector3.one;
            slotObject.GetComponent<ItemSlot>().InitChest((ItemSlot.SlotKind)kind);
            chestSlots.Add(slotObject.GetComponent<ItemSlot>());
            slotObject.SetActive(false);
        }

        // One slot per ShopLevel, with indices 0 to ShopLevel - 1. These slots start active, and
        // OnUpdateInventory hides those whose index is at or past the sorted item count.
        for (int i = 0; i < GameContext.Options.ShopLevel; i++)
        {
            slotObject = Instantiate(prefab);
            slotObject.transform.parent = ItemGrid.transform;
            slotObject.transform.localScale = Vector3.one;
            slotObject.GetComponent<ItemSlot>().Init(i, ItemSlot.SlotKind.Chest_Default);
            itemSlots.Add(slotObject.GetComponent<ItemSlot>());
        }

        // In lobby mode UpdateChest repositions the grid, and ResetPosition then returns the
        // scroll view to its starting position over the laid-out slots.
        UpdateChest();
        ItemScrollView.ResetPosition();
    }

    private void OnEnable()
    {
        // Each AddListener here has a matching RemoveListener in OnDisable with the same event
        // name and method, so adding an event means editing both lists. EVENT_UpdateInventory,
        // EVENT_NotifyChangeAttr and EVENT_NotifySkillUp all go to OnUpdateInventory.
        EventDispatcher.Instance.AddListener("EVENT_OpenItemDetail", new ValueCallback<object>(OnClickItemSlot));
        EventDispatcher.Instance.AddListener("EVENT_UpdateInventory", new VoidCallback(OnUpdateInventory));
        EventDispatcher.Instance.AddListener("EVENT_NotifyCloseChangeAttrPanel", new VoidCallback(OnNotifyCloseChangeAttrPanel));
        EventDispatcher.Instance.AddListener("EVENT_OpenChangeAttrPanel", new ValueCallback<object>(OnOpenChanageAttrPanel));
        EventDispatcher.Instance.AddListener("EVENT_NotifyChangeAttr", new VoidCallback(OnUpdateInventory));
        EventDispatcher.Instance.AddListener("EVENT_NotifySkillUp", new VoidCallback(OnUpdateInventory));
        EventDispatcher.Instance.AddListener("EVENT_OpenItemCompositionPanel", new ValueCallback<object>(OnOpenItemCompositionPanel));
        EventDispatcher.Instance.AddListener("EVENT_NotifyCloseItemCompositionPanel", new VoidCallback(OnNotifyCloseItemCompositionPanel));
        EventDispatcher.Instance.AddListener("EVENT_OpenSkillCompositionPanel", new ValueCallback<object>(OnOpenSkillCompositionPanel));
        EventDispatcher.Instance.AddListener("EVENT_NotifyCloseSkillCompositionPanel", new VoidCallback(OnNotifyCloseSkillCompositionPanel));
        EventDispatcher.Instance.AddListener("EVENT_NotifyCloseSkillUpPanel", new VoidCallback(OnNotifyCloseSkillUpPanel));
        EventDispatcher.Instance.AddListener("EVENT_OpenSkillUpPanel", new ValueCallback<object>(OnOpenSkillUpPanel));
        EventDispatcher.Instance.AddListener("EVENT_UpdateEquipState", new VoidCallback(OnUpdateEquipState));
        EventDispatcher.Instance.AddListener("EVENT_NotifyUpdateNickname", new VoidCallback(OnNotifyUpdateNickname));
        EventDispatcher.Instance.AddListener("EVENT_ResetPositionInventory", new VoidCallback(OnResetPositionInventory));
        EventDispatcher.Instance.AddListener("EVENT_OpenItemExtractionPanel", new ValueCallback<object>(OnOpenItemExtractionPanel));
        EventDispatcher.Instance.AddListener("EVENT_NotifyCloseItemExtractionPanel", new VoidCallback(OnNotifyCloseItemExtractionPanel));
        EventDispatcher.Instance.AddListener("EVENT_NotifyLoadingCompleted", new VoidCallback(OnNotifyLoadingCompleted));
        EventDispatcher.Instance.AddListener("EVENT_NotifyCloseItemDetail", new VoidCallback(OnNotifyCloseItemDetail));

        // Detail popups and side panels are hidden and their flags cleared, so each showing starts
        // in plain list mode with chests and toolbars visible.
        CloseItemDetail();
        CloseOther();

        if (ChangeAttrPanel != null)
        {
            ChangeAttrPanel.gameObject.SetActive(false);
        }

        ChangeAttrOpen = false;
        if (ItemCompositionPanel != null)
        {
            ItemCompositionPanel.gameObject.SetActive(false);
        }

        CompositionOpen = false;
        if (SkillUpPanel != null)
        {
            SkillUpPanel.gameObject.SetActive(false);
        }

        SkillUpOpen = false;
        if (allSellPanel != null)
        {
            allSellPanel.gameObject.SetActive(false);
        }

        if (SkillCompositionPanel != null)
        {
            SkillCompositionPanel.gameObject.SetActive(false);
        }

        SkillCompositionOpen = false;
        if (ItemExtractionPanel != null)
        {
            ItemExtractionPanel.gameObject.SetActive(false);
        }

        ExtractionOpen = false;
        // SellPanel is assigned in the inspector and is not null-checked, unlike the lazily
        // created panels above.
        if (SellPanel.activeSelf)
        {
            SellPanel.SetActive(false);
        }

        panelMode = PanelMode.Default;
        // Same reset that OnClickSelectSellPanelCloseBtn performs. SellPanel was hidden just above
        // without going through that method, so any leftover selection is cleared here.
        ItemInventory.Instance.ResetSacrificeItem();
        // With reset true, a category display mode left from the last showing falls back to All
        // through SetShowItem before the re-sort below.
        UpdateShowTabs(true);
        ItemInventory.Instance.SortItemWithOrder(currentFilter, currentSortOrder, true, null);
        UpdateChest();
        UpdateState();

        ItemScrollView.ResetPosition();
        // OnUpdateInventory is already registered above, so this event refreshes the capacity text
        // and activates one slot per sorted item.
        EventDispatcher.Instance.FireEvent(true, "EVENT_UpdateInventory");
    }

    private void OnDisable()
    {
        // New delegates are built from the same methods. C# delegates made from the same instance
        // and method compare equal, so these must name exactly the methods passed in OnEnable.
        EventDispatcher.Instance.RemoveListener("EVENT_OpenItemDetail", new ValueCallback<object>(OnClickItemSlot));
        EventDispatcher.Instance.RemoveListener("EVENT_UpdateInventory", new VoidCallback(OnUpdateInventory));
        EventDispatcher.Instance.RemoveListener("EVENT_NotifyCloseChangeAttrPanel", new VoidCallback(OnNotifyCloseChangeAttrPanel));
        EventDispatcher.Instance.RemoveListener("EVENT_OpenChangeAttrPanel", new ValueCallback<object>(OnOpenChanageAttrPanel));
        EventDispatcher.Instance.RemoveListener("EVENT_NotifyChangeAttr", new VoidCallback(OnUpdateInventory));
        EventDispatcher.Instance.RemoveListener("EVENT_NotifySkillUp", new VoidCallback(OnUpdateInventory));
        EventDispatcher.Instance.RemoveListener("EVENT_OpenItemCompositionPanel", new ValueCallback<object>(OnOpenItemCompositionPanel));
        EventDispatcher.Instance.RemoveListener("EVENT_NotifyCloseItemCompositionPanel",
            new VoidCallback(OnNotifyCloseItemCompositionPanel));
        EventDispatcher.Instance.RemoveListener("EVENT_OpenSkillCompositionPanel", new ValueCallback<object>(OnOpenSkillCompositionPanel));
        EventDispatcher.Instance.RemoveListener("EVENT_NotifyCloseSkillCompositionPanel",
            new VoidCallback(OnNotifyCloseSkillCompositionPanel));
        EventDispatcher.Instance.RemoveListener("EVENT_NotifyCloseSkillUpPanel", new VoidCallback(OnNotifyCloseSkillUpPanel));
        EventDispatcher.Instance.RemoveListener("EVENT_OpenSkillUpPanel", new ValueCallback<object>(OnOpenSkillUpPanel));
        EventDispatcher.Instance.RemoveListener("EVENT_UpdateEquipState", new VoidCallback(OnUpdateEquipState));
        EventDispatcher.Instance.RemoveListener("EVENT_NotifyUpdateNickname", new VoidCallback(OnNotifyUpdateNickname));
        EventDispatcher.Instance.RemoveListener("EVENT_ResetPositionInventory", new VoidCallback(OnResetPositionInventory));
        EventDispatcher.Instance.RemoveListener("EVENT_OpenItemExtractionPanel", new ValueCallback<object>(OnOpenItemExtractionPanel));
        EventDispatcher.Instance.RemoveListener("EVENT_NotifyCloseItemExtractionPanel",
            new VoidCallback(OnNotifyCloseItemExtractionPanel));
        EventDispatcher.Instance.RemoveListener("EVENT_NotifyLoadingCompleted", new VoidCallback(OnNotifyLoadingCompleted));
        EventDispatcher.Instance.RemoveListener("EVENT_NotifyCloseItemDetail", new VoidCallback(OnNotifyCloseItemDetail));
    }

    private void Update()
    {
        // Escape goes through the same layered close as the close button. One press closes the
        // topmost sub-panel, and only a press with nothing open hides this panel.
        if (IsEscape())
        {
            OnClickCloseBtn();
        }
    }
    #endregion

    #region Functions

    public void OnClickCapacityBtn()
    {
        SoundManager.Instance.PlaySND("ButtonClick", 0f);
        // The purchase is refused outside the lobby before any price is computed.
        if (!GameContext.ClientHandler.IsLobbyMode())
        {
            MessagePopup.SimpleMsg("#MSG_CANT_INGAME", true);
            return;
        }

        // The price is 200 gems below capacity 100. From 100 on, it is 200 times ((capacity - 100)
        // / 10 + 1) with integer division. For example, capacity 100 costs 200, capacity 150 gives
        // 50 / 10 + 1 = 6 and costs 1200, and capacity 159 also costs 1200.
        capacityCost.Value = 200;
        int capacity = ItemInventory.Instance.Capacity;
        if (100 <= capacity)
        {
            capacity -= 100;
            capacity = capacity / 10 + 1;
            capacityCost.Value *= capacity;
        }

        // The answer arrives later in OnAskResult, which reads capacityCost again, so nothing else
        // may write capacityCost in between.
        MessagePopup.AskCostMsg("#MSG_INVENCAPACITY", capacityCost.Value, 0, new MessagePopup.ChoiceCallback(OnAskResult));
    }

    private void OnAskResult(int result)
    {
        // Result 1 is the accepting choice; any other value leaves gems and capacity unchanged.
        if (result == 1)
        {
            // The balance in GameContext.Options.GemBalance is checked against the same
            // capacityCost that the popup showed. A cost of zero or less is refused as well, so
            // the purchase never goes through for free.
            if (GameContext.Options.GemBalance < capacityCost.Value || capacityCost.Value <= 0)
            {
                MessagePopup.SimpleMsg("#MSG_CHECK_GEM", true);
                return;
            }

            // The packet carries the gem balance as it was before the local deduction below. The
            // deduction and the slot growth happen at once, without waiting for a server reply.
            MessageDef.Send_Msg_C_InventoryCnt packet = new MessageDef.Send_Msg_C_InventoryCnt();
            packet.gem = GameContext.Options.GemBalance;
            GameContext.LoginNetwork.Send(packet);
            GameContext.Options.GemBalance -= capacityCost.Value;
            EventDispatcher.Instance.FireEvent(false, "EVENT_UpdateMoney");
            // IncreaseCapacity adds the slots and capacity. UpdateState then checks the capacity
            // again, which hides ExpandButton once capacity reaches 300.
            IncreaseCapacity();
            UpdateState();
        }
    }

    private void IncreaseCapacity()
    {
        GameObject prefab = ResourceLoader.Instance.Load<GameObject>("Prefabs/InventoryPanelItem", false);
        GameObject slotObject = null;
        // New slots take indices from the current Capacity upward, which is why Capacity is raised
        // only after the loop. For example, at capacity 120 the new slots get indices 120 to 129
        // and Capacity becomes 130.
        for (int i = 0; i < 10; i++)
        {
            slotObject = Instantiate(prefab);
            slotObject.transform.parent = ItemGrid.transform;
            slotObject.transform.localScale = Vector3.one;
            slotObject.GetComponent<ItemSlot>().Init(i + ItemInventory.Instance.Capacity, ItemSlot.SlotKind.Chest_Default);
            itemSlots.Add(slotObject.GetComponent<ItemSlot>());
            // New slots start hidden. The next OnUpdateInventory shows them once the sorted item
            // count reaches their index.
            slotObject.SetActive(false);
        }

        ItemInventory.Instance.Capacity += 10;
        // The capacity text is refreshed here directly, choosing the skill or item capacity string
        // by the current filter.
        if (currentFilter == ItemInventory.ItemFilter.Skill)
        {
            CapacityLabel.Text = ItemInventory.Instance.GetSkillCapacityString();
        }
        else
        {
            CapacityLabel.Text = ItemInventory.Instance.GetCapacityString();
        }
    }

    public void OnClickItemSlot(object param)
    {
        // The event payload is cast directly. A null payload does nothing, while a payload of
        // another type throws InvalidCastException.
        ItemInventory.Item item = (ItemInventory.Item)param;
        if (item != null)
        {
            // Created on the first click and kept as a child of this panel at the right-hand
            // position, so later clicks only refill it.
            if (itemDetail == null)
            {
                GameObject original = ResourceLoader.Instance.Load<GameObject>("Prefabs/ItemDetail", false);
                GameObject detailObject = Instantiate(original);
                itemDetail = detailObject.GetComponent<ItemDetailPanel>();
                detailObject.transform.parent = transform;
                detailObject.transform.localScale = Vector3.one;
                detailObject.transform.localPosition = new Vector3(940f, -360f, 0f);
            }

            itemDetail.SetInfo(item, false);
            itemDetail.gameObject.SetActive(true);
            // Compare stats are computed for this item before EVENT_NotifyCompareStats asks
            // listeners to show them.
            ItemInventory.Instance.UpdateCompareStat(item);
            EventDispatcher.Instance.FireEvent(false, "EVENT_NotifyCompareStats", true);
        }
    }

    /// <summary>
    /// Within this class it is called from OnUpdateSelectSell, so during selective selling the left
    /// popup shows the last picked item. SetInfo gets true here, while the right popup passes
    /// false.
    /// </summary>
    public void OnClickItemSlotLeft(ItemInventory.Item item)
    {
        if (item != null)
        {
            if (leftItemDetail == null)
            {
                GameObject original = ResourceLoader.Instance.Load<GameObject>("Prefabs/ItemDetail", false);
                GameObject detailObject = Instantiate(original);
                leftItemDetail = detailObject.GetComponent<ItemDetailPanel>();
                detailObject.transform.parent = transform;
                detailObject.transform.localScale = Vector3.one;
                detailObject.transform.localPosition = new Vector3(340f, -360f, 0f);
            }

            leftItemDetail.SetInfo(item, true);
            leftItemDetail.gameObject.SetActive(true);
        }
    }

    public void OnClickEquipedSlot(ItemSlotView slot)
    {
        SoundManager.Instance.PlaySND("Armor", 0f);
        ItemInventory.Item item = slot.GetItemInfo();
        if (item != null)
        {
            if (leftItemDetail == null)
            {
                GameObject original = ResourceLoader.Instance.Load<GameObject>("Prefabs/ItemDetail", false);
                GameObject detailObject = Instantiate(original);
                leftItemDetail = detailObject.GetComponent<ItemDetailPanel>();
                detailObject.transform.parent = transform;
                detailObject.transform.localScale = Vector3.one;
                detailObject.transform.localPosition = new Vector3(340f, -360f, 0f);
            }

            leftItemDetail.SetInfoForLeftPos(item, false);
            // For an item that is both IsTradeable and HasEquipment, the popup is filled,
            // OnClickSkillEquip(0) runs on it, and it stays hidden. Any other item shows the
            // popup.
            if (item.IsTradeable && item.HasEquipment)
            {
                leftItemDetail.OnClickSkillEquip(0);
                leftItemDetail.gameObject.SetActive(false);
            }
            else
            {
                leftItemDetail.gameObject.SetActive(true);
            }
        }
    }

    private void OnClickDynamicShowTab(string name)
    {
        bool bUpdated = false;
        currentDisplayMode = ItemInventory.ItemDisplayMode.Category;
        // The tab names "1" to "5" become type codes for each filter. The fifth ProtectiveGear tab
        // maps to 45, not to the next code in the sequence. Keep this mapping in step with the
        // label order set in UpdateShowTabs. For any other filter, nothing is sorted and the
        // scroll stays put, but the display mode is still set to Category.
        switch (currentFilter)
        {
            case ItemInventory.ItemFilter.Weapon:
                if (name.CompareTo("1") == 0)
                    bUpdated = ItemInventory.Instance.SortItemByShowEx(currentDisplayMode, 1);
                else if (name.CompareTo("2") == 0)
                    bUpdated = ItemInventory.Instance.SortItemByShowEx(currentDisplayMode, 2);
                else if (name.CompareTo("3") == 0)
                    bUpdated = ItemInventory.Instance.SortItemByShowEx(currentDisplayMode, 3);
                break;
            case ItemInventory.ItemFilter.Sub:
                if (name.CompareTo("1") == 0)
                    bUpdated = ItemInventory.Instance.SortItemByShowEx(currentDisplayMode, 20);
                else if (name.CompareTo("2") == 0)
                    bUpdated = ItemInventory.Instance.SortItemByShowEx(currentDisplayMode, 21);
                else if (name.CompareTo("3") == 0)
                    bUpdated = ItemInventory.Instance.SortItemByShowEx(currentDisplayMode, 22);
                else if (name.CompareTo("4") == 0)
                    bUpdated = ItemInventory.Instance.SortItemByShowEx(currentDisplayMode, 23);
                break;
            case ItemInventory.ItemFilter.ProtectiveGear:
                if (name.CompareTo("1") == 0)
                    bUpdated = ItemInventory.Instance.SortItemByShowEx(currentDisplayMode, 30);
                else if (name.CompareTo("2") == 0)
                    bUpdated = ItemInventory.Instance.SortItemByShowEx(currentDisplayMode, 40);
                else if (name.CompareTo("3") == 0)
                    bUpdated = ItemInventory.Instance.SortItemByShowEx(currentDisplayMode, 50);
                else if (name.CompareTo("4") == 0)
                    bUpdated = ItemInventory.Instance.SortItemByShowEx(currentDisplayMode, 60);
                else if (name.CompareTo("5") == 0)
                    bUpdated = ItemInventory.Instance.SortItemByShowEx(currentDisplayMode, 45);
                break;
        }

        // The scroll resets only when SortItemByShowEx reports a change. A tab name with no case
        // above keeps bUpdated false.
        if (bUpdated)
        {
            ItemScrollView.ResetPosition();
        }
    }

    public void OnClickTab(GameObject obj)
    {
        SoundManager.Instance.PlaySND("ButtonClick", 0f);

        // Each branch re-sorts and resets the scroll only when the filter really changes. A click
        // on the current tab, or on an unknown name, still runs the refresh calls at the end.
        // Skill and Material also close the detail popups before switching.
        if (obj.name.CompareTo("Weapon") == 0)
        {
            if (currentFilter != ItemInventory.ItemFilter.Weapon)
            {
                currentFilter = ItemInventory.ItemFilter.Weapon;
                // UpdateShowTabs must run after currentFilter is set, because it picks the
                // category buttons from the new filter and drops a Category display mode left from
                // the old one.
                UpdateShowTabs(true);
                ItemInventory.Instance.SortItemWithOrder(currentFilter, currentSortOrder, true, null);
                ItemScrollView.ResetPosition();
            }
        }
        else if (obj.name.CompareTo("Sub") == 0)
        {
            if (currentFilter != ItemInventory.ItemFilter.Sub)
            {
                currentFilter = ItemInventory.ItemFilter.Sub;
                UpdateShowTabs(true);
                ItemInventory.Instance.SortItemWithOrder(currentFilter, currentSortOrder, true, null);
                ItemScrollView.ResetPosition();
            }
        }
        else if (obj.name.CompareTo("ProtectiveGear") == 0)
        {
            if (currentFilter != ItemInventory.ItemFilter.ProtectiveGear)
            {
                currentFilter = ItemInventory.ItemFilter.ProtectiveGear;
                UpdateShowTabs(true);
                ItemInventory.Instance.SortItemWithOrder(currentFilter, currentSortOrder, true, null);
                ItemScrollView.ResetPosition();
            }
        }
        else if (obj.name.CompareTo("Accessory") == 0)
        {
            if (currentFilter != ItemInventory.ItemFilter.Accessory)
            {
                currentFilter = ItemInventory.ItemFilter.Accessory;
                UpdateShowTabs(true);
                ItemInventory.Instance.SortItemWithOrder(currentFilter, currentSortOrder, true, null);
                ItemScrollView.ResetPosition();
            }
        }
        else if (obj.name.CompareTo("Costume") == 0)
        {
            if (currentFilter != ItemInventory.ItemFilter.Costume)
            {
                currentFilter = ItemInventory.ItemFilter.Costume;
                UpdateShowTabs(true);
                ItemInventory.Instance.SortItemWithOrder(currentFilter, currentSortOrder, true, null);
                ItemScrollView.ResetPosition();
            }
        }
        else if (obj.name.CompareTo("Skill") == 0)
        {
            if (currentFilter != ItemInventory.ItemFilter.Skill)
            {
                CloseItemDetail();
                currentFilter = ItemInventory.ItemFilter.Skill;
                UpdateShowTabs(true);
                ItemInventory.Instance.SortItemWithOrder(currentFilter, currentSortOrder, true, null);
                ItemScrollView.ResetPosition();
            }
        }
        else if (obj.name.CompareTo("Material") == 0)
        {
            if (currentFilter != ItemInventory.ItemFilter.Material)
            {
                CloseItemDetail();
                currentFilter = ItemInventory.ItemFilter.Material;
                UpdateShowTabs(true);
                ItemInventory.Instance.SortItemWithOrder(currentFilter, currentSortOrder, true, null);
                ItemScrollView.ResetPosition();
            }
        }

        // Shared tail for every tab click, matched or not: chests and toolbars follow
        // currentFilter, and the event refills the slots.
        UpdateChest();
        UpdateState();

        EventDispatcher.Instance.FireEvent(true, "EVENT_UpdateInventory");
    }

    public void OnClickShowTab(GameObject obj)
    {
        SoundManager.Instance.PlaySND("ButtonClick", 0f);

        // All and New re-sort through SortItemByShow only when the mode changes. Any other button
        // name is a category tab and is passed to OnClickDynamicShowTab, which re-sorts on every
        // click.
        if (obj.name.CompareTo("All") == 0)
        {
            if (currentDisplayMode != ItemInventory.ItemDisplayMode.All)
            {
                currentDisplayMode = ItemInventory.ItemDisplayMode.All;
                ItemInventory.Instance.SortItemByShow(currentDisplayMode);
                ItemScrollView.ResetPosition();
            }
        }
        else if (obj.name.CompareTo("New") == 0)
        {
            if (currentDisplayMode != ItemInventory.ItemDisplayMode.New)
            {
                currentDisplayMode = ItemInventory.ItemDisplayMode.New;
                ItemInventory.Instance.SortItemByShow(currentDisplayMode);
                ItemScrollView.ResetPosition();
            }
        }
        else
        {
            OnClickDynamicShowTab(obj.name);
        }

        UpdateChest();
        UpdateState();

        EventDispatcher.Instance.FireEvent(true, "EVENT_UpdateInventory");
    }

    public void OnClickSortTab(GameObject obj)
    {
        SoundManager.Instance.PlaySND("ButtonClick", 0f);
        // The four sort buttons share currentSortOrder. Each branch re-sorts with the current
        // filter only when the order changes, and a name that matches none falls through to the
        // refresh.
        if (obj.name.CompareTo("Set") == 0)
        {
            if (currentSortOrder != ItemInventory.SortOrder.SetItem)
            {
                currentSortOrder = ItemInventory.SortOrder.SetItem;
                ItemInventory.Instance.SortItemWithOrder(currentFilter, currentSortOrder, true, null);
                ItemScrollView.ResetPosition();
            }
        }
        else if (obj.name.CompareTo("Grade") == 0)
        {
            if (currentSortOrder != ItemInventory.SortOrder.Grade)
            {
                currentSortOrder = ItemInventory.SortOrder.Grade;
                ItemInventory.Instance.SortItemWithOrder(currentFilter, currentSortOrder, true, null);
                ItemScrollView.ResetPosition();
            }
        }
        else if (obj.name.CompareTo("Descending") == 0)
        {
            if (currentSortOrder != ItemInventory.SortOrder.Descending)
            {
                currentSortOrder = ItemInventory.SortOrder.Descending;
                ItemInventory.Instance.SortItemWithOrder(currentFilter, currentSortOrder, true, null);
                ItemScrollView.ResetPosition();
            }
        }
        else if (obj.name.CompareTo("Ascending") == 0)
        {
            if (currentSortOrder != ItemInventory.SortOrder.Ascending)
            {
                currentSortOrder = ItemInventory.SortOrder.Ascending;
                ItemInventory.Instance.SortItemWithOrder(currentFilter, currentSortOrder, true, null);
                ItemScrollView.ResetPosition();
            }
        }

        UpdateChest();
        UpdateState();

        EventDispatcher.Instance.FireEvent(true, "EVENT_UpdateInventory");
    }

    public void OnClickSortBtn()
    {
        SoundManager.Instance.PlaySND("ButtonClick", 0f);
        // Toggling is ignored while any sub-panel mode or the sell panel is active. In that state
        // UpdateState hides both sort icons anyway.
        if (ChangeAttrOpen || CompositionOpen || SkillUpOpen || SkillCompositionOpen || ExtractionOpen ||
            SellPanel.activeSelf)
        {
            return;
        }

        // Flips between the two modes; UpdateState then shows SortOnIcon for Default and
        // SortOffIcon for Sorted.
        if (panelMode == PanelMode.Default)
        {
            panelMode = PanelMode.Sorted;
        }
        else
        {
            panelMode = PanelMode.Default;
        }

        UpdateState();
    }

    public void OnClickSelectSellBtn()
    {
        SoundManager.Instance.PlaySND("ButtonClick", 0f);
        if (!GameContext.ClientHandler.IsLobbyMode())
        {
            MessagePopup.SimpleMsg("#MSG_CANT_INGAME", true);
            return;
        }

        // The detail popups close first, so the left popup is free for OnUpdateSelectSell.
        CloseItemDetail();
        // The price label restarts at 0, and OnUpdateSelectSell rewrites it as items are picked.
        SelectSellPriceLabel.Text = "0";
        SellPanel.SetActive(true);
        // SellPanel is activated before this call, so UpdateChest and UpdateState see sell mode
        // and hide chests and toolbars. The third argument is false here, while the calls that
        // return to the normal list pass true.
        ItemInventory.Instance.SortItemWithOrder(currentFilter, currentSortOrder, false, null);
        UpdateChest();
        UpdateState();

        ItemScrollView.ResetPosition();
        EventDispatcher.Instance.FireEvent(true, "EVENT_UpdateInventory");
    }

    public void OnUpdateSelectSell(ItemInventory.Item item)
    {
        // The format ",#0" groups thousands using the current culture, so 12345 shows as 12,345 in
        // an English culture and 0 shows as 0.
        SelectSellPriceLabel.Text = ItemInventory.Instance.GetSelectSellPrice().ToString(",#0");
        OnClickItemSlotLeft(item);
    }

    public void OnClickSelectSellPanelSellBtn()
    {
        SoundManager.Instance.PlaySND("ButtonClick", 0f);
        if (!GameContext.ClientHandler.IsLobbyMode())
        {
            MessagePopup.SimpleMsg("#MSG_CANT_INGAME", true);
            return;
        }

        // Skill and item sales use different packet types, so the confirm callback is chosen by
        // the current filter. Both use the same confirm message.
        if (currentFilter == ItemInventory.ItemFilter.Skill)
        {
            MessagePopup.SimpleYesNoMsg("#MSG_ALLSELLOK", new MessagePopup.ChoiceCallback(OnAskSellSkillsResult));
        }
        else
        {
            MessagePopup.SimpleYesNoMsg("#MSG_ALLSELLOK", new MessagePopup.ChoiceCallback(OnAskSellItemsResult));
        }
    }

    private void OnAskSellItemsResult(int result)
    {
        if (result == 1)
        {
            SoundManager.Instance.PlaySND("Money", 0f);
            MessageDef.Send_Msg_C_SellItems packet = new MessageDef.Send_Msg_C_SellItems();
            // SelectSellPrice fills the packet and returns the total. A total of 0 ends here:
            // nothing is sent and the sell panel stays open.
            sellPrice.Value = ItemInventory.Instance.SelectSellPrice(packet);
            if (sellPrice.Value == 0)
            {
                return;
            }

            // Game info is saved, and packet.gold takes the coin count before the sale total is
            // added locally. Coins are credited at once, without waiting for a reply.
            GameContext.Options.SaveGameInfo();
            packet.gold = GameContext.Options.CoinCount;
            GameContext.LoginNetwork.Send(packet);
            GameContext.Options.CoinCount += sellPrice.Value;
            CloseItemDetail();
            // Sell mode is left before the re-sort, so UpdateChest and UpdateState bring the
            // chests and toolbars back.
            SellPanel.SetActive(false);
            ItemInventory.Instance.SortItemWithOrder(currentFilter, currentSortOrder, true, null);
            EventDispatcher.Instance.FireEvent(false, "EVENT_UpdateMoney");
            UpdateChest();
            UpdateState();

            ItemScrollView.ResetPosition();
            EventDispatcher.Instance.FireEvent(true, "EVENT_UpdateInventory");
        }
    }

    /// <summary>
    /// Same flow as OnAskSellItemsResult, but it builds the skill sell packet.
    /// </summary>
    private void OnAskSellSkillsResult(int result)
    {
        if (result == 1)
        {
            SoundManager.Instance.PlaySND("Money", 0f);
            MessageDef.Send_Msg_C_SellSkills packet = new MessageDef.Send_Msg_C_SellSkills();
            sellPrice.Value = ItemInventory.Instance.SelectSellPrice(packet);
            if (sellPrice.Value == 0)
            {
                return;
            }

            GameContext.Options.SaveGameInfo();
            packet.gold = GameContext.Options.CoinCount;
            GameContext.LoginNetwork.Send(packet);
            GameContext.Options.CoinCount += sellPrice.Value;
            CloseItemDetail();
            SellPanel.SetActive(false);
            ItemInventory.Instance.SortItemWithOrder(currentFilter, currentSortOrder, true, null);
            EventDispatcher.Instance.FireEvent(false, "EVENT_UpdateMoney");
            UpdateChest();
            UpdateState();

            ItemScrollView.ResetPosition();
            EventDispatcher.Instance.FireEvent(true, "EVENT_UpdateInventory");
        }
    }

    public void OnClickAllSellBtn()
    {
        SoundManager.Instance.PlaySND("ButtonClick", 0f);
        if (!GameContext.ClientHandler.IsLobbyMode())
        {
            MessagePopup.SimpleMsg("#MSG_CANT_INGAME", true);
            return;
        }

        // The bulk sell panel is created once through CacheManager, with this object as parent,
        // and then reused. _OnClickCloseBtn and IsOpenOtherPanel both check it.
        if (allSellPanel == null)
        {
            GameObject prefab = CacheManager.Instance.InstantiateByNoCache("Prefabs/AllSellPanel", gameObject);
            prefab.transform.localPosition = new Vector3(940f, -225f, 0f);
            allSellPanel = prefab.GetComponent<SellPanel>();
        }

        allSellPanel.gameObject.SetActive(true);
    }

    public void OnClickCloseBtn()
    {
        // The click sound plays only when the whole inventory closed. Closing a sub-panel leaves
        // the sound to that panel's own close, and the character detail branch plays its own
        // sound.
        if (_OnClickCloseBtn(false))
        {
            SoundManager.Instance.PlaySND("ButtonClick", 0f);
        }
    }

    /// <summary>
    /// Closes one layer per call, in a fixed order: side panels, the two detail popups, character
    /// detail, stat upgrade, bulk sell, then selective sell. Each of those returns false, so
    /// callers know the inventory is still open. Only when none of them is open does the method
    /// finish closing and return true.
    /// </summary>
    private bool _OnClickCloseBtn(bool switchingPanel = false)
    {
        if (ChangeAttrPanel != null && ChangeAttrPanel.gameObject.activeSelf)
        {
            ChangeAttrPanel.OnClickCloseBtn();
            return false;
        }

        if (ItemCompositionPanel != null && ItemCompositionPanel.gameObject.activeSelf)
        {
            ItemCompositionPanel.OnClickCloseBtn();
            return false;
        }

        if (ItemExtractionPanel != null && ItemExtractionPanel.gameObject.activeSelf)
        {
            ItemExtractionPanel.OnClickCloseBtn();
            return false;
        }

        if (SkillCompositionPanel != null && SkillCompositionPanel.gameObject.activeSelf)
        {
            SkillCompositionPanel.OnClickCloseBtn();
            return false;
        }

        if (SkillUpPanel != null && SkillUpPanel.gameObject.activeSelf)
        {
            SkillUpPanel.OnClickCloseBtn();
            return false;
        }

        if (itemDetail != null && itemDetail.gameObject.activeSelf)
        {
            itemDetail.OnClickCloseBtn();
            return false;
        }

        if (leftItemDetail != null && leftItemDetail.gameObject.activeSelf)
        {
            leftItemDetail.OnClickCloseBtn();
            return false;
        }

        if (UiPanel.IsShow("CharacterDetailPanel"))
        {
            SoundManager.Instance.PlaySND("ButtonClick", 0f);
            UiPanel.Hide("CharacterDetailPanel");
            return false;
        }

        if (statUpgradePanel != null && statUpgradePanel.gameObject.activeSelf)
        {
            statUpgradePanel.OnClickCloseBtn();
            return false;
        }

        if (allSellPanel != null && allSellPanel.gameObject.activeSelf)
        {
            allSellPanel.OnClickCloseBtn();
            return false;
        }

        if (SellPanel.activeSelf)
        {
            OnClickSelectSellPanelCloseBtn();
            return false;
        }

        // Because of the && short-circuit, ResetNewItem runs only in lobby mode. A SetNew packet
        // with tab 0 is sent only when it returns true.
        if (GameContext.ClientHandler.IsLobbyMode() && ItemInventory.Instance.ResetNewItem())
        {
            MessageDef.Send_Msg_C_SetNew packet = new MessageDef.Send_Msg_C_SetNew();
            packet.tab = 0;
            GameContext.LoginNetwork.Send(packet);
        }

        // The costume and set-link toggles set Notified instead of saving at once. The Options
        // save happens here, once, when the panel fully closes.
        if (GameContext.Options.Notified)
        {
            GameContext.Options.Notified = false;
            GameContext.Options.Save();
        }

        // In the lobby, switchingPanel true skips Back and PadPanel so that the caller can show
        // another panel. Outside the lobby, the top bar is hidden together with this panel.
        if (GameContext.ClientHandler.IsLobbyMode())
        {
            Hide();
            if (!switchingPanel)
            {
                Back();
                UiPanel.Show("PadPanel");
            }
        }
        else
        {
            Hide();
            UiPanel.Hide("TopBarPanel");
        }

        // Every full close resets the ItemInventory display mode to All.
        ItemInventory.Instance.SetShowItem(ItemInventory.ItemDisplayMode.All, 0);
        return true;
    }

    public void OnClickSelectSellPanelCloseBtn()
    {
        SoundManager.Instance.PlaySND("ButtonClick", 0f);
        CloseItemDetail();
        ItemInventory.Instance.ResetSacrificeItem();
        SellPanel.SetActive(false);
        ItemInventory.Instance.SortItemWithOrder(currentFilter, currentSortOrder, true, null);
        UpdateChest();
        UpdateState();

        ItemScrollView.ResetPosition();
        EventDispatcher.Instance.FireEvent(true, "EVENT_UpdateInventory");
    }

    private void CloseItemDetail()
    {
        // The popups are only deactivated, not destroyed, so later clicks reuse them.
        if (leftItemDetail != null)
        {
            leftItemDetail.gameObject.SetActive(false);
        }

        if (itemDetail != null)
        {
            itemDetail.gameObject.SetActive(false);
        }
    }

    private void CloseOther()
    {
        // Unlike _OnClickCloseBtn, this hides the character detail and stat upgrade panels
        // directly, without their close handlers or any sound.
        if (UiPanel.IsShow("CharacterDetailPanel"))
        {
            UiPanel.Hide("CharacterDetailPanel");
        }

        if (statUpgradePanel != null)
        {
            statUpgradePanel.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Checks the same panels as the close chain in _OnClickCloseBtn except character detail.
    /// OnClickEquipSet and OnClickSetLinkBtn use it to ignore clicks while something is open over
    /// the list.
    /// </summary>
    private bool IsOpenOtherPanel()
    {
        if (ChangeAttrPanel != null && ChangeAttrPanel.gameObject.activeSelf)
        {
            return true;
        }

        if (ItemCompositionPanel != null && ItemCompositionPanel.gameObject.activeSelf)
        {
            return true;
        }

        if (ItemExtractionPanel != null && ItemExtractionPanel.gameObject.activeSelf)
        {
            return true;
        }

        if (SkillCompositionPanel != null && SkillCompositionPanel.gameObject.activeSelf)
        {
            return true;
        }

        if (SkillUpPanel != null && SkillUpPanel.gameObject.activeSelf)
        {
            return true;
        }

        if (itemDetail != null && itemDetail.gameObject.activeSelf)
        {
            return true;
        }

        if (leftItemDetail != null && leftItemDetail.gameObject.activeSelf)
        {
            return true;
        }

        if (statUpgradePanel != null && statUpgradePanel.gameObject.activeSelf)
        {
            return true;
        }

        if (allSellPanel != null && allSellPanel.gameObject.activeSelf)
        {
            return true;
        }

        if (SellPanel.activeSelf)
        {
            return true;
        }

        return false;
    }

    private void OnOpenChanageAttrPanel(object param)
    {
        // The payload is cast directly. HasItem rejects an item no longer held, and a failed check
        // leaves every panel and flag as it was.
        ItemInventory.EquipmentItem item = (ItemInventory.EquipmentItem)param;
        if (ItemInventory.Instance.HasItem(item))
        {
            CloseItemDetail();
            CloseOther();
            if (ChangeAttrPanel == null)
            {
                GameObject original = ResourceLoader.Instance.Load<GameObject>("Prefabs/ChangeAttrPanel", false);
                GameObject panelObject = Instantiate(original);
                ChangeAttrPanel = panelObject.GetComponent<AttrChangePanel>();
                panelObject.transform.parent = transform;
                panelObject.transform.localScale = Vector3.one;
                panelObject.transform.localPosition = new Vector3(340f, -360f, 0f);
            }

            ChangeAttrPanel.SetInfo(item);
            ChangeAttrPanel.gameObject.SetActive(true);
            // ChangeAttrOpen is set before UpdateChest and UpdateState, so both enter sub-panel
            // mode and hide chests and toolbars.
            ChangeAttrOpen = true;

            // The list is narrowed by SortItemByGrade over all equipment, using the chosen item's
            // grade. This replaces the user's filter until OnNotifyCloseChangeAttrPanel restores
            // it.
            ItemInventory.Instance.SortItemByGrade(ItemInventory.ItemFilter.Equipment, item.Grade, item);
            UpdateChest();
            UpdateState();

            ItemScrollView.ResetPosition();
            EventDispatcher.Instance.FireEvent(true, "EVENT_UpdateInventory");
        }
    }

    private void OnNotifyCloseChangeAttrPanel()
    {
        // The flag is cleared before the refresh so chests and toolbars return. The re-sort
        // re-applies currentFilter and currentSortOrder, which the sub-panel did not change.
        ChangeAttrOpen = false;
        ItemInventory.Instance.SortItemWithOrder(currentFilter, currentSortOrder, true, null);
        UpdateChest();
        UpdateState();

        ItemScrollView.ResetPosition();
        EventDispatcher.Instance.FireEvent(true, "EVENT_UpdateInventory");
    }

    private void OnOpenItemCompositionPanel(object param)
    {
        ItemInventory.EquipmentItem item = (ItemInventory.EquipmentItem)param;
        if (ItemInventory.Instance.HasItem(item))
        {
            CloseItemDetail();
            CloseOther();
            if (ItemCompositionPanel == null)
            {
                GameObject original = ResourceLoader.Instance.Load<GameObject>("Prefabs/ItemCompositionPanel", false);
                GameObject panelObject = Instantiate(original);
                ItemCompositionPanel = panelObject.GetComponent<CompositionPanel>();
                panelObject.transform.parent = transform;
                panelObject.transform.localScale = Vector3.one;
                panelObject.transform.localPosition = new Vector3(340f, -360f, 0f);
            }

            ItemCompositionPanel.SetSacrificeItem(item);
            ItemCompositionPanel.gameObject.SetActive(true);
            CompositionOpen = true;

            // The list follows the item's own category, not currentFilter. An item that passes
            // none of these checks leaves the previous sort in place.
            if (item.IsWeapon())
            {
                ItemInventory.Instance.SortItem(ItemInventory.ItemFilter.Weapon, false, null);
            }
            else if (item.IsSub())
            {
                ItemInventory.Instance.SortItem(ItemInventory.ItemFilter.Sub, false, null);
            }
            else if (item.IsProtectiveGear())
            {
                ItemInventory.Instance.SortItem(ItemInventory.ItemFilter.ProtectiveGear, false, null);
            }
            else if (item.IsAccessory())
            {
                ItemInventory.Instance.SortItem(ItemInventory.ItemFilter.Accessory, false, null);
            }
            else if (item.IsCostume())
            {
                ItemInventory.Instance.SortItem(ItemInventory.ItemFilter.Costume, false, null);
            }

            UpdateChest();
            UpdateState();

            ItemScrollView.ResetPosition();
            EventDispatcher.Instance.FireEvent(true, "EVENT_UpdateInventory");
        }
    }

    private void OnNotifyCloseItemCompositionPanel()
    {
        CompositionOpen = false;
        ItemInventory.Instance.SortItemWithOrder(currentFilter, currentSortOrder, true, null);
        UpdateChest();
        UpdateState();

        ItemScrollView.ResetPosition();
        EventDispatcher.Instance.FireEvent(true, "EVENT_UpdateInventory");
    }

    private void OnOpenItemExtractionPanel(object param)
    {
        ItemInventory.EquipmentItem item = (ItemInventory.EquipmentItem)param;
        // This handler checks for a null payload itself before calling HasItem. A payload of
        // another type still throws on the cast.
        if (item == null)
        {
            return;
        }

        if (!ItemInventory.Instance.HasItem(item))
        {
            return;
        }

        CloseItemDetail();
        CloseOther();
        if (ItemExtractionPanel == null)
        {
            GameObject original = ResourceLoader.Instance.Load<GameObject>("Prefabs/itemExtractionPanel", false);
            GameObject panelObject = Instantiate(original);
            ItemExtractionPanel = panelObject.GetComponent<ItemExtractionPanel>();
            panelObject.transform.parent = transform;
            panelObject.transform.localScale = Vector3.one;
            panelObject.transform.localPosition = new Vector3(340f, -360f, 0f);
        }

        ItemExtractionPanel.SetSacrificeItem(item);
        ItemExtractionPanel.gameObject.SetActive(true);
        ExtractionOpen = true;

        // The extraction view lists the result of SortItemByContents over all items, with the
        // fixed arguments shown.
        ItemInventory.Instance.SortItemByContents(ItemInventory.ItemFilter.All, 4, 4, false, false);
        UpdateChest();
        UpdateState();

        ItemScrollView.ResetPosition();
        EventDispatcher.Instance.FireEvent(true, "EVENT_UpdateInventory");
    }

    /// <summary>
    /// Unlike the attribute and composition close handlers, this one leaves the scroll position
    /// where it was.
    /// </summary>
    private void OnNotifyCloseItemExtractionPanel()
    {
        ExtractionOpen = false;
        ItemInventory.Instance.SortItemWithOrder(currentFilter, currentSortOrder, true, null);
        UpdateChest();
        UpdateState();

        EventDispatcher.Instance.FireEvent(true, "EVENT_UpdateInventory");
    }

    private void OnOpenSkillUpPanel(object param)
    {
        ItemInventory.SkillItem skill = (ItemInventory.SkillItem)param;
        if (ItemInventory.Instance.HasSkill(skill))
        {
            CloseItemDetail();
            CloseOther();
            if (SkillUpPanel == null)
            {
                GameObject original = ResourceLoader.Instance.Load<GameObject>("Prefabs/SkillUpPanel", false);
                GameObject panelObject = Instantiate(original);
                SkillUpPanel = panelObject.GetComponent<SkillUpgradePanel>();
                panelObject.transform.parent = transform;
                panelObject.transform.localScale = Vector3.one;
                panelObject.transform.localPosition = new Vector3(340f, -360f, 0f);
            }

            SkillUpPanel.SetInfo(skill);
            SkillUpPanel.gameObject.SetActive(true);
            SkillUpOpen = true;

            // The chosen skill is passed as the last argument of SortItem; the skill composition
            // handler passes null there.
            ItemInventory.Instance.SortItem(ItemInventory.ItemFilter.Skill, false, skill);
            UpdateChest();
            UpdateState();

            ItemScrollView.ResetPosition();
            EventDispatcher.Instance.FireEvent(true, "EVENT_UpdateInventory");
        }
    }

    public void SetSkillUpPanel(ItemInventory.SkillItem skill)
    {
        // Retargets an open skill upgrade panel to another skill. It does nothing when the panel
        // is missing, is not flagged open, or reports IsLocked, and it keeps the scroll position.
        if (SkillUpPanel == null || !SkillUpOpen)
        {
            return;
        }

        if (SkillUpPanel.IsLocked)
        {
            return;
        }

        if (ItemInventory.Instance.HasSkill(skill))
        {
            SkillUpPanel.SetInfo(skill);
            ItemInventory.Instance.SortItem(ItemInventory.ItemFilter.Skill, false, skill);
            UpdateChest();
            UpdateState();

            EventDispatcher.Instance.FireEvent(true, "EVENT_UpdateInventory");
        }
    }

    private void OnNotifyCloseSkillUpPanel()
    {
        SkillUpOpen = false;
        ItemInventory.Instance.SortItemWithOrder(currentFilter, currentSortOrder, true, null);
        UpdateChest();
        UpdateState();

        EventDispatcher.Instance.FireEvent(true, "EVENT_UpdateInventory");
        // The stat labels are rewritten once more after the inventory event has run.
        OnUpdateEquipState();
    }

    private void OnOpenSkillCompositionPanel(object param)
    {
        ItemInventory.Item item = (ItemInventory.Item)param;
        // HasSkill takes the payload as a plain Item here, while OnOpenSkillUpPanel passes a
        // SkillItem.
        if (ItemInventory.Instance.HasSkill(item))
        {
            CloseItemDetail();
            CloseOther();
            if (SkillCompositionPanel == null)
            {
                GameObject original = ResourceLoader.Instance.Load<GameObject>("Prefabs/SkillCompositionPanel", false);
                GameObject panelObject = Instantiate(original);
                SkillCompositionPanel = panelObject.GetComponent<CompositionPanel>();
                panelObject.transform.parent = transform;
                panelObject.transform.localScale = Vector3.one;
                panelObject.transform.localPosition = new Vector3(340f, -360f, 0f);
            }

            SkillCompositionPanel.SetSacrificeItem(item);
            SkillCompositionPanel.gameObject.SetActive(true);
            SkillCompositionOpen = true;

            ItemInventory.Instance.SortItem(ItemInventory.ItemFilter.Skill, false, null);
            UpdateChest();
            UpdateState();

            ItemScrollView.ResetPosition();
            EventDispatcher.Instance.FireEvent(true, "EVENT_UpdateInventory");
        }
    }

    private void OnNotifyCloseSkillCompositionPanel()
    {
        SkillCompositionOpen = false;
        ItemInventory.Instance.SortItemWithOrder(currentFilter, currentSortOrder, true, null);
        UpdateChest();
        UpdateState();

        EventDispatcher.Instance.FireEvent(true, "EVENT_UpdateInventory");
    }

    public void OnClickEquipSet(GameObject obj)
    {
        SoundManager.Instance.PlaySND("ButtonClick", 0f);
        // Equip-set changes need HasPendingGift; without it the NEEDNOADS message shows and
        // nothing changes.
        if (!GameContext.Options.HasPendingGift)
        {
            MessagePopup.SimpleMsg("#MSG_NEEDNOADS", true);
            return;
        }

        // The training ground is allowed here as well as the lobby, unlike the set-link button,
        // which needs the lobby.
        if (!GameContext.ClientHandler.IsLobbyMode() && !GameContext.ClientHandler.IsTrainingGround())
        {
            MessagePopup.SimpleMsg("#MSG_CANT_INGAME", true);
            return;
        }

        if (IsOpenOtherPanel())
        {
            return;
        }

        int nIndex = GetSetTabIndex(obj.name);
        // A click on the set that is already active does nothing. An unknown button name maps to
        // -1 and shows the error message. EquipSetIndex is only written for indices 0 to 5.
        if (nIndex == GameContext.Options.EquipSetIndex)
        {
            return;
        }

        if (0 <= nIndex)
        {
            GameContext.Options.EquipSetIndex = nIndex;
        }
        else
        {
            MessagePopup.SimpleMsg("#MSG_ERROR", true);
            return;
        }

        // The new index is sent to the server at once, and stats are then recomputed locally.
        MessageDef.Send_Msg_C_SetEquipSet packet = new MessageDef.Send_Msg_C_SetEquipSet();
        packet.equip_set = GameContext.Options.EquipSetIndex;
        GameContext.LoginNetwork.Send(packet);

        if (GameContext.Options.SetLink)
        {
            // With set link on, SetSetLink is asked to apply the link for the new index. Only a
            // true result also fires EVENT_NotifyUpdateCharacteristic.
            if (GameContext.PanelHandler.SetSetLink(GameContext.Options.EquipSetIndex))
            {
                ItemInventory.Instance.UpdateStat();
                EventDispatcher.Instance.FireEvent(false, "EVENT_NotifyUpdateCharacteristic");
            }
            else
            {
                ItemInventory.Instance.UpdateStat();
            }
        }
        else
        {
            ItemInventory.Instance.UpdateStat();
        }

        ItemInventory.Instance.UpdateStat();

        // These events refresh the stat labels and the slots, and UpdateSetInfo then recolours the
        // set tabs for the new index.
        EventDispatcher.Instance.FireEvent(true, "EVENT_UpdateEquipState");
        EventDispatcher.Instance.FireEvent(true, "EVENT_UpdateInventory");

        UpdateSetInfo();
    }

    public void OnClickSetLinkBtn()
    {
        SoundManager.Instance.PlaySND("ButtonClick", 0f);
        if (!GameContext.Options.HasPendingGift)
        {
            MessagePopup.SimpleMsg("#MSG_NEEDNOADS", true);
            return;
        }

        if (!GameContext.ClientHandler.IsLobbyMode())
        {
            MessagePopup.SimpleMsg("#MSG_CANT_INGAME", true);
            return;
        }

        if (IsOpenOtherPanel())
        {
            return;
        }

        // The toggle is applied and Notified set, so the full close saves Options. The tabs are
        // recoloured before any link is applied.
        GameContext.Options.SetLink = !GameContext.Options.SetLink;
        GameContext.Options.Notified = true;
        UpdateSetInfo();

        // Turning the link off does nothing more here. Turning it on applies the link for the
        // current set, and only if SetSetLink returns true are stats recomputed and the refresh
        // events fired.
        if (GameContext.Options.SetLink && GameContext.PanelHandler.SetSetLink(GameContext.Options.EquipSetIndex))
        {
            ItemInventory.Instance.UpdateStat();
            EventDispatcher.Instance.FireEvent(true, "EVENT_UpdateEquipState");
            EventDispatcher.Instance.FireEvent(true, "EVENT_UpdateInventory");
            EventDispatcher.Instance.FireEvent(false, "EVENT_NotifyUpdateCharacteristic");
        }
    }

    public void OnClickCharacterDetailBtn()
    {
        SoundManager.Instance.PlaySND("ButtonClick", 0f);
        // Character detail opens on top of the inventory; _OnClickCloseBtn and CloseOther hide it.
        UiPanel.Show("CharacterDetailPanel", 0, null, null);
    }

    public void OnClickNicknameBtn()
    {
        SoundManager.Instance.PlaySND("ButtonClick", 0f);
        if (!GameContext.ClientHandler.IsLobbyMode())
        {
            MessagePopup.SimpleMsg("#MSG_CANT_INGAME", true);
            return;
        }

        // A nickname change needs RewardStage 10 or more; at 9 the level message shows instead.
        if (10 <= GameContext.Options.RewardStage)
        {
            UiPanel.Show("ChangeNicknamePanel");
        }
        else
        {
            MessagePopup.SimpleMsg("#MSG_NICKNAME_LEVEL", true);
        }
    }

    public void OnClickUpgradeStatsBtn()
    {
        SoundManager.Instance.PlaySND("ButtonClick", 0f);
        if (!GameContext.ClientHandler.IsLobbyMode())
        {
            MessagePopup.SimpleMsg("#MSG_CANT_INGAME", true);
            return;
        }

        // RewardStage 30 is the lowest value that passes. The panel is then created once and
        // reused at the left position.
        if (GameContext.Options.RewardStage < 30)
        {
            MessagePopup.SimpleMsg("#MSG_UPGRADESTATS_LEVEL", true);
            return;
        }

        if (statUpgradePanel == null)
        {
            GameObject original = ResourceLoader.Instance.Load<GameObject>("Prefabs/UpgradeStatsPanel", false);
            GameObject panelObject = Instantiate(original);
            statUpgradePanel = panelObject.GetComponent<StatUpgradePanel>();
            panelObject.transform.parent = transform;
            panelObject.transform.localScale = Vector3.one;
            panelObject.transform.localPosition = new Vector3(340f, -360f, 0f);
        }

        statUpgradePanel.gameObject.SetActive(true);
    }

    public void OnClickCostumeBtn()
    {
        SoundManager.Instance.PlaySND("ButtonClick", 0f);
        if (!GameContext.ClientHandler.IsLobbyMode())
        {
            MessagePopup.SimpleMsg("#MSG_CANT_INGAME", true);
            return;
        }

        // The icon follows the new value at once, and Notified defers the Options save until the
        // panel fully closes.
        GameContext.Options.CostumeEnabled = !GameContext.Options.CostumeEnabled;
        CostumeToggleIcon.SetActive(GameContext.Options.CostumeEnabled);
        GameContext.Options.Notified = true;
        EventDispatcher.Instance.FireEvent(true, "EVENT_UpdateEquipState");
    }

    public void OnClickCollectionBtn()
    {
        SoundManager.Instance.PlaySND("ButtonClick", 0f);
        // Below RewardStage 250 a centre message appears instead, and nothing else happens.
        if (GameContext.Options.RewardStage < 250)
        {
            EventDispatcher.Instance.FireEvent(true, "EVENT_AddCenterMsg", "#MSG_COLLECTION_LEVEL");
            return;
        }

        // In the lobby the close runs with switchingPanel true, so PadPanel is skipped. If a
        // sub-panel was open, the close only removes that layer and returns false, so the
        // collection opens on a later click.
        if (GameContext.ClientHandler.IsLobbyMode())
        {
            if (_OnClickCloseBtn(true))
            {
                UiPanel.Show("CollectionPanel");
            }
        }
        else if (GameContext.ClientHandler.IsPlaying() && _OnClickCloseBtn(false))
        {
            UiPanel.Show("CollectionPanel");
            UiPanel.Show("TopBarPanel");
        }
    }
    #endregion

    #region Local Util

    private int GetSetTabIndex(string strName)
    {
        // Button names Set1 to Set6 map to indices 0 to 5. Any other name gives -1, which
        // OnClickEquipSet treats as an error.
        if (strName.CompareTo("Set1") == 0)
        {
            return 0;
        }

        if (strName.CompareTo("Set2") == 0)
        {
            return 1;
        }

        if (strName.CompareTo("Set3") == 0)
        {
            return 2;
        }

        if (strName.CompareTo("Set4") == 0)
        {
            return 3;
        }

        if (strName.CompareTo("Set5") == 0)
        {
            return 4;
        }

        if (strName.CompareTo("Set6") == 0)
        {
            return 5;
        }

        return -1;
    }

    private void UpdateShowTabs(bool reset = false)
    {
        // Only a Category mode is reset, because its type codes belong to the old filter; All and
        // New survive a filter change. The All toggle is switched on and every category toggle off
        // to match.
        if (reset && currentDisplayMode != ItemInventory.ItemDisplayMode.All &&
            currentDisplayMode != ItemInventory.ItemDisplayMode.New)
        {
            currentDisplayMode = ItemInventory.ItemDisplayMode.All;
            ItemInventory.Instance.SetShowItem(currentDisplayMode, 0);
            ShowTabToggle.Set(true);
            for (int i = 0; i < ShowTabButtons.Length; i++)
            {
                ShowTabButtons[i].GetComponent<UIToggle>().Set(false);
            }
        }

        // Every category button is hidden first, so filters with no case below show none.
        for (int i = 0; i < ShowTabButtons.Length; i++)
        {
            ShowTabButtons[i].SetActive(false);
        }

        switch (currentFilter)
        {
            case ItemInventory.ItemFilter.Weapon:
                // Label position i pairs with the type code that OnClickDynamicShowTab uses for
                // tab name i + 1, so reordering one needs the same change in the other.
                ShowTabButtons[0].SetActive(true);
                ShowTabLabels[0].Text = "St";
                ShowTabButtons[1].SetActive(true);
                ShowTabLabels[1].Text = "Sw";
                ShowTabButtons[2].SetActive(true);
                ShowTabLabels[2].Text = "Bo";
                break;
            case ItemInventory.ItemFilter.Sub:
                ShowTabButtons[0].SetActive(true);
                ShowTabLabels[0].Text = "Sh";
                ShowTabButtons[1].SetActive(true);
                ShowTabLabels[1].Text = "Bo";
                ShowTabButtons[2].SetActive(true);
                ShowTabLabels[2].Text = "Gu";
                ShowTabButtons[3].SetActive(true);
                ShowTabLabels[3].Text = "Qu";
                break;
            case ItemInventory.ItemFilter.ProtectiveGear:
                ShowTabButtons[0].SetActive(true);
                ShowTabLabels[0].Text = "He";
                ShowTabButtons[1].SetActive(true);
                ShowTabLabels[1].Text = "Ar";
                ShowTabButtons[2].SetActive(true);
                ShowTabLabels[2].Text = "Gl";
                ShowTabButtons[3].SetActive(true);
                ShowTabLabels[3].Text = "Bo";
                ShowTabButtons[4].SetActive(true);
                ShowTabLabels[4].Text = "Be";
                break;
        }
    }

    private void UpdateChest()
    {
        // Outside the lobby every chest is hidden, and the method returns before the grid
        // Reposition.
        if (!GameContext.ClientHandler.IsLobbyMode())
        {
            for (int nIndex = 0; nIndex < chestSlots.Count; nIndex++)
            {
                chestSlots[nIndex].gameObject.SetActive(false);
            }

            return;
        }

        // Any sub-panel mode or the sell panel hides every chest.
        if (ChangeAttrOpen || CompositionOpen || SkillUpOpen || SkillCompositionOpen || ExtractionOpen ||
            SellPanel.activeSelf)
        {
            for (int nIndex = 0; nIndex < chestSlots.Count; nIndex++)
            {
                chestSlots[nIndex].gameObject.SetActive(false);
            }
        }
        else
        {
            for (int nIndex = 0; nIndex < chestSlots.Count; nIndex++)
            {
                ItemSlot.SlotKind kind = chestSlots[nIndex].Kind;
                bool show = false;
                // Each chest shows only if its kind belongs to the current filter: four kinds for
                // Weapon, five for ProtectiveGear, one for Skill, and none for the other filters.
                if (currentFilter == ItemInventory.ItemFilter.Weapon)
                {
                    show = kind == ItemSlot.SlotKind.Chest_ByGem_Weapon ||
                           kind == ItemSlot.SlotKind.Chest_ByGem_Stuff ||
                           kind == ItemSlot.SlotKind.Chest_ByGem_Sword ||
                           kind == ItemSlot.SlotKind.Chest_ByGem_Bow;
                }
                else if (currentFilter == ItemInventory.ItemFilter.ProtectiveGear)
                {
                    show = kind == ItemSlot.SlotKind.Chest_ByGem_Armor ||
                           kind == ItemSlot.SlotKind.Chest_ByGem_Helm ||
                           kind == ItemSlot.SlotKind.Chest_ByGem_Mantle ||
                           kind == ItemSlot.SlotKind.Chest_ByGem_Glove ||
                           kind == ItemSlot.SlotKind.Chest_ByGem_Boots;
                }
                else if (currentFilter == ItemInventory.ItemFilter.Skill)
                {
                    show = kind == ItemSlot.SlotKind.Chest_ByGem_Skill;
                }

                chestSlots[nIndex].gameObject.SetActive(show);
            }
        }

        // Reposition lays the grid out again, so hidden chests leave no gaps.
        ItemGrid.Reposition();
    }

    private void UpdateState()
    {
        // The badge is hidden on each update, and nothing in this class shows it.
        ShowTabBadge.SetActive(false);
        // In sub-panel or sell mode the toolbars and both sort icons are hidden. ExpandButton and
        // the show tabs keep whatever state they had.
        if (ChangeAttrOpen || CompositionOpen || SkillUpOpen || SkillCompositionOpen || ExtractionOpen ||
            SellPanel.activeSelf)
        {
            MaterialTabRoot.SetActive(false);
            SkillTabRoot.SetActive(false);
            SortBar.SetActive(false);
            SortOnIcon.SetActive(false);
            FilterBar.SetActive(false);
            ButtonRowA.SetActive(false);
            ButtonRowB.SetActive(false);
            SortOffIcon.SetActive(false);
            LinkRoot.SetActive(false);
        }
        else
        {
            // Skill shows the skill tab and expand button but no filter bar. Material hides the
            // expand button, filter bar and ButtonRowB. Every other filter shows all of them.
            if (currentFilter == ItemInventory.ItemFilter.Skill)
            {
                MaterialTabRoot.SetActive(false);
                SkillTabRoot.SetActive(true);
                ExpandButton.SetActive(true);
                FilterBar.SetActive(false);
                ButtonRowB.SetActive(true);
            }
            else if (currentFilter == ItemInventory.ItemFilter.Material)
            {
                MaterialTabRoot.SetActive(true);
                SkillTabRoot.SetActive(false);
                ExpandButton.SetActive(false);
                FilterBar.SetActive(false);
                ButtonRowB.SetActive(false);
            }
            else
            {
                MaterialTabRoot.SetActive(true);
                SkillTabRoot.SetActive(false);
                ExpandButton.SetActive(true);
                FilterBar.SetActive(true);
                ButtonRowB.SetActive(true);
            }

            SortBar.SetActive(true);
            SortOnIcon.SetActive(true);
            ButtonRowA.SetActive(true);
            LinkRoot.SetActive(true);

            // SortOnIcon was just turned on; this pair then leaves exactly one of the two icons
            // visible, chosen by panelMode.
            if (panelMode == PanelMode.Default)
            {
                SortOnIcon.SetActive(true);
                SortOffIcon.SetActive(false);
            }
            else
            {
                SortOnIcon.SetActive(false);
                SortOffIcon.SetActive(true);
            }
        }

        OnUpdateEquipState();

        // Checked after the branches, so a capacity of 300 or more hides ExpandButton in every
        // mode. At 290, list modes other than Material still show it.
        if (300 <= ItemInventory.Instance.Capacity)
        {
            ExpandButton.SetActive(false);
        }

        // The label holds the player name, a newline, the localized level caption, then
        // RewardStage formatted " #0", so level 42 ends with " 42". The colour comes from the
        // level table, and OnNotifyUpdateNickname builds the same text.
        PlayerInfoLabel.Text = GameContext.Options.PlayerName;
        PlayerInfoLabel.Text = PlayerInfoLabel.Text + "\n" + GameContext.GetLocalizeString("#SKILLDESC_THUMBNAIL_LEVEL");
        PlayerInfoLabel.Text += GameContext.Options.RewardStage.ToString(" #0");
        PlayerInfoLabel.Color = GameDataTables.Instance.GetPlayerLevelColor(GameContext.Options.RewardStage);
        CostumeToggleIcon.SetActive(GameContext.Options.CostumeEnabled);
        UpdateSetInfo();
    }

    /// <summary>
    /// The active set, EquipSetIndex, is green. SetTabValueLabels must be at least as long as
    /// SetTabLabels.
    /// </summary>
    private void UpdateSetInfo()
    {
        // Every tab is recoloured on each call, so an old highlight does not remain. An
        // EquipSetIndex outside the array range leaves every tab white and gray.
        for (int i = 0; i < SetTabLabels.Length; i++)
        {
            if (i == GameContext.Options.EquipSetIndex)
            {
                SetTabLabels[i].Color = Color.green;
                SetTabValueLabels[i].Color = Color.green;
            }
            else
            {
                SetTabLabels[i].Color = Color.white;
                SetTabValueLabels[i].Color = Color.gray;
            }
        }

        // The link label pair uses the same green or white-and-gray scheme as the set tabs.
        if (GameContext.Options.SetLink)
        {
            SetLinkLabel.Color = Color.green;
            SetLinkValueLabel.Color = Color.green;
        }
        else
        {
            SetLinkLabel.Color = Color.white;
            SetLinkValueLabel.Color = Color.gray;
        }
    }

    private void OnUpdateInventory()
    {
        // The footer joins GetSkillTypeCnt, " / " and PrimaryEquipmentCount, for example "12 /
        // 40".
        FooterLabel.Text = ItemInventory.Instance.GetSkillTypeCnt() + " / " +
                           GameDataTables.Instance.PrimaryEquipmentCount.ToString();
        // The capacity text turns red when the matching empty count is below zero. The Material
        // filter clears the text and leaves its colour as it was.
        if (currentFilter == ItemInventory.ItemFilter.Skill)
        {
            CapacityLabel.Text = ItemInventory.Instance.GetSkillCapacityString();
            if (ItemInventory.Instance.GetSkillEmptyCnt() < 0)
            {
                CapacityLabel.Color = Color.red;
            }
            else
            {
                CapacityLabel.Color = Color.white;
            }
        }
        else if (currentFilter == ItemInventory.ItemFilter.Material)
        {
            CapacityLabel.Text = string.Empty;
        }
        else
        {
            CapacityLabel.Text = ItemInventory.Instance.GetCapacityString();
            if (ItemInventory.Instance.GetEmptyCnt() < 0)
            {
                CapacityLabel.Color = Color.red;
            }
            else
            {
                CapacityLabel.Color = Color.white;
            }
        }

        // Slot j is shown and refreshed only while j is below the sorted count. For example, 37
        // sorted items with 60 slots activate slots 0 to 36 and hide slots 37 to 59.
        int nSize = ItemInventory.Instance.GetSortedItemCnt();

        for (int j = 0; j < itemSlots.Count; j++)
        {
            if (j < nSize)
            {
                itemSlots[j].gameObject.SetActive(true);
                itemSlots[j].UpdateInventory();
            }
            else
            {
                itemSlots[j].gameObject.SetActive(false);
            }
        }

        // Reposition lays out the grid again after slots were turned on or off.
        ItemGrid.Reposition();
    }

    private void OnUpdateEquipState()
    {
        // Four fixed entries of Stats are shown with thousands grouping, so 1234567 reads
        // 1,234,567.
        EquipStatLabelOne.Text = ItemInventory.Instance.Stats[1].ToString("#,0");
        EquipStatLabelTwo.Text = ItemInventory.Instance.Stats[10].ToString("#,0");
        EquipStatLabelThree.Text = ItemInventory.Instance.Stats[50].ToString("#,0");
        EquipStatLabelFour.Text = ItemInventory.Instance.Stats[149].ToString("#,0");
    }

    private void OnResetPositionInventory()
    {
        ItemScrollView.ResetPosition();
    }

    private void OnNotifyUpdateNickname()
    {
        PlayerInfoLabel.Text = GameContext.Options.PlayerName;
        PlayerInfoLabel.Text = PlayerInfoLabel.Text + "\n" + GameContext.GetLocalizeString("#SKILLDESC_THUMBNAIL_LEVEL");
        PlayerInfoLabel.Text += GameContext.Options.RewardStage.ToString(" #0");
        PlayerInfoLabel.Color = GameDataTables.Instance.GetPlayerLevelColor(GameContext.Options.RewardStage);
    }

    private void OnNotifyCloseItemDetail()
    {
        // Re-applies the user's filter and order, then calls OnUpdateInventory directly instead of
        // firing the event.
        ItemInventory.Instance.SortItemWithOrder(currentFilter, currentSortOrder, true, null);
        UpdateState();
        OnUpdateInventory();
    }

    private void OnNotifyLoadingCompleted()
    {
        // While the attribute panel is open, its grade-filtered list is kept; otherwise the user's
        // filter and order are applied again after loading.
        if (!ChangeAttrOpen)
        {
            ItemInventory.Instance.SortItemWithOrder(currentFilter, currentSortOrder, true, null);
        }

        UpdateState();
        EventDispatcher.Instance.FireEvent(false, "EVENT_UpdateInventory");
    }
    #endregion
}
