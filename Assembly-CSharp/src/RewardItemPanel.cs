/*
 * Shows one reward ticket from the repository and lets the player claim it. Init stores the ticket
 * id, reward type, amount and expiry, then picks the icon, count text and description for that
 * type. While the object is enabled, a coroutine refreshes the remaining-time label every five
 * seconds. A claim starts in OnClickOkBtn, which checks inventory space and may ask for
 * confirmation through OnAskRefundResult. Then _OnClickOkBtn sends the delete message, drops the
 * pending entry, grants or opens the reward by type and hides the panel. _IsClaiming is set by
 * _OnClickOkBtn and cleared by Init, so one shown ticket is claimed at most once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The four UI references are written by Init and UpdateExpireTime without null checks, so they
/// must be assigned before either runs.
/// </summary>
public class RewardItemPanel : MonoBehaviour
{
    public UILabel DescriptionLabel;
    public UISprite IconSprite;
    public UILabel CountLabel;
    public UILabel ExpireLabel;

    /// <summary>
    /// The ticket id is used three ways: it is sent in the delete message, matched against
    /// RepositoryPanel.PendingEntries, and copied into GameConstants.LastTimestamp before a ticket
    /// purchase.
    /// </summary>
    private long _TicketDBID;
    /// <summary>
    /// The reward type drives both the display switch in Init and the grant switch in
    /// _OnClickOkBtn, so adding a type means adding a case to both.
    /// </summary>
    private int _Type;
    /// <summary>
    /// Expiry as a Unix timestamp, converted to local time on each label refresh.
    /// </summary>
    private long _Ticket_ValidityTime;
    /// <summary>
    /// True only for the eight toast keys listed in Init; when true, claiming asks the player to
    /// confirm first.
    /// </summary>
    private bool _NeedCheckFullInven;
    /// <summary>
    /// Blocks repeat claims once _OnClickOkBtn has started; only Init or the trophy-failure path
    /// clear it.
    /// </summary>
    private bool _IsClaiming;

    /// <summary>
    /// Loops until OnDisable stops it. The label is refreshed first and then every five seconds, so
    /// the minute value can lag by up to five seconds.
    /// </summary>
    IEnumerator CoExpireTime()
    {
        while (true)
        {
            UpdateExpireTime();
            yield return new WaitForSeconds(5.0f);
        }
    }

    /// <summary>
    /// Builds the grade suffix shown after a chest name. For a == 4 the result is " (" + name(4) +
    /// ")". For a == 2 it is " (" + name(2) + "~" + name(4) + ")". Any value other than 4,
    /// including values above it, produces the range form ending at grade 4.
    /// </summary>
    private string GetGradeString(int a)
    {
        var HWR = new System.Text.StringBuilder();

        if (a == 4)
        {
            HWR.Append(" (");
            HWR.Append(GameDataTables.Instance.GetGradeNameWithColor(a));
            HWR.Append(")");
        }
        else
        {
            HWR.Append(" (");
            HWR.Append(GameDataTables.Instance.GetGradeNameWithColor(a));
            HWR.Append("~");
            HWR.Append(GameDataTables.Instance.GetGradeNameWithColor(4));
            HWR.Append(")");
        }

        return HWR.ToString();
    }

    /// <summary>
    /// The first line is a, appended unchanged. The second line is the localized b used as a format
    /// string, with {0} set to the localized c and {1} set to e with digit grouping, e.g. 12345
    /// becomes "12,345" under a culture that groups with commas.
    /// </summary>
    private string MakeTicketString(string a, string b, string c, int e)
    {
        var HWR = new System.Text.StringBuilder();
        HWR.Append(a);
        HWR.Append("\n");
        HWR.Append(string.Format(GameContext.GetLocalizeString(b), GameContext.GetLocalizeString(c), e.ToString("#,0")));
        return HWR.ToString();
    }

    void OnDisable()
    {
        // Stops the expire coroutine, and any other coroutine on this component, so no label
        // updates run while the panel is hidden.
        StopAllCoroutines();
    }

    void OnEnable()
    {
        // Started by name; every re-enable restarts the loop after OnDisable has stopped it.
        StartCoroutine("CoExpireTime");
    }

    /** @brief if you modify function name, you need to modify string value, too */
    public void OnClickOkBtn()
    {
        // A second click while the claim is running, or after it has finished, is ignored.
        if (_IsClaiming == true)
        {
            return;
        }

        //completly full : alert
        if (_Type != 0 && _Type != 1 && _Type != 2 && _Type != 3 && _Type != 16 && _Type != 17 && _Type != 18 && _Type != 19 && _Type != 20 && _Type != 21 && _Type != 22 && _Type != 23 && _Type != 24 && _Type != 25 && _Type != 26 && _Type != 27 && _Type != 28 && _Type != 30 && _Type != 31 && _Type != 32)
        {
            // Only types outside the list above reach this check: chest types 4 to 15 and any
            // unlisted value. Type 14 checks skill inventory space; every other type here checks
            // general inventory space.
            if (_Type == 14)
            {
                if (ItemInventory.Instance.IsSkillFull() == true)
                {
                    MessagePopup.SimpleMsg("#MSG_INVENTORY_IS_FULL", true);
                    return;
                }
            }
            else if (ItemInventory.Instance.IsFull() == true)
            {
                MessagePopup.SimpleMsg("#MSG_INVENTORY_IS_FULL", true);
                return;
            }
        }

        // With confirmation needed, the claim waits on the Yes/No popup and continues only through
        // OnAskRefundResult.
        if (_NeedCheckFullInven == true)
        {
            MessagePopup.SimpleYesNoMsg("#MSG_DONT_REFUND", new MessagePopup.ChoiceCallback(OnAskRefundResult));
        }
        else
        {
            _OnClickOkBtn(); // 티켓은 사용하지 않더라도 호출
        }
    }

    /// <summary>
    /// Holds the ticket's amount as set by Init. It is the currency added for types 0–3 and 16, and
    /// the value handed to RandomItemPanel for chest types 4–13.
    /// </summary>
    ProtectedInt PurchasedGoods = new ProtectedInt();

    /// <summary>
    /// Loads the prefab at "Atlas/" + name and takes its UIAtlas. If the load returns null, the
    /// sprite keeps its current atlas. Init uses the default so the sprite names it sets are looked
    /// up in Atlas_Icons.
    /// </summary>
    void ChangeAtlas(string HWR = "Atlas_Icons")
    {
        GameObject atlasGo = ResourceLoader.Instance.Load<GameObject>("Atlas/" + HWR, true);
        if (null != atlasGo)
        {
            IconSprite.atlas = atlasGo.GetComponent<UIAtlas>();
        }
    }

    public void _OnClickOkBtn()
    {
        // Set before anything else, so clicks made while popups or panels open are ignored. It is
        // cleared again only on the trophy-failure return below, or by the next Init.
        _IsClaiming = true;

        ItemInventory.Item trophyItem = null;
        // The trophy item is picked before the delete message is sent, so a failed pick aborts
        // with the ticket still undeleted.
        if (_Type == 30)
        {
            // RewardStage below 200 draws with GetRandomSub(3, 4, true); 200 and above uses
            // GetRandomTrophyBox(3, 4).
            if (GameContext.Options.RewardStage < 200)
            {
                trophyItem = ItemInventory.Instance.GetRandomSub(3, 4, true);
            }
            else
            {
                trophyItem = ItemInventory.Instance.GetRandomTrophyBox(3, 4);
            }

            if (trophyItem == null)
            {
                MessagePopup.SimpleMsg("#MSG_ERROR", true);
                _IsClaiming = false;
                return;
            }
        }

        // 보낸 시간 기준으로 리워드를 지급한다.
        if (0 <= _Type && _Type <= 16 || 29 <= _Type && _Type <= 37)
        {
            // Types 17 to 28 skip this message and go through OnPurchaseGem instead. The message
            // carries the ticket id and the five current balances, read before the switch below
            // adds the reward, so they are the pre-grant values.
            MessageDef.Send_Msg_C_DelMsg newMsg = new MessageDef.Send_Msg_C_DelMsg();
            newMsg.id = _TicketDBID;
            newMsg.gem = GameContext.Options.GemBalance;
            newMsg.gold = GameContext.Options.CoinCount;
            newMsg.key = GameContext.Options.KeyCount;
            newMsg.herb = GameContext.Options.HerbCount;
            newMsg.shard = GameContext.Options.ShardCount;
            GameContext.LoginNetwork.Send(newMsg);
        }

        // Removes only the first entry whose Id matches; the break prevents continuing after
        // RemoveAt has shifted the indices. If nothing matches, the list is left unchanged.
        for (int it = 0; it < RepositoryPanel.PendingEntries.Count; ++it)
        {
            if (_TicketDBID == RepositoryPanel.PendingEntries[it].Id)
            {
                RepositoryPanel.PendingEntries.RemoveAt(it);
                break;
            }
        }

        switch (_Type)
        {
            case 0:
                // Currency types 0–3 and 16 share one pattern: add the amount to the matching
                // balance, show the reward popup, play a sound and fire EVENT_UpdateMoney so money
                // displays refresh.
                GameContext.Options.CoinCount += (long)PurchasedGoods.Value;
                MessagePopup.SimpleRewardMsg("#MSG_GIVEGOLD", 0, PurchasedGoods.Value, 0.0f);
                SoundManager.Instance.PlaySND("Money", 0.0f);
                EventDispatcher.Instance.FireEvent(false, "EVENT_UpdateMoney");
                break;
            case 1:
                GameContext.Options.GemBalance += PurchasedGoods.Value;
                MessagePopup.SimpleRewardMsg("#MSG_GIVEGEM", 1, PurchasedGoods.Value, 0.0f);
                SoundManager.Instance.PlaySND("Gem", 0.0f);
                EventDispatcher.Instance.FireEvent(false, "EVENT_UpdateMoney");
                break;
            case 2:
                GameContext.Options.KeyCount += PurchasedGoods.Value;
                MessagePopup.SimpleRewardMsg("#MSG_GIVEKEY", 2, PurchasedGoods.Value, 0.0f);
                SoundManager.Instance.PlaySND("Key", 0.0f);
                EventDispatcher.Instance.FireEvent(false, "EVENT_UpdateMoney");
                break;
            case 3:
                GameContext.Options.HerbCount += PurchasedGoods.Value;
                MessagePopup.SimpleRewardMsg("#MSG_GIVEHERB", 3, PurchasedGoods.Value, 0.0f);
                SoundManager.Instance.PlaySND("Herb", 0.0f);
                EventDispatcher.Instance.FireEvent(false, "EVENT_UpdateMoney");
                break;
            case 4: //chest_weapon
                // Chest types 4–13 open RandomItemPanel in Repeat mode with the stored value;
                // types 14 and 15 pass null instead.
                UiPanel.Show("RandomItemPanel", ItemSlot.SlotKind.Chest_ByGem_Weapon, ChestPanel.OpenMode.Repeat, PurchasedGoods.Value);
                break;
            case 5: //cheststaff
                UiPanel.Show("RandomItemPanel", ItemSlot.SlotKind.Chest_ByGem_Stuff, ChestPanel.OpenMode.Repeat, PurchasedGoods.Value);
                break;
            case 6: //chestsword
                UiPanel.Show("RandomItemPanel", ItemSlot.SlotKind.Chest_ByGem_Sword, ChestPanel.OpenMode.Repeat, PurchasedGoods.Value);
                break;
            case 7: //chestbow
                UiPanel.Show("RandomItemPanel", ItemSlot.SlotKind.Chest_ByGem_Bow, ChestPanel.OpenMode.Repeat, PurchasedGoods.Value);
                break;
            case 8: //chest_protectivegear
                UiPanel.Show("RandomItemPanel", ItemSlot.SlotKind.Chest_ByGem_Armor, ChestPanel.OpenMode.Repeat, PurchasedGoods.Value);
                break;
            case 9: //chesthelm
                UiPanel.Show("RandomItemPanel", ItemSlot.SlotKind.Chest_ByGem_Helm, ChestPanel.OpenMode.Repeat, PurchasedGoods.Value);
                break;
            case 10: //chestarmor
                UiPanel.Show("RandomItemPanel", ItemSlot.SlotKind.Chest_ByGem_Mantle, ChestPanel.OpenMode.Repeat, PurchasedGoods.Value);
                break;
            case 11: //chestglove
                UiPanel.Show("RandomItemPanel", ItemSlot.SlotKind.Chest_ByGem_Glove, ChestPanel.OpenMode.Repeat, PurchasedGoods.Value);
                break;
            case 12: //chestboots
                UiPanel.Show("RandomItemPanel", ItemSlot.SlotKind.Chest_ByGem_Boots, ChestPanel.OpenMode.Repeat, PurchasedGoods.Value);
                break;
            case 13: //chestshield
                UiPanel.Show("RandomItemPanel", ItemSlot.SlotKind.Chest_ByGem_Shield, ChestPanel.OpenMode.Repeat, PurchasedGoods.Value);
                break;
            case 14:
                UiPanel.Show("RandomItemPanel", ItemSlot.SlotKind.Chest_ByGem_Skill, ChestPanel.OpenMode.Repeat, null);
                break;
            case 15:    // 코스츔
                UiPanel.Show("RandomItemPanel", ItemSlot.SlotKind.RBT_COSTUME_RANDOM, ChestPanel.OpenMode.Repeat, null);
                break;
            case 16:
                GameContext.Options.ShardCount += PurchasedGoods.Value;
                MessagePopup.SimpleRewardMsg("#MSG_GIVESHARD", 16, PurchasedGoods.Value, 0.0f);
                SoundManager.Instance.PlaySND("Shard", 0.0f);
                EventDispatcher.Instance.FireEvent(false, "EVENT_UpdateMoney");
                break;
            case 17:
                // Ticket types 17–28 come in three blocks of four, for gold, gem and herb tickets,
                // each block using capacities 6, 3, 4 and 8. The capacity must match a cash shop
                // product's Capacity or OnPurchaseGem shows an error.
                OnPurchaseGem(6);
                break;
            case 18:
                OnPurchaseGem(3);
                break;
            case 19:
                OnPurchaseGem(4);
                break;
            case 20:
                OnPurchaseGem(8);
                break;
            case 21:
                OnPurchaseGem(6);
                break;
            case 22:
                OnPurchaseGem(3);
                break;
            case 23:
                OnPurchaseGem(4);
                break;
            case 24:
                OnPurchaseGem(8);
                break;
            case 25:
                OnPurchaseGem(6);
                break;
            case 26:
                OnPurchaseGem(3);
                break;
            case 27:
                OnPurchaseGem(4);
                break;
            case 28:
                OnPurchaseGem(8);
                break;
            case 30: // Chest_Trophy
                ItemInventory.Item r = trophyItem;

                if (r == null)
                {
                    MessagePopup.SimpleMsg("#MSG_ERROR", true);
                    return;
                }

                // Opens RandomItemPanel in Single mode with the trophy item chosen at the top of
                // the method.
                UiPanel.Show("RandomItemPanel", ItemSlot.SlotKind.RBT_TROPHY_RANDOM, ChestPanel.OpenMode.Single, r);
                break;
            case 31:
            // Types 31 and 32 grant nothing in this method beyond the delete message already sent.
            case 32:
                break;
        }

        // Fired after every claim that reaches this point, so the repository list redraws without
        // the removed entry.
        EventDispatcher.Instance.FireEvent(false, "EVENT_UpdateRepository");
        // 떠 있던 Ticket Toast 창을 닫는다.
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Formats the time left in whole units, dropping any remainder. Example: 1 day 3 hours 20
    /// minutes 40 seconds shows "1d 3h 20m", 2 hours 5 minutes shows "2h 5m", 45 minutes shows
    /// "45m", and anything under a minute shows "0m".
    /// </summary>
    void UpdateExpireTime()
    {
        DateTime expireTime = GameContext.UnixTimeStampToLocalTime(_Ticket_ValidityTime);
        // A ticket whose expiry is now or earlier shows the localized expired text instead of a
        // countdown.
        if (expireTime <= GameContext.GetLocalTime())
        {
            ExpireLabel.text = GameContext.GetLocalizeString("#EXPIRE");
            return;
        }
        // Reads the local time a second time, so the difference is measured slightly after the
        // expiry check above.
        _RemainTime = expireTime - GameContext.GetLocalTime();
        if (0 < _RemainTime.Days)
        {
            ExpireLabel.text = _RemainTime.Days.ToString("#0") + "d " + _RemainTime.Hours.ToString("#0") + "h " + _RemainTime.Minutes.ToString("#0") + "m";
            return;
        }
        if (0 < _RemainTime.Hours)
        {
            ExpireLabel.text = _RemainTime.Hours.ToString("#0") + "h " + _RemainTime.Minutes.ToString("#0") + "m";
            return;
        }
        ExpireLabel.text = _RemainTime.Minutes.ToString("#0") + "m";
    }

    /// <summary>
    /// Scratch value written only by UpdateExpireTime.
    /// </summary>
    private System.TimeSpan _RemainTime = new System.TimeSpan();
    /// <summary>
    /// Finds a cash shop product by capacity. It takes the first entry in CashShopProductsById
    /// enumeration order whose Capacity equals a. Before calling Purchase with that product's
    /// Description, it stores the ticket id in GameConstants.LastTimestamp.
    /// </summary>
    public void OnPurchaseGem(int a)
    {
        ResourceData willPurchasePrudct = null;
        foreach (KeyValuePair<int, ResourceData> pairGoods in GameDataTables.Instance.CashShopProductsById)
        {
            if (pairGoods.Value.Capacity == a)
            {
                willPurchasePrudct = pairGoods.Value;
                break;
            }
        }

        if (willPurchasePrudct == null)
        {
            // No product with that capacity: an error is shown and no purchase starts.
            MessagePopup.SimpleMsg("#MSG_ERROR", true);
            return;
        }

        GameConstants.LastTimestamp = _TicketDBID;
        MonetizationManager.Instance.Purchase(willPurchasePrudct.Description);
    }

    /// <summary>
    /// Must run before the panel is claimed: it sets every field the claim path reads and fills the
    /// labels for the given type.
    /// </summary>
    public void Init(long _dbId, string _ToastMessage, int _RewardType, int _Value, long _ValidityTime)
    {
        _TicketDBID = _dbId;
        // Resetting the flag lets the same panel be reused for another ticket.
        _IsClaiming = false;

        // The default description is the localized toast key; ticket types 17–28 overwrite it in
        // the switch below.
        DescriptionLabel.text = GameContext.GetLocalizeString(_ToastMessage);

        _Type = _RewardType;
        PurchasedGoods.Value = _Value;
        _Ticket_ValidityTime = _ValidityTime;

        if (_ToastMessage == "#CASHSHOPPANEL_GEM1000_MSG" ||
            _ToastMessage == "#CASHSHOPPANEL_GEM3000_MSG" ||
            _ToastMessage == "#CASHSHOPPANEL_GEM10000_MSG" ||
            _ToastMessage == "#CASHSHOPPANEL_GEM30000_MSG" ||
            _ToastMessage == "#CASHSHOPPANEL_UCOIN100_MSG" ||
            _ToastMessage == "#CASHSHOPPANEL_GEM70000_MSG" ||
            _ToastMessage == "#CASHSHOPPANEL_GEM50000_MSG" ||
            _ToastMessage == "#CASHSHOPPANEL_GEM23000_MSG")
        {
            // Only these eight exact keys require confirmation; any other key claims directly.
            _NeedCheckFullInven = true;
        }
        else
        {
            _NeedCheckFullInven = false;
        }


        // Resets the sprite atlas before a sprite name is chosen, so each name resolves in
        // Atlas_Icons.
        ChangeAtlas();

        // Currency types show "x " + amount with grouping, e.g. 1500 shows "x 1,500". Chest types
        // 4–13 show the chest name plus GetGradeString(_Value). Types without a case leave the
        // icon and count text unchanged.
        switch (_RewardType)
        {
            case 0:
                IconSprite.spriteName = "gold";
                CountLabel.text = "x " + _Value.ToString("#,0");
                break;
            case 1:
                IconSprite.spriteName = "gem";
                CountLabel.text = "x " + _Value.ToString("#,0");
                break;
            case 2:
                IconSprite.spriteName = "key";
                CountLabel.text = "x " + _Value.ToString("#,0");
                break;
            case 3:
                IconSprite.spriteName = "herb";
                CountLabel.text = "x " + _Value.ToString("#,0");
                break;
            case 4:
                IconSprite.spriteName = "chest_weapon";
                CountLabel.text = GameContext.GetLocalizeString("#CHESTNAME_WEAPONBYGEM") + GetGradeString(_Value);
                break;
            case 5:
                IconSprite.spriteName = "cheststaff";
                CountLabel.text = GameContext.GetLocalizeString("#CHESTNAME_STAFFBYGEM") + GetGradeString(_Value);
                break;
            case 6:
                IconSprite.spriteName = "chestsword";
                CountLabel.text = GameContext.GetLocalizeString("#CHESTNAME_SWORDBYGEM") + GetGradeString(_Value);
                break;
            case 7:
                IconSprite.spriteName = "chestbow";
                CountLabel.text = GameContext.GetLocalizeString("#CHESTNAME_BOWBYGEM") + GetGradeString(_Value);
                break;
            case 8:
                IconSprite.spriteName = "chest_protectivegear";
                CountLabel.text = GameContext.GetLocalizeString("#CHESTNAME_PROTECTIVEGEARBYGEM") + GetGradeString(_Value);
                break;
            case 9:
                IconSprite.spriteName = "chesthelm";
                CountLabel.text = GameContext.GetLocalizeString("#CHESTNAME_HELMBYGEM") + GetGradeString(_Value);
                break;
            case 10:
                IconSprite.spriteName = "chestarmor";
                CountLabel.text = GameContext.GetLocalizeString("#CHESTNAME_ARMORBYGEM") + GetGradeString(_Value);
                break;
            case 11:
                IconSprite.spriteName = "chestglove";
                CountLabel.text = GameContext.GetLocalizeString("#CHESTNAME_GLOVEBYGEM") + GetGradeString(_Value);
                break;
            case 12:
                IconSprite.spriteName = "chestboots";
                CountLabel.text = GameContext.GetLocalizeString("#CHESTNAME_BOOTSBYGEM") + GetGradeString(_Value);
                break;
            case 13:
                IconSprite.spriteName = "chestshield";
                CountLabel.text = GameContext.GetLocalizeString("#CHESTNAME_SHIELDBYGEM") + GetGradeString(_Value);
                break;
            case 14:
                IconSprite.spriteName = "chest_skill";
                CountLabel.text = GameContext.GetLocalizeString("#CHESTNAME_SKILLBYGEM");
                break;
            case 15:
                IconSprite.spriteName = "chest_costume";
                CountLabel.text = GameContext.GetLocalizeString("#CHESTNAME_COSTUME");
                break;
            case 16:
                IconSprite.spriteName = "legend_shard";
                CountLabel.text = "x " + _Value.ToString("#,0");
                break;
            case 17:
                // Ticket types 17–28 replace the description with MakeTicketString, combining a
                // currency-specific description key with a product name key from the same four
                // used by the cash shop.
                DescriptionLabel.text = MakeTicketString(_ToastMessage, "#REPOSITORYPANEL_TICKETGOLD_DESC", "#CASHSHOPPANEL_GEM1000", _Value);
                IconSprite.spriteName = "gold";
                CountLabel.text = GameContext.GetLocalizeString("#REPOSITORYPANEL_TICKETGOLD");
                break;
            case 18:
                DescriptionLabel.text = MakeTicketString(_ToastMessage, "#REPOSITORYPANEL_TICKETGOLD_DESC", "#CASHSHOPPANEL_GEM3000", _Value);
                IconSprite.spriteName = "gold";
                CountLabel.text = GameContext.GetLocalizeString("#REPOSITORYPANEL_TICKETGOLD");
                break;
            case 19:
                DescriptionLabel.text = MakeTicketString(_ToastMessage, "#REPOSITORYPANEL_TICKETGOLD_DESC", "#CASHSHOPPANEL_GEM10000", _Value);
                IconSprite.spriteName = "gold";
                CountLabel.text = GameContext.GetLocalizeString("#REPOSITORYPANEL_TICKETGOLD");
                break;
            case 20:
                DescriptionLabel.text = MakeTicketString(_ToastMessage, "#REPOSITORYPANEL_TICKETGOLD_DESC", "#CASHSHOPPANEL_GEM30000", _Value);
                IconSprite.spriteName = "gold";
                CountLabel.text = GameContext.GetLocalizeString("#REPOSITORYPANEL_TICKETGOLD");
                break;
            case 21:
                DescriptionLabel.text = MakeTicketString(_ToastMessage, "#REPOSITORYPANEL_TICKETGEM_DESC", "#CASHSHOPPANEL_GEM1000", _Value);
                IconSprite.spriteName = "gem";
                CountLabel.text = GameContext.GetLocalizeString("#REPOSITORYPANEL_TICKETGEM");
                break;
            case 22:
                DescriptionLabel.text = MakeTicketString(_ToastMessage, "#REPOSITORYPANEL_TICKETGEM_DESC", "#CASHSHOPPANEL_GEM3000", _Value);
                IconSprite.spriteName = "gem";
                CountLabel.text = GameContext.GetLocalizeString("#REPOSITORYPANEL_TICKETGEM");
                break;
            case 23:
                DescriptionLabel.text = MakeTicketString(_ToastMessage, "#REPOSITORYPANEL_TICKETGEM_DESC", "#CASHSHOPPANEL_GEM10000", _Value);
                IconSprite.spriteName = "gem";
                CountLabel.text = GameContext.GetLocalizeString("#REPOSITORYPANEL_TICKETGEM");
                break;
            case 24:
                DescriptionLabel.text = MakeTicketString(_ToastMessage, "#REPOSITORYPANEL_TICKETGEM_DESC", "#CASHSHOPPANEL_GEM30000", _Value);
                IconSprite.spriteName = "gem";
                CountLabel.text = GameContext.GetLocalizeString("#REPOSITORYPANEL_TICKETGEM");
                break;
            case 25:
                DescriptionLabel.text = MakeTicketString(_ToastMessage, "#REPOSITORYPANEL_TICKETHERB_DESC", "#CASHSHOPPANEL_GEM1000", _Value);
                IconSprite.spriteName = "herb";
                CountLabel.text = GameContext.GetLocalizeString("#REPOSITORYPANEL_TICKETHERB");
                break;
            case 26:
                DescriptionLabel.text = MakeTicketString(_ToastMessage, "#REPOSITORYPANEL_TICKETHERB_DESC", "#CASHSHOPPANEL_GEM3000", _Value);
                IconSprite.spriteName = "herb";
                CountLabel.text = GameContext.GetLocalizeString("#REPOSITORYPANEL_TICKETHERB");
                break;
            case 27:
                DescriptionLabel.text = MakeTicketString(_ToastMessage, "#REPOSITORYPANEL_TICKETHERB_DESC", "#CASHSHOPPANEL_GEM10000", _Value);
                IconSprite.spriteName = "herb";
                CountLabel.text = GameContext.GetLocalizeString("#REPOSITORYPANEL_TICKETHERB");
                break;
            case 28:
                DescriptionLabel.text = MakeTicketString(_ToastMessage, "#REPOSITORYPANEL_TICKETHERB_DESC", "#CASHSHOPPANEL_GEM30000", _Value);
                IconSprite.spriteName = "herb";
                CountLabel.text = GameContext.GetLocalizeString("#REPOSITORYPANEL_TICKETHERB");
                break;
            case 30:
                IconSprite.spriteName = "chest_trophy";
                CountLabel.text = GameContext.GetLocalizeString("#CHESTNAME_TROPHYBOX");
                break;
            case 31:
                // Types 31 and 32 differ only in their sprite; both show the amount like a
                // currency.
                IconSprite.spriteName = "material_900002";
                CountLabel.text = "x " + _Value.ToString("#,0");
                break;
            case 32:
                IconSprite.spriteName = "material_900003";
                CountLabel.text = "x " + _Value.ToString("#,0");
                break;
        }

        // Fills the expiry label right away, since the coroutine may have run its first update
        // before this ticket's expiry was set.
        UpdateExpireTime();
    }

    /** @brief if you modify function name, you need to modify string value, too */
    void OnAskRefundResult(int a)
    {
        // Only choice value 1 continues the claim. Any other value returns before _IsClaiming is
        // set, so the ticket can be clicked again.
        if (a == 1)
        {
            _OnClickOkBtn();
        }
    }
}
