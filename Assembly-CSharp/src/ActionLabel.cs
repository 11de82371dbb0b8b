/*
 * A selectable label in a making menu: it shows either a localized text key or an item's display
 * name, and clicking it filters the shared item inventory for its mode and asks for a making panel
 * to open. Labels coordinate through the shared "EVENT_MakingPanelSelectedItem" broadcast. OnClick
 * fires it with itself as payload, and every enabled label's handler shows its Frame only if it is
 * the sender, giving a single highlighted label. Init must run before the label is shown or
 * clicked, since both the text and the click branch depend on the mode and item it stores.
 */
using UnityEngine;

public class ActionLabel : MonoBehaviour
{
    /// <summary>
    /// Members after None take implicit consecutive values in declaration order (MAT_SHARD is 1,
    /// MAT_SACRIFICESTONE is 2), so inserting or reordering a member shifts the numbers of every
    /// later one.
    /// </summary>
    public enum ActionMode
    {
        None = 0,
        MAT_SHARD,
        MAT_SACRIFICESTONE,
        MAT_WEAPONTOMATERIAL,
        FUNC_SETITEMATTR,
        FUNC_EVENTBELT,
        EventSkull,
        EventCostume,
        EventSet,
        FUNC_SPECIALWEAPON,
        EventSpecialNumber,
        FUNC_EVENTBELT2,
        FUNC_EVENTHALLOWEENCOSTUME,
        MAT_MAGICDEFENCE,
        MAT_PHYSICALDEFENCE,
        MAT_WEAPONMATERIALTOSACRIFICESTONE,
        MAT_MAGICDAMAGE,
        MAT_PHYSICALDAMAGE,
        FUNC_GEMPARTS,
        FUNC_QUIVER,
        FUNC_BELT,
        FUNC_PENDANT,
        FUNC_MANTLE,
        FUNC_RING,
        FUNC_AMULET,
        TestHealBelt,
        TestWeapon,
        TestCostume,
        TestHealBelt2,
        MAT_SPEED,
        FUNC_PSYCHOEGG,
        Max
    }

    /// <summary>
    /// Chooses the text colour in UpdateLabel: exactly 1 gives pink and any other value gives
    /// white. Both Init overloads overwrite it with their langType argument.
    /// </summary>
    [HideInInspector]
    public int                   ColorIndex = 1;

    public UILabel             Label;

    public UISprite              Frame;

    private ActionMode           mode;

    /// <summary>
    /// Localization key shown only while item is null; the item overload of Init clears it to
    /// empty.
    /// </summary>
    private string               labelKey = string.Empty;

    /// <summary>
    /// Kept across disable and enable so that OnEnable can restore the highlight frame without a
    /// new broadcast.
    /// </summary>
    private bool                 selected;

    /// <summary>
    /// When set, it takes precedence over labelKey for the text and supplies the tier read by
    /// ItemLevel and the TestCostume branch.
    /// </summary>
    private ItemData             item;

    public ActionMode CurrentMode
    {
        get { return mode; }
    }

    public int ItemLevel
    {
        // Returns 0 for a label built from a text key, because no item is stored.
        get { return item != null ? item.Tier : 0; }
    }

    #region Methods

    /// <summary>
    /// Clears item so that UpdateLabel takes the localization-key path instead of a name left over
    /// from an earlier item.
    /// </summary>
    public void Init(ActionMode type, string v, int langType)
    {
        mode = type;
        ColorIndex = langType;
        labelKey = v;
        item = null;
        this.UpdateLabel();
    }

    /// <summary>
    /// Clears the key so this label is driven only by the item.
    /// </summary>
    public void Init(ActionMode type, ItemData c, int langType)
    {
        mode = type;
        ColorIndex = langType;
        labelKey = string.Empty;
        item = c;
        this.UpdateLabel();
    }

    /// <summary>
    /// The text and colour are worked out independently. For example, an item with ColorIndex 2
    /// shows the item's display name in white, while a key with ColorIndex 1 shows the localized
    /// string in pink. Each Init calls this, and OnEnable calls it again.
    /// </summary>
    public void   UpdateLabel()
    {
        if (item != null)
        {
            this.Label.text = GameDataTables.Instance.GetDisplayName(item);
        }
        else
        {
            this.Label.text = GameContext.GetLocalizeString(labelKey);
        }
        if (this.ColorIndex == 1)
        {
            this.Label.color = GameDataTables.PinkColor;
            return;
        }
        this.Label.color = Color.white;
    }

    /// <summary>
    /// Runs on every enabled label for each broadcast, with the payload cast to ActionLabel.
    /// Comparing it with this sets selected to true only on the sender and to false on all others,
    /// so at most one frame stays visible among the labels listening at that moment.
    /// </summary>
    private void OnMakingPanelSelectedItem(object a)
    {
        ActionLabel actionLabel = (ActionLabel)a;
        if (this == actionLabel)
        {
            selected = true;
        }
        else
        {
            selected = false;
        }
        Frame.gameObject.SetActive(selected);
    }

