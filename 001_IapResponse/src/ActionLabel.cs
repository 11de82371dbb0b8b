using UnityEngine;

/// <summary>
/// Crafting-screen button. It shows an item's display name when it has an item, otherwise a
/// localized text, and it shows its frame while it is the chosen button.
/// </summary>
public class ActionLabel : MonoBehaviour
{
    public enum ActionMode
    {
        Option00 = 0,
        Option01,
        Option02,
        Option03,
        Option04,
        Option05,
        Option06,
        Option07,
        Option08,
        Option09,
        Option10,
        Option11,
        Option12,
        Option13,
        Option14,
        Option15,
        Option16,
        Option17,
        Option18,
        Option19,
        Option20,
        Option21,
        Option22,
        Option23,
        Option24,
        Option25,
        Option26,
        Option27,
        Option28,
        Option29,
        Option30,
        Option31
    }

    /// <summary>
    /// Only the value 1 gives the pink label colour; any other value gives white. Both Init
    /// overloads overwrite it.
    /// </summary>
    [HideInInspector]
    public int                   ColorIndex = 1;

    public TextLabel             Label;

    public IconView              Frame;

    private ActionMode           mode;

    private string               labelKey = string.Empty;

    private bool                 selected;

    private ItemData             item;

    public ActionMode CurrentMode
    {
        get { return mode; }
    }

    public int ItemLevel
    {
        // Labels without an item report 0.
        get { return item != null ? item.Tier : 0; }
    }

    #region Methods

    public void Init(ActionMode type, string v, int langType)
    {
        mode = type;
        ColorIndex = langType;
        labelKey = v;
        // The item is cleared because UpdateLabel prefers the item over the text key.
        item = null;
        this.UpdateLabel();
    }

    public void Init(ActionMode type, ItemData c, int langType)
    {
        mode = type;
        ColorIndex = langType;
        // The key is cleared so it does not linger from an earlier Init.
        labelKey = string.Empty;
        item = c;
        this.UpdateLabel();
    }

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

