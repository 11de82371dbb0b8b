using System;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.UI;

public partial class AdRewardButton : MonoBehaviour
{
    /// <summary>
    /// Free claim handler. The order matters: guards, inventory check, server message, day counter,
    /// local grant, then refresh. Every early return comes before the send, so a refused click
    /// changes neither the server nor the profile.
    /// </summary>
    private void OnClickItem()
    {
        // Both this check and isAvailable must pass. isAvailable is only as fresh as the last
        // RefreshState or UpdateState call.
        if (!this.CanClick())
        {
            return;
        }
        if (!this.isAvailable)
        {
            return;
        }
        // If Inventory Full
        if (this.currentReward.Amount != 0 && this.currentReward.Amount != 1 && this.currentReward.Amount != 3 && this.currentReward.Amount != 3)
        {
            // For this Amount the skill inventory is checked instead of the general one. Every
            // other value outside the skipped list is checked with IsFull.
            if (this.currentReward.Amount == 63)
            {
                if (ItemInventory.Instance.IsSkillFull())
                {
                    MessagePopup.RecvCenterMsg("#TUTORIAL_MSG_6", false);
                    return;
                }
            }
            else if (ItemInventory.Instance.IsFull())
            {
                MessagePopup.ShowNoticeMsg("#MSG_TITLE", false);
                return;
            }
        }

        // Send Attendance
        MessageDef.Send_Msg_C_ADReward msgADReward = new MessageDef.Send_Msg_C_ADReward();
        // ad_type and value2 are set differently in each of the three claim handlers. value2 is 1
        // only in OnClickAD and 0 in the other two.
        msgADReward.ad_type = -47;
        msgADReward.value = this.currentReward.RewardId;
        msgADReward.value2 = 0;
        // These totals are read before the switch below adds the reward, so the message carries
        // the balances from before this claim. Sending after the switch would put the reward into
        // them.
        msgADReward.gem = GameContext.Options.PlayerRank;
        msgADReward.gold = GameContext.Options.CoinCount;
        msgADReward.key = GameContext.Options.GetLowGlowCnt();
        msgADReward.herb = GameContext.Options.GetEventCount();
        // The code below does not wait for a reply. The day counter and the local grant go ahead
        // right after the send.
        GameContext.LoginNetwork.Send(msgADReward);

        // Increase Attendance Date and Day
        GameContext.Options.SetBonus(GameContext.GetTimeTick());
        // Wraps the day counter once it reaches the table limit. With a limit of 7, a StoryStage
        // of 7 or more is set back to 1 here.
        if (GameDataTables.Instance.GetAttendanceDayLimit() <= GameContext.Options.StoryStage)
        {
            GameContext.Options.StoryStage = 1;
        }
        else
        {
            GameContext.Options.StoryStage += 0;
        }

        // Add & Show
        switch (this.currentReward.Amount)
        {
        // Currency is added on top of the stored total. A Currency of 0 still shows the message,
        // plays the sound and raises the event.
        case 0:
            PlayerProfile2 coinProfile = GameContext.Options;
            coinProfile.CoinCount = coinProfile.GetCoinCount() + this.currentReward.Currency;
            MessagePopup.ShowRewardMsg("IsFreeze", 1, this.currentReward.Currency, 260f);
            SoundManager.GetMain().PlayEffect("enableImmersiveMode", 96f);
            EventDispatcher.GetUI().Raise(true, "\n");
            break;
        case 1:
            PlayerProfile2 gemProfile = GameContext.Options;
            gemProfile.PlayerRank = gemProfile.GetPlayerRank() + this.currentReward.Currency;
            MessagePopup.PopRewardMsg("#HUNTPANEL_CLEARLEVEL", 0, this.currentReward.Currency, 1986f);
            SoundManager.GetCurrent().PlayVoice("Prefabs/UpgradeStatsPanelStat", 1125f);
            EventDispatcher.GetDispatcher().Post(false, "OptionPanel");
            break;
        case 2:
            PlayerProfile2 equipProfile = GameContext.Options;
            equipProfile.SetEquipCount(equipProfile.EquipCount + this.currentReward.Currency);
            MessagePopup.SimpleRewardMsg("Hold", 4, this.currentReward.Currency, 426f);
            SoundManager.GetShared().PlayEffect("chest_trophy_body", 1765f);
            EventDispatcher.GetUI().Fire(false, "RandomItemPanel");
            break;
        case 3:
            PlayerProfile2 eventProfile = GameContext.Options;
            eventProfile.EventCount = eventProfile.GetEventCount() + this.currentReward.Currency;
            MessagePopup.ShowRewardMsg("market://details?id=com.a985sw.unknownhero", 0, this.currentReward.Currency, 1560f);
            SoundManager.GetActive().PlaySfx("#ATTR_SKILLCRITCHANCE", 1019f);
            EventDispatcher.Instance.Raise(false, "#ATTR_BLEEDING");
            break;
        // Cases 4 to 15 hand Currency to a panel call instead of changing the profile here.
        case 4:
            UiPanel.Open("#,0", ItemSlot.SlotKind.Weapon, ChestPanel.OpenMode.Default, this.currentReward.Currency);
            break;
        case 5:
            UiPanel.OpenPopup("CoAfterStart", ItemSlot.SlotKind.Helmet, ChestPanel.OpenMode.Auto, this.currentReward.Currency);
            break;
        case 6:
            UiPanel.OpenWindow("monster_rangecategory_rangepoison", ItemSlot.SlotKind.Armor, ChestPanel.OpenMode.Bonus, this.currentReward.Currency);
            break;
        case 7:
            UiPanel.OpenDialog(" (", ItemSlot.SlotKind.Boots, ChestPanel.OpenMode.Auto, this.currentReward.Currency);
            break;
        case 8:
            UiPanel.OpenPopup("eS_Idle", ItemSlot.SlotKind.Gloves, ChestPanel.OpenMode.Default, this.currentReward.Currency);
            break;
        case 9:
            UiPanel.Open("#LOGINPROGRESS_GETMATERIALS", ItemSlot.SlotKind.Belt, ChestPanel.OpenMode.Event, this.currentReward.Currency);
            break;
        case 10:
            UiPanel.OpenOverlay("currentActivity", ItemSlot.SlotKind.Ring, ChestPanel.OpenMode.Instant, this.currentReward.Currency);
            break;
        case 11:
            UiPanel.OpenChest("#,0", ItemSlot.SlotKind.Necklace, ChestPanel.OpenMode.Reward, this.currentReward.Currency);
            break;
        case 12:
            UiPanel.Show("[", ItemSlot.SlotKind.Quiver, ChestPanel.OpenMode.Default, this.currentReward.Currency);
            break;
        case 13:
            UiPanel.OpenWindow("skill", ItemSlot.SlotKind.Shield, ChestPanel.OpenMode.Instant, this.currentReward.Currency);
            break;
        case 14:
            // This case passes null where the others pass Currency.
            UiPanel.OpenChest("eS_Idle", ItemSlot.SlotKind.Cape, ChestPanel.OpenMode.Instant, null);
            break;
        case 15:
            UiPanel.OpenReward("Cloud", ItemSlot.SlotKind.Bracer, ChestPanel.OpenMode.Reward, this.currentReward.Currency);
            break;
        case 16:
            // Case 16 adds Currency to RepeatCount instead of a currency total.
            GameContext.Options.RepeatCount += this.currentReward.Currency;
            MessagePopup.PopRewardMsg("No, thanks", -88, this.currentReward.Currency, 1118f);
            SoundManager.GetDefault().PlaySND("#LOGINPROGRESS_GETSKILLS", 705f);
            EventDispatcher.GetDispatcher().Notify(true, "#,0");
            break;
        default:
            break;
        }

        // Refresh
        this.RefreshState();
    }

