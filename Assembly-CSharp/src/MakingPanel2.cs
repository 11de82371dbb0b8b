/*
 * Drives a crafting screen that shows a tabbed list of crafting entries on one side and a pooled
 * inventory grid on the other, and swaps the list for one of three lazily created sub-panels
 * (extraction, material result, set item). Awake builds every list entry and 300 inventory slots
 * up front. After that, the panel reacts to dispatcher events registered in OnEnable. Each open or
 * close handler flips one of three Open flags and then calls UpdateState. UpdateState shows the
 * list view only while all three flags are false; otherwise it shows the detail view and refreshes
 * the inventory slots.
 */
using UnityEngine;
using System.Collections.Generic;

public class MakingPanel2 : UiPanel
{
    public UIScrollView MakingScroll;
    public UIGrid MakingGrid;
    public UIScrollView InventoryScroll;
    public UIGrid InventoryGrid;
    public GameObject ListView;
    public GameObject DetailView;
    [UnityEngine.HideInInspector]
    public ItemExtractionPanel ExtractionView = null;
    [UnityEngine.HideInInspector]
    public bool ExtractionOpen = false;
    [UnityEngine.HideInInspector]
    public MakingPanel ResultView = null;
    [UnityEngine.HideInInspector]
    public bool ResultOpen = false;
    [UnityEngine.HideInInspector]
    public MakeSetItemPanel SetItemView = null;
    [UnityEngine.HideInInspector]
    public bool SetItemOpen = false;
    /// <summary>
    /// Holds every crafting entry across all tabs. UpdateMakingList filters it by toggling each
    /// entry's GameObject rather than rebuilding it.
    /// </summary>
    private List<ActionLabel> MessagePanelItemList = new List<ActionLabel>();
    /// <summary>
    /// Pool of exactly 300 inventory slots created once in Awake. OnUpdateInventory only shows or
    /// hides them, so items past the 300th sorted entry get no slot.
    /// </summary>
    private List<ItemSlot> itemList = new List<ItemSlot>();
    /// <summary>
    /// Currently selected tab. Entries whose ColorIndex equals this value are shown, and 0 is used
    /// by the "Test" tab.
    /// </summary>
    private int MsgSelectedTab = FuncPanel;

    /// <summary>
    /// These tab ids also serve as the open type passed to AddMakingItem, which ties each entry to
    /// the tab it appears under.
    /// </summary>
    const int FuncPanel = 1;
    const int SpecialSkillPackagePanel = 2;
    const int ItemPackagePanel = 3;


