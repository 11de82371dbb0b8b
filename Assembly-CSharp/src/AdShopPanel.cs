/*
 * A shop panel where players watch rewarded ads for gems, gold, timed buffs or random items, with
 * each reward limited by a timestamp kept in GameContext.Options. Each OnClick handler checks the
 * matching timestamp with IsOverDay and starts an ad through RewardedAds.ShowAd, passing one of
 * the OnResult callbacks. On a finished ad, the callback reports the reward with SendPacket,
 * stamps the current time into the same option field, applies the reward and calls UpdateState to
 * redraw the buttons. While the panel is enabled, CoUpdate refreshes the child item timers and the
 * description text every three seconds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using MessageDef;
using UnityEngine.Advertisements;

public class AdShopPanel : UiPanel
{
    public UIGrid ItemGrid;
    public UILabel DescriptionLabel;
    public GameObject GemAdButton;
    public UILabel GemPriceLabel;
    public GameObject CooldownRoot;
    public UILabel GoldPriceLabel;
    public UILabel CooldownLabel;
    public GameObject WeaponAdButton;
    public GameObject GearAdButton;
    public GameObject ExpAdButton;
    public UILabel ExpBuffLabel;
    public GameObject GoldAdButton;
    public UILabel GoldBuffLabel;
    public GameObject ItemDropAdButton;
    public UILabel ItemDropBuffLabel;
    /// <summary>
    /// Filled once in Awake with ten AdRewardPanel children; CoUpdate walks this list to refresh
    /// their timers.
    /// </summary>
    private List<AdRewardPanel> items = new List<AdRewardPanel>();
    /// <summary>
    /// A single static message object, shared by every instance of this panel; SendPacket
    /// overwrites all three fields before each send.
    /// </summary>
    private static MessageDef.Send_Msg_C_ADReward rewardMessage = new MessageDef.Send_Msg_C_ADReward();
    /// <summary>
    /// Runs the item-drop ad once per day, gated on the RuneCount timestamp, which
    /// OnResultItemDropUp also reads as the start of the key-bonus buff.
    /// </summary>
    public void OnClickDropUpBtn()
    {
        SoundManager.Instance.PlaySND("ButtonClick", 0f);
        if (IsOverDay(GameContext.Options.RuneCount, 1))
        {
            // The button is hidden only when the ad actually starts, so it cannot be tapped twice
            // while the ad plays; OnResultItemDropUp later sets it again through UpdateState.
            if (RewardedAds.ShowAd(new Action<ShowResult>(OnResultItemDropUp), false) == true)
            {
                ItemDropAdButton.SetActive(false);
            }
            else
            {
                MessagePopup.SimpleMsg("#MSG_UNITYADSOFF", true);
            }
        }
        else
        {
            // The limit has already been used today, so the button is hidden to match the state
            // UpdateState would give it.
            MessagePopup.SimpleMsg("#MSG_ONEDAYAD", true);
            ItemDropAdButton.SetActive(false);
        }

    }
    private void Update()
    {
        // Closes the panel on the escape input only while it is the top menu, so a panel stacked
        // above it handles the key first.
        if (base.IsEscapeTopMenu())
        {
            OnClickCloseBtn();
        }
    }
    /// <summary>
    /// A finished ad opens RandomItemPanel with a cast slot kind and open mode, stores the time in
    /// MonthlyGems for the two-day limit, and redraws the panel. A skipped ad grants nothing and
    /// does not call UpdateState, so the button stays as the click handler left it.
    /// </summary>
    private void OnResultProtectiveGear(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                SendPacket(4);
                GameContext.Options.MonthlyGems = GameContext.UniversalTimeToUnixTimeStamp();
                UiPanel.Show("RandomItemPanel", (ItemSlot.SlotKind)27, (ChestPanel.OpenMode)2, null);
                UpdateState();
                break;
            case ShowResult.Skipped:
                break;
            case ShowResult.Failed:
                MessagePopup.SimpleMsg("#MSG_UNITYADSOFF", true);
                break;
        }
    }
    /// <summary>
    /// A finished ad sets the key drop bonus and stamps RuneCount; UpdateRemainTime counts the buff
    /// down to RuneCount plus 3600 seconds.
    /// </summary>
    private void OnResultItemDropUp(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                SendPacket(7);
                GameContext.Options.RuneCount = GameContext.UniversalTimeToUnixTimeStamp();
                BuffManager.DropRate.KeyBonus = 1f;
                UpdateState();
                break;
            case ShowResult.Skipped:
                break;
            case ShowResult.Failed:
                MessagePopup.SimpleMsg("#MSG_UNITYADSOFF", true);
                break;
        }
    }
    /// <summary>
    /// SendPacket runs before the 200 gems are added, so the packet carries the balance from before
    /// the reward; the money event then makes listeners redraw the new balance.
    /// </summary>
    private void OnResultGem(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                SendPacket(1);
                GameContext.Options.ExpGain = GameContext.UniversalTimeToUnixTimeStamp();
                // Must match the 200 shown by UpdateState in GemPriceLabel and in the reward popup
                // below.
                GameContext.Options.GemBalance += 200;
                EventDispatcher.Instance.FireEvent(false, "EVENT_UpdateMoney");
                MessagePopup.SimpleRewardMsg("#MSG_ADREWARD", 1, 200, 0f);
                UpdateState();
                break;
            case ShowResult.Skipped:
                break;
            case ShowResult.Failed:
                MessagePopup.SimpleMsg("#MSG_UNITYADSOFF", true);
                break;
        }
    }
    /// <summary>
    /// Reached directly from OnClickGoldBtn, not from an ad callback. Each grant raises MaxHunt and
    /// restamps PurchaseDate, which starts the 600-second wait in UpdateRemainTime.
    /// </summary>
    private void OnResultGold(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                SendPacket(2);
                GameContext.Options.MaxHunt++;
                GameContext.Options.PurchaseDate = GameContext.UniversalTimeToUnixTimeStamp();
                // The amount grows with RewardStage: at RewardStage 15 it is 2000 + 15 * 100 =
                // 3500. GoldPriceLabel and the popup use the same formula, so all three must
                // change together.
                GameContext.Options.CoinCount += 2000 + GameContext.Options.RewardStage * 100;
                MessagePopup.SimpleRewardMsg("#MSG_PURCHASEGOLD", 0, 2000 + GameContext.Options.RewardStage * 100, 0f);
                EventDispatcher.Instance.FireEvent(false, "EVENT_UpdateMoney");
                UpdateState();
                break;
            case ShowResult.Skipped:
                break;
            case ShowResult.Failed:
                // Uses a different failure message from the other callbacks.
                MessagePopup.SimpleMsg("#MSG_ADMOBOFF", true);
                break;
        }
    }
    private void OnResultWeapon(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                SendPacket(3);
                GameContext.Options.TimeAttackCount = GameContext.UniversalTimeToUnixTimeStamp();
                // Same flow as the gear reward, with a different cast slot kind, and stamps
                // TimeAttackCount for the two-day limit.
                UiPanel.Show("RandomItemPanel", (ItemSlot.SlotKind)26, (ChestPanel.OpenMode)2, null);
                UpdateState();
                break;
            case ShowResult.Skipped:
                break;
            case ShowResult.Failed:
                MessagePopup.SimpleMsg("#MSG_UNITYADSOFF", true);
                break;
        }
    }
    /// <summary>
    /// Stamps WeeklyCount, which is also the start of the experience buff that UpdateRemainTime
    /// shows as WeeklyCount plus 3600 seconds.
    /// </summary>
    private void OnResultExpUp(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                SendPacket(5);
                GameContext.Options.WeeklyCount = GameContext.UniversalTimeToUnixTimeStamp();
                BuffManager.DropRate.ExpBonus = 1f;
                UpdateState();
                break;
            case ShowResult.Skipped:
                break;
            case ShowResult.Failed:
                MessagePopup.SimpleMsg("#MSG_UNITYADSOFF", true);
                break;
        }
    }
    /// <summary>
    /// Passing 2 to IsOverDay allows this ad only when the stored date plus one day is still before
    /// today's date. The inventory is checked before the ad because the reward adds an item through
    /// RandomItemPanel.
    /// </summary>
    public void OnClickWeaponBtn()
    {
        SoundManager.Instance.PlaySND("ButtonClick", 0f);
        if (IsOverDay(GameContext.Options.TimeAttackCount, 2))
        {
            if (ItemInventory.Instance.IsFull() == true)
            {
                MessagePopup.SimpleMsg("#MSG_INVENTORY_IS_FULL", true);
            }
            else
            {
                if (RewardedAds.ShowAd(new Action<ShowResult>(OnResultWeapon), false) == true)
                {
                    WeaponAdButton.SetActive(false);
                }
                else
                {
                    MessagePopup.SimpleMsg("#MSG_UNITYADSOFF", true);
                }
            }
        }
        else
        {
            MessagePopup.SimpleMsg("#MSG_ONEDAYAD", true);
            WeaponAdButton.SetActive(false);
        }
    }
    /// <summary>
    /// Same two-day and full-inventory rules as OnClickWeaponBtn, keyed on the MonthlyGems
    /// timestamp.
    /// </summary>
    public void OnClickProtectiveGearBtn()
    {
        SoundManager.Instance.PlaySND("ButtonClick", 0f);
        if (IsOverDay(GameContext.Options.MonthlyGems, 2))
        {
            if (ItemInventory.Instance.IsFull() == true)
            {
                MessagePopup.SimpleMsg("#MSG_INVENTORY_IS_FULL", true);
            }
            else
            {
                if (RewardedAds.ShowAd(new Action<ShowResult>(OnResultProtectiveGear), false) == true)
                {
                    GearAdButton.SetActive(false);
                }
                else
                {
                    MessagePopup.SimpleMsg("#MSG_UNITYADSOFF", true);
                }
            }
        }
        else
        {
            MessagePopup.SimpleMsg("#MSG_ONEDAYAD", true);
            GearAdButton.SetActive(false);
        }
    }
    /// <summary>
    /// Stamps LastUpdateTime, which marks both the daily limit and the start of the one-hour gold
    /// buff.
    /// </summary>
    private void OnResultGoldUp(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                SendPacket(6);
                GameContext.Options.LastUpdateTime = GameContext.UniversalTimeToUnixTimeStamp();
                BuffManager.DropRate.GoldBonus = 1f;
                UpdateState();
                break;
            case ShowResult.Skipped:
                break;
            case ShowResult.Failed:
                MessagePopup.SimpleMsg("#MSG_UNITYADSOFF", true);
                break;
        }
    }
    /// <summary>
    /// The gem ad is keyed on the ExpGain timestamp, which OnResultGem writes; the names do not
    /// match, so both must be changed together.
    /// </summary>
    public void OnClickGemBtn()
    {
        SoundManager.Instance.PlaySND("ButtonClick", 0f);
        if (IsOverDay(GameContext.Options.ExpGain, 1))
        {
            if (RewardedAds.ShowAd(new Action<ShowResult>(OnResultGem), false) == true)
            {
                GemAdButton.SetActive(false);
            }
            else
            {
                MessagePopup.SimpleMsg("#MSG_UNITYADSOFF", true);
            }
        }
        else
        {
            MessagePopup.SimpleMsg("#MSG_ONEDAYAD", true);
            GemAdButton.SetActive(false);
        }
    }
    public void OnClickExpUpBtn()
    {
        SoundManager.Instance.PlaySND("ButtonClick", 0f);
        if (IsOverDay(GameContext.Options.WeeklyCount, 1))
        {
            if (RewardedAds.ShowAd(new Action<ShowResult>(OnResultExpUp), false) == true)
            {
                ExpAdButton.SetActive(false);
            }
            else
            {
                MessagePopup.SimpleMsg("#MSG_UNITYADSOFF", true);
            }
        }
        else
        {
            MessagePopup.SimpleMsg("#MSG_ONEDAYAD", true);
            ExpAdButton.SetActive(false);
        }
    }
    public void OnClickGoldUpBtn()
    {
        SoundManager.Instance.PlaySND("ButtonClick", 0f);
        if (IsOverDay(GameContext.Options.LastUpdateTime, 1))
        {
            if (RewardedAds.ShowAd(new Action<ShowResult>(OnResultGoldUp), false) == true)
            {
                GoldAdButton.SetActive(false);
            }
            else
            {
                MessagePopup.SimpleMsg("#MSG_UNITYADSOFF", true);
            }
        }
        else
        {
            MessagePopup.SimpleMsg("#MSG_ONEDAYAD", true);
            GoldAdButton.SetActive(false);
        }
    }
    /// <summary>
    /// Gives gold with no ad, up to three times per day. When a day has passed since PurchaseDate,
    /// the counter is reset first. Example: MaxHunt 0, 1 and 2 each grant gold, and at 3 the next
    /// click shows the daily-limit message.
    /// </summary>
    public void OnClickGoldBtn()
    {
        SoundManager.Instance.PlaySND("ButtonClick", 0f);
        if (IsOverDay(GameContext.Options.PurchaseDate, 1))
        {
            GameContext.Options.MaxHunt = 0;
        }
        if (GameContext.Options.MaxHunt < 3)
        {
            OnResultGold(ShowResult.Finished);
        }
        else
        {
            MessagePopup.SimpleMsg("#MSG_ONEDAYAD", true);
        }
        // Hides the ready indicator right after the click; UpdateState, called inside
        // OnResultGold, may already have set it, and this line overrides that.
        CooldownRoot.SetActive(false);
    }
    public override void Awake()
    {
        base.Awake();
        // Builds ten reward rows, passing AdPanelType values 1 to 10, then lets the grid lay them
        // out. Rows are added once per panel lifetime, so Awake must not run again on the same
        // object.
        GameObject original = ResourceLoader.Instance.Load<GameObject>("Prefabs/ShopPanelItem", false);
        GameObject gameObject = null;
        for (int i = 1; i < 11; i++)
        {
            gameObject = UnityEngine.Object.Instantiate<GameObject>(original);
            // The local scale is reset after parenting so each row keeps its prefab size under the
            // grid's transform.
            gameObject.transform.parent = ItemGrid.transform;
            gameObject.transform.localScale = Vector3.one;
            gameObject.GetComponent<AdRewardPanel>().Init((AdRewardPanel.AdPanelType)i);
            items.Add(gameObject.GetComponent<AdRewardPanel>());
        }
        ItemGrid.Reposition();
    }
    public void OnClickCloseBtn()
    {
        SoundManager.Instance.PlaySND("ButtonClick", 0f);
        this.Hide();
    }
    private void OnEnable()
    {
        // Unity stops coroutines when the GameObject is deactivated, so the refresh loop is
        // started again each time the panel is enabled.
        base.StartCoroutine("CoUpdate");
    }
    /// <summary>
    /// Runs until it is stopped. Each pass refreshes every row's remaining time and the
    /// description, then waits three seconds, so the displayed timers update in three-second steps.
    /// </summary>
    private IEnumerator CoUpdate()
    {
        while (true)
        {
            for (int i = 0; i < items.Count; i++)
            {
                items[i].UpdateRemainTime();
            }
            UpdateDesc();
            yield return new WaitForSeconds(3f);
        }
    }
    /// <summary>
    /// Rebuilds the whole description on each call. The hunt count starts at 10 + ItemSlot and
    /// gains 10 each for a pending gift and for ticket 2. Example: ItemSlot 5 with both gives 35.
    /// </summary>
    private void UpdateDesc()
    {
        StringBuilder stringBuilder = new StringBuilder();
        int num = 10 + GameContext.Options.ItemSlot;
        // The reset time is midnight of the next day in the Kor time returned by GameContext, then
        // converted to local time for display.
        DateTime korTime = GameContext.GetKorTime().AddDays(1.0);
        DateTime dateTime = new DateTime(korTime.Year, korTime.Month, korTime.Day);
        stringBuilder.Append(GameContext.GetLocalizeString("#SHOPPANEL_DESC_ADRESETTIME"));
        stringBuilder.Append(GameContext.GetKorTimeToLocalTime(dateTime).ToString("yyyy-MM-dd HH:mm"));
        stringBuilder.Append("\n");
        if (GameContext.Options.HasPendingGift)
        {
            num += 10;
            stringBuilder.Append(GameContext.GetLocalizeString("#SHOPPANEL_DESC_NOADS"));
            stringBuilder.Append("\n");
        }
        if (GameContext.Options.HasTicket(2))
        {
            num += 10;
            stringBuilder.Append(GameContext.GetLocalizeString("#SHOPPANEL_DESC_NOADSBUFFTICKET"));
            // The bracketed hex tag and the closing "[-]" are color markup for the label, greying
            // out the expiry line.
            stringBuilder.Append("\n    [c8c8c8](");
            stringBuilder.Append(GameContext.UnixTimeStampToLocalTime(GameContext.Options.GetTicketExpireDate(2)).ToString("yyyy-MM-dd HH:mm") + " " + GameContext.GetLocalizeString("#EXPIRED"));
            stringBuilder.Append(")[-]\n");
        }
        if (GameContext.Options.HasTicket(1))
        {
            stringBuilder.Append(GameContext.GetLocalizeString("#SHOPPANEL_DESC_SPEEDUPTICKET"));
            stringBuilder.Append("\n    [c8c8c8](");
            stringBuilder.Append(GameContext.UnixTimeStampToLocalTime(GameContext.Options.GetTicketExpireDate(1)).ToString("yyyy-MM-dd HH:mm") + " " + GameContext.GetLocalizeString("#EXPIRED"));
            stringBuilder.Append(")[-]\n");
        }
        stringBuilder.Append(string.Format(GameContext.GetLocalizeString("#SHOPPANEL_DESC_HUNTCNT"), num));
        stringBuilder.Append("\n");
        stringBuilder.Append(string.Format(GameContext.GetLocalizeString("#SHOPPANEL_DESC_ATTENDANCE"), GameContext.Options.StoryStage));
        stringBuilder.Append("\n");
        stringBuilder.Append(string.Format(GameContext.GetLocalizeString("#SHOPPANEL_DESC_REGULARLYATTENDANCE"), GameContext.Options.ArenaLevel));
        stringBuilder.Append("\n");
        if (BuffManager.DropRate.IsValidBuffExpUp())
        {
            stringBuilder.Append(GameContext.GetLocalizeString("#SHOPPANEL_DESC_EXPUP"));
            stringBuilder.Append("\n");
        }
        if (BuffManager.DropRate.IsValidBuffGoldUp())
        {
            stringBuilder.Append(GameContext.GetLocalizeString("#SHOPPANEL_DESC_GOLDUP"));
            stringBuilder.Append("\n");
        }
        if (BuffManager.DropRate.IsValidBuffKeyUp())
        {
            stringBuilder.Append(GameContext.GetLocalizeString("#SHOPPANEL_DESC_KEYUP"));
            stringBuilder.Append("\n");
        }
        if (BuffManager.DropRate.IsValidBuffSpeedUp())
        {
            stringBuilder.Append(GameContext.GetLocalizeString("#SHOPPANEL_DESC_SPEEDUP"));
            stringBuilder.Append("\n");
        }
        if (BuffManager.DropRate.IsValidBuffSpeedUpByGem())
        {
            stringBuilder.Append(GameContext.GetLocalizeString("#SHOPPANEL_DESC_SPEEDUPBYGEM"));
            stringBuilder.Append("\n");
        }
        if (BuffManager.DropRate.HasEventBuff(21))
        {
            stringBuilder.Append(GameContext.GetLocalizeString("#SHOPPANEL_DESC_EVENTEXPUP"));
            stringBuilder.Append("\n");
        }
        if (BuffManager.DropRate.HasEventBuff(22))
        {
            stringBuilder.Append(GameContext.GetLocalizeString("#SHOPPANEL_DESC_EVENTGOLDUP"));
            stringBuilder.Append("\n");
        }
        if (BuffManager.DropRate.HasEventBuff(23))
        {
            stringBuilder.Append(GameContext.GetLocalizeString("#SHOPPANEL_DESC_EVENTKEYUP"));
            stringBuilder.Append("\n");
        }
        if (BuffManager.DropRate.HasEventBuff(24))
        {
            stringBuilder.Append(GameContext.GetLocalizeString("#SHOPPANEL_DESC_EVENTSPEEDUP"));
            stringBuilder.Append("\n");
        }
        // The tiers are checked in order: RewardStage below 100 shows 88%, below 200 shows 55%,
        // below 300 shows 33%, and 300 or above adds no line. The "#0%" format multiplies by 100,
        // so 0.88 prints as "88%".
        if (GameContext.Options.RewardStage < 100)
        {
            stringBuilder.Append(string.Format(GameContext.GetLocalizeString("#SHOPPANEL_DESC_EVENTBEGINNERBOOT"), 0.88f.ToString("#0%")));
            stringBuilder.Append("\n");
        }
        else if (GameContext.Options.RewardStage < 200)
        {
            stringBuilder.Append(string.Format(GameContext.GetLocalizeString("#SHOPPANEL_DESC_EVENTBEGINNERBOOT"), 0.55f.ToString("#0%")));
            stringBuilder.Append("\n");
        }
        else if (GameContext.Options.RewardStage < 300)
        {
            stringBuilder.Append(string.Format(GameContext.GetLocalizeString("#SHOPPANEL_DESC_EVENTBEGINNERBOOT"), 0.33f.ToString("#0%")));
            stringBuilder.Append("\n");
        }
        this.DescriptionLabel.text = stringBuilder.ToString();
    }
    /// <summary>
    /// Called after each finished ad. It sets each ad button to whether that reward's timestamp
    /// passes IsOverDay, then refreshes the timer labels.
    /// </summary>
    private void UpdateState()
    {
        this.GemPriceLabel.text = string.Format(GameContext.GetLocalizeString("#SHOPPANEL_GEMAD"), 200);
        // The "#,0" format adds group separators, so 3500 is shown as "3,500" in cultures that use
        // commas.
        this.GoldPriceLabel.text = string.Format(GameContext.GetLocalizeString("#SHOPPANEL_GOLDAD"), (2000 + GameContext.Options.RewardStage * 100).ToString("#,0"));
        this.GemAdButton.SetActive(this.IsOverDay(GameContext.Options.ExpGain, 1));
        this.WeaponAdButton.SetActive(this.IsOverDay(GameContext.Options.TimeAttackCount, 2));
        this.GearAdButton.SetActive(this.IsOverDay(GameContext.Options.MonthlyGems, 2));
        this.ExpAdButton.SetActive(this.IsOverDay(GameContext.Options.WeeklyCount, 1));
        this.GoldAdButton.SetActive(this.IsOverDay(GameContext.Options.LastUpdateTime, 1));
        this.ItemDropAdButton.SetActive(this.IsOverDay(GameContext.Options.RuneCount, 1));
        this.UpdateRemainTime();
    }
    /// <summary>
    /// The gold indicator shows when fewer than three gold grants are used today and 600 seconds
    /// have passed since PurchaseDate. Otherwise, while grants remain, the label counts down to
    /// PurchaseDate + 600. Example: PurchaseDate 1000 and now 1300 gives a remaining time of 300
    /// seconds.
    /// </summary>
    private void UpdateRemainTime()
    {
        if (GameContext.Options.MaxHunt < 3 && GameContext.Options.PurchaseDate + 600L <= GameContext.UniversalTimeToUnixTimeStamp())
        {
            this.CooldownRoot.SetActive(true);
            this.CooldownLabel.text = GameContext.GetLocalizeString("#MSG_ONEDAYGOLDAD");
        }
        else
        {
            this.CooldownRoot.SetActive(false);
            if (GameContext.Options.MaxHunt < 3)
            {
                TimeSpan timeSpan = GameContext.UnixTimeStampToUniversalTime(GameContext.Options.PurchaseDate + 600L) - GameContext.GetUniversalTime();
                this.CooldownLabel.text = GameContext.RemainTimeString(timeSpan) + GameContext.GetLocalizeString("#MSG_AFTERUSE");
            }
        }
        // Each active buff shows the time left until its ad timestamp plus 3600 seconds. When a
        // buff is not valid, the label falls back to the localized ad prompt text.
        if (BuffManager.DropRate.IsValidBuffExpUp())
        {
            TimeSpan timeSpan2 = GameContext.UnixTimeStampToUniversalTime(GameContext.Options.WeeklyCount + 3600L) - GameContext.GetUniversalTime();
            this.ExpBuffLabel.text = GameContext.RemainTimeString(timeSpan2);
        }
        else
        {
            this.ExpBuffLabel.text = GameContext.GetLocalizeString("#MSG_ONEDAYGEMAD");
        }
        if (BuffManager.DropRate.IsValidBuffGoldUp())
        {
            TimeSpan timeSpan3 = GameContext.UnixTimeStampToUniversalTime(GameContext.Options.LastUpdateTime + 3600L) - GameContext.GetUniversalTime();
            this.GoldBuffLabel.text = GameContext.RemainTimeString(timeSpan3);
        }
        else
        {
            this.GoldBuffLabel.text = GameContext.GetLocalizeString("#MSG_ONEDAYGEMAD");
        }
        if (BuffManager.DropRate.IsValidBuffKeyUp())
        {
            TimeSpan timeSpan4 = GameContext.UnixTimeStampToUniversalTime(GameContext.Options.RuneCount + 3600L) - GameContext.GetUniversalTime();
            this.ItemDropBuffLabel.text = GameContext.RemainTimeString(timeSpan4);
        }
        else
        {
            this.ItemDropBuffLabel.text = GameContext.GetLocalizeString("#MSG_ONEDAYGEMAD");
        }
    }
    /// <summary>
    /// Sends the reward type code and the current gem and gold balances over the login network.
    /// Callers must run it before changing balances if the pre-reward values are wanted, as
    /// OnResultGem and OnResultGold do.
    /// </summary>
    private void SendPacket(int ad_type)
    {
        AdShopPanel.rewardMessage.ad_type = ad_type;
        AdShopPanel.rewardMessage.gem = GameContext.Options.GemBalance;
        AdShopPanel.rewardMessage.gold = GameContext.Options.CoinCount;
        GameContext.LoginNetwork.Send(AdShopPanel.rewardMessage);
    }
    /// <summary>
    /// Converts both times to Kor time and first shifts the stored time forward by dayCount - 1
    /// days. It returns true only when that time is earlier than now and falls on a different
    /// calendar date. Example: stored day 10 at 14:00 with dayCount 2 becomes day 11 at 14:00; at
    /// day 11 23:00 the result is false, and at day 12 00:10 it is true.
    /// </summary>
    private bool IsOverDay(long unixTimeStamp, int dayCount = 1)
    {
        DateTime dateTime = GameContext.UnixTimeStampToKorTime(unixTimeStamp);
        DateTime korTime = GameContext.GetKorTime();
        if (1 < dayCount)
        {
            dateTime = dateTime.AddDays((double)(dayCount - 1));
        }
        // The first test rules out future times. The year, month and day parts are then compared
        // one by one, so, for example, Jan 31 compared with Feb 1 passes on the month.
        return dateTime < korTime && (dateTime.Year < korTime.Year || dateTime.Month < korTime.Month || dateTime.Day < korTime.Day);
    }
}