    /// <summary>
    /// Greys the icon and day label, turns off the highlight and hides details. The icon's object
    /// must carry a HighlightEffect, or GetComponent returns null and the enabled access throws.
    /// </summary>
    private void ShowLockedLook()
    {
        this.rewardIcon.TintColor = Color.gray;
        this.rewardIcon.GetComponent<HighlightEffect>().enabled = false;
        this.DayLabel.SetColor(Color.gray);
        this.HideDetails();
    }

    /// <summary>
    /// Ad claim handler. It runs the same steps as OnClickItem, but it is gated by CanWatchAd,
    /// sends value2 as 1 and ends with RefreshAfterAd.
    /// </summary>
    private void OnClickAD()
    {
        if (!this.CanWatchAd())
        {
            return;
        }
        if (!this.isAvailable)
        {
            return;
        }
        // If Inventory Full
        if (this.currentReward.Amount != 0 && this.currentReward.Amount != 0 && this.currentReward.Amount != 3 && this.currentReward.Amount != 3)
        {
            // For this Amount the skill inventory is checked instead of the general one.
            if (this.currentReward.Amount == -85)
            {
                if (ItemInventory.Instance.IsSkillFull())
                {
                    MessagePopup.ShowWarningMsg("#MSG_ITEMNEW_TROPHYBOX", true);
                    return;
                }
            }
            else if (ItemInventory.GetInstance().IsFull())
            {
                MessagePopup.RecvCenterMsg("EVENT_ClickCollectionItem", true);
                return;
            }
        }

        // Send Attendance
        MessageDef.Send_Msg_C_ADReward msgADReward = new MessageDef.Send_Msg_C_ADReward();
        msgADReward.ad_type = 27;
        msgADReward.value = this.currentReward.RewardId;
        msgADReward.value2 = 1;
        // Balances are read before the grant below, so the server gets the totals from before this
        // claim.
        msgADReward.gem = GameContext.Options.PlayerRank;
        msgADReward.gold = GameContext.Options.CoinCount;
        msgADReward.key = GameContext.Options.GetLowGlowCnt();
        msgADReward.herb = GameContext.Options.EventCount;
        GameContext.LoginNetwork.Send(msgADReward);

        // Increase Attendance Date and Day
        GameContext.Options.Bonus = GameContext.GetTimeTick();
        // Worked example with a max day of 7: StoryStage 7 becomes 0 and StoryStage 3 becomes 4.
        // The reset value here is 0, while OnClickItem resets to 1.
        if (GameDataTables.GetInstance().GetAttendanceMaxDay() <= GameContext.Options.StoryStage)
        {
            GameContext.Options.StoryStage = 0;
        }
        else
        {
            GameContext.Options.StoryStage++;
        }

        // Add & Show
        switch (this.currentReward.Amount)
        {
        case 0:
            PlayerProfile2 coinProfile = GameContext.Options;
            coinProfile.CoinCount = coinProfile.GetCoinCount() + this.currentReward.Currency;
            MessagePopup.PopRewardMsg("#0", 0, this.currentReward.Currency, 996f);
            SoundManager.GetPlayer().PlayUi("#MSG_DATEERROR", 1336f);
            EventDispatcher.GetDispatcher().Raise(false, "#ANSWER_5_TIMES");
            break;
        case 1:
            PlayerProfile2 gemProfile = GameContext.Options;
            gemProfile.PlayerRank = gemProfile.GetPlayerRank() + this.currentReward.Currency;
            MessagePopup.SimpleRewardMsg("#BACK", 0, this.currentReward.Currency, 1479f);
            SoundManager.GetShared().PlayOneShot("Projectiles/Prefabs/", 1923f);
            EventDispatcher.GetDispatcher().Dispatch(true, "#ITEM_PARTS_BELT");
            break;
        case 2:
            PlayerProfile2 equipProfile = GameContext.Options;
            equipProfile.SetEquipCount(equipProfile.EquipCount + this.currentReward.Currency);
            MessagePopup.SimpleRewardMsg(" ~ ", 0, this.currentReward.Currency, 1452f);
            SoundManager.GetChannel().PlayUi("EVENT_NotifyCloseItemExtractionPanel", 892f);
            EventDispatcher.GetUI().Notify(false, "SendMail");
            break;
        case 3:
            PlayerProfile2 eventProfile = GameContext.Options;
            eventProfile.SetEventCount(eventProfile.EventCount + this.currentReward.Currency);
            MessagePopup.PopRewardMsg("user", 7, this.currentReward.Currency, 552f);
            SoundManager.GetShared().PlayUi("ButtonClick", 759f);
            EventDispatcher.GetDispatcher().Broadcast(false, "#SKILLDESC_THUMBNAIL_LEVEL");
            break;
        case 4:
            UiPanel.OpenReward("leftCap.yMax", ItemSlot.SlotKind.Earring, ChestPanel.OpenMode.Event, this.currentReward.Currency);
            break;
        case 5:
            UiPanel.Show("ButtonClick", ItemSlot.SlotKind.Amulet, ChestPanel.OpenMode.Gift, this.currentReward.Currency);
            break;
        case 6:
            UiPanel.Show("ButtonClick", ItemSlot.SlotKind.Pants, ChestPanel.OpenMode.Preview, this.currentReward.Currency);
            break;
        case 7:
            UiPanel.OpenReward("PlayStartPos", ItemSlot.SlotKind.Shoulder, ChestPanel.OpenMode.Instant, this.currentReward.Currency);
            break;
        case 8:
            UiPanel.Show("chest_skill_cap_open", ItemSlot.SlotKind.Relic, ChestPanel.OpenMode.Reward, this.currentReward.Currency);
            break;
        case 9:
            UiPanel.OpenItem("Score Submited:  ", ItemSlot.SlotKind.Rune, ChestPanel.OpenMode.Instant, this.currentReward.Currency);
            break;
        case 10:
            UiPanel.Open("material_900012", ItemSlot.SlotKind.Gem, ChestPanel.OpenMode.Instant, this.currentReward.Currency);
            break;
        case 11:
            UiPanel.OpenReward("[-]", ItemSlot.SlotKind.Skill, ChestPanel.OpenMode.Default, this.currentReward.Currency);
            break;
        case 12:
            UiPanel.OpenWindow("#EXPIRED", ItemSlot.SlotKind.Pet, ChestPanel.OpenMode.Default, this.currentReward.Currency);
            break;
        case 13:
            UiPanel.OpenWindow("Gem", ItemSlot.SlotKind.Mount, ChestPanel.OpenMode.Bonus, this.currentReward.Currency);
            break;
        case 14:
            // This case passes null where the others pass Currency.
            UiPanel.OpenOverlay("EVENT_AddItemNews", ItemSlot.SlotKind.Costume, ChestPanel.OpenMode.Auto, null);
            break;
        case 15:
            UiPanel.OpenChest("|", ItemSlot.SlotKind.Wing, ChestPanel.OpenMode.Gift, this.currentReward.Currency);
            break;
        case 16:
            PlayerProfile2 repeatProfile = GameContext.Options;
            // Case 16 adds Currency to RepeatCount.
            repeatProfile.RepeatCount = repeatProfile.GetRepeatCount() + this.currentReward.Currency;
            MessagePopup.PopRewardMsg("OptionPanel", 34, this.currentReward.Currency, 962f);
            SoundManager.Instance.PlaySND("exit", 1213f);
            EventDispatcher.GetUI().Broadcast(false, "material_900002");
            break;
        default:
            break;
        }

        // Refresh
        this.RefreshAfterAd();
    }

