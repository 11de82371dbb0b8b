/*
 * Handles the purchase flow of the chest/shop panel for the currently selected item.
 * OnClickPurchaseBtn routes a click by currentItem.Capacity to a per-kind handler, and some
 * handlers check the player's balances and ask for confirmation before a callback finishes the
 * purchase. OnNotifyPurchasedSku reacts to a purchase notification with a matching message and a
 * money refresh, then calls UpdateState. GiveReward uses currentItem.Storage to either add
 * currentItem.Cost to one GameContext.Options balance or roll a random item and show it in
 * RandomItemPanel. All of them read the shared currentItem, and GiveReward also writes openedItem.
 */
using UnityEngine;

public partial class ChestPurchasePanel : MonoBehaviour
{
    /// <summary>
    /// Takes the value boxed as object, so the cast to int throws if anything other than a boxed
    /// int is passed.
    /// </summary>
    void OnNotifyPurchasedSku(object sku)
    {
        int purchasedSku = (int)sku;
        // Ignores notifications meant for a different item kind, so only the panel showing the
        // matching Capacity reacts and runs UpdateState.
        if (purchasedSku != currentItem.Capacity)
        {
            return;
        }

        // Capacities with no case here, such as 7 or 13, show no message but still reach
        // UpdateState below.
        switch (currentItem.Capacity)
        {
            case 1:
                MessagePopup.SimpleMsg("#MSG_PURCHASENOADS", false);
                break;
            case 2:
                // Passes Storage and Cost so the reward popup can show which balance grew and by
                // how much, then refreshes money displays.
                MessagePopup.SimpleRewardMsg("#MSG_PURCHASEGOLD", currentItem.Storage, currentItem.Cost, 0f);
                EventDispatcher.Instance.FireEvent(false, "EVENT_UpdateMoney");
                break;
            case 3:
            case 4:
            case 6:
            case 8:
            case 16:
            case 22:
            case 23:
            case 24:
                MessagePopup.SimpleMsg("#MSG_PURCHASEGEM_TO_REPOSITORY", false);
                break;
            case 5:
                MessagePopup.SimpleRewardMsg("#MSG_GIVEHERB", currentItem.Storage, currentItem.Cost, 0f);
                EventDispatcher.Instance.FireEvent(false, "EVENT_UpdateMoney");
                break;
            case 9:
            case 18:
                MessagePopup.SimpleMsg("#MSG_PURCHASETICKETSPEEDUP", false);
                break;
            case 10:
                MessagePopup.SimpleMsg("#MSG_PURCHASEHUNTCNT", false);
                break;
            // Capacities 11 and 12 show no popup here and only refresh the money displays.
            case 11:
            case 12:
                EventDispatcher.Instance.FireEvent(false, "EVENT_UpdateMoney");
                break;
            case 15:
            case 17:
                MessagePopup.SimpleMsg("#MSG_PURCHASETICKETNOADSBUFF", false);
                break;
            case 19:
                MessagePopup.SimpleRewardMsg("#MSG_PURCHASEGEM", currentItem.Storage, currentItem.Cost, 0f);
                EventDispatcher.Instance.FireEvent(false, "EVENT_UpdateMoney");
                break;
        }

        // Runs for every matching notification, whichever case was taken.
        UpdateState();
    }

