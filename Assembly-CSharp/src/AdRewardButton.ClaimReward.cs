/*
 * Claims an ad reward for the current day and then refreshes the button. ClaimReward first checks
 * that a claim is allowed and that there is room for the item, reporting a full inventory in a
 * popup. It then sends the claim to the server, records the claim time, advances the attendance
 * day, and grants the reward locally by its Amount code. SetClaimedLook greys out the icon and day
 * label and stops the icon's colour tween. Both methods end with UpdateState, so the button is
 * redrawn from the new state.
 */
using System;

using UnityEngine;

public partial class AdRewardButton : UnityEngine.MonoBehaviour
{
private void ClaimReward()
{
    // Both guards must pass. An early return here sends nothing and leaves StoryStage and all
    // balances unchanged.
    if(!IsPossible())
    {
        return;
    }
    if(!isAvailable)
    {
        return;
    }
    // Amounts 0 to 3 skip the space check. Amount 14 checks only skill slots, and any other
    // amount checks the general inventory.
    if (currentReward.Amount != 0 && currentReward.Amount != 1 && currentReward.Amount != 2 && currentReward.Amount != 3)
    {
        bool full_check1 = currentReward.Amount == 14;
        if(full_check1)
        {
            bool is_skill_full = ItemInventory.Instance.IsSkillFull();
            if(is_skill_full)
            {
                MessagePopup.SimpleMsg("#MSG_INVENTORY_IS_FULL", true);
                return;
            }
        }
        else
        {
            bool is_full = ItemInventory.Instance.IsFull();
            if(is_full)
            {
                MessagePopup.SimpleMsg("#MSG_INVENTORY_IS_FULL", true);
                return;
            }
        }
    }
    // The message is built and sent before the local grant below, so the gem, gold, key and herb
    // fields carry the counts from before this reward. ad_type is always 10 and value2 is always
    // 1.
    MessageDef.Send_Msg_C_ADReward msg_c_adreward = new MessageDef.Send_Msg_C_ADReward();
    msg_c_adreward.ad_type = 10;
    msg_c_adreward.value = currentReward.RewardId;
    msg_c_adreward.value2 = 1;
    msg_c_adreward.gem = GameContext.Options.GemBalance;
    msg_c_adreward.gold = GameContext.Options.CoinCount;
    msg_c_adreward.key = GameContext.Options.KeyCount;
    msg_c_adreward.herb = GameContext.Options.HerbCount;
    GameContext.LoginNetwork.Send(msg_c_adreward);
    // Stores the claim moment as a Unix timestamp of the current UTC time.
    GameContext.Options.Bonus = GameContext.UniversalTimeToUnixTimeStamp();
    // The attendance day wraps around. With a max day of 7, stage 6 becomes 7, and stage 7 becomes
    // 1.
    bool should_reset_attendance = GameDataTables.Instance.GetAttendanceMaxDay() <= GameContext.Options.StoryStage;
    if(should_reset_attendance)
    {
        // The reset uses >=, so a stage already past the maximum also returns to 1. For example,
        // with a max of 7, stage 9 becomes 1.
        GameContext.Options.StoryStage = 1;
    }
    else
    {
        GameContext.Options.StoryStage++;
    }
    // Amounts 0 to 3 and 16 add Currency to a balance, play a sound and fire EVENT_UpdateMoney.
    // Amounts 4 to 15 open RandomItemPanel. Any other Amount grants nothing here, but the server
    // message and the stage change have already happened.
    switch(currentReward.Amount)
    {
        case 0:
            GameContext.Options.CoinCount += currentReward.Currency;
            MessagePopup.SimpleRewardMsg("#MSG_GIVEGOLD", 0, currentReward.Currency, 0f);
            SoundManager.Instance.PlaySND("Money", 0f);
            EventDispatcher.Instance.FireEvent(false, "EVENT_UpdateMoney");
            break;
        case 1:
            GameContext.Options.GemBalance += currentReward.Currency;
            MessagePopup.SimpleRewardMsg("#MSG_GIVEGEM", 1, currentReward.Currency, 0f);
            SoundManager.Instance.PlaySND("Gem", 0f);
            EventDispatcher.Instance.FireEvent(false, "EVENT_UpdateMoney");
            break;
        case 2:
            GameContext.Options.KeyCount += currentReward.Currency;
            MessagePopup.SimpleRewardMsg("#MSG_GIVEKEY", 2, currentReward.Currency, 0f);
            SoundManager.Instance.PlaySND("Key", 0f);
            EventDispatcher.Instance.FireEvent(false, "EVENT_UpdateMoney");
            break;
        case 3:
            GameContext.Options.HerbCount += currentReward.Currency;
            MessagePopup.SimpleRewardMsg("#MSG_GIVEHERB", 3, currentReward.Currency, 0f);
            SoundManager.Instance.PlaySND("Herb", 0f);
            EventDispatcher.Instance.FireEvent(false, "EVENT_UpdateMoney");
            break;
        // For amounts 4 to 13, the slot kind is Amount plus 11. For example, 4 gives 15 and 13
        // gives 24. Currency is passed to the panel.
        case 4:
            UiPanel.Show("RandomItemPanel", (ItemSlot.SlotKind)15, (ChestPanel.OpenMode)2, currentReward.Currency);
            break;
        case 5:
            UiPanel.Show("RandomItemPanel", (ItemSlot.SlotKind)16, (ChestPanel.OpenMode)2, currentReward.Currency);
            break;
        case 6:
            UiPanel.Show("RandomItemPanel", (ItemSlot.SlotKind)17, (ChestPanel.OpenMode)2, currentReward.Currency);
            break;
        case 7:
            UiPanel.Show("RandomItemPanel", (ItemSlot.SlotKind)18, (ChestPanel.OpenMode)2, currentReward.Currency);
            break;
        case 8:
            UiPanel.Show("RandomItemPanel", (ItemSlot.SlotKind)19, (ChestPanel.OpenMode)2, currentReward.Currency);
            break;
        case 9:
            UiPanel.Show("RandomItemPanel", (ItemSlot.SlotKind)20, (ChestPanel.OpenMode)2, currentReward.Currency);
            break;
        case 10:
            UiPanel.Show("RandomItemPanel", (ItemSlot.SlotKind)21, (ChestPanel.OpenMode)2, currentReward.Currency);
            break;
        case 11:
            UiPanel.Show("RandomItemPanel", (ItemSlot.SlotKind)22, (ChestPanel.OpenMode)2, currentReward.Currency);
            break;
        case 12:
            UiPanel.Show("RandomItemPanel", (ItemSlot.SlotKind)23, (ChestPanel.OpenMode)2, currentReward.Currency);
            break;
        case 13:
            UiPanel.Show("RandomItemPanel", (ItemSlot.SlotKind)24, (ChestPanel.OpenMode)2, currentReward.Currency);
            break;
        case 14:
            // This is the only panel case that passes null instead of Currency.
            UiPanel.Show("RandomItemPanel", (ItemSlot.SlotKind)25, (ChestPanel.OpenMode)2, null);
            break;
        case 15:
            UiPanel.Show("RandomItemPanel", ItemSlot.SlotKind.RBT_COSTUME_RANDOM, (ChestPanel.OpenMode)2, currentReward.Currency);
            break;
        case 16:
            // This works like cases 0 to 3, but it credits ShardCount and labels the popup with
            // code 16.
            GameContext.Options.ShardCount += currentReward.Currency;
            MessagePopup.SimpleRewardMsg("#MSG_GIVESHARD", 16, currentReward.Currency, 0f);
            SoundManager.Instance.PlaySND("Shard", 0f);
            EventDispatcher.Instance.FireEvent(false, "EVENT_UpdateMoney");
            break;
    }
    UpdateState();
}
private void SetClaimedLook()
{
    // The TweenColor is disabled after the grey is set, so the icon keeps the grey instead of
    // being animated back to another colour.
    rewardIcon.SetColor(UnityEngine.Color.gray);
    ((UnityEngine.Behaviour)rewardIcon.GetComponent<TweenColor>()).enabled = false;
    DayLabel.SetColor(UnityEngine.Color.gray);
    UpdateState();
}
}