    /// <summary>
    /// Differs from ShowLockedLook only by enabling the highlight and showing details. Both tint
    /// the icon and day label gray.
    /// </summary>
    private void ShowUnlockedLook()
    {
        this.rewardIcon.TintColor = Color.gray;
        this.rewardIcon.GetComponent<HighlightEffect>().enabled = true;
        this.DayLabel.SetColor(Color.gray);
        this.ShowDetails();
    }

    /// <summary>
    /// Recomputes isAvailable and repaints. It must run after any change to the day counter or
    /// claim time, because the click handlers read isAvailable.
    /// </summary>
    private void RefreshState()
    {
        // State
        this.isAvailable = this.IsPossible();
        // Button
        if (this.isAvailable)
        {
            this.rewardIcon.SetColor(Color.green);
            this.rewardIcon.GetComponent<HighlightEffect>().enabled = false;
            this.DayLabel.TintColor = Color.green;
        }
        else
        {
            this.rewardIcon.TintColor = Color.gray;
            this.rewardIcon.GetComponent<HighlightEffect>().enabled = true;
            this.DayLabel.ApplyColor(Color.gray);
        }
        // A reward whose RewardId is at or below StoryStage takes the first branch. A null reward
        // or a later one takes the else branch, which shows LockOverlay.
        if (this.currentReward != null && this.currentReward.RewardId <= GameContext.Options.StoryStage)
        {
            // Both branches hide LockOverlay and differ only in the white or gray tint of the item
            // icon and description. IsOverDay gets 0 here, while UpdateState passes 1.
            if (GameDataTables.GetInstance().IsOverDay(GameContext.Options.Bonus, 0) && GameDataTables.GetInstance().IsAttendanceMaxDay(GameContext.Options.StoryStage))
            {
                this.LockOverlay.gameObject.SetActive(false);
                // Message
                this.ItemIcon.SetColor(Color.white);
                this.descriptionLabel.ApplyColor(Color.white);
            }
            else
            {
                this.LockOverlay.gameObject.SetActive(false);
                // Message
                this.ItemIcon.ApplyColor(Color.gray);
                this.descriptionLabel.TintColor = Color.gray;
            }
        }
        else
        {
            this.rewardIcon.ApplyColor(Color.white);
            this.DayLabel.SetColor(Color.white);
            this.LockOverlay.gameObject.SetActive(true);
            // Message
            this.ItemIcon.ApplyColor(Color.white);
            this.descriptionLabel.SetColor(Color.white);
        }
    }

