/*
 * Handles the buy buttons of the chest shop panel for entries priced in materials, gems or store
 * products, all described by the currentItem field. Each purchase handler checks the player's
 * materials, gem balance or inventory room. On failure it shows a message popup and returns.
 * Otherwise it opens a yes/no or cost popup, and that popup's callback does the actual spending.
 * The callbacks act only when they receive 1, meaning the player confirmed. The Christmas callback
 * spends the material, rolls a box from the data tables, stores the roll in the shared openedItem
 * field, shows it and reports it to the login server. currentItem must be set before any of these
 * handlers run.
 */
using System;

using UnityEngine;


public partial class ChestPurchasePanel : MonoBehaviour
{
    /// <summary>
    /// The material check runs before the inventory-full check, so a player short on both sees only
    /// the material message. The prompt is already localized here, with the item name formatted
    /// into the question, so the non-localizing popup is used.
    /// </summary>
    private void OnChestHero()
    {
        if (!ItemInventory.Instance.CheckMaterial(currentItem.Stone, currentItem.Iron))
        {
            MessagePopup.SimpleMsg("#MSG_ASK_CHECK_MATERIAL", true);
            return;
        }

        if (ItemInventory.Instance.IsFull())
        {
            MessagePopup.SimpleMsg("#MSG_INVENTORY_IS_FULL", true);
            return;
        }

        MessagePopup.SimpleYesNoMsgWithoutLocalize(string.Format(GameContext.GetLocalizeString("#MSG_ASK_PURCHASE_ITEM"), GameContext.GetLocalizeString(currentItem.Key)),
                                    new MessagePopup.ChoiceCallback(OnAskResultChestHero));
    }

    /// <summary>
    /// Swaps the shared IconAtlas between the item and icon atlases. If the resource load returns
    /// null, the current atlas is kept.
    /// </summary>
    private void ChangeAtlas(bool useItemAtlas)
    {
        GameObject atlasObject = null;
        if (useItemAtlas)
            atlasObject = ResourceLoader.Instance.Load<GameObject>("Atlas/Atlas_Items", true);
        else
            atlasObject = ResourceLoader.Instance.Load<GameObject>("Atlas/Atlas_Icons", true);

        if (null != atlasObject)
            IconAtlas.atlas = atlasObject.GetComponent<UIAtlas>();
    }

    /// <summary>
    /// Only a result of 1 spends. The cost in currentItem.Iron is taken straight from KeyCount with
    /// no balance check here. The money display is refreshed before the repeatable key random-box
    /// panel opens.
    /// </summary>
    private void OnAskGetItemByKeyResult(int result)
    {
        if (result == 1)
        {
            GameContext.Options.KeyCount -= currentItem.Iron;
            EventDispatcher.Instance.FireEvent(false, "EVENT_UpdateMoney");
            UiPanel.Show("RandomItemPanel", ItemSlot.SlotKind.RBT_KEY_RANDOM, ChestPanel.OpenMode.Repeat, null);
        }
    }

