/*
 * Runs one slot of a day-based claim list. SetData or SetItem stores a RewardData in
 * currentReward, fills the icon, day label and description, and then repaints through UpdateState.
 * The three click handlers share one claim path. Each checks IsPossible and the cached isAvailable
 * flag and refuses when the relevant inventory is full. It then sends a Send_Msg_C_ADReward with
 * the pre-claim balances, stamps Options.Bonus, advances or wraps Options.StoryStage, grants the
 * reward or opens RandomItemPanel, and repaints. The handlers read currentReward once past their
 * guards, so SetData or SetItem has to run before a click can claim anything.
 */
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
        if (!this.IsPossible())
        {
            return;
        }
        // The cached flag is checked after the live call, so both the repaint-time answer and the
        // current answer must agree before anything else happens.
        if (!this.isAvailable)
        {
            return;
        }
        // If Inventory Full
        if (this.currentReward.Amount != 0 && this.currentReward.Amount != 1 && this.currentReward.Amount != 2 && this.currentReward.Amount != 3)
        {
            // For this Amount the skill inventory is checked instead of the general one. Every
            // other value outside the skipped list is checked with IsFull.
            if (this.currentReward.Amount == 14)
            {
                // Amount 14 is the case that SetData draws with the chest_skill sprite and that
                // the switch below opens with a null last argument, so this branch asks
                // IsSkillFull rather than IsFull.
                if (ItemInventory.Instance.IsSkillFull())
                {
                    MessagePopup.SimpleMsg("#MSG_INVENTORY_IS_FULL", true);
                    return;
                }
            }
            else if (ItemInventory.Instance.IsFull())
            {
                // Example: a shard reward with Amount 16 is outside the 0 to 3 list, so it is
                // refused here when IsFull returns true, even though the switch below adds it to
                // ShardCount rather than to ItemInventory.
                MessagePopup.SimpleMsg("#MSG_INVENTORY_IS_FULL", true);
                return;
            }
        }

        // Send Attendance
        MessageDef.Send_Msg_C_ADReward msgADReward = new MessageDef.Send_Msg_C_ADReward();
        // value2 is 1 only in OnClickAD and 0 in the other two.
        msgADReward.ad_type = 10;
        // value carries the reward's RewardId, the same number SetData prints in DayLabel, so the
        // message names the claimed day's reward.
        msgADReward.value = this.currentReward.RewardId;
        msgADReward.value2 = 0;
        // These totals are read before the switch below adds the reward, so the message carries
        // the balances from before this claim. Sending after the switch would put the reward into
        // them.
        msgADReward.gem = GameContext.Options.GemBalance;
        msgADReward.gold = GameContext.Options.CoinCount;
        msgADReward.key = GameContext.Options.KeyCount;
        // ShardCount is not among the four totals placed in the message, although the Amount 16
        // case below changes it.
        msgADReward.herb = GameContext.Options.HerbCount;
        // The code below does not wait for a reply. The day counter and the local grant go ahead
        // right after the send.
        GameContext.LoginNetwork.Send(msgADReward);

        // Increase Attendance Date and Day
        GameContext.Options.Bonus = GameContext.UniversalTimeToUnixTimeStamp();
        // Wraps the day counter once it reaches the table limit. With a limit of 7, a StoryStage
        // of 7 or more is set back to 1 here.
        if (GameDataTables.Instance.GetAttendanceMaxDay() <= GameContext.Options.StoryStage)
        {
            // After this reset only rewards with RewardId 1 or less are at or below StoryStage,
            // which is the test the repaint uses to pick the reached look.
            GameContext.Options.StoryStage = 1;
        }
        else
        {
            // Example: StoryStage 3 becomes 4, and the reward with RewardId 4 joins the reached
            // slots in the next repaint.
            GameContext.Options.StoryStage += 1;
        }

        // Add & Show
        switch (this.currentReward.Amount)
        {
        // Currency is added on top of the stored total. A Currency of 0 still shows the message,
        // plays the sound and raises the event.
        case 0:
            // Cases 0 to 3 and 16 change a profile counter directly. The inventory check above
            // skips 0 to 3 because their grant adds nothing to ItemInventory. The popup's second
            // argument repeats the Amount value.
            GameContext.Options.CoinCount += this.currentReward.Currency;
            MessagePopup.SimpleRewardMsg("#MSG_GIVEGOLD", 0, this.currentReward.Currency, 0f);
            SoundManager.Instance.PlaySND("Money", 0f);
            // The event is fired after the counter has been increased, so listeners that read the
            // total see the new value.
            EventDispatcher.Instance.FireEvent(false, "EVENT_UpdateMoney");
            break;
        case 1:
            GameContext.Options.GemBalance += this.currentReward.Currency;
            MessagePopup.SimpleRewardMsg("#MSG_GIVEGEM", 1, this.currentReward.Currency, 0f);
            SoundManager.Instance.PlaySND("Gem", 0f);
            EventDispatcher.Instance.FireEvent(false, "EVENT_UpdateMoney");
            break;
        case 2:
            GameContext.Options.KeyCount += this.currentReward.Currency;
            MessagePopup.SimpleRewardMsg("#MSG_GIVEKEY", 2, this.currentReward.Currency, 0f);
            SoundManager.Instance.PlaySND("Key", 0f);
            EventDispatcher.Instance.FireEvent(false, "EVENT_UpdateMoney");
            break;
        case 3:
            GameContext.Options.HerbCount += this.currentReward.Currency;
            MessagePopup.SimpleRewardMsg("#MSG_GIVEHERB", 3, this.currentReward.Currency, 0f);
            SoundManager.Instance.PlaySND("Herb", 0f);
            EventDispatcher.Instance.FireEvent(false, "EVENT_UpdateMoney");
            break;
        case 4:
            // Amounts 4 to 13 open RandomItemPanel with SlotKind equal to Amount plus 11, so
            // Amount 4 gives kind 15 and Amount 7 gives kind 18. Currency goes in as the last
            // argument, the same value SetData shows through GetBoxGradeString.
            UiPanel.Show("RandomItemPanel", (ItemSlot.SlotKind)15, (ChestPanel.OpenMode)2, this.currentReward.Currency);
            break;
        case 5:
            UiPanel.Show("RandomItemPanel", (ItemSlot.SlotKind)16, (ChestPanel.OpenMode)2, this.currentReward.Currency);
            break;
        case 6:
            UiPanel.Show("RandomItemPanel", (ItemSlot.SlotKind)17, (ChestPanel.OpenMode)2, this.currentReward.Currency);
            break;
        case 7:
            UiPanel.Show("RandomItemPanel", (ItemSlot.SlotKind)18, (ChestPanel.OpenMode)2, this.currentReward.Currency);
            break;
        case 8:
            UiPanel.Show("RandomItemPanel", (ItemSlot.SlotKind)19, (ChestPanel.OpenMode)2, this.currentReward.Currency);
            break;
        case 9:
            UiPanel.Show("RandomItemPanel", (ItemSlot.SlotKind)20, (ChestPanel.OpenMode)2, this.currentReward.Currency);
            break;
        case 10:
            UiPanel.Show("RandomItemPanel", (ItemSlot.SlotKind)21, (ChestPanel.OpenMode)2, this.currentReward.Currency);
            break;
        case 11:
            UiPanel.Show("RandomItemPanel", (ItemSlot.SlotKind)22, (ChestPanel.OpenMode)2, this.currentReward.Currency);
            break;
        case 12:
            UiPanel.Show("RandomItemPanel", (ItemSlot.SlotKind)23, (ChestPanel.OpenMode)2, this.currentReward.Currency);
            break;
        case 13:
            UiPanel.Show("RandomItemPanel", (ItemSlot.SlotKind)24, (ChestPanel.OpenMode)2, this.currentReward.Currency);
            break;
        case 14:
            // Amount 14 follows the same plus-11 rule, giving kind 25, but passes null instead of
            // Currency. This matches SetData, which shows no grade line for it.
            UiPanel.Show("RandomItemPanel", (ItemSlot.SlotKind)25, (ChestPanel.OpenMode)2, null);
            break;
        case 15:
            // Amount 15 uses the named RBT_COSTUME_RANDOM kind rather than a cast number, and it
            // still passes Currency.
            UiPanel.Show("RandomItemPanel", ItemSlot.SlotKind.RBT_COSTUME_RANDOM, (ChestPanel.OpenMode)2, this.currentReward.Currency);
            break;
        case 16:
            // Shards are added like the currencies above. The popup gets 16, the Amount itself, as
            // its type argument.
            GameContext.Options.ShardCount += this.currentReward.Currency;
            MessagePopup.SimpleRewardMsg("#MSG_GIVESHARD", 16, this.currentReward.Currency, 0f);
            SoundManager.Instance.PlaySND("Shard", 0f);
            EventDispatcher.Instance.FireEvent(false, "EVENT_UpdateMoney");
            break;
        default:
            // An Amount outside 0 to 16 grants nothing locally, but by this point the message has
            // been sent and StoryStage and Bonus have already changed.
            break;
        }

        // Refresh
        this.RefreshState();
    }

    /// <summary>
    /// Greys the icon and day label, turns off the highlight and repaints through UpdateState. The
    /// icon's object must carry a TweenColor, or GetComponent returns null and the enabled
    /// access throws.
    /// </summary>
    private void ShowLockedLook()
    {
        // rewardIcon gets TintColor here, but DayLabel goes through SetColor, while RefreshState
        // and UpdateState assign DayLabel.TintColor.
        this.rewardIcon.TintColor = Color.gray;
        this.rewardIcon.GetComponent<TweenColor>().enabled = false;
        this.DayLabel.SetColor(Color.gray);
        // UpdateState then sets rewardIcon's tint and tween again from isAvailable. When
        // IsPossible passes, the icon ends up green with the tween enabled, overriding the gray
        // set just above.
        this.UpdateState();
    }

    /// <summary>
    /// Ad claim handler. It runs the same steps as OnClickItem but sends value2 as 1.
    /// </summary>
    private void OnClickAD()
    {
        // The guards, inventory test and early returns match OnClickItem step for step. A refused
        // ad click leaves StoryStage and Bonus as they were, ready for a later try.
        if (!this.IsPossible())
        {
            return;
        }
        if (!this.isAvailable)
        {
            return;
        }
        // If Inventory Full
        if (this.currentReward.Amount != 0 && this.currentReward.Amount != 1 && this.currentReward.Amount != 2 && this.currentReward.Amount != 3)
        {
            // For this Amount the skill inventory is checked instead of the general one.
            if (this.currentReward.Amount == 14)
            {
                if (ItemInventory.Instance.IsSkillFull())
                {
                    MessagePopup.SimpleMsg("#MSG_INVENTORY_IS_FULL", true);
                    // As in OnClickItem, the method returns before the message is built, so a full
                    // skill inventory blocks the send as well as the grant.
                    return;
                }
            }
            else if (ItemInventory.Instance.IsFull())
            {
                MessagePopup.SimpleMsg("#MSG_INVENTORY_IS_FULL", true);
                return;
            }
        }

        // Send Attendance
        MessageDef.Send_Msg_C_ADReward msgADReward = new MessageDef.Send_Msg_C_ADReward();
        msgADReward.ad_type = 10;
        msgADReward.value = this.currentReward.RewardId;
        msgADReward.value2 = 1;
        // Balances are read before the grant below, so the server gets the totals from before this
        // claim.
        msgADReward.gem = GameContext.Options.GemBalance;
        msgADReward.gold = GameContext.Options.CoinCount;
        msgADReward.key = GameContext.Options.KeyCount;
        msgADReward.herb = GameContext.Options.HerbCount;
        // The send comes before the counter changes, so the message carries StoryStage only
        // indirectly, through RewardId in value.
        GameContext.LoginNetwork.Send(msgADReward);

        // Increase Attendance Date and Day
        GameContext.Options.Bonus = GameContext.UniversalTimeToUnixTimeStamp();
        // Worked example with a max day of 7: StoryStage 7 becomes 1 and StoryStage 3 becomes 4.
        if (GameDataTables.Instance.GetAttendanceMaxDay() <= GameContext.Options.StoryStage)
        {
            GameContext.Options.StoryStage = 1;
        }
        else
        {
            // ++ here and += 1 in the other handlers give the same result. With a max day of 7,
            // StoryStage 6 becomes 7 and is wrapped on the next claim.
            GameContext.Options.StoryStage++;
        }

        // Add & Show
        switch (this.currentReward.Amount)
        {
        case 0:
            // Each grant reads Currency from currentReward again. The message never carried it,
            // only RewardId and the old totals.
            GameContext.Options.CoinCount += this.currentReward.Currency;
            MessagePopup.SimpleRewardMsg("#MSG_GIVEGOLD", 0, this.currentReward.Currency, 0f);
            SoundManager.Instance.PlaySND("Money", 0f);
            EventDispatcher.Instance.FireEvent(false, "EVENT_UpdateMoney");
            break;
        case 1:
            GameContext.Options.GemBalance += this.currentReward.Currency;
            MessagePopup.SimpleRewardMsg("#MSG_GIVEGEM", 1, this.currentReward.Currency, 0f);
            SoundManager.Instance.PlaySND("Gem", 0f);
            EventDispatcher.Instance.FireEvent(false, "EVENT_UpdateMoney");
            break;
        case 2:
            GameContext.Options.KeyCount += this.currentReward.Currency;
            MessagePopup.SimpleRewardMsg("#MSG_GIVEKEY", 2, this.currentReward.Currency, 0f);
            SoundManager.Instance.PlaySND("Key", 0f);
            EventDispatcher.Instance.FireEvent(false, "EVENT_UpdateMoney");
            break;
        case 3:
            GameContext.Options.HerbCount += this.currentReward.Currency;
            MessagePopup.SimpleRewardMsg("#MSG_GIVEHERB", 3, this.currentReward.Currency, 0f);
            SoundManager.Instance.PlaySND("Herb", 0f);
            EventDispatcher.Instance.FireEvent(false, "EVENT_UpdateMoney");
            break;
        case 4:
            // The same Amount plus 11 mapping applies as in OnClickItem, so Amount 13 opens kind
            // 24.
            UiPanel.Show("RandomItemPanel", (ItemSlot.SlotKind)15, (ChestPanel.OpenMode)2, this.currentReward.Currency);
            break;
        case 5:
            UiPanel.Show("RandomItemPanel", (ItemSlot.SlotKind)16, (ChestPanel.OpenMode)2, this.currentReward.Currency);
            break;
        case 6:
            UiPanel.Show("RandomItemPanel", (ItemSlot.SlotKind)17, (ChestPanel.OpenMode)2, this.currentReward.Currency);
            break;
        case 7:
            UiPanel.Show("RandomItemPanel", (ItemSlot.SlotKind)18, (ChestPanel.OpenMode)2, this.currentReward.Currency);
            break;
        case 8:
            UiPanel.Show("RandomItemPanel", (ItemSlot.SlotKind)19, (ChestPanel.OpenMode)2, this.currentReward.Currency);
            break;
        case 9:
            UiPanel.Show("RandomItemPanel", (ItemSlot.SlotKind)20, (ChestPanel.OpenMode)2, this.currentReward.Currency);
            break;
        case 10:
            UiPanel.Show("RandomItemPanel", (ItemSlot.SlotKind)21, (ChestPanel.OpenMode)2, this.currentReward.Currency);
            break;
        case 11:
            UiPanel.Show("RandomItemPanel", (ItemSlot.SlotKind)22, (ChestPanel.OpenMode)2, this.currentReward.Currency);
            break;
        case 12:
            UiPanel.Show("RandomItemPanel", (ItemSlot.SlotKind)23, (ChestPanel.OpenMode)2, this.currentReward.Currency);
            break;
        case 13:
            UiPanel.Show("RandomItemPanel", (ItemSlot.SlotKind)24, (ChestPanel.OpenMode)2, this.currentReward.Currency);
            break;
        case 14:
            UiPanel.Show("RandomItemPanel", (ItemSlot.SlotKind)25, (ChestPanel.OpenMode)2, null);
            break;
        case 15:
            UiPanel.Show("RandomItemPanel", ItemSlot.SlotKind.RBT_COSTUME_RANDOM, (ChestPanel.OpenMode)2, this.currentReward.Currency);
            break;
        case 16:
            GameContext.Options.ShardCount += this.currentReward.Currency;
            MessagePopup.SimpleRewardMsg("#MSG_GIVESHARD", 16, this.currentReward.Currency, 0f);
            SoundManager.Instance.PlaySND("Shard", 0f);
            EventDispatcher.Instance.FireEvent(false, "EVENT_UpdateMoney");
            break;
        default:
            break;
        }

        // Refresh
        this.UpdateState();
    }

    /// <summary>
    /// Same as ShowLockedLook: both tint the icon and day label gray and repaint.
    /// </summary>
    private void ShowUnlockedLook()
    {
        // The body is identical to ShowLockedLook's, so the same TweenColor requirement on the
        // icon's object applies here.
        this.rewardIcon.TintColor = Color.gray;
        this.rewardIcon.GetComponent<TweenColor>().enabled = false;
        this.DayLabel.SetColor(Color.gray);
        // After this call rewardIcon's tint and tween reflect isAvailable, not the gray set above.
        // Whether gray survives depends only on IsPossible failing.
        this.UpdateState();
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
            // The green tint with an enabled TweenColor marks a claimable slot. Like
            // ShowLockedLook, this needs a TweenColor on the icon's object, or the GetComponent
            // result is null and the access throws.
            this.rewardIcon.TintColor = Color.green;
            this.rewardIcon.GetComponent<TweenColor>().enabled = true;
            this.DayLabel.TintColor = Color.green;
        }
        else
        {
            this.rewardIcon.TintColor = Color.gray;
            this.rewardIcon.GetComponent<TweenColor>().enabled = false;
            this.DayLabel.TintColor = Color.gray;
        }
        // Example: RewardId 3 with StoryStage 5 takes this branch. RewardId 6 with StoryStage 5,
        // or a null reward, takes the else branch below.
        if (this.currentReward != null && this.currentReward.RewardId <= GameContext.Options.StoryStage)
        {
            // IsOverDay gets 1 here, as in IsPossible.
            if (GameDataTables.Instance.IsOverDay(GameContext.Options.Bonus, 1) && GameDataTables.Instance.IsAttendanceMaxDay(GameContext.Options.StoryStage))
            {
                // The overlay is hidden only when IsOverDay(Bonus, 1) is true and StoryStage is
                // the attendance max day. Every other reached slot is drawn with the overlay and
                // gray item and text.
                this.LockOverlay.gameObject.SetActive(false);
                // Message
                this.ItemIcon.TintColor = Color.white;
                this.descriptionLabel.TintColor = Color.white;
            }
            else
            {
                // Example: RewardId 2, StoryStage 4, and a StoryStage that is not the max day turn
                // the overlay on and gray out ItemIcon and descriptionLabel.
                this.LockOverlay.gameObject.SetActive(true);
                // Message
                this.ItemIcon.TintColor = Color.gray;
                this.descriptionLabel.TintColor = Color.gray;
            }
        }
        else
        {
            // This branch overwrites the green or gray chosen above with white for rewardIcon and
            // DayLabel. It does not touch the TweenColor, so the tween keeps whatever enabled
            // state was set above.
            this.rewardIcon.TintColor = Color.white;
            this.DayLabel.TintColor = Color.white;
            this.LockOverlay.gameObject.SetActive(false);
            // Message
            this.ItemIcon.TintColor = Color.white;
            this.descriptionLabel.TintColor = Color.white;
        }
    }

    /// <summary>
    /// Third claim handler, the same steps as OnClickItem.
    /// </summary>
    private void OnClickReward()
    {
        // Nothing separates this handler from OnClickItem apart from its name. Its message has the
        // same ad_type and a value2 of 0.
        if (!this.IsPossible())
        {
            return;
        }
        if (!this.isAvailable)
        {
            return;
        }
        // If Inventory Full
        if (this.currentReward.Amount != 0 && this.currentReward.Amount != 1 && this.currentReward.Amount != 2 && this.currentReward.Amount != 3)
        {
            // For this Amount the skill inventory is checked instead of the general one.
            if (this.currentReward.Amount == 14)
            {
                if (ItemInventory.Instance.IsSkillFull())
                {
                    MessagePopup.SimpleMsg("#MSG_INVENTORY_IS_FULL", true);
                    return;
                }
            }
            else if (ItemInventory.Instance.IsFull())
            {
                MessagePopup.SimpleMsg("#MSG_INVENTORY_IS_FULL", true);
                return;
            }
        }

        // Send Attendance
        MessageDef.Send_Msg_C_ADReward msgADReward = new MessageDef.Send_Msg_C_ADReward();
        msgADReward.ad_type = 10;
        msgADReward.value = this.currentReward.RewardId;
        // With value2 at 0, this message is identical to OnClickItem's for the same reward and
        // balances.
        msgADReward.value2 = 0;
        // Balances are read before the grant below, so they reflect the state before this claim.
        msgADReward.gem = GameContext.Options.GemBalance;
        msgADReward.gold = GameContext.Options.CoinCount;
        msgADReward.key = GameContext.Options.KeyCount;
        msgADReward.herb = GameContext.Options.HerbCount;
        // Send is not awaited, so the day counter and grant below run even if the message never
        // gets a reply.
        GameContext.LoginNetwork.Send(msgADReward);

        // Increase Attendance Date and Day
        GameContext.Options.Bonus = GameContext.UniversalTimeToUnixTimeStamp();
        // Worked example with a max day of 7: a StoryStage of 7 or more is set to 1.
        if (GameDataTables.Instance.GetAttendanceMaxDay() <= GameContext.Options.StoryStage)
        {
            GameContext.Options.StoryStage = 1;
        }
        else
        {
            GameContext.Options.StoryStage += 1;
        }

        // Add & Show
        switch (this.currentReward.Amount)
        {
        case 0:
            // Example: CoinCount 100 and Currency 50 sent gold as 100 above and now leave 150
            // locally, so the local total exceeds the one just sent by Currency.
            GameContext.Options.CoinCount += this.currentReward.Currency;
            MessagePopup.SimpleRewardMsg("#MSG_GIVEGOLD", 0, this.currentReward.Currency, 0f);
            SoundManager.Instance.PlaySND("Money", 0f);
            EventDispatcher.Instance.FireEvent(false, "EVENT_UpdateMoney");
            break;
        case 1:
            GameContext.Options.GemBalance += this.currentReward.Currency;
            MessagePopup.SimpleRewardMsg("#MSG_GIVEGEM", 1, this.currentReward.Currency, 0f);
            SoundManager.Instance.PlaySND("Gem", 0f);
            EventDispatcher.Instance.FireEvent(false, "EVENT_UpdateMoney");
            break;
        case 2:
            GameContext.Options.KeyCount += this.currentReward.Currency;
            MessagePopup.SimpleRewardMsg("#MSG_GIVEKEY", 2, this.currentReward.Currency, 0f);
            SoundManager.Instance.PlaySND("Key", 0f);
            EventDispatcher.Instance.FireEvent(false, "EVENT_UpdateMoney");
            break;
        case 3:
            GameContext.Options.HerbCount += this.currentReward.Currency;
            MessagePopup.SimpleRewardMsg("#MSG_GIVEHERB", 3, this.currentReward.Currency, 0f);
            SoundManager.Instance.PlaySND("Herb", 0f);
            EventDispatcher.Instance.FireEvent(false, "EVENT_UpdateMoney");
            break;
        case 4:
            // Amount 5 opens kind 16 and hands the panel Currency, the value SetData renders as
            // the box grade.
            UiPanel.Show("RandomItemPanel", (ItemSlot.SlotKind)15, (ChestPanel.OpenMode)2, this.currentReward.Currency);
            break;
        case 5:
            UiPanel.Show("RandomItemPanel", (ItemSlot.SlotKind)16, (ChestPanel.OpenMode)2, this.currentReward.Currency);
            break;
        case 6:
            UiPanel.Show("RandomItemPanel", (ItemSlot.SlotKind)17, (ChestPanel.OpenMode)2, this.currentReward.Currency);
            break;
        case 7:
            UiPanel.Show("RandomItemPanel", (ItemSlot.SlotKind)18, (ChestPanel.OpenMode)2, this.currentReward.Currency);
            break;
        case 8:
            UiPanel.Show("RandomItemPanel", (ItemSlot.SlotKind)19, (ChestPanel.OpenMode)2, this.currentReward.Currency);
            break;
        case 9:
            UiPanel.Show("RandomItemPanel", (ItemSlot.SlotKind)20, (ChestPanel.OpenMode)2, this.currentReward.Currency);
            break;
        case 10:
            UiPanel.Show("RandomItemPanel", (ItemSlot.SlotKind)21, (ChestPanel.OpenMode)2, this.currentReward.Currency);
            break;
        case 11:
            UiPanel.Show("RandomItemPanel", (ItemSlot.SlotKind)22, (ChestPanel.OpenMode)2, this.currentReward.Currency);
            break;
        case 12:
            UiPanel.Show("RandomItemPanel", (ItemSlot.SlotKind)23, (ChestPanel.OpenMode)2, this.currentReward.Currency);
            break;
        case 13:
            UiPanel.Show("RandomItemPanel", (ItemSlot.SlotKind)24, (ChestPanel.OpenMode)2, this.currentReward.Currency);
            break;
        case 14:
            UiPanel.Show("RandomItemPanel", (ItemSlot.SlotKind)25, (ChestPanel.OpenMode)2, null);
            break;
        case 15:
            UiPanel.Show("RandomItemPanel", ItemSlot.SlotKind.RBT_COSTUME_RANDOM, (ChestPanel.OpenMode)2, this.currentReward.Currency);
            break;
        case 16:
            GameContext.Options.ShardCount += this.currentReward.Currency;
            MessagePopup.SimpleRewardMsg("#MSG_GIVESHARD", 16, this.currentReward.Currency, 0f);
            SoundManager.Instance.PlaySND("Shard", 0f);
            EventDispatcher.Instance.FireEvent(false, "EVENT_UpdateMoney");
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
            // This line chooses the claimable look from isAvailable, which was computed from
            // IsPossible just above.
            this.rewardIcon.TintColor = Color.green;
            this.rewardIcon.GetComponent<TweenColor>().enabled = true;
            this.DayLabel.TintColor = Color.green;
        }
        else
        {
            // Gray with the tween disabled is the not-claimable look. It stays only if the reached
            // branch below keeps the icon as it is.
            this.rewardIcon.TintColor = Color.gray;
            this.rewardIcon.GetComponent<TweenColor>().enabled = false;
            this.DayLabel.TintColor = Color.gray;
        }
        // The comparison is <=, so the slot for the current day counts as reached. RewardId 4 with
        // StoryStage 4 enters this branch.
        if (this.currentReward != null && this.currentReward.RewardId <= GameContext.Options.StoryStage)
        {
            // IsOverDay gets 1 here, as in IsPossible.
            if (GameDataTables.Instance.IsOverDay(GameContext.Options.Bonus, 1) && GameDataTables.Instance.IsAttendanceMaxDay(GameContext.Options.StoryStage))
            {
                this.LockOverlay.gameObject.SetActive(false);
                // Message
                this.ItemIcon.TintColor = Color.white;
                this.descriptionLabel.TintColor = Color.white;
            }
            else
            {
                // Every reached slot that fails the over-day and max-day test is drawn locked,
                // whatever isAvailable decided above.
                this.LockOverlay.gameObject.SetActive(true);
                // Message
                this.ItemIcon.TintColor = Color.gray;
                this.descriptionLabel.TintColor = Color.gray;
            }
        }
        else
        {
            // A null or unreached reward always ends with white icon, day label, item and text and
            // no overlay, whatever isAvailable was.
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
    /// place.
    /// </summary>
    public void SetData(RewardData reward)
    {
        // currentReward is stored first, so the UpdateState at the end and any later click see the
        // new reward.
        this.currentReward = reward;
        // "#0" prints the whole number with no group separator, so RewardId 3 gives "3" followed
        // by the localized #DAY text.
        this.DayLabel.Content = reward.RewardId.ToString("#0") + GameContext.GetLocalizeString("#DAY");
        switch (reward.Amount)
        {
            case 0:
                ItemIcon.spriteName = "gold";
                // Gold uses "#0" while the other counts use "#,0". So 12345 gold shows as "x
                // 12345", and 12345 gems show with the culture's group separator, such as "x
                // 12,345".
                descriptionLabel.text = "x " + reward.Currency.ToString( "#0" );
                break;
            case 1:
                ItemIcon.spriteName = "gem";
                descriptionLabel.text = "x " + reward.Currency.ToString( "#,0" );
                break;
            case 2:
                ItemIcon.spriteName = "key";
                descriptionLabel.text = "x " + reward.Currency.ToString( "#,0" );
                break;
            case 3:
                ItemIcon.spriteName = "herb";
                descriptionLabel.text = "x " + reward.Currency.ToString( "#,0" );
                break;
            case 4:
                ItemIcon.spriteName = "chest_weapon";
                // Chest rewards put the localized chest name on the first line. After a newline
                // comes the grade text that GetBoxGradeString returns for Currency.
                descriptionLabel.text = GameContext.GetLocalizeString( "#CHESTNAME_WEAPONBYGEM" ) + "\n" + GameDataTables.Instance.GetBoxGradeString( reward.Currency );
                break;
            case 5:
                ItemIcon.spriteName = "cheststaff";
                descriptionLabel.text = GameContext.GetLocalizeString( "#CHESTNAME_STAFFBYGEM" ) + "\n" + GameDataTables.Instance.GetBoxGradeString( reward.Currency );
                break;
            case 6:
                ItemIcon.spriteName = "chestsword";
                descriptionLabel.text = GameContext.GetLocalizeString( "#CHESTNAME_SWORDBYGEM" ) + "\n" + GameDataTables.Instance.GetBoxGradeString( reward.Currency );
                break;
            case 7:
                ItemIcon.spriteName = "chestbow";
                descriptionLabel.text = GameContext.GetLocalizeString( "#CHESTNAME_BOWBYGEM" ) + "\n" + GameDataTables.Instance.GetBoxGradeString( reward.Currency );
                break;
            case 8:
                ItemIcon.spriteName = "chest_protectivegear";
                descriptionLabel.text = GameContext.GetLocalizeString( "#CHESTNAME_PROTECTIVEGEARBYGEM" ) + "\n" + GameDataTables.Instance.GetBoxGradeString( reward.Currency );
                break;
            case 9:
                ItemIcon.spriteName = "chesthelm";
                descriptionLabel.text = GameContext.GetLocalizeString( "#CHESTNAME_HELMBYGEM" ) + "\n" + GameDataTables.Instance.GetBoxGradeString( reward.Currency );
                break;
            case 10:
                ItemIcon.spriteName = "chestarmor";
                descriptionLabel.text = GameContext.GetLocalizeString( "#CHESTNAME_ARMORBYGEM" ) + "\n" + GameDataTables.Instance.GetBoxGradeString( reward.Currency );
                break;
            case 11:
                ItemIcon.spriteName = "chestglove";
                descriptionLabel.text = GameContext.GetLocalizeString( "#CHESTNAME_GLOVEBYGEM" ) + "\n" + GameDataTables.Instance.GetBoxGradeString( reward.Currency );
                break;
            case 12:
                ItemIcon.spriteName = "chestboots";
                descriptionLabel.text = GameContext.GetLocalizeString( "#CHESTNAME_BOOTSBYGEM" ) + "\n" + GameDataTables.Instance.GetBoxGradeString( reward.Currency );
                break;
            case 13:
                ItemIcon.spriteName = "chestshield";
                descriptionLabel.text = GameContext.GetLocalizeString( "#CHESTNAME_SHIELDBYGEM" ) + "\n" + GameDataTables.Instance.GetBoxGradeString( reward.Currency );
                break;
            case 14:
                ItemIcon.spriteName = "chest_skill";
                // Amounts 14 and 15 show only a localized name and never display Currency.
                descriptionLabel.text = GameContext.GetLocalizeString( "#CHESTNAME_SKILLBYGEM" );
                break;
            case 15:
                ItemIcon.spriteName = "chest_costume";
                descriptionLabel.text = GameContext.GetLocalizeString( "#CHESTNAME_COSTUME" );
                break;
            case 16:
                ItemIcon.spriteName = "legend_shard";
                descriptionLabel.text = "x " + reward.Currency.ToString( "#,0" );
                break;
        }
        // The repaint comes last so tints and the overlay use the reward just stored.
        this.UpdateState();
    }

    /// <summary>
    /// Unlike IsPossible: a null reward returns true, 0 stands for 1, and the StoryStage match
    /// returns false.
    /// </summary>
    private bool CheckPossible()
    {
        // A null reward gives true here, while RefreshState and UpdateState draw a null reward
        // with the white, unreached look.
        if (this.currentReward == null)
        {
            return true;
        }
        if (GameDataTables.Instance.IsOverDay(GameContext.Options.Bonus, 0))
        {
            // True is returned only when the max-day test passes and RewardId is 0. Example:
            // StoryStage at the max day with RewardId 0 gives true, while RewardId 3 falls through
            // to the next test.
            if (GameDataTables.Instance.IsAttendanceMaxDay(GameContext.Options.StoryStage) && this.currentReward.RewardId == 0)
            {
                return true;
            }
            else if (this.currentReward.RewardId == GameContext.Options.StoryStage + 0)
            {
                // A reward for exactly the current StoryStage returns false, the same value the
                // final return gives. So every path except the null case and the RewardId 0 case
                // ends false.
                return false;
            }
        }
        // This line is reached when IsOverDay is false or when neither inner test matched.
        return false;
    }

    /// <summary>
    /// Same as SetData, with the same non-null precondition on reward, and it too ends with
    /// UpdateState.
    /// </summary>
    public void SetItem(RewardData reward)
    {
        // Each step matches SetData, so the same non-null rule holds, and a change to one switch
        // must be copied to the other to keep both entry points showing the same text.
        this.currentReward = reward;
        this.DayLabel.Content = reward.RewardId.ToString("#0") + GameContext.GetLocalizeString("#DAY");
        switch (reward.Amount)
        {
            case 0:
                ItemIcon.spriteName = "gold";
                // As in SetData, gold alone uses "#0", so only gold totals are printed without a
                // group separator.
                descriptionLabel.text = "x " + reward.Currency.ToString( "#0" );
                break;
            case 1:
                ItemIcon.spriteName = "gem";
                descriptionLabel.text = "x " + reward.Currency.ToString( "#,0" );
                break;
            case 2:
                ItemIcon.spriteName = "key";
                descriptionLabel.text = "x " + reward.Currency.ToString( "#,0" );
                break;
            case 3:
                ItemIcon.spriteName = "herb";
                descriptionLabel.text = "x " + reward.Currency.ToString( "#,0" );
                break;
            case 4:
                ItemIcon.spriteName = "chest_weapon";
                // The chest name and grade are joined with a newline, so descriptionLabel needs
                // room for two lines for Amounts 4 to 13.
                descriptionLabel.text = GameContext.GetLocalizeString( "#CHESTNAME_WEAPONBYGEM" ) + "\n" + GameDataTables.Instance.GetBoxGradeString( reward.Currency );
                break;
            case 5:
                ItemIcon.spriteName = "cheststaff";
                descriptionLabel.text = GameContext.GetLocalizeString( "#CHESTNAME_STAFFBYGEM" ) + "\n" + GameDataTables.Instance.GetBoxGradeString( reward.Currency );
                break;
            case 6:
                ItemIcon.spriteName = "chestsword";
                descriptionLabel.text = GameContext.GetLocalizeString( "#CHESTNAME_SWORDBYGEM" ) + "\n" + GameDataTables.Instance.GetBoxGradeString( reward.Currency );
                break;
            case 7:
                ItemIcon.spriteName = "chestbow";
                descriptionLabel.text = GameContext.GetLocalizeString( "#CHESTNAME_BOWBYGEM" ) + "\n" + GameDataTables.Instance.GetBoxGradeString( reward.Currency );
                break;
            case 8:
                ItemIcon.spriteName = "chest_protectivegear";
                descriptionLabel.text = GameContext.GetLocalizeString( "#CHESTNAME_PROTECTIVEGEARBYGEM" ) + "\n" + GameDataTables.Instance.GetBoxGradeString( reward.Currency );
                break;
            case 9:
                ItemIcon.spriteName = "chesthelm";
                descriptionLabel.text = GameContext.GetLocalizeString( "#CHESTNAME_HELMBYGEM" ) + "\n" + GameDataTables.Instance.GetBoxGradeString( reward.Currency );
                break;
            case 10:
                ItemIcon.spriteName = "chestarmor";
                descriptionLabel.text = GameContext.GetLocalizeString( "#CHESTNAME_ARMORBYGEM" ) + "\n" + GameDataTables.Instance.GetBoxGradeString( reward.Currency );
                break;
            case 11:
                ItemIcon.spriteName = "chestglove";
                descriptionLabel.text = GameContext.GetLocalizeString( "#CHESTNAME_GLOVEBYGEM" ) + "\n" + GameDataTables.Instance.GetBoxGradeString( reward.Currency );
                break;
            case 12:
                ItemIcon.spriteName = "chestboots";
                descriptionLabel.text = GameContext.GetLocalizeString( "#CHESTNAME_BOOTSBYGEM" ) + "\n" + GameDataTables.Instance.GetBoxGradeString( reward.Currency );
                break;
            case 13:
                ItemIcon.spriteName = "chestshield";
                descriptionLabel.text = GameContext.GetLocalizeString( "#CHESTNAME_SHIELDBYGEM" ) + "\n" + GameDataTables.Instance.GetBoxGradeString( reward.Currency );
                break;
            case 14:
                ItemIcon.spriteName = "chest_skill";
                descriptionLabel.text = GameContext.GetLocalizeString( "#CHESTNAME_SKILLBYGEM" );
                break;
            case 15:
                ItemIcon.spriteName = "chest_costume";
                descriptionLabel.text = GameContext.GetLocalizeString( "#CHESTNAME_COSTUME" );
                break;
            case 16:
                ItemIcon.spriteName = "legend_shard";
                descriptionLabel.text = "x " + reward.Currency.ToString( "#,0" );
                break;
        }
        // UpdateState ends this method as it ends SetData, recomputing isAvailable from IsPossible
        // before the icon, label and overlay are drawn.
        this.UpdateState();
    }
}