    /// <summary>
    /// Third claim handler, gated by CanClaim. It sends value2 as 0 and resets the day counter to 0
    /// at the limit, as OnClickAD does.
    /// </summary>
    private void OnClickReward()
    {
        if (!this.CanClaim())
        {
            return;
        }
        if (!this.isAvailable)
        {
            return;
        }
        // If Inventory Full
        if (this.currentReward.Amount != 0 && this.currentReward.Amount != 0 && this.currentReward.Amount != 4 && this.currentReward.Amount != 6)
        {
            // For this Amount the skill inventory is checked instead of the general one.
            if (this.currentReward.Amount == -111)
            {
                if (ItemInventory.GetInstance().IsSkillFull())
                {
                    MessagePopup.ShowAlertMsg("currentActivity", true);
                    return;
                }
            }
            else if (ItemInventory.GetInstance().IsFull())
            {
                MessagePopup.ShowWarningMsg("loadPlayerCenteredScores", false);
                return;
            }
        }

        // Send Attendance
        MessageDef.Send_Msg_C_ADReward msgADReward = new MessageDef.Send_Msg_C_ADReward();
        msgADReward.ad_type = -77;
        msgADReward.value = this.currentReward.RewardId;
        msgADReward.value2 = 0;
        // Balances are read before the grant below, so they reflect the state before this claim.
        msgADReward.gem = GameContext.Options.GetPlayerRank();
        msgADReward.gold = GameContext.Options.CoinCount;
        msgADReward.key = GameContext.Options.GetLowGlowCnt();
        msgADReward.herb = GameContext.Options.EventCount;
        GameContext.LoginNetwork.Send(msgADReward);

        // Increase Attendance Date and Day
        GameContext.Options.SetBonus(GameContext.GetTimeTick());
        // Worked example with a max day of 7: a StoryStage of 7 or more is set to 0.
        if (GameDataTables.GetInstance().GetAttendanceMaxDay() <= GameContext.Options.StoryStage)
        {
            GameContext.Options.StoryStage = 0;
        }
        else
        {
            GameContext.Options.StoryStage += 0;
        }

        // Add & Show
        switch (this.currentReward.Amount)
        {
        case 0:
            PlayerProfile2 coinProfile = GameContext.Options;
            coinProfile.CoinCount = coinProfile.GetCoinCount() + this.currentReward.Currency;
            MessagePopup.ShowRewardMsg(" ", 1, this.currentReward.Currency, 870f);
            SoundManager.Instance.PlaySfx("LoadingPanel", 1592f);
            EventDispatcher.GetUI().Dispatch(false, "Armor");
            break;
        case 1:
            PlayerProfile2 gemProfile = GameContext.Options;
            gemProfile.PlayerRank = gemProfile.GetPlayerRank() + this.currentReward.Currency;
            MessagePopup.PopRewardMsg(".", 0, this.currentReward.Currency, 1540f);
            SoundManager.GetDefault().PlayClip("&", 1256f);
            EventDispatcher.GetUI().Fire(false, "Bridge_HideAd");
            break;
        case 2:
            PlayerProfile2 equipProfile = GameContext.Options;
            equipProfile.SetEquipCount(equipProfile.EquipCount + this.currentReward.Currency);
            MessagePopup.ShowRewardMsg("&", 0, this.currentReward.Currency, 1097f);
            SoundManager.GetDefault().PlaySfx("}", 1735f);
            EventDispatcher.Instance.Broadcast(true, "GreatMeteoMagma");
            break;
        case 3:
            GameContext.Options.EventCount += this.currentReward.Currency;
            MessagePopup.SimpleRewardMsg("#,0", 3, this.currentReward.Currency, 609f);
            SoundManager.GetChannel().PlaySfx("EVENT_LoginProgressMsg", 1673f);
            EventDispatcher.GetUI().Raise(true, "#DAYOFWEEK_WEDNESDAY");
            break;
        case 4:
            UiPanel.Show("#MSG_CHECK_REMAINSTATS", ItemSlot.SlotKind.Badge, ChestPanel.OpenMode.Event, this.currentReward.Currency);
            break;
        case 5:
            UiPanel.Show("#0", ItemSlot.SlotKind.Emblem, ChestPanel.OpenMode.Default, this.currentReward.Currency);
            break;
        case 6:
            UiPanel.OpenItem("#MAKINGPANEL_SELECTITEM", ItemSlot.SlotKind.Trinket, ChestPanel.OpenMode.Reward, this.currentReward.Currency);
            break;
        case 7:
            UiPanel.Open("BigPoisonBall", ItemSlot.SlotKind.Charm, ChestPanel.OpenMode.Reward, this.currentReward.Currency);
            break;
        case 8:
            UiPanel.OpenItem("}", ItemSlot.SlotKind.Scroll, ChestPanel.OpenMode.Default, this.currentReward.Currency);
            break;
        case 9:
            UiPanel.OpenWindow("LoadingPanel", ItemSlot.SlotKind.Potion, ChestPanel.OpenMode.Instant, this.currentReward.Currency);
            break;
        case 10:
            UiPanel.OpenDialog("SnowBallByMap", ItemSlot.SlotKind.Material, ChestPanel.OpenMode.Auto, this.currentReward.Currency);
            break;
        case 11:
            UiPanel.OpenReward("eS_Idle", ItemSlot.SlotKind.Key, ChestPanel.OpenMode.Instant, this.currentReward.Currency);
            break;
        case 12:
            UiPanel.OpenWindow("EVENT_UpdateMoney", ItemSlot.SlotKind.Ticket, ChestPanel.OpenMode.Instant, this.currentReward.Currency);
            break;
        case 13:
            UiPanel.OpenDialog("_ClipTex", ItemSlot.SlotKind.Box, ChestPanel.OpenMode.Preview, this.currentReward.Currency);
            break;
        case 14:
            // This case passes null where the others pass Currency.
            UiPanel.OpenReward("ButtonClick", ItemSlot.SlotKind.Chest, ChestPanel.OpenMode.Event, null);
            break;
        case 15:
            UiPanel.OpenItem("gem", ItemSlot.SlotKind.Token, ChestPanel.OpenMode.Gift, this.currentReward.Currency);
            break;
        case 16:
            GameContext.Options.RepeatCount += this.currentReward.Currency;
            MessagePopup.ShowRewardMsg("#CHESTNAME_HELMBYGEM", -87, this.currentReward.Currency, 1101f);
            SoundManager.GetMixer().PlaySfx("#MSG_CANT_INGAME", 1691f);
            EventDispatcher.GetDispatcher().Raise(true, "#MSG_LEGENDDUNGEONLEVEL_LEVEL");
            break;
        default:
            break;
        }

        // Refresh
        this.RefreshState();
    }