    /// <summary>
    /// Picks the confirm prompt from currentItem.Storage. Currency rewards (0–3, 16) and the ticket
    /// buffs (33, 34) go to OnAskEventGoldResult. Item boxes (4, 8, 14, 15, 29, 30) must first pass
    /// an inventory-room check and then go to OnAskEventWeaponResult. Any other Storage value shows
    /// no prompt.
    /// </summary>
    private void OnPurchaseDefault()
    {
        if (!ItemInventory.Instance.CheckMaterial(currentItem.Stone, currentItem.Iron))
        {
            MessagePopup.SimpleMsg("#MSG_ASK_CHECK_MATERIAL", true);
            return;
        }

        switch (currentItem.Storage)
        {
            case 0:
                MessagePopup.SimpleYesNoMsg("#MSG_ASK_EVENT_GOLD", new MessagePopup.ChoiceCallback(OnAskEventGoldResult));
                break;
            case 1:
                MessagePopup.SimpleYesNoMsg("#MSG_ASK_EVENT_GEM", new MessagePopup.ChoiceCallback(OnAskEventGoldResult));
                break;
            case 2:
                MessagePopup.SimpleYesNoMsg("#MSG_ASK_EVENT_KEY", new MessagePopup.ChoiceCallback(OnAskEventGoldResult));
                break;
            case 3:
                MessagePopup.SimpleYesNoMsg("#MSG_ASK_EVENT_HERB", new MessagePopup.ChoiceCallback(OnAskEventGoldResult));
                break;
            case 16:
                MessagePopup.SimpleYesNoMsg("#MSG_ASK_EVENT_SHARD", new MessagePopup.ChoiceCallback(OnAskEventGoldResult));
                break;
            case 4:
                if (ItemInventory.Instance.IsFull())
                {
                    MessagePopup.SimpleMsg("#MSG_INVENTORY_IS_FULL", true);
                    return;
                }
                MessagePopup.SimpleYesNoMsg("#MSG_ASK_EVENT_WEAPONBOX", new MessagePopup.ChoiceCallback(OnAskEventWeaponResult));
                break;
            case 8:
                if (ItemInventory.Instance.IsFull())
                {
                    MessagePopup.SimpleMsg("#MSG_INVENTORY_IS_FULL", true);
                    return;
                }
                MessagePopup.SimpleYesNoMsg("#MSG_ASK_EVENT_PROTECTIVEGEARBOX", new MessagePopup.ChoiceCallback(OnAskEventWeaponResult));
                break;
            // Skill boxes check the skill inventory instead of the item inventory.
            case 14:
                if (ItemInventory.Instance.IsSkillFull())
                {
                    MessagePopup.SimpleMsg("#MSG_INVENTORY_IS_FULL", true);
                    return;
                }
                MessagePopup.SimpleYesNoMsg("#MSG_ASK_EVENT_SKILLBOX", new MessagePopup.ChoiceCallback(OnAskEventWeaponResult));
                break;
            case 15:
                if (ItemInventory.Instance.IsFull())
                {
                    MessagePopup.SimpleMsg("#MSG_INVENTORY_IS_FULL", true);
                    return;
                }
                // Bonuses[0] holds the item id whose name fills the prompt, so the array must have
                // at least one element for cases 15 and 29.
                string name = string.Format(GameContext.GetLocalizeString("#MSG_ASK_EVENT_COSTUMEBOX"), GameDataTables.Instance.GetItemName(currentItem.Bonuses[0]));
                MessagePopup.SimpleYesNoMsgWithoutLocalize(name, new MessagePopup.ChoiceCallback(OnAskEventWeaponResult));
                break;
            case 29:
                if (ItemInventory.Instance.IsFull())
                {
                    MessagePopup.SimpleMsg("#MSG_INVENTORY_IS_FULL", true);
                    return;
                }
                string itemitem = string.Format(GameContext.GetLocalizeString("#MSG_ASK_EVENT_ITEM"), GameDataTables.Instance.GetItemName(currentItem.Bonuses[0]));
                MessagePopup.SimpleYesNoMsgWithoutLocalize(itemitem, new MessagePopup.ChoiceCallback(OnAskEventWeaponResult));
                break;
            case 30:
                if (ItemInventory.Instance.IsFull())
                {
                    MessagePopup.SimpleMsg("#MSG_INVENTORY_IS_FULL", true);
                    return;
                }
                // Bonuses[0] picks the trophy tier. A value of 1 prompts directly. A value of 2
                // also needs a RewardStage of at least 400; for example, 399 is refused. Any other
                // value ends the case with no prompt.
                if (currentItem.Bonuses[0] == 1)
                    MessagePopup.SimpleYesNoMsg("#MSG_ASK_EVENT_TROPHYBOX", new MessagePopup.ChoiceCallback(OnAskEventWeaponResult));
                else if (currentItem.Bonuses[0] == 2)
                {
                    if (GameContext.Options.RewardStage < 400)
                    {
                        MessagePopup.SimpleMsg("#MSG_TROPHYBOXHIGH_LEVEL", true);
                        return;
                    }
                    MessagePopup.SimpleYesNoMsg("#MSG_ASK_EVENT_TROPHYBOX2", new MessagePopup.ChoiceCallback(OnAskEventWeaponResult));
                }
                break;
            case 33:
                MessagePopup.SimpleYesNoMsg("#MSG_ASK_UCOINTOTICKETNOADSBUFF", new MessagePopup.ChoiceCallback(OnAskEventGoldResult));
                break;
            case 34:
                MessagePopup.SimpleYesNoMsg("#MSG_ASK_UCOINTOTICKETSPEEDUP", new MessagePopup.ChoiceCallback(OnAskEventGoldResult));
                break;
        }
    }

