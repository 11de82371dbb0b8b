/*
 * Handles the answer from a purchase confirmation for two chests: a trophy event box paid in
 * materials and a high weapon chest paid in coins. On an answer of 1 the cost is taken locally,
 * money listeners are told, and the reveal panel opens. For the trophy box the reward is rolled on
 * the client and then reported to the server. OnDisable drops the purchase notification listeners,
 * and ChangePriceAtlas swaps the atlas used by the price icon.
 */
using UnityEngine;

public partial class ChestPurchasePanel : MonoBehaviour
{
    /// <summary>
    /// Only an answer of 1 does anything; any other value leaves the state unchanged.
    /// </summary>
    private void OnAskResultEventTrophyBox(int a)
    {
        if (a == 1)
        {
            UiPanel.Show("LoadingPanel");
            ItemInventory.Instance.SubtractMaterial(currentItem.Stone, currentItem.Iron);
            EventDispatcher.Instance.FireEvent(false, "EVENT_UpdateMoney");

            // Draws a random entry from box table 31; null means no entry could be drawn, and the
            // method stops after showing the error message.
            WaveEntry randomResult = GameDataTables.Instance.GetRandomBoxResult(31);
            if (randomResult == null)
            {
                MessagePopup.SimpleMsg("#MSG_ERROR", true);
                return;
            }

            // Turns the drawn entry into an inventory item; null also ends the method with the
            // error message.
            openedItem = ItemInventory.Instance.OpenHalloweenBox(randomResult);
            if (openedItem == null)
            {
                MessagePopup.SimpleMsg("#MSG_ERROR", true);
                return;
            }

            // The reveal panel gets the item that was already created before the request below is
            // sent.
            UiPanel.Show("RandomItemPanel",
                ItemSlot.SlotKind.RBT_TROPHY_EVENTITEM,
                ChestPanel.OpenMode.Single,
                openedItem);

            // currentItem.Wood is sent as the event shop index, and the drawn entry's SpawnId is
            // sent as the package index.
            MessageDef.Send_Msg_C_PurchaseByMaterial openReq = new MessageDef.Send_Msg_C_PurchaseByMaterial();
            openReq.event_shop_index = currentItem.Wood;
            openReq.random_package_index = randomResult.SpawnId;
            // The full equipment details are attached only when the entry's Delay equals 2;
            // otherwise the item field is left unset.
            if (randomResult.Delay == 2)
            {
                openReq.item = new MessageDef.Default_EquipmentInfo();
                openReq.item.index = openedItem.Index;
                openReq.item.grade = (int)openedItem.Grade;
                openReq.item.main_attr = openedItem.GetMainAttrBinary();
                openReq.item.attr = openedItem.GetAttrBinary();
                openReq.item.legend_attr = openedItem.GetLegendAttrBinary();
                openReq.item.main_attr_type = openedItem.GetMainAttrType();
                openReq.item.main_attr_value = openedItem.GetMainAttrValue();
            }

            GameContext.LoginNetwork.Send(openReq);
        }
    }

    private void OnAskResultChestHighWeapon(int a)
    {
        if (a == 1)
        {
            // The cost in currentItem.Iron comes out of the local coin count, and the reveal panel
            // opens in Repeat mode with no item given.
            GameContext.Options.CoinCount -= currentItem.Iron;
            EventDispatcher.Instance.FireEvent(false, "EVENT_UpdateMoney");

            UiPanel.Show("RandomItemPanel",
                ItemSlot.SlotKind.RBT_HIGH_WEAPON,
                ChestPanel.OpenMode.Repeat,
                null);
        }
    }

    private void OnDisable()
    {
        // Stops the two purchase notifications from reaching this panel while it is inactive.
        EventDispatcher.Instance.RemoveListener("EVENT_NotifyPurchasedSku", new ValueCallback<object>(OnNotifyPurchasedSku));
        EventDispatcher.Instance.RemoveListener("EVENT_NotifyPurchasedByMaterial", new ValueCallback<object>(OnNotifyPurchasedByMaterial));
    }

    /// <summary>
    /// true loads Atlas_Items and false loads Atlas_Icons; if the load returns null, IconSprite
    /// keeps its current atlas.
    /// </summary>
    private void ChangePriceAtlas(bool a)
    {
        GameObject atlasObject = null;
        if (a)
        {
            atlasObject = ResourceLoader.Instance.Load<GameObject>("Atlas/Atlas_Items", true);
        }
        else
        {
            atlasObject = ResourceLoader.Instance.Load<GameObject>("Atlas/Atlas_Icons", true);
        }

        if (null != atlasObject)
        {
            IconSprite.atlas = atlasObject.GetComponent<UIAtlas>();
        }
    }
}