    /// <summary>
    /// A label that was disabled missed any broadcasts in the meantime. Its frame is therefore
    /// restored from the stored selected flag, and the text is refreshed.
    /// </summary>
    void OnEnable()
    {
        EventDispatcher.Instance.AddListener("EVENT_MakingPanelSelectedItem", OnMakingPanelSelectedItem);
        Frame.gameObject.SetActive(selected);
        UpdateLabel();
    }

    /// <summary>
    /// Unsubscribes with the same event name and handler used in OnEnable. Leaving the listener in
    /// place would let a disabled label keep reacting to selections.
    /// </summary>
    void OnDisable()
    {
        EventDispatcher.Instance.RemoveListener("EVENT_MakingPanelSelectedItem", OnMakingPanelSelectedItem);
    }

    /// <summary>
    /// The selection broadcast fires before the mode branch, so highlights update even for None and
    /// Max, which then return. Each other branch first filters or sorts the inventory, then fires
    /// the panel event, so the panel opens on the already filtered contents.
    /// </summary>
    public void OnClick()
    {
        SoundManager.Instance.PlaySND("ButtonClick", 0f);
        EventDispatcher.Instance.FireEvent(true, "EVENT_MakingPanelSelectedItem", this);
        ActionMode type = mode;
        switch (type)
        {
            // This is the only mode that opens the extraction panel. It fires its event with no
            // payload and does not touch the inventory.
            case ActionMode.MAT_SHARD:
                {
                    EventDispatcher.Instance.FireEvent(true, "EVENT_OpenItemExtractionPanelEx");
                    return;
                }
            case ActionMode.MAT_SACRIFICESTONE:
                {
                    // These three sacrifice-stone modes use the same filter and differ only in the
                    // pair of numbers passed (4,4 / 2,2 / 3,3).
                    ItemInventory.Instance.SortItemByContents(ItemInventory.ItemFilter.All, 4, 4);
                    EventDispatcher.Instance.FireEvent(true, "EVENT_OpenMakeMaterialPanel", this);
                    return;
                }
            case ActionMode.MAT_WEAPONTOMATERIAL:
                {
                    ItemInventory.Instance.SortItemByContents(ItemInventory.ItemFilter.WEAPON_GATHER_ITEM, 4, 4);
                    EventDispatcher.Instance.FireEvent(true, "EVENT_OpenMakeMaterialPanel", this);
                    return;
                }
            case ActionMode.FUNC_EVENTBELT:
                {
                    ItemInventory.Instance.SortItemByContents(ItemInventory.ItemFilter.TOTAL_STAT, 0);
                    EventDispatcher.Instance.FireEvent(true, "EVENT_OpenMakeMaterialPanel", this);
                    return;
                }
            case ActionMode.EventSkull:
                {
                    ItemInventory.Instance.SortItemByContents(ItemInventory.ItemFilter.SPECIAL_WEAPON, 0);
                    EventDispatcher.Instance.FireEvent(true, "EVENT_OpenMakeMaterialPanel", this);
                    return;
                }
            case ActionMode.EventCostume:
                {
                    // This branch passes a fixed second argument, unlike TestCostume, which passes
                    // the stored item's tier with the same filter.
                    ItemInventory.Instance.SortItemByContents(ItemInventory.ItemFilter.COSTUME_MATERIAL, 800030);
                    EventDispatcher.Instance.FireEvent(true, "EVENT_OpenMakeMaterialPanel", this);
                    return;
                }
            case ActionMode.EventSet:
                {
                    ItemInventory.Instance.SortItemByContents(ItemInventory.ItemFilter.SET_ITEM, 0);
                    EventDispatcher.Instance.FireEvent(true, "EVENT_OpenMakeMaterialPanel", this);
                    return;
                }
            case ActionMode.FUNC_SPECIALWEAPON:
                {
                    ItemInventory.Instance.SortItemByContents(ItemInventory.ItemFilter.EVENT_TICKET, 0);
                    EventDispatcher.Instance.FireEvent(true, "EVENT_OpenMakeMaterialPanel", this);
                    return;
                }
            case ActionMode.EventSpecialNumber:
                {
                    ItemInventory.Instance.SortItemByContents(ItemInventory.ItemFilter.LUCKY_NUMBER, 0);
                    EventDispatcher.Instance.FireEvent(true, "EVENT_OpenMakeMaterialPanel", this);
                    return;
                }
            case ActionMode.FUNC_EVENTBELT2:
                {
                    ItemInventory.Instance.SortItemByContents(ItemInventory.ItemFilter.EVENT_ONLY_MATERIAL, 0);
                    EventDispatcher.Instance.FireEvent(true, "EVENT_OpenMakeMaterialPanel", this);
                    return;
                }
            case ActionMode.FUNC_EVENTHALLOWEENCOSTUME:
                {
                    ItemInventory.Instance.SortItemByContents(ItemInventory.ItemFilter.EVENT_ONLY_MATERIAL_2, 0);
                    EventDispatcher.Instance.FireEvent(true, "EVENT_OpenMakeMaterialPanel", this);
                    return;
                }
            case ActionMode.MAT_MAGICDEFENCE:
                {
                    // The two defence modes share category 45 and differ only in the third
                    // argument, 3 here and 4 below.
                    ItemInventory.Instance.SortItemByCategory(ItemInventory.ItemFilter.MIX_CATEGORY, 45, 3, 4);
                    EventDispatcher.Instance.FireEvent(true, "EVENT_OpenMakeMaterialPanel", this);
                    return;
                }
            case ActionMode.MAT_PHYSICALDEFENCE:
                {
                    ItemInventory.Instance.SortItemByCategory(ItemInventory.ItemFilter.MIX_CATEGORY, 45, 4, 4);
                    EventDispatcher.Instance.FireEvent(true, "EVENT_OpenMakeMaterialPanel", this);
                    return;
                }
            // This is the only mode that opens the set-item panel, and its payload is the mode
            // value rather than this label.
            case ActionMode.FUNC_SETITEMATTR:
                {
                    ItemInventory.Instance.SortItemByContents(ItemInventory.ItemFilter.MIX_GIFTABLE, 0);
                    EventDispatcher.Instance.FireEvent(true, "EVENT_OpenMakeSetItemPanel", mode);
                    return;
                }
            case ActionMode.MAT_WEAPONMATERIALTOSACRIFICESTONE:
                {
                    ItemInventory.Instance.SortItemByContents(ItemInventory.ItemFilter.GEM_MATERIAL, 0);
                    EventDispatcher.Instance.FireEvent(true, "EVENT_OpenMakeMaterialPanel", this);
                    return;
                }
            case ActionMode.MAT_MAGICDAMAGE:
                {
                    ItemInventory.Instance.SortItemByContents(ItemInventory.ItemFilter.All, 2, 2);
                    EventDispatcher.Instance.FireEvent(true, "EVENT_OpenMakeMaterialPanel", this);
                    return;
                }
            case ActionMode.MAT_PHYSICALDAMAGE:
                {
                    ItemInventory.Instance.SortItemByContents(ItemInventory.ItemFilter.All, 3, 3);
                    EventDispatcher.Instance.FireEvent(true, "EVENT_OpenMakeMaterialPanel", this);
                    return;
                }
            // All eight of these modes share one filter and the same panel, so the panel cannot
            // tell them apart by inventory contents. It can only read the label's CurrentMode
            // through the payload.
            case ActionMode.FUNC_GEMPARTS:
            case ActionMode.FUNC_QUIVER:
            case ActionMode.FUNC_BELT:
            case ActionMode.FUNC_PENDANT:
            case ActionMode.FUNC_MANTLE:
            case ActionMode.FUNC_RING:
            case ActionMode.FUNC_AMULET:
            case ActionMode.FUNC_PSYCHOEGG:
            {
                ItemInventory.Instance.SortItemByContents(ItemInventory.ItemFilter.BELT_MAKING, 0);
                EventDispatcher.Instance.FireEvent(true, "EVENT_OpenMakeMaterialPanel", this);
                return;
            }
            // The two heal-belt tests run identical calls.
            case ActionMode.TestHealBelt:
                {
                    ItemInventory.Instance.SortItemByContents(ItemInventory.ItemFilter.MIX_ARMOR, 4, 4, false, false);
                    EventDispatcher.Instance.FireEvent(true, "EVENT_OpenMakeMaterialPanel", this);
                    return;
                }
            case ActionMode.TestWeapon:
                {
                    // Uses the category sort like the defence modes, but with category 1.
                    ItemInventory.Instance.SortItemByCategory(ItemInventory.ItemFilter.MIX_CATEGORY, 1, 4, 4);
                    EventDispatcher.Instance.FireEvent(true, "EVENT_OpenMakeMaterialPanel", this);
                    return;
                }
            case ActionMode.TestCostume:
                {
                    // This reads item.Tier directly, so this mode relies on the label having been
                    // initialised through the ItemData overload of Init.
                    ItemInventory.Instance.SortItemByContents(ItemInventory.ItemFilter.COSTUME_MATERIAL, item.Tier);
                    EventDispatcher.Instance.FireEvent(true, "EVENT_OpenMakeMaterialPanel", this);
                    return;
                }
            case ActionMode.TestHealBelt2:
                {
                    ItemInventory.Instance.SortItemByContents(ItemInventory.ItemFilter.MIX_ARMOR, 4, 4, false, false);
                    EventDispatcher.Instance.FireEvent(true, "EVENT_OpenMakeMaterialPanel", this);
                    return;
                }
            case ActionMode.MAT_SPEED:
                {
                    ItemInventory.Instance.SortItemByContents(ItemInventory.ItemFilter.COLLECTION_GEM, 0);
                    EventDispatcher.Instance.FireEvent(true, "EVENT_OpenMakeMaterialPanel", this);
                    return;
                }
            // None and Max reach this branch and neither filter the inventory nor open a
            // panel.
            default:
                return;
        }
    }
    #endregion
}