    #region override 함수들...
    public override void Awake()
    {
        base.Awake();

        GameObject prefabMakingItem = ResourceLoader.Instance.Load<GameObject>("Prefabs/MakingPanelItem", true);
        GameObject obj = null;

        // Entries are added in display order within each tab, because the grid lays out children
        // in the order they are parented.
        AddMakingItem(ActionLabel.ActionMode.FUNC_EVENTBELT, "#MAKINGPANEL_EVENTBELT", FuncPanel);
        AddMakingItem(ActionLabel.ActionMode.EventSkull, "#ITEMNAME_900013", FuncPanel);

        AddMakingItem(ActionLabel.ActionMode.FUNC_SETITEMATTR, "#MAKINGPANEL_SETITEM", SpecialSkillPackagePanel);
        AddMakingItem(ActionLabel.ActionMode.FUNC_SPECIALWEAPON, "#MAKINGPANEL_WEAPON_10018", SpecialSkillPackagePanel);
        AddMakingItem(ActionLabel.ActionMode.FUNC_GEMPARTS, "#ITEMNAME_450002", SpecialSkillPackagePanel);
        AddMakingItem(ActionLabel.ActionMode.FUNC_QUIVER, "#ITEMNAME_450003", SpecialSkillPackagePanel);
        AddMakingItem(ActionLabel.ActionMode.FUNC_BELT, "#ITEMNAME_450004", SpecialSkillPackagePanel);
        AddMakingItem(ActionLabel.ActionMode.FUNC_PENDANT, "#ITEMNAME_450005", SpecialSkillPackagePanel);
        AddMakingItem(ActionLabel.ActionMode.FUNC_MANTLE, "#ITEMNAME_450006", SpecialSkillPackagePanel);
        AddMakingItem(ActionLabel.ActionMode.FUNC_RING, "#ITEMNAME_450007", SpecialSkillPackagePanel);
        AddMakingItem(ActionLabel.ActionMode.FUNC_AMULET, "#ITEMNAME_450008", SpecialSkillPackagePanel);
        AddMakingItem(ActionLabel.ActionMode.FUNC_PSYCHOEGG, "#ITEMNAME_450010", SpecialSkillPackagePanel);
        AddMakingItem(ActionLabel.ActionMode.FUNC_EVENTHALLOWEENCOSTUME, "#MAKINGPANEL_EVENTHALLOWEENCOSTUME", SpecialSkillPackagePanel);
        AddMakingItem(ActionLabel.ActionMode.FUNC_EVENTBELT2, "#MAKINGPANEL_EVENTHALLOWEENBELT", SpecialSkillPackagePanel);

        AddMakingItem(ActionLabel.ActionMode.MAT_SHARD, "#MAKINGPANEL_LEGENDSHARD", ItemPackagePanel);
        AddMakingItem(ActionLabel.ActionMode.MAT_WEAPONTOMATERIAL, "#MAKINGPANEL_WEAPONTOMATERIAL", ItemPackagePanel);
        AddMakingItem(ActionLabel.ActionMode.MAT_WEAPONMATERIALTOSACRIFICESTONE, "#MAKINGPANEL_WEAPONMATERIALTOSACRIFICESTONE", ItemPackagePanel);
        AddMakingItem(ActionLabel.ActionMode.MAT_SACRIFICESTONE, "#MAKINGPANEL_ATTRSACRIFICE", ItemPackagePanel);
        AddMakingItem(ActionLabel.ActionMode.MAT_PHYSICALDAMAGE, "#ITEMNAME_900010", ItemPackagePanel);
        AddMakingItem(ActionLabel.ActionMode.MAT_MAGICDAMAGE, "#ITEMNAME_900011", ItemPackagePanel);
        AddMakingItem(ActionLabel.ActionMode.MAT_PHYSICALDEFENCE, "#ITEMNAME_900008", ItemPackagePanel);
        AddMakingItem(ActionLabel.ActionMode.MAT_MAGICDEFENCE, "#ITEMNAME_900007", ItemPackagePanel);
        AddMakingItem(ActionLabel.ActionMode.MAT_SPEED, "#ITEMNAME_900009", ItemPackagePanel);

        // Applies the initial tab filter so that only FuncPanel entries are visible when the panel
        // first appears.
        UpdateMakingList();

        prefabMakingItem = ResourceLoader.Instance.Load<GameObject>("Prefabs/MakingPanelInvenItem", true);
        for (int i = 0; i < 300; ++i)
        {
            obj = GameObject.Instantiate(prefabMakingItem) as GameObject;

            obj.transform.parent = InventoryGrid.transform;
            obj.transform.localScale = Vector3.one;
            obj.SetActive(false);
            // Each slot is initialised with its pool index, which OnUpdateInventory later pairs
            // with the same position in the sorted inventory.
            obj.GetComponent<ItemSlot>().Init(i, ItemSlot.SlotKind.Chest_Making);
            itemList.Add(
                obj.GetComponent<ItemSlot>());
        }

        InventoryGrid.Reposition();
        InventoryScroll.ResetPosition();
    }

