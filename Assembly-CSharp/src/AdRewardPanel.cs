/*
 * Drives one shop tile that grants a reward or buff, either after a rewarded ad or directly when
 * HasTicket(2) holds. Init picks the tile's AdPanelType, icons, localization keys and click
 * handler, and OnClick forwards to that handler. Each handler gates on IsOverDay applied to a
 * timestamp kept in GameContext.Options, may ask for confirmation, then shows an ad. The ad's
 * result callback sends a reward packet, stores a fresh timestamp and grants the reward.
 * UpdateState and UpdateRemainTime rebuild labels, colors and the collider from those same
 * timestamps and BuffManager state, so each successful grant ends by calling UpdateState.
 */
using MessageDef;
using UnityEngine;
using UnityEngine.Advertisements;

public class AdRewardPanel : MonoBehaviour {
	/// <summary>
	/// Selects which reward the tile offers. Init and the switches in UpdateState and
	/// UpdateRemainTime branch on it, and None matches no case, so such a tile only gets its colors
	/// and widget visibility set.
	/// </summary>
	public enum AdPanelType 
	{
		None,
		GoldAd,
		GemAd,
		WeaponAd,
		ProtectiveGearAd,
		ExpUpAd,
		GoldUpAd,
		KeyUpAd,
		SpeedUpByGemAd,
		SpeedUpAd,
		AttendanceAd,
		RegularAttendanceAd,
	}
	/// <summary>
	/// Inspector-assigned widgets. ButtonCollider doubles as the tile's enabled flag: UpdateState
	/// reads it to choose colors and which labels are visible.
	/// </summary>
	public UISprite StatusBackground;
	public UISprite MainIcon;
	public UILabel MainLabel;
	public UISprite VideoIcon;
	public UILabel CostLabel;
	public UILabel RemainTimeLabel;
	public BoxCollider2D ButtonCollider;
	private AdRewardPanel.AdPanelType panelType;
	/// <summary>
	/// Handler chosen by Init; until Init runs it is null and OnClick does nothing.
	/// </summary>
	private System.Action clickAction;
	/// <summary>
	/// Set by UpdateRemainTime, mostly while a buff is running, so that a disabled tile still keeps
	/// bright label colors during its countdown.
	/// </summary>
	private bool isHighlighted;
	/// <summary>
	/// Refreshed only by UpdateState for RegularAttendanceAd. It is the first CostRecords entry
	/// whose RewardId exceeds PvpLevel, or null when none does.
	/// </summary>
	private RewardData nextReward;
	/// <summary>
	/// One static packet is shared by every panel and reused by SendPacket, which overwrites all of
	/// its fields before each send.
	/// </summary>
	private static MessageDef.Send_Msg_C_ADReward rewardPacket = new MessageDef.Send_Msg_C_ADReward();
	/// <summary>
	/// Localization keys that UpdateState applies to the title, cost and time labels. An empty key
	/// leaves that label as Init or the type switch set it.
	/// </summary>
	private string titleKey = string.Empty;
	private string watchKey = string.Empty;
	private string timeKey = string.Empty;
	/// <summary>
	/// Refreshes the tile each time it is shown, so cooldowns that expired while it was hidden are
	/// picked up.
	/// </summary>
	private void OnEnable()
	{
		this.UpdateState();
	}
	/// <summary>
	/// Gem reward callback. Only Finished grants anything; Skipped leaves the tile as it is, and
	/// Failed shows the ads-off message.
	/// </summary>
	private void OnResultGem(UnityEngine.Advertisements.ShowResult a)
	{
		switch (a) {
		case UnityEngine.Advertisements.ShowResult.Finished:
			// The ad type sent and the amount granted both depend on HasTicket(2): 13 and 250 gems
			// with it, 1 and 200 gems without. UpdateState shows the same amounts in the title.
			if (GameContext.Options.HasTicket(2)) {
				this.SendPacket(13);
			} else {
				this.SendPacket(1);
			}
			if (GameContext.Options.HasTicket(2)) {
				GameContext.Options.GemBalance += 250;
				MessagePopup.SimpleRewardMsg("#MSG_ADREWARD", 1, 250, 0f);
			} else {
				GameContext.Options.GemBalance += 200;
				MessagePopup.SimpleRewardMsg("#MSG_ADREWARD", 1, 200, 0f);
			}
			// ExpGain stores the grant time, which is the timestamp UpdateState and OnClickGemBtn
			// pass to IsOverDay for this tile.
			GameContext.Options.ExpGain = GameContext.UniversalTimeToUnixTimeStamp();
			EventDispatcher.Instance.FireEvent(false, "EVENT_UpdateMoney");
			this.UpdateState();
			break;
		case UnityEngine.Advertisements.ShowResult.Skipped:
			break;
		case UnityEngine.Advertisements.ShowResult.Failed:
			MessagePopup.SimpleMsg("#MSG_UNITYADSOFF", true);
			break;
		}
	}
	/// <summary>
	/// Confirmation callback; only choice 1 proceeds. When ShowAd returns true, the collider is
	/// disabled so the tile cannot start a second ad before the result arrives.
	/// </summary>
	private void OnAskGoldAdResult(int a)
	{
		if (a == 1) {
			if (RewardedAds.ShowAd(new System.Action<UnityEngine.Advertisements.ShowResult>(this.OnResultGold), false)) {
				this.SetActiveBtn(false);
			} else {
				MessagePopup.SimpleMsg("#MSG_UNITYADSOFF", true);
			}
		}
	}
	private void OnAskProtectiveGearAdResult(int a)
	{
		if (a == 1) {
			if (RewardedAds.ShowAd(new System.Action<UnityEngine.Advertisements.ShowResult>(this.OnResultProtectiveGear), false)) {
				this.SetActiveBtn(false);
			} else {
				MessagePopup.SimpleMsg("#MSG_UNITYADSOFF", true);
			}
		}
	}
	/// <summary>
	/// Starts the speed-up without an ad. DailyCount records the start time, which UpdateRemainTime
	/// counts down from with a 7200-second window.
	/// </summary>
	private void OnAskResultSpeedUp(int a)
	{
		if (a == 1) {
			SoundManager.Instance.PlaySND("PickLegend", 0f);
			this.SendPacket(9);
			GameContext.Options.DailyCount = GameContext.UniversalTimeToUnixTimeStamp();
			BuffManager.DropRate.SpeedMultiplier = 2f;
			this.UpdateState();
		}
	}
	/// <summary>
	/// Weapon chest flow. The two-day IsOverDay check on TimeAttackCount is the same rule
	/// UpdateState applies to the collider, so the click gate and the displayed state agree.
	/// </summary>
	public void OnClickWeaponBtn()
	{
		SoundManager.Instance.PlaySND("ButtonClick", 0f);
		if (GameDataTables.Instance.IsOverDay(GameContext.Options.TimeAttackCount, 2)) {
			// The chest opens RandomItemPanel, so a full inventory stops the flow before any ad is
			// shown or packet is sent.
			if (ItemInventory.Instance.IsFull()) {
				MessagePopup.SimpleMsg("#MSG_INVENTORY_IS_FULL", true);
				return;
			}
			// With HasTicket(2) the reward is granted at once by calling the result handler with
			// Finished, skipping both the confirmation and the ad.
			if (GameContext.Options.HasTicket(2)) {
				this.OnResultWeapon(ShowResult.Finished);
				this.SetActiveBtn(false);
			} else {
				MessagePopup.SimpleYesNoMsg("#MSG_ASK_WATCHAD", new MessagePopup.ChoiceCallback(this.OnAskWeaponAdResult));
			}
		} else {
			MessagePopup.SimpleMsg("#MSG_ONEDAYAD", true);
			this.SetActiveBtn(false);
			this.UpdateState();
		}
	}
	public void OnClickAttendanceBtn()
	{
		SoundManager.Instance.PlaySND("ButtonClick", 0f);
		UiPanel.Show("AttendancePanel");
	}
	/// <summary>
	/// Rebuilds the tile. Key-based labels are applied first, then the type switch may override the
	/// title and sets the collider from that type's cooldown. UpdateRemainTime then writes the
	/// countdown, after which colors and visibility are chosen.
	/// </summary>
	private void UpdateState()
	{
		if (this.titleKey.CompareTo(string.Empty) != 0) {
			this.MainLabel.text = GameContext.GetLocalizeString(this.titleKey);
		}
		if (this.watchKey.CompareTo(string.Empty) != 0) {
			this.CostLabel.text = GameContext.GetLocalizeString(this.watchKey);
		}
		if (this.timeKey.CompareTo(string.Empty) != 0) {
			this.RemainTimeLabel.text = GameContext.GetLocalizeString(this.timeKey);
		}
		switch (this.panelType) {
		case AdRewardPanel.AdPanelType.GoldAd:
			// The gold amount is RewardStage × 600, formatted with thousands separators; for
			// example, RewardStage 3 shows "1,800", matching what OnResultGold adds.
			this.MainLabel.text = string.Format(GameContext.GetLocalizeString("#SHOPPANEL_GOLDAD"), (GameContext.Options.RewardStage * 600).ToString("#,0"));
			this.ButtonCollider.enabled = GameDataTables.Instance.IsOverDay(GameContext.Options.PurchaseDate, 1);
			break;
		case AdRewardPanel.AdPanelType.GemAd:
			if (GameContext.Options.HasTicket(2)) {
				this.MainLabel.text = string.Format(GameContext.GetLocalizeString("#SHOPPANEL_GEMAD"), 250);
			} else {
				this.MainLabel.text = string.Format(GameContext.GetLocalizeString("#SHOPPANEL_GEMAD"), 200);
			}
			this.ButtonCollider.enabled = GameDataTables.Instance.IsOverDay(GameContext.Options.ExpGain, 1);
			break;
		case AdRewardPanel.AdPanelType.WeaponAd:
			if (GameContext.Options.HasTicket(2)) {
				this.MainLabel.text = GameContext.GetLocalizeString("#SHOPPANEL_WEAPONAD_NOADSBUFF");
			} else {
				this.MainLabel.text = GameContext.GetLocalizeString("#SHOPPANEL_WEAPONAD");
			}
			this.ButtonCollider.enabled = GameDataTables.Instance.IsOverDay(GameContext.Options.TimeAttackCount, 2);
			break;
		case AdRewardPanel.AdPanelType.ProtectiveGearAd:
			if (GameContext.Options.HasTicket(2)) {
				this.MainLabel.text = GameContext.GetLocalizeString("#SHOPPANEL_PROTECTIVEGEARAD_NOADSBUFF");
			} else {
				this.MainLabel.text = GameContext.GetLocalizeString("#SHOPPANEL_PROTECTIVEGEARAD");
			}
			this.ButtonCollider.enabled = GameDataTables.Instance.IsOverDay(GameContext.Options.MonthlyGems, 2);
			break;
		case AdRewardPanel.AdPanelType.ExpUpAd:
			this.ButtonCollider.enabled = GameDataTables.Instance.IsOverDay(GameContext.Options.WeeklyCount, 1);
			break;
		case AdRewardPanel.AdPanelType.GoldUpAd:
			this.ButtonCollider.enabled = GameDataTables.Instance.IsOverDay(GameContext.Options.LastUpdateTime, 1);
			break;
		case AdRewardPanel.AdPanelType.KeyUpAd:
			this.ButtonCollider.enabled = GameDataTables.Instance.IsOverDay(GameContext.Options.RuneCount, 1);
			break;
		// Nothing is set here, because UpdateRemainTime sets the collider for this type from
		// whether the gem speed-up buff is active.
		case AdRewardPanel.AdPanelType.SpeedUpByGemAd:
			break;
		case AdRewardPanel.AdPanelType.SpeedUpAd:
			// Without HasTicket(1) the speed-up tile is always disabled; with it, the tile follows
			// the one-day rule on DailyCount.
			if (GameContext.Options.HasTicket(1)) {
				this.ButtonCollider.enabled = GameDataTables.Instance.IsOverDay(GameContext.Options.DailyCount, 1);
			} else {
				this.ButtonCollider.enabled = false;
			}
			break;
		// Walks CostRecords in their stored order and keeps the first record above PvpLevel. For
		// example, with PvpLevel 5 and RewardIds 3, 7 and 14, nextReward becomes the record with
		// RewardId 7.
		case AdRewardPanel.AdPanelType.RegularAttendanceAd:
			this.nextReward = null;
			foreach (RewardData reward in GameDataTables.Instance.CostRecords) {
				if (GameContext.Options.PvpLevel < reward.RewardId) {
					this.nextReward = reward;
					break;
				}
			}
			break;
		}
		// Must run before the color logic, since for SpeedUpByGemAd it sets the collider that the
		// following checks read.
		this.UpdateRemainTime();
		// Enabled tiles get green and yellow; disabled ones are gray unless isHighlighted, which
		// keeps the title and countdown bright while a buff runs.
		if (this.ButtonCollider.enabled) {
			this.StatusBackground.color = Color.green;
			this.MainLabel.color = Color.yellow;
			this.RemainTimeLabel.color = Color.white;
		} else {
			this.StatusBackground.color = Color.gray;
			if (this.isHighlighted) {
				this.MainLabel.color = Color.yellow;
				this.RemainTimeLabel.color = Color.white;
			} else {
				this.MainLabel.color = Color.gray;
				this.RemainTimeLabel.color = Color.gray;
			}
		}
		// Speed-up and attendance tiles always show the time label and never the video icon or
		// cost. Other tiles show either cost and icon, or the remaining time, depending on the
		// collider.
		if (this.panelType == AdRewardPanel.AdPanelType.SpeedUpAd || this.panelType == AdRewardPanel.AdPanelType.AttendanceAd || this.panelType == AdRewardPanel.AdPanelType.RegularAttendanceAd) {
			this.VideoIcon.gameObject.SetActive(false);
			this.CostLabel.gameObject.SetActive(false);
			this.RemainTimeLabel.gameObject.SetActive(true);
		} else {
			this.VideoIcon.gameObject.SetActive(this.ButtonCollider.enabled);
			this.CostLabel.gameObject.SetActive(this.ButtonCollider.enabled);
			this.RemainTimeLabel.gameObject.SetActive(!this.ButtonCollider.enabled);
		}
	}
	/// <summary>
	/// Only toggles the collider; colors stay stale until the next UpdateState.
	/// </summary>
	private void SetActiveBtn(bool a)
	{
		this.ButtonCollider.enabled = a;
	}
	/// <summary>
	/// Buys the gem speed-up. GemCount receives the start time used by the 3600-second countdown.
	/// The packet is built before the 1,000 gems are subtracted, so its gem field holds the earlier
	/// balance.
	/// </summary>
	private void OnAskResultSpeedUpByGem(int a)
	{
		if (a == 1) {
			SoundManager.Instance.PlaySND("PickLegend", 0f);
			this.SendPacket(8);
			GameContext.Options.GemCount = GameContext.UniversalTimeToUnixTimeStamp();
			BuffManager.DropRate.SpeedMultiplier = 2f;
			this.UpdateState();
			GameContext.Options.GemBalance -= 1000;
			EventDispatcher.Instance.FireEvent(false, "EVENT_UpdateMoney");
		}
	}
	/// <summary>
	/// KeyUpAd result. On Finished it sends ad type 7, stamps RuneCount (the timestamp the tile's
	/// cooldown and countdown read) and sets KeyBonus.
	/// </summary>
	private void OnResultItemDropUp(UnityEngine.Advertisements.ShowResult a)
	{
		switch (a) {
		case UnityEngine.Advertisements.ShowResult.Finished:
			SoundManager.Instance.PlaySND("PickLegend", 0f);
			this.SendPacket(7);
			GameContext.Options.RuneCount = GameContext.UniversalTimeToUnixTimeStamp();
			BuffManager.DropRate.KeyBonus = 1f;
			this.UpdateState();
			break;
		case UnityEngine.Advertisements.ShowResult.Skipped:
			break;
		case UnityEngine.Advertisements.ShowResult.Failed:
			MessagePopup.SimpleMsg("#MSG_UNITYADSOFF", true);
			break;
		}
	}
	/// <summary>
	/// Entry point wired to the tile's button; dispatches to the handler Init chose for this panel
	/// type.
	/// </summary>
	public void OnClick()
	{
		if (this.clickAction != null) {
			this.clickAction();
		}
	}
	/// <summary>
	/// Same flow as the weapon tile, but the two-day cooldown is kept in MonthlyGems and the result
	/// handler opens a different chest.
	/// </summary>
	public void OnClickProtectiveGearBtn()
	{
		SoundManager.Instance.PlaySND("ButtonClick", 0f);
		if (GameDataTables.Instance.IsOverDay(GameContext.Options.MonthlyGems, 2)) {
			if (ItemInventory.Instance.IsFull()) {
				MessagePopup.SimpleMsg("#MSG_INVENTORY_IS_FULL", true);
				return;
			}
			if (GameContext.Options.HasTicket(2)) {
				this.OnResultProtectiveGear(ShowResult.Finished);
				this.SetActiveBtn(false);
			} else {
				MessagePopup.SimpleYesNoMsg("#MSG_ASK_WATCHAD", new MessagePopup.ChoiceCallback(this.OnAskProtectiveGearAdResult));
			}
		} else {
			MessagePopup.SimpleMsg("#MSG_ONEDAYAD", true);
			this.SetActiveBtn(false);
			this.UpdateState();
		}
	}
	/// <summary>
	/// Buff tiles first refuse while the matching event buff is active, then apply the one-day
	/// rule. HasTicket(2) only changes the confirmation text; the ask callback decides whether to
	/// skip the ad.
	/// </summary>
	public void OnClickExpUpBtn()
	{
		SoundManager.Instance.PlaySND("ButtonClick", 0f);
		if (BuffManager.DropRate.HasEventBuff(21)) {
			MessagePopup.SimpleMsg("#MSG_EVENTBUFFACTIVE", true);
			return;
		}
		if (GameDataTables.Instance.IsOverDay(GameContext.Options.WeeklyCount, 1)) {
			if (GameContext.Options.HasTicket(2)) {
				MessagePopup.SimpleYesNoMsg("#MSG_ASK_EXPUP", new MessagePopup.ChoiceCallback(this.OnAskExpUpAdResult));
			} else {
				MessagePopup.SimpleYesNoMsg("#MSG_ASK_WATCHAD_EXPUP", new MessagePopup.ChoiceCallback(this.OnAskExpUpAdResult));
			}
		} else {
			MessagePopup.SimpleMsg("#MSG_ONEDAYAD", true);
			this.SetActiveBtn(false);
			this.UpdateState();
		}
	}
	public void OnClickGoldUpBtn()
	{
		SoundManager.Instance.PlaySND("ButtonClick", 0f);
		if (BuffManager.DropRate.HasEventBuff(22)) {
			MessagePopup.SimpleMsg("#MSG_EVENTBUFFACTIVE", true);
			return;
		}
		if (GameDataTables.Instance.IsOverDay(GameContext.Options.LastUpdateTime, 1)) {
			if (GameContext.Options.HasTicket(2)) {
				MessagePopup.SimpleYesNoMsg("#MSG_ASK_GOLDUP", new MessagePopup.ChoiceCallback(this.OnAskGoldUpAdResult));
			} else {
				MessagePopup.SimpleYesNoMsg("#MSG_ASK_WATCHAD_GOLDUP", new MessagePopup.ChoiceCallback(this.OnAskGoldUpAdResult));
			}
		} else {
			MessagePopup.SimpleMsg("#MSG_ONEDAYAD", true);
			this.SetActiveBtn(false);
			this.UpdateState();
		}
	}
	private void OnAskWeaponAdResult(int a)
	{
		if (a == 1) {
			if (RewardedAds.ShowAd(new System.Action<UnityEngine.Advertisements.ShowResult>(this.OnResultWeapon), false)) {
				this.SetActiveBtn(false);
			} else {
				MessagePopup.SimpleMsg("#MSG_UNITYADSOFF", true);
			}
		}
	}
	/// <summary>
	/// Fills the shared packet with the given ad type, zeroes value and value2, copies the current
	/// gem, gold, key and herb balances, then sends it. Callers grant their own rewards, some
	/// before calling this and some after.
	/// </summary>
	private void SendPacket(int a)
	{
		AdRewardPanel.rewardPacket.ad_type = a;
		AdRewardPanel.rewardPacket.value = 0;
		AdRewardPanel.rewardPacket.value2 = 0;
		AdRewardPanel.rewardPacket.gem = GameContext.Options.GemBalance;
		AdRewardPanel.rewardPacket.gold = GameContext.Options.CoinCount;
		AdRewardPanel.rewardPacket.key = GameContext.Options.KeyCount;
		AdRewardPanel.rewardPacket.herb = GameContext.Options.HerbCount;
		GameContext.LoginNetwork.Send(AdRewardPanel.rewardPacket);
	}
	/// <summary>
	/// With HasTicket(2) the Finished handler runs directly. Otherwise an ad is shown, and the
	/// button is disabled only if ShowAd returned true.
	/// </summary>
	private void OnAskGoldUpAdResult(int a)
	{
		if (a == 1) {
			if (GameContext.Options.HasTicket(2)) {
				this.OnResultGoldUp(ShowResult.Finished);
				this.SetActiveBtn(false);
			} else if (RewardedAds.ShowAd(new System.Action<UnityEngine.Advertisements.ShowResult>(this.OnResultGoldUp), false)) {
				this.SetActiveBtn(false);
			} else {
				MessagePopup.SimpleMsg("#MSG_UNITYADSOFF", true);
			}
		}
	}
	/// <summary>
	/// The checks run in order: event buff, ad-based speed-up already running, balance below 1,000,
	/// then the confirmation. If the gem speed-up is already active, the method returns silently.
	/// </summary>
	public void OnClickSpeedUpByGemBtn()
	{
		SoundManager.Instance.PlaySND("ButtonClick", 0f);
		if (BuffManager.DropRate.HasEventBuff(24)) {
			MessagePopup.SimpleMsg("#MSG_EVENTBUFFACTIVE", true);
			return;
		}
		if (BuffManager.DropRate.IsValidBuffSpeedUp()) {
			MessagePopup.SimpleMsg("#MSG_ONLYONESPEEDUP", true);
			return;
		}
		if (GameContext.Options.GemBalance < 1000) {
			MessagePopup.SimpleMsg("#MSG_CHECK_GEM", true);
			return;
		}
		if (!BuffManager.DropRate.IsValidBuffSpeedUpByGem()) {
			MessagePopup.AskCostMsg("#MSG_ASK_SPEEDUPBYGEM", 1000, 0, new MessagePopup.ChoiceCallback(this.OnAskResultSpeedUpByGem));
		}
	}
	private void OnAskGemAdResult(int a)
	{
		if (a == 1) {
			if (RewardedAds.ShowAd(new System.Action<UnityEngine.Advertisements.ShowResult>(this.OnResultGem), false)) {
				this.SetActiveBtn(false);
			} else {
				MessagePopup.SimpleMsg("#MSG_UNITYADSOFF", true);
			}
		}
	}
	/// <summary>
	/// Speed-up without gems. It requires HasTicket(1) and is refused while the gem-based speed-up
	/// runs, so only one of the two speed-ups is active at a time.
	/// </summary>
	public void OnClickSpeedUpBtn()
	{
		SoundManager.Instance.PlaySND("ButtonClick", 0f);
		if (BuffManager.DropRate.HasEventBuff(24)) {
			MessagePopup.SimpleMsg("#MSG_EVENTBUFFACTIVE", true);
			return;
		}
		if (!GameContext.Options.HasTicket(1)) {
			return;
		}
		if (BuffManager.DropRate.IsValidBuffSpeedUpByGem()) {
			MessagePopup.SimpleMsg("#MSG_ONLYONESPEEDUP", true);
			return;
		}
		// Both conditions are needed: the daily cooldown has passed and no speed-up buff is still
		// running. Otherwise the tile shows the one-day message and refreshes.
		if (GameDataTables.Instance.IsOverDay(GameContext.Options.DailyCount, 1) && !BuffManager.DropRate.IsValidBuffSpeedUp()) {
			MessagePopup.SimpleYesNoMsg("#MSG_ASK_SPEEDUP", new MessagePopup.ChoiceCallback(this.OnAskResultSpeedUp));
		} else {
			MessagePopup.SimpleMsg("#MSG_ONEDAYAD", true);
			this.SetActiveBtn(false);
			this.UpdateState();
		}
	}
	/// <summary>
	/// ExpUpAd result. WeeklyCount receives the grant time that both the one-day gate and the
	/// 3600-second countdown measure from.
	/// </summary>
	private void OnResultExpUp(UnityEngine.Advertisements.ShowResult a)
	{
		switch (a) {
		case UnityEngine.Advertisements.ShowResult.Finished:
			SoundManager.Instance.PlaySND("PickLegend", 0f);
			this.SendPacket(5);
			GameContext.Options.WeeklyCount = GameContext.UniversalTimeToUnixTimeStamp();
			BuffManager.DropRate.ExpBonus = 1f;
			this.UpdateState();
			break;
		case UnityEngine.Advertisements.ShowResult.Skipped:
			break;
		case UnityEngine.Advertisements.ShowResult.Failed:
			MessagePopup.SimpleMsg("#MSG_UNITYADSOFF", true);
			break;
		}
	}
	/// <summary>
	/// Sets the remaining-time text and isHighlighted for the current type. Types without a case
	/// here keep the text from their time key.
	/// </summary>
	public void UpdateRemainTime()
	{
		switch (this.panelType) {
		case AdRewardPanel.AdPanelType.GoldAd:
			if (GameDataTables.Instance.IsOverDay(GameContext.Options.PurchaseDate, 1)) {
				this.isHighlighted = true;
				this.RemainTimeLabel.text = string.Empty;
			} else {
				this.isHighlighted = false;
				this.RemainTimeLabel.text = GameContext.GetLocalizeString("#MSG_ONEDAYGOLDAD");
			}
			break;
		case AdRewardPanel.AdPanelType.ExpUpAd:
			if (BuffManager.DropRate.IsValidBuffExpUp()) {
				this.isHighlighted = true;
				// The countdown is the start timestamp plus 3600 seconds, minus the current time.
				// A buff started 20 minutes ago therefore shows 40 minutes left.
				System.TimeSpan time = GameContext.UnixTimeStampToUniversalTime(GameContext.Options.WeeklyCount + 3600L) - GameContext.GetUniversalTime();
				this.RemainTimeLabel.text = GameContext.RemainTimeString(time);
			} else {
				this.isHighlighted = false;
				this.RemainTimeLabel.text = GameContext.GetLocalizeString("#MSG_ONEDAYGEMAD");
			}
			break;
		case AdRewardPanel.AdPanelType.GoldUpAd:
			if (BuffManager.DropRate.IsValidBuffGoldUp()) {
				this.isHighlighted = true;
				System.TimeSpan time2 = GameContext.UnixTimeStampToUniversalTime(GameContext.Options.LastUpdateTime + 3600L) - GameContext.GetUniversalTime();
				this.RemainTimeLabel.text = GameContext.RemainTimeString(time2);
			} else {
				this.isHighlighted = false;
				this.RemainTimeLabel.text = GameContext.GetLocalizeString("#MSG_ONEDAYGEMAD");
			}
			break;
		case AdRewardPanel.AdPanelType.KeyUpAd:
			if (BuffManager.DropRate.IsValidBuffKeyUp()) {
				this.isHighlighted = true;
				System.TimeSpan time3 = GameContext.UnixTimeStampToUniversalTime(GameContext.Options.RuneCount + 3600L) - GameContext.GetUniversalTime();
				this.RemainTimeLabel.text = GameContext.RemainTimeString(time3);
			} else {
				this.isHighlighted = false;
				this.RemainTimeLabel.text = GameContext.GetLocalizeString("#MSG_ONEDAYGEMAD");
			}
			break;
		case AdRewardPanel.AdPanelType.SpeedUpByGemAd:
			if (BuffManager.DropRate.IsValidBuffSpeedUpByGem()) {
				// This is the only place the gem speed-up tile's collider is set: it is disabled
				// while its buff runs and enabled otherwise.
				this.ButtonCollider.enabled = false;
				this.isHighlighted = true;
				System.TimeSpan time4 = GameContext.UnixTimeStampToUniversalTime(GameContext.Options.GemCount + 3600L) - GameContext.GetUniversalTime();
				this.RemainTimeLabel.text = GameContext.RemainTimeString(time4);
			} else {
				this.ButtonCollider.enabled = true;
				this.isHighlighted = false;
			}
			break;
		case AdRewardPanel.AdPanelType.SpeedUpAd:
			if (BuffManager.DropRate.IsValidBuffSpeedUp()) {
				this.isHighlighted = true;
				System.TimeSpan time5 = GameContext.UnixTimeStampToUniversalTime(GameContext.Options.DailyCount + 7200L) - GameContext.GetUniversalTime();
				this.RemainTimeLabel.text = GameContext.RemainTimeString(time5);
			} else {
				this.isHighlighted = false;
				// When no buff runs, the text distinguishes three states: no ticket, ticket with
				// the cooldown passed, and ticket still in cooldown.
				if (GameContext.Options.HasTicket(1)) {
					if (GameDataTables.Instance.IsOverDay(GameContext.Options.DailyCount, 1)) {
						this.RemainTimeLabel.text = GameContext.GetLocalizeString("#MSG_HASTICKET");
					} else {
						this.RemainTimeLabel.text = GameContext.GetLocalizeString("#MSG_ONEDAYGEMAD");
					}
				} else {
					this.RemainTimeLabel.text = GameContext.GetLocalizeString("#MSG_NEEDTICKET");
				}
			}
			break;
		}
	}
	/// <summary>
	/// Configures the tile for one type and must run before OnClick is useful. It ends with
	/// UpdateState, so the tile is drawn immediately.
	/// </summary>
	public void Init(AdRewardPanel.AdPanelType a)
	{
		// Everything is cleared first, so a panel re-initialised with another type does not keep
		// the previous type's keys or texts.
		this.titleKey = string.Empty;
		this.watchKey = string.Empty;
		this.timeKey = string.Empty;
		this.MainLabel.text = string.Empty;
		this.CostLabel.text = string.Empty;
		this.RemainTimeLabel.text = string.Empty;
		this.panelType = a;
		switch (this.panelType) {
		case AdRewardPanel.AdPanelType.GoldAd:
			this.MainIcon.spriteName = "gold";
			this.VideoIcon.spriteName = "icon_video";
			this.watchKey = "#SHOPPANEL_WATCHAD";
			// GoldAd and GemAd set no title key, because UpdateState formats their titles with the
			// reward amount.
			this.timeKey = "#MSG_ONEDAYGEMAD";
			this.clickAction = new System.Action(this.OnClickGoldBtn);
			break;
		case AdRewardPanel.AdPanelType.GemAd:
			this.MainIcon.spriteName = "gem";
			this.VideoIcon.spriteName = "icon_video";
			this.watchKey = "#SHOPPANEL_WATCHAD";
			this.timeKey = "#MSG_ONEDAYGEMAD";
			this.clickAction = new System.Action(this.OnClickGemBtn);
			break;
		case AdRewardPanel.AdPanelType.WeaponAd:
			this.MainIcon.spriteName = "chest_weapon";
			this.VideoIcon.spriteName = "icon_video";
			this.titleKey = "#SHOPPANEL_WEAPONAD";
			this.watchKey = "#SHOPPANEL_WATCHAD";
			this.timeKey = "#MSG_TWODAYAD";
			this.clickAction = new System.Action(this.OnClickWeaponBtn);
			break;
		case AdRewardPanel.AdPanelType.ProtectiveGearAd:
			this.MainIcon.spriteName = "chest_protectivegear";
			this.VideoIcon.spriteName = "icon_video";
			this.titleKey = "#SHOPPANEL_PROTECTIVEGEARAD";
			this.watchKey = "#SHOPPANEL_WATCHAD";
			this.timeKey = "#MSG_TWODAYAD";
			this.clickAction = new System.Action(this.OnClickProtectiveGearBtn);
			break;
		case AdRewardPanel.AdPanelType.ExpUpAd:
			this.MainIcon.spriteName = "app_icon";
			this.VideoIcon.spriteName = "icon_video";
			this.titleKey = "#SHOPPANEL_EXPUPAD";
			this.watchKey = "#SHOPPANEL_WATCHAD";
			this.clickAction = new System.Action(this.OnClickExpUpBtn);
			break;
		case AdRewardPanel.AdPanelType.GoldUpAd:
			this.MainIcon.spriteName = "app_icon";
			this.VideoIcon.spriteName = "icon_video";
			this.titleKey = "#SHOPPANEL_GOLDUPAD";
			this.watchKey = "#SHOPPANEL_WATCHAD";
			this.clickAction = new System.Action(this.OnClickGoldUpBtn);
			break;
		case AdRewardPanel.AdPanelType.KeyUpAd:
			this.MainIcon.spriteName = "app_icon";
			this.VideoIcon.spriteName = "icon_video";
			this.titleKey = "#SHOPPANEL_ITEMDROPUPAD";
			this.watchKey = "#SHOPPANEL_WATCHAD";
			this.clickAction = new System.Action(this.OnClickKeyUpBtn);
			break;
		case AdRewardPanel.AdPanelType.SpeedUpByGemAd:
			this.MainIcon.spriteName = "icon_doublescore";
			this.VideoIcon.spriteName = "gem";
			// This is set after the labels are cleared and is never overwritten, because this type
			// has no watch key.
			this.CostLabel.text = 1000.ToString("#,0");
			this.titleKey = "#SHOPPANEL_SPEEDUPADBYGEM";
			this.clickAction = new System.Action(this.OnClickSpeedUpByGemBtn);
			break;
		case AdRewardPanel.AdPanelType.SpeedUpAd:
			this.MainIcon.spriteName = "icon_doublescore";
			this.VideoIcon.spriteName = "app_icon";
			this.titleKey = "#SHOPPANEL_SPEEDUPAD";
			this.clickAction = new System.Action(this.OnClickSpeedUpBtn);
			break;
		case AdRewardPanel.AdPanelType.AttendanceAd:
			this.MainIcon.spriteName = "icon_book";
			this.VideoIcon.spriteName = string.Empty;
			this.titleKey = "#SHOPPANEL_ATTENDANCE";
			this.timeKey = "#MSG_SHOW";
			this.clickAction = new System.Action(this.OnClickAttendanceBtn);
			break;
		case AdRewardPanel.AdPanelType.RegularAttendanceAd:
			this.MainIcon.spriteName = "icon_book";
			this.VideoIcon.spriteName = string.Empty;
			this.titleKey = "#SHOPPANEL_REGULARLYATTENDANCE";
			this.timeKey = "#MSG_SHOW";
			this.clickAction = new System.Action(this.RegularlyAttendanceBtn);
			break;
		}
		this.UpdateState();
	}
	/// <summary>
	/// The ExpUp confirmation handler. With HasTicket(2) the buff is granted directly; otherwise an
	/// ad is shown.
	/// </summary>
	private void OnAskExpUpAdResult(int a)
	{
		if (a == 1) {
			if (GameContext.Options.HasTicket(2)) {
				this.OnResultExpUp(ShowResult.Finished);
				this.SetActiveBtn(false);
			} else if (RewardedAds.ShowAd(new System.Action<UnityEngine.Advertisements.ShowResult>(this.OnResultExpUp), false)) {
				this.SetActiveBtn(false);
			} else {
				MessagePopup.SimpleMsg("#MSG_UNITYADSOFF", true);
			}
		}
	}
	/// <summary>
	/// Gold tile flow with a one-day cooldown on PurchaseDate. With HasTicket(2) the grant happens
	/// immediately, without any prompt.
	/// </summary>
	public void OnClickGoldBtn()
	{
		SoundManager.Instance.PlaySND("ButtonClick", 0f);
		if (GameDataTables.Instance.IsOverDay(GameContext.Options.PurchaseDate, 1)) {
			if (GameContext.Options.HasTicket(2)) {
				this.OnResultGold(ShowResult.Finished);
				this.SetActiveBtn(false);
			} else {
				MessagePopup.SimpleYesNoMsg("#MSG_ASK_WATCHAD", new MessagePopup.ChoiceCallback(this.OnAskGoldAdResult));
			}
		} else {
			MessagePopup.SimpleMsg("#MSG_ONEDAYAD", true);
			this.SetActiveBtn(false);
			this.UpdateState();
		}
	}
	/// <summary>
	/// On Finished it sends ad type 3, stamps TimeAttackCount to start the two-day cooldown, then
	/// opens the weapon chest.
	/// </summary>
	private void OnResultWeapon(UnityEngine.Advertisements.ShowResult a)
	{
		switch (a) {
		case UnityEngine.Advertisements.ShowResult.Finished:
			this.SendPacket(3);
			GameContext.Options.TimeAttackCount = GameContext.UniversalTimeToUnixTimeStamp();
			UiPanel.Show("RandomItemPanel", (ItemSlot.SlotKind)26, (ChestPanel.OpenMode)2, null);
			this.UpdateState();
			break;
		case UnityEngine.Advertisements.ShowResult.Skipped:
			break;
		case UnityEngine.Advertisements.ShowResult.Failed:
			MessagePopup.SimpleMsg("#MSG_UNITYADSOFF", true);
			break;
		}
	}
	private void OnResultProtectiveGear(UnityEngine.Advertisements.ShowResult a)
	{
		switch (a) {
		case UnityEngine.Advertisements.ShowResult.Finished:
			this.SendPacket(4);
			GameContext.Options.MonthlyGems = GameContext.UniversalTimeToUnixTimeStamp();
			UiPanel.Show("RandomItemPanel", (ItemSlot.SlotKind)27, (ChestPanel.OpenMode)2, null);
			this.UpdateState();
			break;
		case UnityEngine.Advertisements.ShowResult.Skipped:
			break;
		case UnityEngine.Advertisements.ShowResult.Failed:
			MessagePopup.SimpleMsg("#MSG_UNITYADSOFF", true);
			break;
		}
	}
	/// <summary>
	/// Regular attendance claim. It either shows information about the next reward or, when that
	/// reward is reachable, claims it. Reachable means ArenaLevel is at least the record's
	/// RewardId.
	/// </summary>
	public void RegularlyAttendanceBtn()
	{
		SoundManager.Instance.PlaySND("ButtonClick", 0f);
		// No record lies above PvpLevel, so only the end message is shown, formatted with
		// ArenaLevel.
		if (this.nextReward == null) {
			string message = string.Format(GameContext.GetLocalizeString("#MSG_REGULARLYATTENDANCEREMAINDAYEND"), GameContext.Options.ArenaLevel);
			MessagePopup.ShowRewardMsg("#TITLE_NEXTREWARD", message, 1, 0);
			return;
		}
		// The remaining count is RewardId minus ArenaLevel. For example, RewardId 7 with
		// ArenaLevel 4 shows 3 together with that record's reward preview.
		if (this.nextReward.RewardId > GameContext.Options.ArenaLevel || GameContext.Options.PvpLevel >= this.nextReward.RewardId) {
			int num = this.nextReward.RewardId - GameContext.Options.ArenaLevel;
			string message2 = string.Format(GameContext.GetLocalizeString("#MSG_REGULARLYATTENDANCEREMAINDAY"), GameContext.Options.ArenaLevel, num);
			MessagePopup.ShowRewardMsg("#TITLE_NEXTREWARD", message2, this.nextReward.Amount, this.nextReward.Currency);
			return;
		}
		SoundManager.Instance.PlaySND("PickLegend", 0f);
		MessageDef.Send_Msg_C_ADReward send_Msg_C_ADReward = new MessageDef.Send_Msg_C_ADReward();
		send_Msg_C_ADReward.ad_type = 11;
		// The packet carries ArenaLevel and the claimed RewardId rather than the zeros SendPacket
		// uses.
		send_Msg_C_ADReward.value = GameContext.Options.ArenaLevel;
		send_Msg_C_ADReward.value2 = this.nextReward.RewardId;
		send_Msg_C_ADReward.gem = GameContext.Options.GemBalance;
		send_Msg_C_ADReward.gold = GameContext.Options.CoinCount;
		send_Msg_C_ADReward.key = GameContext.Options.KeyCount;
		send_Msg_C_ADReward.herb = GameContext.Options.HerbCount;
		GameContext.LoginNetwork.Send(send_Msg_C_ADReward);
		// Raising PvpLevel to the claimed RewardId makes the next UpdateState pick the following
		// record, so the same reward cannot be claimed twice.
		GameContext.Options.PvpLevel = this.nextReward.RewardId;
		// The Amount codes mirror AdRewardButton: codes 0–3 add to counters, codes 4–13 open
		// chests with slot kind code + 11, and code 14 passes null.
		switch (this.nextReward.Amount) {
		case 0:
			GameContext.Options.CoinCount += this.nextReward.Currency;
			MessagePopup.SimpleRewardMsg(string.Format(GameContext.GetLocalizeString("#MSG_REGULARLYATTENDANCEREMAINREWARD"), this.nextReward.RewardId), 0, this.nextReward.Currency, 0f);
			SoundManager.Instance.PlaySND("Money", 0f);
			EventDispatcher.Instance.FireEvent(false, "EVENT_UpdateMoney");
			break;
		case 1:
			GameContext.Options.GemBalance += this.nextReward.Currency;
			MessagePopup.SimpleRewardMsg(string.Format(GameContext.GetLocalizeString("#MSG_REGULARLYATTENDANCEREMAINREWARD"), this.nextReward.RewardId), 1, this.nextReward.Currency, 0f);
			SoundManager.Instance.PlaySND("Gem", 0f);
			EventDispatcher.Instance.FireEvent(false, "EVENT_UpdateMoney");
			break;
		case 2:
			GameContext.Options.KeyCount += this.nextReward.Currency;
			MessagePopup.SimpleRewardMsg(string.Format(GameContext.GetLocalizeString("#MSG_REGULARLYATTENDANCEREMAINREWARD"), this.nextReward.RewardId), 2, this.nextReward.Currency, 0f);
			SoundManager.Instance.PlaySND("Key", 0f);
			EventDispatcher.Instance.FireEvent(false, "EVENT_UpdateMoney");
			break;
		case 3:
			GameContext.Options.HerbCount += this.nextReward.Currency;
			MessagePopup.SimpleRewardMsg(string.Format(GameContext.GetLocalizeString("#MSG_REGULARLYATTENDANCEREMAINREWARD"), this.nextReward.RewardId), 3, this.nextReward.Currency, 0f);
			SoundManager.Instance.PlaySND("Herb", 0f);
			EventDispatcher.Instance.FireEvent(false, "EVENT_UpdateMoney");
			break;
		case 4:
			UiPanel.Show("RandomItemPanel", (ItemSlot.SlotKind)15, (ChestPanel.OpenMode)2, this.nextReward.Currency);
			break;
		case 5:
			UiPanel.Show("RandomItemPanel", (ItemSlot.SlotKind)16, (ChestPanel.OpenMode)2, this.nextReward.Currency);
			break;
		case 6:
			UiPanel.Show("RandomItemPanel", (ItemSlot.SlotKind)17, (ChestPanel.OpenMode)2, this.nextReward.Currency);
			break;
		case 7:
			UiPanel.Show("RandomItemPanel", (ItemSlot.SlotKind)18, (ChestPanel.OpenMode)2, this.nextReward.Currency);
			break;
		case 8:
			UiPanel.Show("RandomItemPanel", (ItemSlot.SlotKind)19, (ChestPanel.OpenMode)2, this.nextReward.Currency);
			break;
		case 9:
			UiPanel.Show("RandomItemPanel", (ItemSlot.SlotKind)20, (ChestPanel.OpenMode)2, this.nextReward.Currency);
			break;
		case 10:
			UiPanel.Show("RandomItemPanel", (ItemSlot.SlotKind)21, (ChestPanel.OpenMode)2, this.nextReward.Currency);
			break;
		case 11:
			UiPanel.Show("RandomItemPanel", (ItemSlot.SlotKind)22, (ChestPanel.OpenMode)2, this.nextReward.Currency);
			break;
		case 12:
			UiPanel.Show("RandomItemPanel", (ItemSlot.SlotKind)23, (ChestPanel.OpenMode)2, this.nextReward.Currency);
			break;
		case 13:
			UiPanel.Show("RandomItemPanel", (ItemSlot.SlotKind)24, (ChestPanel.OpenMode)2, this.nextReward.Currency);
			break;
		case 14:
			UiPanel.Show("RandomItemPanel", (ItemSlot.SlotKind)25, (ChestPanel.OpenMode)2, null);
			break;
		}
		// Runs on every claim path, so nextReward advances before the next tap.
		this.UpdateState();
	}
	/// <summary>
	/// GoldUpAd result. On Finished it stamps LastUpdateTime, the timestamp behind both the one-day
	/// gate and the countdown, and sets GoldBonus.
	/// </summary>
	private void OnResultGoldUp(UnityEngine.Advertisements.ShowResult a)
	{
		switch (a) {
		case UnityEngine.Advertisements.ShowResult.Finished:
			SoundManager.Instance.PlaySND("PickLegend", 0f);
			this.SendPacket(6);
			GameContext.Options.LastUpdateTime = GameContext.UniversalTimeToUnixTimeStamp();
			BuffManager.DropRate.GoldBonus = 1f;
			this.UpdateState();
			break;
		case UnityEngine.Advertisements.ShowResult.Skipped:
			break;
		case UnityEngine.Advertisements.ShowResult.Failed:
			MessagePopup.SimpleMsg("#MSG_UNITYADSOFF", true);
			break;
		}
	}
	/// <summary>
	/// On Finished it sends ad type 2 and stamps PurchaseDate. Failure uses a different message key
	/// from the other result handlers.
	/// </summary>
	private void OnResultGold(UnityEngine.Advertisements.ShowResult a)
	{
		switch (a) {
		case UnityEngine.Advertisements.ShowResult.Finished:
			this.SendPacket(2);
			GameContext.Options.PurchaseDate = GameContext.UniversalTimeToUnixTimeStamp();
			// It adds RewardStage × 600, the same value UpdateState shows; for example, stage 2
			// adds 1,200 coins.
			GameContext.Options.CoinCount = GameContext.Options.CoinCount + GameContext.Options.RewardStage * 600;
			MessagePopup.SimpleRewardMsg("#MSG_PURCHASEGOLD", 0, GameContext.Options.RewardStage * 600, 0f);
			EventDispatcher.Instance.FireEvent(false, "EVENT_UpdateMoney");
			this.UpdateState();
			break;
		case UnityEngine.Advertisements.ShowResult.Skipped:
			break;
		case UnityEngine.Advertisements.ShowResult.Failed:
			MessagePopup.SimpleMsg("#MSG_ADMOBOFF", true);
			break;
		}
	}
	/// <summary>
	/// Gem tile flow with a one-day cooldown on ExpGain. With HasTicket(2) the grant happens
	/// immediately.
	/// </summary>
	public void OnClickGemBtn()
	{
		SoundManager.Instance.PlaySND("ButtonClick", 0f);
		if (GameDataTables.Instance.IsOverDay(GameContext.Options.ExpGain, 1)) {
			if (GameContext.Options.HasTicket(2)) {
				this.OnResultGem(ShowResult.Finished);
				this.SetActiveBtn(false);
			} else {
				MessagePopup.SimpleYesNoMsg("#MSG_ASK_WATCHAD", new MessagePopup.ChoiceCallback(this.OnAskGemAdResult));
			}
		} else {
			MessagePopup.SimpleMsg("#MSG_ONEDAYAD", true);
			this.SetActiveBtn(false);
			this.UpdateState();
		}
	}
	/// <summary>
	/// KeyUp confirmation handler. It routes to OnResultItemDropUp either directly with
	/// HasTicket(2) or through a shown ad.
	/// </summary>
	private void OnAskKeyUpAdResult(int a)
	{
		if (a == 1) {
			if (GameContext.Options.HasTicket(2)) {
				this.OnResultItemDropUp(ShowResult.Finished);
				this.SetActiveBtn(false);
			} else if (RewardedAds.ShowAd(new System.Action<UnityEngine.Advertisements.ShowResult>(this.OnResultItemDropUp), false)) {
				this.SetActiveBtn(false);
			} else {
				MessagePopup.SimpleMsg("#MSG_UNITYADSOFF", true);
			}
		}
	}
	/// <summary>
	/// Blocked while event buff 23 is active. Otherwise it uses the same one-day rule on RuneCount
	/// that UpdateState applies to the collider.
	/// </summary>
	public void OnClickKeyUpBtn()
	{
		SoundManager.Instance.PlaySND("ButtonClick", 0f);
		if (BuffManager.DropRate.HasEventBuff(23)) {
			MessagePopup.SimpleMsg("#MSG_EVENTBUFFACTIVE", true);
			return;
		}
		if (GameDataTables.Instance.IsOverDay(GameContext.Options.RuneCount, 1)) {
			if (GameContext.Options.HasTicket(2)) {
				MessagePopup.SimpleYesNoMsg("#MSG_ASK_KEYUP", new MessagePopup.ChoiceCallback(this.OnAskKeyUpAdResult));
			} else {
				MessagePopup.SimpleYesNoMsg("#MSG_ASK_WATCHAD_KEYUP", new MessagePopup.ChoiceCallback(this.OnAskKeyUpAdResult));
			}
		} else {
			MessagePopup.SimpleMsg("#MSG_ONEDAYAD", true);
			this.SetActiveBtn(false);
			this.UpdateState();
		}
	}
}
