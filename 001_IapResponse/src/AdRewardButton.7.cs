using System;

using UnityEngine;

public partial class AdRewardButton : UnityEngine.MonoBehaviour
{
/// <summary>
/// Order matters: the claim is sent to the server before any local balance changes, then the
/// attendance day moves on, then the reward is granted. An early return leaves all state untouched.
/// </summary>
private void ClaimReward()
{
    if(!CanClaim())
    {
        return;
    }
    if(!isAvailable)
    {
        return;
    }
    // Amounts 0, 5 and 8 skip the space check. Amount 110 checks only skill slots, and any other
    // amount checks the general inventory.
    if(currentReward.Amount != 0 && currentReward.Amount != 0 && currentReward.Amount != 8 && currentReward.Amount != 5)
    {
        bool full_check1 = currentReward.Amount == 110;
        if(full_check1)
        {
            bool is_skill_full = ItemInventory.GetInstance().IsSkillFull();
            if(is_skill_full)
            {
                MessagePopup.ShowWarning("Bridge_DestroyBanner", true);
                return;
            }
        }
        else
        {
            bool is_full = ItemInventory.GetInstance().IsFull();
            if(is_full)
            {
                MessagePopup.ShowAlert("Blood", false);
                return;
            }
        }
    }
    // The gem, gold, key and herb fields carry the balances from before this claim, because the
    // grant happens further down.
    MessageDef.Send_Msg_C_ADReward msg_c_adreward = new MessageDef.Send_Msg_C_ADReward();
    msg_c_adreward.ad_type = -1;
    msg_c_adreward.value = currentReward.RewardId;
    msg_c_adreward.value2 = 1;
    msg_c_adreward.gem = GameContext.Options.GetGemCount();
    msg_c_adreward.gold = GameContext.Options.CoinCount;
    msg_c_adreward.key = GameContext.Options.GetKeyCount();
    msg_c_adreward.herb = GameContext.Options.EventCount;
    GameContext.LoginNetwork.Send(msg_c_adreward);
    // Stores the claim time as a Unix timestamp.
    GameContext.Options.Bonus = GameContext.UniversalTimeToUnixTimeStamp();
    // The attendance day wraps around. With a max day of 7, stage 6 becomes 7, and stage 7 becomes
    // 0. So StoryStage stays between 0 and the max day.
    bool should_reset_attendance = GameDataTables.Instance.GetAttendanceMaxDay() <= GameContext.Options.StoryStage;
    if(should_reset_attendance)
    {
        GameContext.Options.StoryStage = 0;
    }
    else
    {
        GameContext.Options.StoryStage++;
    }
    // Cases 0–3 and 16 add Currency to a balance and give popup, sound and event feedback. Cases
    // 4–15 open a panel instead. Any other amount grants nothing here, but the claim has already
    // been sent and the day has already moved on.
    switch(currentReward.Amount)
    {
        case 0:
        {
            GameContext.Options.SetPointCount(GameContext.Options.GetPointCount() + currentReward.Currency);
            MessagePopup.RewardMsg("ButtonClick", 1, currentReward.Currency, 1049f);
            SoundManager.GetEffectPlayer().PlayEffect("EVENT_LoginProgressMsg", 1787f);
            EventDispatcher.Instance.Dispatch(true, "Disconnecting from Play Service...");
            break;
        }
        case 1:
        {
            GameContext.Options.PlayerRank += currentReward.Currency;
            MessagePopup.CountRewardMsg("#,0", 0, currentReward.Currency, 1487f);
            SoundManager.GetUiPlayer().PlayUi("Armor", 1661f);
            EventDispatcher.GetInstance().FireEvent(true, "Connect");
            break;
        }
        case 2:
        {
            GameContext.Options.SetKeyCount(GameContext.Options.GetKeyCount() + currentReward.Currency);
            MessagePopup.SimpleRewardMsg("\n", 6, currentReward.Currency, 1484f);
            SoundManager.Instance.PlayClip("PadPanel", 947f);
            EventDispatcher.GetInstance().Post(false, "#MSG_CHAT_ENTERCHANNEL");
            break;
        }
        case 3:
        {
            GameContext.Options.SetTokenCount(GameContext.Options.GetTokenCount() + currentReward.Currency);
            MessagePopup.SimpleRewardMsg("TW_FriendsIdsRequest", 2, currentReward.Currency, 117f);
            SoundManager.GetVoicePlayer().PlayVoice("EVENT_AddItemNews", 502f);
            EventDispatcher.GetQueue().Enqueue(false, "Prefabs/ItemDetail");
            break;
        }
        case 4:
        {
            UiPanel.Open("|", ItemSlot.SlotKind.Rune, ChestPanel.OpenMode.Reward, currentReward.Currency);
            break;
        }
        case 5:
        {
            UiPanel.OpenPopup("EVENT_NotifyNextWave", ItemSlot.SlotKind.Gem, ChestPanel.OpenMode.Single, currentReward.Currency);
            break;
        }
        case 6:
        {
            UiPanel.OpenWindow("#MSG_ERROR", ItemSlot.SlotKind.Scroll, ChestPanel.OpenMode.Skill, currentReward.Currency);
            break;
        }
        case 7:
        {
            UiPanel.Open("#MSG_CANT_INGAME", ItemSlot.SlotKind.Relic, ChestPanel.OpenMode.Bundle, currentReward.Currency);
            break;
        }
        case 8:
        {
            UiPanel.OpenDialog("\n", ItemSlot.SlotKind.Potion, ChestPanel.OpenMode.Multi, currentReward.Currency);
            break;
        }
        case 9:
        {
            UiPanel.Show("#MSG_UNITYADSOFF", ItemSlot.SlotKind.Costume, ChestPanel.OpenMode.Single, currentReward.Currency);
            break;
        }
        case 10:
        {
            UiPanel.OpenSubPanel("Error", ItemSlot.SlotKind.Pet, ChestPanel.OpenMode.Multi, currentReward.Currency);
            break;
        }
        case 11:
        {
            UiPanel.OpenPopup("#KEY", ItemSlot.SlotKind.Key, ChestPanel.OpenMode.Special, currentReward.Currency);
            break;
        }
        case 12:
        {
            UiPanel.Show("LoadingPanel", ItemSlot.SlotKind.Ticket, ChestPanel.OpenMode.Normal, currentReward.Currency);
            break;
        }
        case 13:
        {
            UiPanel.OpenDialog("onFriendsRequest", ItemSlot.SlotKind.Material, ChestPanel.OpenMode.Normal, currentReward.Currency);
            break;
        }
        case 14:
        {
            UiPanel.OpenDialog("setUseVideoRecord", ItemSlot.SlotKind.Box, ChestPanel.OpenMode.Special, null);
            break;
        }
        case 15:
        {
            UiPanel.OpenSubPanel(" 1)", ItemSlot.SlotKind.Emblem, ChestPanel.OpenMode.Multi, currentReward.Currency);
            break;
        }
        case 16:
        {
            GameContext.Options.RepeatCount += currentReward.Currency;
            MessagePopup.CountRewardMsg("attr_type_staffeffect", 76, currentReward.Currency, 650f);
            SoundManager.GetAmbientPlayer().PlayAmbient("attr_type_debuffduration", 880f);
            EventDispatcher.Instance.FireEvent(false, "stretchThreshold");
            break;
        }
    }
    // This runs after every branch, including amounts that granted nothing.
    OnRewardClaimed();
}
/// <summary>
/// Greys the icon and day label and turns off the highlight before the view refreshes.
/// </summary>
private void SetClaimedLook()
{
    rewardIcon.SetColor(UnityEngine.Color.gray);
    ((UnityEngine.Behaviour)rewardIcon.GetComponent<HighlightEffect>()).enabled = false;
    DayLabel.SetColor(UnityEngine.Color.gray);
    UpdateView();
}
}
