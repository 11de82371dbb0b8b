/*
 * Handles gem-paid revival and the opening of an item for revival. OnOpenItemRevivePanel selects
 * the item, sets craftMode to Revive and, for weapons, picks up the matching material.
 * OnItemReviveByGem then sends a request built from a newly rolled item of the same index. Unlike
 * alchemy, this path leaves the selected item in the inventory.
 */
using UnityEngine;

public partial class ItemMakerPanel : UiPanel
{
    private void OnItemReviveByGem()
    {
        // Rolls a new item with the same index and the value 4 to act as a template. Its
        // attributes go out as the proposed ones, while the cur_ fields carry the selected item's
        // present attributes.
        ItemInventory.Item reviveSource = ItemInventory.Instance.GetRandomItemByIndex(selectedItem.Index, 4);
        if (reviveSource == null)
        {
            MessagePopup.SimpleMsg("#MSG_ERROR", true);
            return;
        }

        MessageDef.Send_Msg_C_ItemRevive request = new MessageDef.Send_Msg_C_ItemRevive();
        request.cost_type = 1;
        request.gem = GameContext.Options.GemBalance;
        request.herb = GameContext.Options.HerbCount;
        request.shard = GameContext.Options.ShardCount;
        request.item_id = selectedItem.Key;
        request.main_attr = reviveSource.GetMainAttrBinary();
        request.legend_attr = reviveSource.GetLegendAttrBinary();
        request.main_attr_type = reviveSource.GetMainAttrType();
        request.main_attr_value = reviveSource.GetMainAttrValue();
        request.index = reviveSource.Index;
        request.grade = (int)reviveSource.Grade;
        request.attr = reviveSource.GetAttrBinary();
        request.cur_attr = selectedItem.GetAttrBinary();
        request.cur_main_attr = selectedItem.GetMainAttrBinary();
        request.cur_legend_attr = selectedItem.GetLegendAttrBinary();
        request.cur_main_attr_type = selectedItem.GetMainAttrType();
        request.cur_main_attr_value = selectedItem.GetMainAttrValue();

        if (materialItem != null)
        {
            request.material = new MessageDef.Default_MaterialInfo();
            request.material.index = materialItem.Index;
            // The material's remaining durability is sent as its count.
            request.material.count = materialItem.Durability;
        }

        GameContext.LoginNetwork.Send(request);

        // Deducts 1500 gems on the client right after sending, whatever the reply turns out to be.
        GameContext.Options.GemBalance -= 1500;
        EventDispatcher.Instance.FireEvent(false, "EVENT_UpdateMoney");
    }

    private void OnOpenItemRevivePanel(object param)
    {
        if (panelState == PanelState.Playing)
            return;

        if (panelState == PanelState.Chest)
        {
            panelState = PanelState.Idle;
            CloseChest();
        }

        if (selectedItem != null)
        {
            selectedItem.IsMarked = false;
            // The material is dropped only when a previous selection existed.
            materialItem = null;
        }

        selectedItem = (ItemInventory.Item)param;
        if (selectedItem == null)
            return;

        craftMode = CraftMode.Revive;
        selectedItem.IsMarked = true;

        if (selectedItem.IsWeapon())
        {
            // A weapon's material index is its own index plus 900000, so index 1203 looks for
            // material 901203.
            materialItem = ItemInventory.Instance.GetMaterial(selectedItem.Index + 900000);
            if (materialItem != null && materialItem.Durability <= 0)
                materialItem = null;
        }

        UpdateState();
        EventDispatcher.Instance.FireEvent(true, "EVENT_UpdateInventory");
    }
}