    /// <summary>
    /// Grants the reward described by currentItem. Storage 0, 1, 2, 3 and 16 add Cost straight to a
    /// balance. Storage 4, 8, 14, 15, 29 and 30 roll an item into openedItem. Any other Storage
    /// value changes nothing but still fires the money update.
    /// </summary>
    void GiveReward()
    {
        switch (currentItem.Storage)
        {
            case 0:
                // Example: with CoinCount 1000 and Cost 250, CoinCount becomes 1250.
                GameContext.Options.CoinCount = GameContext.Options.CoinCount + currentItem.Cost;
                break;
            case 1:
                GameContext.Options.GemBalance = GameContext.Options.GemBalance + currentItem.Cost;
                break;
            case 2:
                GameContext.Options.KeyCount = GameContext.Options.KeyCount + currentItem.Cost;
                break;
            case 3:
                GameContext.Options.HerbCount = GameContext.Options.HerbCount + currentItem.Cost;
                break;
            case 16:
                GameContext.Options.ShardCount = GameContext.Options.ShardCount + currentItem.Cost;
                break;

            case 4:
                // Bonuses[0] is passed through to the weapon roll, so Bonuses must have at least
                // one element for this Storage value.
                openedItem = ItemInventory.Instance.GetRandomWeapon(currentItem.Bonuses[0], 4, true);
                // A failed roll shows an error and returns before the EVENT_UpdateMoney event at
                // the end of the method.
                if (openedItem == null)
                {
                    MessagePopup.SimpleMsg("#MSG_ERROR", true);
                    return;
                }
                UiPanel.Show("RandomItemPanel", ItemSlot.SlotKind.Chest_ForMakeWeapon, ChestPanel.OpenMode.Single, openedItem);
                break;
            case 8:
                openedItem = ItemInventory.Instance.GetRandomProtectiveGear(currentItem.Bonuses[0], 4, true);
                if (openedItem == null)
                {
                    MessagePopup.SimpleMsg("#MSG_ERROR", true);
                    return;
                }
                UiPanel.Show("RandomItemPanel", ItemSlot.SlotKind.Chest_ForMakeArmor, ChestPanel.OpenMode.Single, openedItem);
                break;
            case 14:
                openedItem = ItemInventory.Instance.GetRandomSkill(0.6f);
                if (openedItem == null)
                {
                    MessagePopup.SimpleMsg("#MSG_ERROR", true);
                    return;
                }
                UiPanel.Show("RandomItemPanel", ItemSlot.SlotKind.Chest_ByGem_Skill, ChestPanel.OpenMode.Single, openedItem);
                break;
            case 15:
                // A positive Bonuses[1] selects the three-argument roll, and zero or less falls
                // back to the one-argument overload. Either way Bonuses needs at least two
                // elements.
                if (0 < currentItem.Bonuses[1])
                {
                    openedItem = ItemInventory.Instance.GetRandomCostume(currentItem.Bonuses[0], currentItem.Bonuses[1], 4);
                }
                else
                {
                    openedItem = ItemInventory.Instance.GetRandomCostume(currentItem.Bonuses[0]);
                }

                if (openedItem == null)
                {
                    MessagePopup.SimpleMsg("#MSG_ERROR", true);
                    return;
                }

                // Uses a range test. For example, Stone 900002 gets the event costume slot here,
                // while the Storage 29 branch below only matches exactly 900001.
                if (900001 <= currentItem.Stone)
                {
                    UiPanel.Show("RandomItemPanel", ItemSlot.SlotKind.RBT_Costume_EventItem, ChestPanel.OpenMode.Single, openedItem);
                }
                else
                {
                    UiPanel.Show("RandomItemPanel", ItemSlot.SlotKind.RBT_COSTUME_RANDOM, ChestPanel.OpenMode.Single, openedItem);
                }
                break;
            case 29:
                if (0 < currentItem.Bonuses[1])
                {
                    openedItem = ItemInventory.Instance.GetRandomItemForEvent(currentItem.Bonuses[0], currentItem.Bonuses[1], 4);
                }
                else
                {
                    openedItem = ItemInventory.Instance.GetRandomWeaponForEvent(currentItem.Bonuses[0]);
                }

                if (openedItem == null)
                {
                    MessagePopup.SimpleMsg("#MSG_ERROR", true);
                    return;
                }

                if (currentItem.Stone == 900001)
                {
                    UiPanel.Show("RandomItemPanel", ItemSlot.SlotKind.RBT_Weapon_EventItem, ChestPanel.OpenMode.Single, openedItem);
                }
                else
                {
                    UiPanel.Show("RandomItemPanel", ItemSlot.SlotKind.Chest_ForMakeWeapon, ChestPanel.OpenMode.Single, openedItem);
                }
                break;
            case 30:
                // Below RewardStage 200, the roll ignores Bonuses. From 200 on, Bonuses[0] of 1 or
                // 2 selects one of the two trophy-box rolls.
                if (GameContext.Options.RewardStage < 200)
                {
                    openedItem = ItemInventory.Instance.GetRandomSub(3, 4, true);
                }
                else if (currentItem.Bonuses[0] == 1)
                {
                    openedItem = ItemInventory.Instance.GetRandomTrophyBox(3, 4);
                }
                else if (currentItem.Bonuses[0] == 2)
                {
                    openedItem = ItemInventory.Instance.GetRandomTrophyBox2(3, 4);
                }

                if (openedItem == null)
                {
                    MessagePopup.SimpleMsg("#MSG_ERROR", true);
                    return;
                }

                UiPanel.Show("RandomItemPanel", ItemSlot.SlotKind.RBT_TROPHY_RANDOM, ChestPanel.OpenMode.Single, openedItem);
                break;
        }

        // Reached only when no error return was taken, so every successful grant refreshes the
        // money displays.
        EventDispatcher.Instance.FireEvent(false, "EVENT_UpdateMoney");
    }