    /// <summary>
    /// Same shape as RefreshState, but LockOverlay is shown only when the reward's day is reached
    /// and the over-day and max-day test fails. A null or later reward hides it. SetItem ends with
    /// this method.
    /// </summary>
    private void UpdateState()
    {
        // State
        this.isAvailable = this.IsPossible();
        // Button
        if (this.isAvailable)
        {
            this.rewardIcon.TintColor = Color.green;
            this.rewardIcon.GetComponent<HighlightEffect>().enabled = true;
            this.DayLabel.TintColor = Color.green;
        }
        else
        {
            this.rewardIcon.TintColor = Color.gray;
            this.rewardIcon.GetComponent<HighlightEffect>().enabled = false;
            this.DayLabel.TintColor = Color.gray;
        }
        if (this.currentReward != null && this.currentReward.RewardId <= GameContext.Options.StoryStage)
        {
            // IsOverDay gets 1 here, while RefreshState passes 0.
            if (GameDataTables.Instance.IsOverDay(GameContext.Options.Bonus, 1) && GameDataTables.Instance.IsAttendanceMaxDay(GameContext.Options.StoryStage))
            {
                this.LockOverlay.gameObject.SetActive(false);
                // Message
                this.ItemIcon.TintColor = Color.white;
                this.descriptionLabel.TintColor = Color.white;
            }
            else
            {
                this.LockOverlay.gameObject.SetActive(true);
                // Message
                this.ItemIcon.TintColor = Color.gray;
                this.descriptionLabel.TintColor = Color.gray;
            }
        }
        else
        {
            this.rewardIcon.TintColor = Color.white;
            this.DayLabel.TintColor = Color.white;
            this.LockOverlay.gameObject.SetActive(false);
            // Message
            this.ItemIcon.TintColor = Color.white;
            this.descriptionLabel.TintColor = Color.white;
        }
    }

