/*
 * Shows one equipment slot in the UI. On enable it subscribes to the "EVENT_UpdateEquipState"
 * dispatcher event and redraws at once; on disable it unsubscribes. Each redraw reads the entry at
 * index Slot in ItemInventory.Instance.EquipSlotItems. An empty slot gets a per-slot placeholder
 * sprite and hides its badge and description. A filled slot loads the item or skill atlas,
 * depending on IsInventoryItem, and fills the icon, badge colour and description from the entry.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemSlotView : MonoBehaviour
{
    /// <summary>
    /// Cast to int, this enum value indexes EquipSlotItems, so its numeric order must match that
    /// array's layout.
    /// </summary>
    public ItemInventory.EquipSlot Slot = ItemInventory.EquipSlot.Weapon;

    public UISprite Icon;
    public UISprite GradeBadge;
    public UILabel DescriptionLabel;
    public UILabel ExtraLabel;

    void OnEnable()
    {
        // Paired with RemoveListener in OnDisable, so a disabled view is not redrawn by dispatcher
        // events.
        EventDispatcher.Instance.AddListener("EVENT_UpdateEquipState", OnUpdateEquipState);

        // 최신 구조로 업데이트
        this.UpdateState();
    }

    void OnDisable()
    {
        EventDispatcher.Instance.RemoveListener("EVENT_UpdateEquipState", OnUpdateEquipState);
    }

    #region PUBLIC

    /// <summary>
    /// Returns this slot's current entry, which is null when the slot is empty, as UpdateState
    /// treats it.
    /// </summary>
    public ItemInventory.Item GetItemInfo()
    {
        return ItemInventory.Instance.EquipSlotItems[(int)(Slot)];
    }

    #endregion

    #region PRIVATE

    void OnUpdateEquipState()
    {
        this.UpdateState();
    }

    void UpdateState()
    {
        ItemInventory.Item item = ItemInventory.Instance.EquipSlotItems[(int)(Slot)];

        // Empty slot: the icon stays visible with a placeholder, and ExtraLabel, if assigned, is
        // shown in place of the description.
        if (item == null)
        {
            this.SetEmptyImage();


            this.GradeBadge.gameObject.SetActive(false);
            this.DescriptionLabel.gameObject.SetActive(false);
            if (this.ExtraLabel != null) { this.ExtraLabel.gameObject.SetActive(true); }
        }
        else
        {
            this.Icon.gameObject.SetActive(true);
            this.GradeBadge.gameObject.SetActive(true);
            this.DescriptionLabel.gameObject.SetActive(true);


            // When IsInventoryItem is true the entry is cast to EquipmentItem; an entry of another
            // type would throw InvalidCastException here.
            if (item.IsInventoryItem == true)
            {
                // 장비 (equip)
                ItemInventory.EquipmentItem equipItem = (ItemInventory.EquipmentItem)item;


                // The atlas is replaced only when the load returns an object; otherwise the icon
                // keeps its current atlas while the sprite name changes.
                GameObject obj__ = ResourceLoader.Instance.Load<GameObject>("Atlas/Atlas_Items", true);
                if (obj__ != null) { this.Icon.atlas = obj__.GetComponent<UIAtlas>(); }


                this.Icon.spriteName = equipItem.DisplayName;
                this.Icon.color = equipItem.GetIconColor();


                // Equipment badge colour comes from Grade via GetGradeColor; the description
                // colour is left unchanged in this branch.
                this.GradeBadge.color = GameDataTables.Instance.GetGradeColor(equipItem.Grade);

                this.DescriptionLabel.text = equipItem.GetMainThumbnailWithBBCode();
            }
            else
            {
                // 스킬 (skill)
                GameObject obj__ = ResourceLoader.Instance.Load<GameObject>("Atlas/Atlas_Skills", true);
                if (obj__ != null) { this.Icon.atlas = obj__.GetComponent<UIAtlas>(); }


                this.Icon.spriteName = item.DisplayName;
                this.Icon.color = item.GetIconColor();


                // Skill badge colour comes from Grade2 via GetLevelColor and is copied to the
                // description text.
                this.GradeBadge.color = GameDataTables.Instance.GetLevelColor(item.Grade2);
                this.DescriptionLabel.color = this.GradeBadge.color;

                this.DescriptionLabel.text = item.GetMainThumbnailWithBBCode();

                // ExtraLabel is hidden only in the skill branch; the equipment branch leaves its
                // active state as it was.
                if (this.ExtraLabel != null) { this.ExtraLabel.gameObject.SetActive(false); }
            }
        }
    }

    void SetEmptyImage()
    {
        // White clears any tint left by a previous entry's GetIconColor.
        this.Icon.color = Color.white;

        // A slot value with no case below keeps whatever sprite name the icon already had.
        switch (Slot)
        {
            case ItemInventory.EquipSlot.Weapon:
                this.Icon.spriteName = "empty_sword";
                break;

            case ItemInventory.EquipSlot.Shield:
                this.Icon.spriteName = "empty_shield";
                break;

            case ItemInventory.EquipSlot.Helm:
                this.Icon.spriteName = "empty_helm";
                break;

            case ItemInventory.EquipSlot.Armor:
                this.Icon.spriteName = "empty_armor";
                break;
            case ItemInventory.EquipSlot.Belt:
                this.Icon.spriteName = "empty_belt";
                break;
            case ItemInventory.EquipSlot.Glove:
                this.Icon.spriteName = "empty_gloves";
                break;

            case ItemInventory.EquipSlot.Boots:
                this.Icon.spriteName = "empty_boots";
                break;

            // All three skill slots share one placeholder sprite.
            case ItemInventory.EquipSlot.Skill1:
            case ItemInventory.EquipSlot.Skill2:
            case ItemInventory.EquipSlot.Skill3:
                this.Icon.spriteName = "empty_skill";
                break;

            case ItemInventory.EquipSlot.Necklace: 
                this.Icon.spriteName = "empty_necklace";
                break;

            case ItemInventory.EquipSlot.Costume: 
                this.Icon.spriteName = "empty_costume";
                break;
        }
    }


    #endregion
}