    /// <summary>
    /// Checks run in a fixed order, and the first one that fails shows its own message: RewardStage
    /// of at least 500, free inventory space, Stone equal to 4, then enough coins to cover Iron.
    /// </summary>
    void OnChestHighWeapon()
    {
        if (GameContext.Options.RewardStage < 500)
        {
            MessagePopup.SimpleMsg("#MSG_CHESTHIGH_LEVEL", true);
            return;
        }
        if (ItemInventory.Instance.IsFull() == true)
        {
            MessagePopup.SimpleMsg("#MSG_INVENTORY_IS_FULL", true);
            return;
        }

        if (currentItem.Stone != 4)
        {
            MessagePopup.SimpleMsg("#MSG_ERROR", true);
            return;
        }
        // Only checks the coin balance against Iron. Nothing is deducted here.
        if (GameContext.Options.CoinCount < currentItem.Iron)
        {
            MessagePopup.SimpleMsg("#MSG_CHECK_GOLD", true);
            return;
        }

        // Formats Iron with group separators, for example 12500 becomes 12,500 under a culture
        // that uses commas. If the player confirms, OnAskResultChestHighWeapon continues the
        // purchase.
        MessagePopup.SimpleYesNoMsgWithoutLocalize(string.Format(GameContext.GetLocalizeString("#MSG_ASK_CEHCKHIGHWEAPONBYGOLD"), currentItem.Iron.ToString("#,0")), OnAskResultChestHighWeapon);
    }

    public void OnClickPurchaseBtn()
    {
        // The click sound plays before the null check, so it is heard even when no item is
        // selected.
        SoundManager.Instance.PlaySND("ButtonClick", 0f);
        if (currentItem == null)
        {
            return;
        }

        // Several Capacity values share one handler, for example 3, 4, 6, 8 and 16. Values with no
        // case here, such as 17, 18 and 19, go to OnPurchaseDefault.
        switch (currentItem.Capacity)
        {
            case 1:
                OnPurchaseNoAds();
                break;
            case 2:
                OnPurchaseGemToGold();
                break;
            case 3:
            case 4:
            case 6:
            case 8:
            case 16:
                OnPurchaseGem();
                break;
            case 22:
            case 23:
            case 24:
                OnPurchaseGemMonthy();
                break;
            case 5:
                OnPurchaseGemToHerb();
                break;
            case 7:
                OnCostume();
                break;
            case 9:
                OnPurchaseTicketSpeedUp();
                break;
            case 10:
                OnPurchaseHuntCnt();
                break;
            case 11:
                OnPurchaseGemToRandomGold();
                break;
            case 12:
                OnPurchaseGemToRandomHerb();
                break;
            case 13:
                OnGetItemByKey();
                break;
            case 14:
                OnGetItemsByKey();
                break;
            case 15:
                OnPurchaseTicketNoadsBuff();
                break;
            case 20:
                OnChestHighWeapon();
                break;
            case 21:
                OnChestHighProtectiveGear();
                break;
            case 25:
                OnChestHalloween();
                break;
            case 26:
                OnChestHalloweenByGem();
                break;
            case 27:
                OnChestChristmas();
                break;
            case 29:
            case 30:
                OnChestHero();
                break;
            case 31:
                OnChestEventTrophyBox();
                break;
            default:
                OnPurchaseDefault();
                break;
        }
    }

    void OnPurchaseGemToGold()
    {
        // GemBalance is the balance compared against Iron. When it is too low, the gem warning is
        // shown.
        if (GameContext.Options.GemBalance < currentItem.Iron)
        {
            MessagePopup.SimpleMsg("#MSG_CHECK_GEM", true);
            return;
        }

        // Only asks for confirmation with Iron as the shown cost. Spending the gems is left to the
        // OnAskResult callback.
        MessagePopup.AskCostMsg("#MSG_ASK_GEMTOGOLD", currentItem.Iron, 0, OnAskResult);
    }
}