    private void OnMakingPanelSelectedItem(object a)
    {
        // The payload must be an ActionLabel or this cast throws. A null payload deselects every
        // label.
        ActionLabel actionLabel = (ActionLabel)a;
        // Every enabled label gets this event, so choosing one turns off the frames of all the
        // others.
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

    void OnEnable()
    {
        // The listener only lives while the object is enabled. Add and remove must stay paired so
        // a re-enabled label is not subscribed twice.
        EventDispatcher.Instance.AddListener("EVENT_MakingPanelSelectedItem", OnMakingPanelSelectedItem);
        // While disabled, a label hears no selection events. This restores the last state it saw
        // rather than the current choice.
        Frame.gameObject.SetActive(selected);
        UpdateLabel();
    }

    void OnDisable()
    {
        EventDispatcher.Instance.RemoveListener("EVENT_MakingPanelSelectedItem", OnMakingPanelSelectedItem);
    }

    public void OnClick()
    {
        SoundManager.Instance.PlaySND("ButtonClick", 0f);
        // The sound and the selection change happen for every mode, including modes that do
        // nothing else.
        EventDispatcher.Instance.FireEvent(true, "EVENT_MakingPanelSelectedItem", this);
        ActionMode type = mode;
        switch (type)
        {
            // This is the only mode that opens the extraction panel, and it leaves the inventory
            // order unchanged.
            case ActionMode.Option01:
                {
                    EventDispatcher.Instance.FireEvent(true, "EVENT_OpenItemExtractionPanelEx");
                    return;
                }
            case ActionMode.Option02:
                {
                    // Option02, Option16 and Option17 use the same filter and differ only in the
                    // pair of numbers passed (4,4 / 2,2 / 3,3).
                    ItemInventory.Instance.SortItemByContents(ItemInventory.ItemFilter.Filter09, 4, 4);
                    EventDispatcher.Instance.FireEvent(true, "EVENT_OpenMakeMaterialPanel", this);
                    return;
                }
            case ActionMode.Option03:
                {
                    ItemInventory.Instance.SortItemByContents(ItemInventory.ItemFilter.Filter30, 4, 4);
                    EventDispatcher.Instance.FireEvent(true, "EVENT_OpenMakeMaterialPanel", this);
                    return;
                }
            case ActionMode.Option05:
                {
                    ItemInventory.Instance.SortItemByContents(ItemInventory.ItemFilter.Filter18, 0);
                    EventDispatcher.Instance.FireEvent(true, "EVENT_OpenMakeMaterialPanel", this);
                    return;
                }
            case ActionMode.Option06:
                {
                    ItemInventory.Instance.SortItemByContents(ItemInventory.ItemFilter.Filter19, 0);
                    EventDispatcher.Instance.FireEvent(true, "EVENT_OpenMakeMaterialPanel", this);
                    return;
                }
            case ActionMode.Option07:
                {
                    ItemInventory.Instance.SortItemByContents(ItemInventory.ItemFilter.Filter20, 800030);
                    EventDispatcher.Instance.FireEvent(true, "EVENT_OpenMakeMaterialPanel", this);
                    return;
                }
            case ActionMode.Option08:
                {
                    ItemInventory.Instance.SortItemByContents(ItemInventory.ItemFilter.Filter21, 0);
                    EventDispatcher.Instance.FireEvent(true, "EVENT_OpenMakeMaterialPanel", this);
                    return;
                }
            case ActionMode.Option09:
                {
                    ItemInventory.Instance.SortItemByContents(ItemInventory.ItemFilter.Filter22, 0);
                    EventDispatcher.Instance.FireEvent(true, "EVENT_OpenMakeMaterialPanel", this);
                    return;
                }
            case ActionMode.Option10:
                {
                    ItemInventory.Instance.SortItemByContents(ItemInventory.ItemFilter.Filter23, 0);
                    EventDispatcher.Instance.FireEvent(true, "EVENT_OpenMakeMaterialPanel", this);
                    return;
                }
            case ActionMode.Option11:
                {
                    ItemInventory.Instance.SortItemByContents(ItemInventory.ItemFilter.Filter24, 0);
                    EventDispatcher.Instance.FireEvent(true, "EVENT_OpenMakeMaterialPanel", this);
                    return;
                }
            case ActionMode.Option12:
                {
                    ItemInventory.Instance.SortItemByContents(ItemInventory.ItemFilter.Filter25, 0);
                    EventDispatcher.Instance.FireEvent(true, "EVENT_OpenMakeMaterialPanel", this);
                    return;
                }
            case ActionMode.Option13:
                {
                    ItemInventory.Instance.SortItemByCategory(ItemInventory.ItemFilter.Filter26, 45, 3, 4);
                    EventDispatcher.Instance.FireEvent(true, "EVENT_OpenMakeMaterialPanel", this);
                    return;
                }
            case ActionMode.Option14:
                {
                    ItemInventory.Instance.SortItemByCategory(ItemInventory.ItemFilter.Filter26, 45, 4, 4);
                    EventDispatcher.Instance.FireEvent(true, "EVENT_OpenMakeMaterialPanel", this);
                    return;
                }
            // This is the only mode that opens the set-item panel, and it passes the mode instead
            // of this label.
            case ActionMode.Option04:
                {
                    ItemInventory.Instance.SortItemByContents(ItemInventory.ItemFilter.Filter17, 0);
                    EventDispatcher.Instance.FireEvent(true, "EVENT_OpenMakeSetItemPanel", mode);
                    return;
                }
            case ActionMode.Option15:
                {
                    ItemInventory.Instance.SortItemByContents(ItemInventory.ItemFilter.Filter27, 0);
                    EventDispatcher.Instance.FireEvent(true, "EVENT_OpenMakeMaterialPanel", this);
                    return;
                }
            case ActionMode.Option16:
                {
                    ItemInventory.Instance.SortItemByContents(ItemInventory.ItemFilter.Filter09, 2, 2);
                    EventDispatcher.Instance.FireEvent(true, "EVENT_OpenMakeMaterialPanel", this);
                    return;
                }
            case ActionMode.Option17:
                {
                    ItemInventory.Instance.SortItemByContents(ItemInventory.ItemFilter.Filter09, 3, 3);
                    EventDispatcher.Instance.FireEvent(true, "EVENT_OpenMakeMaterialPanel", this);
                    return;
                }
            // These eight modes share a filter and panel, so they cannot be told apart by the
            // inventory order.
            case ActionMode.Option18:
            case ActionMode.Option19:
            case ActionMode.Option20:
            case ActionMode.Option21:
            case ActionMode.Option22:
            case ActionMode.Option23:
            case ActionMode.Option24:
            case ActionMode.Option30:
            {
                ItemInventory.Instance.SortItemByContents(ItemInventory.ItemFilter.Filter28, 0);
                EventDispatcher.Instance.FireEvent(true, "EVENT_OpenMakeMaterialPanel", this);
                return;
            }
            // Option25 and Option28 run identical calls.
            case ActionMode.Option25:
                {
                    ItemInventory.Instance.SortItemByContents(ItemInventory.ItemFilter.Filter12, 4, 4, false, false);
                    EventDispatcher.Instance.FireEvent(true, "EVENT_OpenMakeMaterialPanel", this);
                    return;
                }
            case ActionMode.Option26:
                {
                    ItemInventory.Instance.SortItemByCategory(ItemInventory.ItemFilter.Filter26, 1, 4, 4);
                    EventDispatcher.Instance.FireEvent(true, "EVENT_OpenMakeMaterialPanel", this);
                    return;
                }
            case ActionMode.Option27:
                {
                    // This needs the ItemData overload of Init. With no item, item.Tier throws
                    // NullReferenceException.
                    ItemInventory.Instance.SortItemByContents(ItemInventory.ItemFilter.Filter20, item.Tier);
                    EventDispatcher.Instance.FireEvent(true, "EVENT_OpenMakeMaterialPanel", this);
                    return;
                }
            case ActionMode.Option28:
                {
                    ItemInventory.Instance.SortItemByContents(ItemInventory.ItemFilter.Filter12, 4, 4, false, false);
                    EventDispatcher.Instance.FireEvent(true, "EVENT_OpenMakeMaterialPanel", this);
                    return;
                }
            case ActionMode.Option29:
                {
                    ItemInventory.Instance.SortItemByContents(ItemInventory.ItemFilter.Filter29, 0);
                    EventDispatcher.Instance.FireEvent(true, "EVENT_OpenMakeMaterialPanel", this);
                    return;
                }
            // Option00 and Option31 reach this branch and neither filter the inventory nor open a
            // panel.
            default:
                return;
        }
    }
    #endregion
}