    /// <summary>
    /// Listeners are added here and removed in OnDisable, so the panel only reacts to events while
    /// it is enabled.
    /// </summary>
    void OnEnable()
    {
        EventDispatcher.Instance.AddListener("EVENT_OpenItemExtractionPanelEx", OnOpenItemExtractionPanelEx);
        EventDispatcher.Instance.AddListener("EVENT_NotifyCloseItemExtractionPanel", OnNotifyCloseItemExtractionPanel);
        EventDispatcher.Instance.AddListener("EVENT_OpenMakeMaterialPanel", OnOpenMakeMaterialPanel);
        EventDispatcher.Instance.AddListener("EVENT_NotifyCloseMakeMaterialPanel", OnNotifyCloseMakeMaterialPanel);
        EventDispatcher.Instance.AddListener("EVENT_UpdateInventory", OnUpdateInventory);
        EventDispatcher.Instance.AddListener("EVENT_OpenMakeSetItemPanel", OnOpenMakeSetItemPanel);
        EventDispatcher.Instance.AddListener("EVENT_NotifyCloseMakeSetItemPanel", OnNotifyCloseMakeSetItemPanel);
        EventDispatcher.Instance.AddListener("EVENT_NotifyUpdateLanguage", OnNotifyUpdateLanguage);

        // Hides any sub-panel left over from a previous visit and clears its flag, so re-enabling
        // always lands on the list view.
        if (null != ExtractionView)
            ExtractionView.gameObject.SetActive(false);
        ExtractionOpen = false;
        if (null != ResultView)
            ResultView.gameObject.SetActive(false);
        ResultOpen = false;
        if (null != SetItemView)
            SetItemView.gameObject.SetActive(false);
        SetItemOpen = false;

        UpdateState();
    }

    void OnDisable()
    {
        EventDispatcher.Instance.RemoveListener("EVENT_OpenItemExtractionPanelEx", OnOpenItemExtractionPanelEx);
        EventDispatcher.Instance.RemoveListener("EVENT_NotifyCloseItemExtractionPanel", OnNotifyCloseItemExtractionPanel);
        EventDispatcher.Instance.RemoveListener("EVENT_OpenMakeMaterialPanel", OnOpenMakeMaterialPanel);
        EventDispatcher.Instance.RemoveListener("EVENT_NotifyCloseMakeMaterialPanel", OnNotifyCloseMakeMaterialPanel);
        EventDispatcher.Instance.RemoveListener("EVENT_UpdateInventory", OnUpdateInventory);
        EventDispatcher.Instance.RemoveListener("EVENT_OpenMakeSetItemPanel", OnOpenMakeSetItemPanel);
        EventDispatcher.Instance.RemoveListener("EVENT_NotifyCloseMakeSetItemPanel", OnNotifyCloseMakeSetItemPanel);
        EventDispatcher.Instance.RemoveListener("EVENT_NotifyUpdateLanguage", OnNotifyUpdateLanguage);
    }

    /// <summary>
    /// The three flags are the only input here. For example, if SetItemOpen is true and the other
    /// two are false, the detail view is shown and the inventory is redrawn from the current sorted
    /// item count.
    /// </summary>
    void UpdateState()
    {
        if (ExtractionOpen || ResultOpen || SetItemOpen)
        {
            ListView.SetActive(false);
            DetailView.SetActive(true);
            OnUpdateInventory();
        }
        else
        {
            ListView.SetActive(true);
            DetailView.SetActive(false);
        }
    }

    void Update()
    {
        // The escape key takes the same route as the close button, so it closes the innermost open
        // sub-panel first.
        if (IsEscape())
            OnClickCloseBtn();
    }

    /// <summary>
    /// The sub-panels are checked in a fixed order: extraction, then result, then set item. Only
    /// the first active one is closed, and this panel stays open. The sound, Back, Hide and the
    /// switch to PadPanel happen only when no sub-panel is active.
    /// </summary>
    public void OnClickCloseBtn()
    {
        if (null != ExtractionView && ExtractionView.gameObject.activeSelf)
        {
            ExtractionView.OnClickCloseBtn();
            return;
        }
        else if (null != ResultView && ResultView.gameObject.activeSelf)
        {
            ResultView.OnClickCloseBtn();
            return;
        }
        else if (null != SetItemView && SetItemView.gameObject.activeSelf)
        {
            SetItemView.OnClickCloseBtn();
            return;
        }

        SoundManager.Instance.PlaySND("ButtonClick", 0f);
        Back();
        Hide();
        UiPanel.Show("PadPanel");
    }