    /// <summary>
    /// Does nothing if no-ads is already owned. Otherwise it starts a store purchase of the product
    /// named by currentItem.Description.
    /// </summary>
    private void OnPurchaseNoAds()
    {
        if (MonetizationManager.Instance.HasNoAds())
        {
            return;
        }

        MonetizationManager.Instance.Purchase(currentItem.Description);
    }

    /// <summary>
    /// The gem cost is stored in currentItem.Iron. This check only gates the cost popup; the
    /// spending happens in OnAskResult.
    /// </summary>
    private void OnPurchaseGemToRandomHerb()
    {
        if (GameContext.Options.GemBalance < currentItem.Iron)
        {
            MessagePopup.SimpleMsg("#MSG_CHECK_GEM", true);
            return;
        }

        MessagePopup.AskCostMsg("#MSG_ASK_GEMTORANDOMHERB", currentItem.Iron, 0, new MessagePopup.ChoiceCallback(OnAskResult));
    }

    private void OnChestHalloweenByGem()
    {
        if (ItemInventory.Instance.IsFull())
        {
            MessagePopup.SimpleMsg("#MSG_INVENTORY_IS_FULL", true);
            return;
        }

        // This entry is valid only when Stone is 2. Any other value shows the generic error. That
        // check runs after the inventory check and before the gem check.
        if (currentItem.Stone != 2)
        {
            MessagePopup.SimpleMsg("#MSG_ERROR", true);
            return;
        }

        if (GameContext.Options.GemBalance < currentItem.Iron)
        {
            MessagePopup.SimpleMsg("#MSG_CHECK_GEM", true);
            return;
        }

        MessagePopup.AskCostMsgNoLocalize(string.Format(GameContext.GetLocalizeString("#MSG_ASK_PURCHASE_ITEM"), GameContext.GetLocalizeString(currentItem.Key)),
                                 currentItem.Iron, 0,
                                    new MessagePopup.ChoiceCallback(OnAskResultChestHalloweenByGem));
    }

    /// <summary>
    /// On confirm, the material is spent before the roll. If the roll from table 27 or the box
    /// opening fails, the material is already gone and only an error is shown. openedItem is kept
    /// in the shared field for the result panel.
    /// </summary>
    private void OnAskResultChestChristmas(int result)
    {
        if (result == 1)
        {
            UiPanel.Show("LoadingPanel");
            ItemInventory.Instance.SubtractMaterial(currentItem.Stone, currentItem.Iron);
            EventDispatcher.Instance.FireEvent(false, "EVENT_UpdateMoney");

            WaveEntry package = GameDataTables.Instance.GetRandomBoxResult(27);
            if (package == null)
            {
                MessagePopup.SimpleMsg("#MSG_ERROR", true);
                return;
            }

            openedItem = ItemInventory.Instance.OpenHalloweenBox(package);
            if (openedItem == null)
            {
                MessagePopup.SimpleMsg("#MSG_ERROR", true);
                return;
            }

            UiPanel.Show("RandomItemPanel", ItemSlot.SlotKind.RBT_Christmas, ChestPanel.OpenMode.Single, openedItem);
            // The server message carries the shop index (Wood) and the rolled package id.
            // Equipment details are attached only when the package's Delay is 2; otherwise only
            // the two indices are sent.
            MessageDef.Send_Msg_C_PurchaseByMaterial buy = new MessageDef.Send_Msg_C_PurchaseByMaterial();
            buy.event_shop_index = currentItem.Wood;
            buy.random_package_index = package.SpawnId;
            if (package.Delay == 2)
            {
                buy.item = new MessageDef.Default_EquipmentInfo();
                buy.item.index = openedItem.Index;
                buy.item.grade = (int)openedItem.Grade;
                buy.item.main_attr = openedItem.GetMainAttrBinary();
                buy.item.attr = openedItem.GetAttrBinary();
                buy.item.legend_attr = openedItem.GetLegendAttrBinary();
                buy.item.main_attr_type = openedItem.GetMainAttrType();
                buy.item.main_attr_value = openedItem.GetMainAttrValue();
            }
            GameContext.LoginNetwork.Send(buy);
        }
    }
}