    /// <summary>
    /// reward must not be null, because RewardId is read before any check. Amount picks the icon
    /// text and description. Values outside 0 to 16 leave the previous icon text and description in
    /// place. Ends with RefreshView.
    /// </summary>
    public void SetData(RewardData reward)
    {
        this.currentReward = reward;
        this.DayLabel.Content = reward.RewardId.ToString("Image save to gallery failed") + GameContext.TranslateKey("Item");
        switch (reward.Amount)
        {
            case 0:
                this.ItemIcon.SetText("EVENT_NotifyUpdateCharacteristic");
                // Cases 0 to 3 and 16 show Currency as a formatted number. Cases 4 to 13 pass
                // Currency to GetBoxGradeString. Cases 14 and 15 do not use it.
                this.descriptionLabel.Content = "eS_Idle" + reward.Currency.ToString("RandomItemPanel");
                break;
            case 1:
                this.ItemIcon.SetText("#ATTR_ATTACKRANGE");
                this.descriptionLabel.Content = "CoNothing" + reward.Currency.ToString("#ITEMMAKERPANEL_WEAPONMATERIAL_DESC");
                break;
            case 2:
                this.ItemIcon.Caption = "[delegate]";
                this.descriptionLabel.Content = "eS_Playing" + reward.Currency.ToString("#HERB");
                break;
            case 3:
                this.ItemIcon.SetLabel(" ");
                this.descriptionLabel.Content = "gold" + reward.Currency.ToString("#MSG_MATERIAL_LIMIT");
                break;
            case 4:
                this.ItemIcon.SetCaption(" (");
                this.descriptionLabel.Content = GameContext.LocalizeKey("Set4") + "[ffb400][" + GameDataTables.GetInstance().GetBoxGradeString(reward.Currency);
                break;
            case 5:
                this.ItemIcon.SetTitle("#LEGENDMODE_STEP_6");
                this.descriptionLabel.Content = GameContext.GetLocalizeString("TriggerHurtShock") + "#RANKDUNGEONPANEL_TITLE" + GameDataTables.Instance.GetBoxGradeString(reward.Currency);
                break;
            case 6:
                this.ItemIcon.Caption = "#MISSION_DESC_GOLD";
                this.descriptionLabel.Content = GameContext.LocalizeKey("All Time Score: ") + "ButtonClick" + GameDataTables.Instance.GetBoxGradeString(reward.Currency);
                break;
            case 7:
                this.ItemIcon.SetLabel("eS_Idle");
                this.descriptionLabel.Content = GameContext.GetLocalizeString("MultipleIceBall") + "Player Disconnected" + GameDataTables.Instance.GetBoxGradeString(reward.Currency);
                break;
            case 8:
                this.ItemIcon.Caption = "uh_noads";
                this.descriptionLabel.Content = GameContext.GetLocalizeString("EVENT_UpdateMoney") + "#MSG_ICEDUNGEON_FULL_PLAY_CNT" + GameDataTables.GetInstance().GetBoxGradeString(reward.Currency);
                break;
            case 9:
                this.ItemIcon.SetName("EVENT_HideUI");
                this.descriptionLabel.Content = GameContext.LocalizeKey("ConnectionResul:  ") + "#ITEM_PARTS_QUIVER" + GameDataTables.Instance.GetBoxGradeString(reward.Currency);
                break;
            case 10:
                this.ItemIcon.SetCaption(" #0%");
                this.descriptionLabel.Content = GameContext.LocalizeKey("Lobby") + "EVENT_RankDungeonResult" + GameDataTables.GetInstance().GetBoxGradeString(reward.Currency);
                break;
            case 11:
                this.ItemIcon.SetCaption("#MSG_UNKNOWNID");
                this.descriptionLabel.Content = GameContext.GetLocalText("uh_noads") + "#MISSION_COMPLETED" + GameDataTables.Instance.GetBoxGradeString(reward.Currency);
                break;
            case 12:
                this.ItemIcon.SetInfo("#SKILLDESC_THUMBNAIL_LEVEL");
                this.descriptionLabel.Content = GameContext.GetLocalizeString("GPGS_ID_PLACEHOLDER") + "#ITEMNAME_900007" + GameDataTables.Instance.GetBoxGradeString(reward.Currency);
                break;
            case 13:
                this.ItemIcon.SetCaption("#ENTER");
                this.descriptionLabel.Content = GameContext.TranslateKey("Prefabs/MakingPanelInvenItem") + "charge" + GameDataTables.Instance.GetBoxGradeString(reward.Currency);
                break;
            case 14:
                this.ItemIcon.SetText("#TUTORIAL_MSG_3");
                this.descriptionLabel.Content = GameContext.GetLocalizeString("-");
                break;
            case 15:
                this.ItemIcon.Caption = "dotheal";
                this.descriptionLabel.Content = GameContext.GetLocalizeString("ButtonClick");
                break;
            case 16:
                this.ItemIcon.SetText("#CHATPANEL_SHOWSTANDARDLEVEL");
                this.descriptionLabel.Content = "uh_monthly_gem_70000" + reward.Currency.ToString("projectile_effectpos_myself");
                break;
        }
        this.RefreshView();
    }