    void OnOpenItemExtractionPanelEx()
    {
        // The sub-panel is instantiated once on first use, parented under this panel at a fixed
        // local offset, and reused on every later open.
        if (null == ExtractionView)
        {
            GameObject obj = ResourceLoader.Instance.Load<GameObject>("Prefabs/itemExtractionPanel", false);
            GameObject tempObj = GameObject.Instantiate(obj) as GameObject;
            ExtractionView = tempObj.GetComponent<ItemExtractionPanel>();

            tempObj.transform.parent = transform;
            tempObj.transform.localScale = Vector3.one;
            tempObj.transform.localPosition = new Vector3(-300, -55, 0);
        }

        ExtractionView.gameObject.SetActive(true);
        ExtractionOpen = true;

        // The sort runs before UpdateState because UpdateState calls OnUpdateInventory, which
        // reads the sorted item count. Reversing the two calls would draw slots from the previous
        // sort.
        ItemInventory.Instance.SortItemByContents(ItemInventory.ItemFilter.All, 4, 4, false, false);

        UpdateState();

        // Announces the state change to listeners of EVENT_UpdateStateInvenItem after the
        // inventory has been redrawn.
        EventDispatcher.Instance.FireEvent(true, "EVENT_UpdateStateInvenItem");
    }

    void OnNotifyCloseItemExtractionPanel()
    {
        ExtractionOpen = false;
        UpdateState();
    }

    /// <summary>
    /// Shows or hides each entry by comparing its ColorIndex with the selected tab. The grid is
    /// then repositioned and the scroll reset so the visible entries pack together from the top.
    /// </summary>
    void UpdateMakingList()
    {
        for (int i = 0; i < MessagePanelItemList.Count; i++)
        {
            if (MsgSelectedTab == MessagePanelItemList[i].ColorIndex)
            {
                MessagePanelItemList[i].gameObject.SetActive(true);
            }
            else
            {
                MessagePanelItemList[i].gameObject.SetActive(false);
            }
        }

        MakingGrid.Reposition();
        MakingScroll.ResetPosition();
    }

    void OnOpenMakeMaterialPanel(object obj)
    {
        // The event payload is expected to be the clicked ActionLabel. A null payload returns
        // before any view is created or any flag is changed.
        ActionLabel item = (ActionLabel)obj;
        if (null == item)
            return;

        if (null == ResultView)
        {
            GameObject prefabItemInvenItem = ResourceLoader.Instance.Load<GameObject>("Prefabs/MakeMaterialPanel", false);
            GameObject tempObj = GameObject.Instantiate(prefabItemInvenItem) as GameObject;

            ResultView = tempObj.GetComponent<MakingPanel>();

            tempObj.transform.parent = transform;
            tempObj.transform.localScale = Vector3.one;
            tempObj.transform.localPosition = new Vector3(-300, -55, 0);
        }

        ResultView.gameObject.SetActive(true);
        ResultOpen = true;

        // Init runs after SetActive and receives the entry's mode and item level, so one result
        // panel serves every crafting entry.
        ResultView.Init(item.CurrentMode, item.ItemLevel);

        UpdateState();

        // The inventory scroll is reset only on this path, after UpdateState has refreshed the
        // slots.
        InventoryScroll.ResetPosition();
        EventDispatcher.Instance.FireEvent(true, "EVENT_UpdateStateInvenItem");
    }

    void OnOpenMakeSetItemPanel(object obj)
    {
        if (null == SetItemView)
        {
            GameObject prefabItemInvenItem = ResourceLoader.Instance.Load<GameObject>("Prefabs/MakeSetItemPanel", false);
            GameObject tempObj = GameObject.Instantiate(prefabItemInvenItem) as GameObject;

            SetItemView = tempObj.GetComponent<MakeSetItemPanel>();

            tempObj.transform.parent = transform;
            tempObj.transform.localScale = Vector3.one;
            tempObj.transform.localPosition = new Vector3(-300, -55, 0);
        }

        // Here Init runs before the panel is activated, which is the reverse of the order used for
        // the result view.
        SetItemView.Init();
        SetItemView.gameObject.SetActive(true);
        SetItemOpen = true;

        UpdateState();

        EventDispatcher.Instance.FireEvent(true, "EVENT_UpdateStateInvenItem");
    }

    void OnNotifyCloseMakeSetItemPanel()
    {
        SetItemOpen = false;
        UpdateState();
    }

