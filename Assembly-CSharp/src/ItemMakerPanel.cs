/*
 * Handles input on an item crafting panel. Tab clicks re-sort the inventory for one category and
 * clear the sacrifice slot, slot clicks empty that slot, and item messages open a detail popup
 * that is created once and reused. A confirmed prompt picks a callback for the current craft mode
 * and starts the "CoProgress" coroutine, and OnTouchByGem sends an item-touch request and deducts
 * the costs locally. Every public handler returns early while panelState is Result.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public partial class ItemMakerPanel : UiPanel
{
    public UIScrollView ItemScroll;

    public UIGrid ItemGrid;

    public UILabel TitleLabel;

    public UILabel MessageLabel;

    public UILabel DescriptionLabel;

    public UISprite ItemIcon;

    public UISprite GradeLabel;

    public UILabel CostLabel;

    public GameObject LeftPanel;

    public GameObject ChestPanel;

    public UISprite LeftCheckBox;

    public UISprite RightCheckBox;

    public UILabel ActionButton;

    public TweenScale gemIcon;

    public TweenAlpha shardIcon;

    public GameObject EmptyPanel;

    public UILabel ItemNameLabel;

    public TweenPosition ChestIdleView;

    public TweenPosition ChestBaseRenderer;

    public TweenAlpha ChestAnimator;

    public UILabel ExtraLabel;

    public GameObject LeftFrame;

    public UILabel CostLabel2;

    public UISprite MaterialIcon;

    public UISprite MaterialGradeFrame;

    public UILabel MaterialCountLabel;

    public TweenPosition sideMenuRoot;

    public TweenScale herbIcon;

    public TweenPosition shardRoot;

    public GameObject ExtraPanelA;

    public GameObject ItemFrame;

    public GameObject BonusBadge;

    public UISprite KeyIcon;

    public UILabel ModeButtonGroup;

    public BoxCollider2D[] SlotColliders;

    /// <summary>
    /// Stays null until the first detail request, then holds the same popup instance for every
    /// later request.
    /// </summary>
    private ItemDetailPanel activePopup;

    /// <summary>
    /// Null means the sacrifice slot is empty, and OnClickSacrificeSlot ignores clicks while it is
    /// null. OnTouchByGem reads its index, key and attributes.
    /// </summary>
    private ItemInventory.Item selectedItem;

    /// <summary>
    /// OnTouchByGem sends its Index and Durability as the material entry's index and count.
    /// </summary>
    private ItemInventory.Item materialItem;

    private ItemMakerPanel.PanelState panelState;

    /// <summary>
    /// OnAskResult sets this to the handler for the chosen craft mode just before starting
    /// "CoProgress".
    /// </summary>
    private VoidCallback pendingCallback;

    private IEnumerator CoSuccess()
    {
        // Returns a hand-built enumerator bound to this panel, so it only runs when passed to
        // StartCoroutine.
        ItemMakerPanel.LockRoutine routine = new ItemMakerPanel.LockRoutine();
        routine.Owner = this;
        return routine;
    }

    /// <summary>
    /// Ignored while the panel is in Result, so the detail popup cannot open over the
    /// result.
    /// </summary>
    public void OnOpenItemDetailInItemMaker(object message)
    {
        if (this.panelState == ItemMakerPanel.PanelState.Result)
        {
            return;
        }

        // This is a direct cast, so the message must be an ItemInventory.Item or null. A null item
        // opens nothing.
        ItemInventory.Item item = (ItemInventory.Item)message;
        if (item != null)
        {
            if (null == this.activePopup)
            {
                // Only the first request loads and instantiates the prefab. Later requests skip
                // this block and reuse the stored component.
                GameObject obj = ResourceLoader.Instance.Load<GameObject>("Prefabs/ItemDetailEx", false);
                GameObject obj2 = UnityEngine.Object.Instantiate<GameObject>(obj);
                this.activePopup = obj2.GetComponent<ItemDetailPanel>();
                // Assigning transform.parent keeps the world transform, so scale and local
                // position are reset afterwards to place the popup at (940, -360) in the panel's
                // space.
                obj2.transform.parent = base.transform;
                obj2.transform.localScale = Vector3.one;
                obj2.transform.localPosition = new Vector3(940f, -360f, 0f);
            }

            this.activePopup.SetInfo(item, true);
            this.activePopup.gameObject.SetActive(true);
        }
    }

    private IEnumerator CoNothing()
    {
        // Like CoSuccess, this only builds the routine object and hands it back for the caller to
        // start.
        ItemMakerPanel.CoConfirmRoutine routine = new ItemMakerPanel.CoConfirmRoutine();
        routine.panel = this;
        return routine;
    }

    private void OnAskResult(int a)
    {
        // Only 1 counts as confirmation, so any other value does nothing. A craft mode other than
        // the three below also starts nothing.
        if (a == 1)
        {
            if (this.craftMode == ItemMakerPanel.CraftMode.Revive)
            {
                this.pendingCallback = new VoidCallback(this.OnItemRevive);
                this.StartCoroutine("CoProgress");
            }
            else if (this.craftMode == ItemMakerPanel.CraftMode.Alchemy)
            {
                this.pendingCallback = new VoidCallback(this.OnAlchemy);
                this.StartCoroutine("CoProgress");
            }
            else if (this.craftMode == ItemMakerPanel.CraftMode.Quenching)
            {
                this.pendingCallback = new VoidCallback(this.OnQuenching);
                this.StartCoroutine("CoProgress");
            }
        }
    }

    private void OnTouchByGem()
    {
        // A null result shows an error popup and sends nothing, leaving gems and materials
        // unchanged.
        ItemInventory.EquipmentItem equipment = (ItemInventory.EquipmentItem)ItemInventory.Instance.GetRandomItemForTouch(this.selectedItem.Index);
        if (equipment == null)
        {
            MessagePopup.SimpleMsg("#MSG_ERROR", true);
        }
        else
        {
            MessageDef.Send_Msg_C_ItemTouch tpr = new MessageDef.Send_Msg_C_ItemTouch();
            // The gem value is read before the local deduction below, so it is the balance from
            // before this touch.
            tpr.gem = GameContext.Options.GemBalance;
            tpr.item_id = this.selectedItem.Key;
            tpr.legend_attr = equipment.GetLegendAttrBinary();
            MessageDef.Default_MaterialInfo item = new MessageDef.Default_MaterialInfo();
            item.index = this.materialItem.Index;
            item.count = this.materialItem.Durability;
            tpr.materials.Add(item);
            // Only the first legend attribute is sent as type and value, so LegendAttrs needs at
            // least one entry.
            tpr.legend_attr_type = (int)equipment.LegendAttrs[0].Tier;
            tpr.legend_attr_value = equipment.LegendAttrs[0].Amount;
            tpr.main_attr = this.selectedItem.GetMainAttrBinary();
            tpr.attr = this.selectedItem.GetAttrBinary();
            tpr.main_attr_type = this.selectedItem.GetMainAttrType();
            tpr.main_attr_value = this.selectedItem.GetMainAttrValue();
            GameContext.LoginNetwork.Send(tpr);
            // The costs are deducted right after sending, without waiting for a reply: 100 gems
            // and 50 of the material. For example, a balance of 500 becomes 400. The money event
            // then refreshes displays.
            GameContext.Options.GemBalance -= 100;
            ItemInventory.Instance.SubtractMaterial(this.materialItem.Index, 50);
            EventDispatcher.Instance.FireEvent(false, "EVENT_UpdateMoney");
        }
    }

    public void OnClickTab(GameObject a)
    {
        if (this.panelState == ItemMakerPanel.PanelState.Result)
        {
            return;
        }

        SoundManager.Instance.PlaySND("ButtonClick", 0f);
        // The tab is chosen by the clicked object's name. A name matching no branch changes
        // nothing, but the UpdateState call and the event at the end still run.
        if (a.name.CompareTo("Weapon") == 0)
        {
            // Clicking the tab that is already active skips the re-sort, the scroll reset and the
            // slot clear.
            if (this.currentCategory != ItemInventory.ItemFilter.MIX_WEAPON)
            {
                this.currentCategory = ItemInventory.ItemFilter.MIX_WEAPON;
                ItemInventory.Instance.SortItemByContents(this.currentCategory, 3, 4, false, false);
                this.ItemScroll.ResetPosition();
                this.SetEmptySacrificeItem();
            }
        }
        else if (a.name.CompareTo("Sub") == 0)
        {
            if (this.currentCategory != ItemInventory.ItemFilter.MIX_SUBTOOL)
            {
                this.currentCategory = ItemInventory.ItemFilter.MIX_SUBTOOL;
                ItemInventory.Instance.SortItemByContents(this.currentCategory, 3, 4, false, false);
                this.ItemScroll.ResetPosition();
                this.SetEmptySacrificeItem();
            }
        }
        else if (a.name.CompareTo("ProtectiveGear") == 0)
        {
            if (this.currentCategory != ItemInventory.ItemFilter.MIX_ARMOR)
            {
                this.currentCategory = ItemInventory.ItemFilter.MIX_ARMOR;
                ItemInventory.Instance.SortItemByContents(this.currentCategory, 3, 4, false, false);
                this.ItemScroll.ResetPosition();
                this.SetEmptySacrificeItem();
            }
        }
        else if (a.name.CompareTo("Accessory") == 0)
        {
            if (this.currentCategory != ItemInventory.ItemFilter.MIX_ACCESSORY)
            {
                this.currentCategory = ItemInventory.ItemFilter.MIX_ACCESSORY;
                ItemInventory.Instance.SortItemByContents(this.currentCategory, 3, 4, false, false);
                this.ItemScroll.ResetPosition();
                this.SetEmptySacrificeItem();
            }
        }
        else if (a.name.CompareTo("Costume") == 0)
        {
            if (this.currentCategory != ItemInventory.ItemFilter.MIX_COSTUME)
            {
                this.currentCategory = ItemInventory.ItemFilter.MIX_COSTUME;
                // Only the Costume tab changes the craft mode, setting it to Alchemy. It also
                // passes 3, 3 to the sort where the other tabs pass 3, 4. The other tabs leave
                // craftMode unchanged.
                this.craftMode = ItemMakerPanel.CraftMode.Alchemy;
                ItemInventory.Instance.SortItemByContents(this.currentCategory, 3, 3, false, false);
                this.ItemScroll.ResetPosition();
                this.SetEmptySacrificeItem();
            }
        }
        else if (a.name.CompareTo("Material") == 0)
        {
            if (this.currentCategory != ItemInventory.ItemFilter.Material)
            {
                this.currentCategory = ItemInventory.ItemFilter.Material;
                ItemInventory.Instance.SortItemByContents(this.currentCategory, 3, 4, false, false);
                this.ItemScroll.ResetPosition();
                this.SetEmptySacrificeItem();
            }
        }

        // Runs for every click outside Result, including repeat clicks on the active tab, so state
        // and inventory display are refreshed each time.
        this.UpdateState();
        EventDispatcher.Instance.FireEvent(true, "EVENT_UpdateInventory");
    }

    /// <summary>
    /// Clicking a filled sacrifice slot empties it. An empty slot, or the Result state,
    /// ignores the click.
    /// </summary>
    public void OnClickSacrificeSlot()
    {
        if (this.panelState == ItemMakerPanel.PanelState.Result)
        {
            return;
        }

        if (this.selectedItem == null)
        {
            return;
        }

        // Uses the same clear, refresh and inventory-event sequence as a tab change.
        SoundManager.Instance.PlaySND("Armor", 0f);
        this.SetEmptySacrificeItem();
        this.UpdateState();
        EventDispatcher.Instance.FireEvent(true, "EVENT_UpdateInventory");
    }
}