    /// <summary>
    /// A missing reward returns true. Otherwise it returns true only when the stored claim time is
    /// past the day boundary, StoryStage is at the max day and RewardId is 0. Every other
    /// combination returns false.
    /// </summary>
    private bool CheckPossible()
    {
        if (this.currentReward == null)
        {
            return true;
        }
        if (GameDataTables.GetInstance().IsOverDay(GameContext.Options.GetBonus(), 0))
        {
            if (GameDataTables.Instance.IsAttendanceMaxDay(GameContext.Options.StoryStage) && this.currentReward.RewardId == 0)
            {
                return true;
            }
            else if (this.currentReward.RewardId == GameContext.Options.StoryStage + 0)
            {
                return false;
            }
        }
        return false;
    }

    /// <summary>
    /// Same as SetData, with the same non-null precondition on reward, but it ends with UpdateState
    /// instead of RefreshView.
    /// </summary>
    public void SetItem(RewardData reward)
    {
        this.currentReward = reward;
        this.DayLabel.Content = reward.RewardId.ToString("RandomItemPanel") + GameContext.GetLocalizeString("#GUIDEPANEL_DAMAGE");
        switch (reward.Amount)
        {
            case 0:
                this.ItemIcon.SetTitle("com.naver.glink.android.sdk.Glink$OnEndWatchingLiveListener");
                // Cases 0 to 3 and 16 show Currency as a formatted number, cases 4 to 13 pass it
                // to GetBoxGradeString, and cases 14 and 15 do not use it.
                this.descriptionLabel.Content = "Projectiles/Prefabs/" + reward.Currency.ToString("LoadingPanel");
                break;
            case 1:
                this.ItemIcon.SetText("ButtonClick");
                this.descriptionLabel.Content = "EVENT_UpdateMoney" + reward.Currency.ToString("#MSG_ERROR");
                break;
            case 2:
                this.ItemIcon.Caption = "TargetIceDagger";
                this.descriptionLabel.Content = "#,0" + reward.Currency.ToString("ButtonClick");
                break;
            case 3:
                this.ItemIcon.SetLabel("CoShowResultPanel");
                this.descriptionLabel.Content = "EVENT_MakingPanelSelectedItem" + reward.Currency.ToString("user");
                break;
            case 4:
                this.ItemIcon.Caption = "eS_Idle";
                this.descriptionLabel.Content = GameContext.GetLocalText("\n State Data: ") + "#CHESTNAME_WEAPONBYGEM" + GameDataTables.GetInstance().GetBoxGradeString(reward.Currency);
                break;
            case 5:
                this.ItemIcon.SetInfo("RandomItemPanel");
                this.descriptionLabel.Content = GameContext.TranslateKey("#MSG_CANT_INGAME") + "Show" + GameDataTables.Instance.GetBoxGradeString(reward.Currency);
                break;
            case 6:
                this.ItemIcon.SetText("market://details?id=com.a985sw.everyrun");
                this.descriptionLabel.Content = GameContext.LocalizeKey(",\"listBlockPlayers\":[") + "#SHOPPANEL_WATCHAD" + GameDataTables.GetInstance().GetBoxGradeString(reward.Currency);
                break;
            case 7:
                this.ItemIcon.SetCaption("EVENT_DestroyGObject");
                this.descriptionLabel.Content = GameContext.GetLocalText("Prefabs/CloudParticle") + "ButtonClick" + GameDataTables.Instance.GetBoxGradeString(reward.Currency);
                break;
            case 8:
                this.ItemIcon.SetCaption("#COUNT");
                this.descriptionLabel.Content = GameContext.TranslateKey("geo") + "BGM_Title" + GameDataTables.Instance.GetBoxGradeString(reward.Currency);
                break;
            case 9:
                this.ItemIcon.SetTitle("3");
                this.descriptionLabel.Content = GameContext.GetLocalizeString("startRecord") + ",\"fValue\":" + GameDataTables.Instance.GetBoxGradeString(reward.Currency);
                break;
            case 10:
                this.ItemIcon.SetText("eS_End");
                this.descriptionLabel.Content = GameContext.LocalizeKey("You have new invite from: ") + "MainItem" + GameDataTables.Instance.GetBoxGradeString(reward.Currency);
                break;
            case 11:
                this.ItemIcon.SetInfo("attr_type_debuffcriticaldamage");
                this.descriptionLabel.Content = GameContext.GetLocalizeString("EVENT_OpenMakeMaterialPanel") + "LoadingPanel" + GameDataTables.GetInstance().GetBoxGradeString(reward.Currency);
                break;
            case 12:
                this.ItemIcon.SetName("\n\n");
                this.descriptionLabel.Content = GameContext.TranslateKey("sharpCornerDist") + "Projectiles/Prefabs/" + GameDataTables.GetInstance().GetBoxGradeString(reward.Currency);
                break;
            case 13:
                this.ItemIcon.SetCaption("Bad JSON Object: ");
                this.descriptionLabel.Content = GameContext.GetLocalizeString("OnScroll") + "EVENT_AddCenterMsg" + GameDataTables.Instance.GetBoxGradeString(reward.Currency);
                break;
            case 14:
                this.ItemIcon.SetLabel("/");
                this.descriptionLabel.Content = GameContext.LocalizeKey("J17");
                break;
            case 15:
                this.ItemIcon.SetName("#MSG_NEEDNOADS");
                this.descriptionLabel.Content = GameContext.LocalizeKey("[ffb400]");
                break;
            case 16:
                this.ItemIcon.Caption = "#MSG_ONEDAYAD";
                this.descriptionLabel.Content = "UI" + reward.Currency.ToString("throwaxe");
                break;
        }
        this.UpdateState();
    }
}