    /// <summary>
    /// Shows the first N pooled slots and refreshes each one, where N is the sorted item count,
    /// then hides the rest. For example, with 5 sorted items, slots 0 to 4 are shown and updated
    /// and slots 5 to 299 are hidden.
    /// </summary>
    void OnUpdateInventory()
    {
        int iMaxCount = ItemInventory.Instance.GetSortedItemCnt();
        for (int i = 0; i < itemList.Count; ++i)
        {
            if (i < iMaxCount)
            {
                itemList[i].gameObject.SetActive(true);
                itemList[i].UpdateInventory();
            }
            else
            {
                itemList[i].gameObject.SetActive(false);
            }
        }

        InventoryGrid.Reposition();
    }

    void OnNotifyCloseMakeMaterialPanel()
    {
        ResultOpen = false;
        UpdateState();
    }

    /// <summary>
    /// Only active entries refresh their label text. Entries on hidden tabs keep the text from
    /// their last refresh.
    /// </summary>
    void OnNotifyUpdateLanguage()
    {
        for (int i = 0; i < MessagePanelItemList.Count; i++)
        {
            if (MessagePanelItemList[i].gameObject.activeSelf)
            {
                MessagePanelItemList[i].UpdateLabel();
            }
        }
    }

    /// <summary>
    /// Loads the same prefab path for every entry and instantiates it under MakingGrid. The new
    /// ActionLabel is recorded in MessagePanelItemList so the tab filter and language refresh can
    /// reach it.
    /// </summary>
    void AddMakingItem(ActionLabel.ActionMode iType, string strTitleID, int nOpenType)
    {
        GameObject prefabMakingItem
            = ResourceLoader.Instance.Load<GameObject>("Prefabs/MakingPanelItem", true);
        GameObject obj = null;
        obj = GameObject.Instantiate(prefabMakingItem) as GameObject;

        obj.transform.parent = MakingGrid.transform;
        obj.transform.localScale = Vector3.one;
        obj.GetComponent<ActionLabel>().Init(iType, strTitleID, nOpenType);
        MessagePanelItemList.Add(
            obj.GetComponent<ActionLabel>());
    }

    /// <summary>
    /// Same as the string overload, except the entry is initialised from an ItemData instead of a
    /// title id.
    /// </summary>
    void AddMakingItem(ActionLabel.ActionMode iType, ItemData itemData, int nOpenType)
    {
        GameObject prefabMakingItem
            = ResourceLoader.Instance.Load<GameObject>("Prefabs/MakingPanelItem", true);
        GameObject obj = null;
        obj = GameObject.Instantiate(prefabMakingItem) as GameObject;

        obj.transform.parent = MakingGrid.transform;
        obj.transform.localScale = Vector3.one;
        obj.GetComponent<ActionLabel>().Init(iType, itemData, nOpenType);
        MessagePanelItemList.Add(
            obj.GetComponent<ActionLabel>());
    }
    #endregion

    #region OnClick 함수들...

    /// <summary>
    /// Tabs are matched by the clicked GameObject's name. Clicking the tab that is already selected
    /// returns early without rebuilding the list. A name matching none of the four leaves the
    /// selection unchanged but still reruns UpdateMakingList.
    /// </summary>
    public void OnClickTab(GameObject msg)
    {
        SoundManager.Instance.PlaySND("ButtonClick", 0f);

        if (msg.name.CompareTo("Event") == 0)
        {
            if (MsgSelectedTab == FuncPanel)
                return;

            MsgSelectedTab = FuncPanel;
        }
        else if (msg.name.CompareTo("Item") == 0)
        {
            if (MsgSelectedTab == SpecialSkillPackagePanel)
                return;

            MsgSelectedTab = SpecialSkillPackagePanel;
        }
        else if (msg.name.CompareTo("Material") == 0)
        {
            if (MsgSelectedTab == ItemPackagePanel)
                return;

            MsgSelectedTab = ItemPackagePanel;
        }
        else if (msg.name.CompareTo("Test") == 0)
        {
            // Selects tab 0. None of the AddMakingItem calls in Awake passes 0 as its open type.
            if (MsgSelectedTab == 0)
                return;

            MsgSelectedTab = 0;
        }

        UpdateMakingList();
    }
    #endregion
}
