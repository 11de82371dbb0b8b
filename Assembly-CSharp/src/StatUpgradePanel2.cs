/*
 * Drives one stat row of an upgrade screen in one of three modes, refreshing its labels and
 * buttons and handling the clicks that raise the stat. Init stores the slot index, and UpdateState
 * picks the refresh routine that matches Mode. OnEnable subscribes to that mode's notification
 * events, so the row redraws when any row changes the shared StatManager slots. Main and Special
 * counts are capped by a pool (DropCount or ExtraSlot) minus the sum of a fixed group of slots.
 * Misc upgrades spend gold or gems plus one herb, at the costs stored by the last refresh.
 */
using UnityEngine;
using System.Text;

public partial class StatUpgradePanel2 : MonoBehaviour
{
	public UILabel NameLabel;
	public UILabel ValueLabel;
	public UISprite CostIcon;
	public UILabel CostLabel;

	public GameObject AffordBadge;
	public GameObject TenButton;
	public GameObject HundredButton;
	public GameObject ThousandButton;
	public GameObject SingleButton;

	public GameObject MaxLabel;
	public GameObject LockedOverlay;

	public UILabel DescriptionLabel;

	public PanelMode Mode = PanelMode.Main;

	/// <summary>
	/// Index into the StatManager slot arrays. It stays -1 until Init, and every Update routine
	/// returns early while it is negative.
	/// </summary>
	int StatIdx = -1;

	/// <summary>
	/// Written by UpdateEtc and UpdateSpecial and read by OnClickUpgradeBtn, so a click charges
	/// whatever the last refresh computed.
	/// </summary>
	ProtectedInt goldCost = new ProtectedInt(0);
	ProtectedInt gemCost = new ProtectedInt(0);

	public enum PanelMode
	{
		Main = 1,
		Misc = 2,
		Special = 3,
	}

	/// <summary>
	/// Sets which slot this row shows and redraws it at once. Mode should already be set, because
	/// UpdateState dispatches on it.
	/// </summary>
	public void Init(int idx)
	{
		StatIdx = idx;

		UpdateState();
	}

	/// <summary>
	/// Only Main and Special rows subscribe, so a Misc row redraws only after its own upgrade or a
	/// re-enable. OnDisable removes the same pairs by Mode, so Mode should not change while the row
	/// is enabled.
	/// </summary>
	private void OnEnable()
	{
		if (Mode == PanelMode.Main)
		{
			EventDispatcher.Instance.AddListener("EVENT_NotifyMainStatRedistribution", new VoidCallback(OnNotifyMainStatRedistribution));
			EventDispatcher.Instance.AddListener("EVENT_NotifyUpgradeMainStat", new VoidCallback(OnNotifyUpgradeMainStat));
		}
		else if (Mode == PanelMode.Special)
		{
			EventDispatcher.Instance.AddListener("EVENT_NotifySpecialStatRedistribution", new VoidCallback(OnNotifySpecialStatRedistribution));
			EventDispatcher.Instance.AddListener("EVENT_NotifyUpgradeSpecialStat", new VoidCallback(OnNotifyUpgradeSpecialStat));
		}

		UpdateState();
	}

	void OnDisable()
	{
		if (Mode == PanelMode.Main)
		{
			EventDispatcher.Instance.RemoveListener("EVENT_NotifyMainStatRedistribution", new VoidCallback(OnNotifyMainStatRedistribution));
			EventDispatcher.Instance.RemoveListener("EVENT_NotifyUpgradeMainStat", new VoidCallback(OnNotifyUpgradeMainStat));
		}
		else if (Mode == PanelMode.Special)
		{
			EventDispatcher.Instance.RemoveListener("EVENT_NotifySpecialStatRedistribution", new VoidCallback(OnNotifySpecialStatRedistribution));
			EventDispatcher.Instance.RemoveListener("EVENT_NotifyUpgradeSpecialStat", new VoidCallback(OnNotifyUpgradeSpecialStat));
		}
	}

	private void OnNotifyMainStatRedistribution()
	{
		UpdateState();
	}

	private void OnNotifyUpgradeMainStat()
	{
		UpdateState();
	}

	/// <summary>
	/// A result of 1 only clears the StatSetPanel flag and upgrades nothing, so the player has to
	/// press the upgrade button again.
	/// </summary>
	private void OnAskGemResult(int result)
	{
		if (result == 1)
		{
			StatSetPanel.IsEventBound = false;
		}
	}

	/// <summary>
	/// Sends the upgrade with all currencies at zero, applies cnt locally, then notifies other
	/// rows. Example: main slots summing to 20 with DropCount 25 accept cnt 1, but 10 is rejected
	/// because 30 &gt; 25.
	/// </summary>
	private void UpgradeMainStat(int cnt)
	{
		if (cnt <= 0)
		{
			return;
		}

		if (Mode != PanelMode.Main)
		{
			return;
		}

		if (GameContext.Options.DropCount < GetMainStats() + cnt)
		{
			return;
		}

		MessageDef.Send_Msg_C_UpgradeStats kMsg = new MessageDef.Send_Msg_C_UpgradeStats();
		kMsg.type = StatIdx;
		kMsg.gem = 0;
		kMsg.gold = 0;
		kMsg.herb = 0;
		kMsg.cnt = cnt;
		GameContext.LoginNetwork.Send(kMsg);

		StatManager.Instance.MainSlot[StatIdx] += cnt;

		EventDispatcher.Instance.FireEvent(false, "EVENT_UpdateMoney");
		EventDispatcher.Instance.FireEvent(false, "EVENT_NotifyUpgradeMainStat");

		UpdateState();
	}

	/// <summary>
	/// Sends no message and changes only the local slot. It does not call UpdateState itself; the
	/// redraw comes from the fired event reaching the listening rows.
	/// </summary>
	private void RedistributeMainStat(int cnt)
	{
		if (cnt <= 0)
		{
			return;
		}

		if (GameContext.Options.DropCount < GetMainStats() + cnt)
		{
			return;
		}

		StatManager.Instance.MainSlot[StatIdx] += cnt;
		EventDispatcher.Instance.FireEvent(true, "EVENT_NotifyUpgradeMainStat");
	}

	/// <summary>
	/// Same flow as UpgradeMainStat, but against the ExtraSlot pool, the SpecialSlot array and the
	/// special notification event.
	/// </summary>
	private void UpgradeSpecialStat(int cnt)
	{
		if (cnt <= 0)
		{
			return;
		}

		if (Mode != PanelMode.Special)
		{
			return;
		}

		if (GameContext.Options.ExtraSlot < GetSpecialStats() + cnt)
		{
			return;
		}

		MessageDef.Send_Msg_C_UpgradeStats kMsg = new MessageDef.Send_Msg_C_UpgradeStats();
		kMsg.type = StatIdx;
		kMsg.gem = 0;
		kMsg.gold = 0;
		kMsg.herb = 0;
		kMsg.cnt = cnt;
		GameContext.LoginNetwork.Send(kMsg);

		StatManager.Instance.SpecialSlot[StatIdx] += cnt;

		EventDispatcher.Instance.FireEvent(false, "EVENT_UpdateMoney");
		EventDispatcher.Instance.FireEvent(false, "EVENT_NotifyUpgradeSpecialStat");

		UpdateState();
	}

	/// <summary>
	/// Special-pool counterpart of RedistributeMainStat: a local change only, with the redraw
	/// coming through the event.
	/// </summary>
	private void RedistributeSpecialStat(int cnt)
	{
		if (cnt <= 0)
		{
			return;
		}

		if (GameContext.Options.ExtraSlot < GetSpecialStats() + cnt)
		{
			return;
		}

		StatManager.Instance.SpecialSlot[StatIdx] += cnt;
		EventDispatcher.Instance.FireEvent(true, "EVENT_NotifyUpgradeSpecialStat");
	}

	private void OnNotifySpecialStatRedistribution()
	{
		UpdateState();
	}

	private void OnNotifyUpgradeSpecialStat()
	{
		UpdateState();
	}

	void UpdateState()
	{
		if (Mode == PanelMode.Main)
		{
			UpdateMain();
		}
		else if (Mode == PanelMode.Misc)
		{
			UpdateEtc();
		}
		else if (Mode == PanelMode.Special)
		{
			UpdateSpecial();
		}
	}

	/// <summary>
	/// Points spent across slots 18 to 21. Callers subtract it from DropCount to get the points
	/// left; for example, slots holding 5, 0, 3 and 2 give 10.
	/// </summary>
	private int GetMainStats()
	{
		int result = StatManager.Instance.MainSlot[18]
				   + StatManager.Instance.MainSlot[19]
				   + StatManager.Instance.MainSlot[20]
				   + StatManager.Instance.MainSlot[21];
		return result;
	}

	/// <summary>
	/// Points spent in slots 148 and 149, which callers subtract from ExtraSlot.
	/// </summary>
	private int GetSpecialStats()
	{
		int result = StatManager.Instance.SpecialSlot[148]
				   + StatManager.Instance.SpecialSlot[149];
		return result;
	}

	void UpdateMain()
	{
		if (StatIdx < 0)
		{
			return;
		}

		NameLabel.text = GameDataTables.Instance.GetAttrName(StatIdx, 0f);
		ValueLabel.text = GameDataTables.Instance.GetAttrValueString(StatIdx, GameDataTables.Instance.GetUpgradeStatsToAttrValue(StatIdx, StatManager.Instance.MainSlot[StatIdx]));

		int maxStats = GameDataTables.Instance.GetUpgradeMainStstsMax(GameContext.Options.RewardStage);

		int remainStats = 0;

		float mod = 0f;

		StringBuilder sb = new StringBuilder();

		// Each button appears only when enough points remain. With 15 left, the single and ten
		// buttons show, while the hundred and thousand buttons hide.
		remainStats = GameContext.Options.DropCount - GetMainStats();

		AffordBadge.SetActive(remainStats >= 1);
		TenButton.SetActive(remainStats >= 10);
		HundredButton.SetActive(remainStats >= 100);
		ThousandButton.SetActive(remainStats >= 1000);
		SingleButton.SetActive(remainStats >= 1);

		// Each case shows two bonuses scaled from the slot's points, so 25 points in slot 18 give
		// 2.5 and 12.5. Nothing is shown at zero points or for other indices, and "#0.#" drops a
		// trailing .0.
		switch (StatIdx)
		{
			case 18:
				mod = StatManager.Instance.MainSlot[18];
				if (mod != 0)
				{
					sb.Append(string.Format(GameContext.GetLocalizeString("#ABILITYPANEL_STRDAMAGE"), (mod * 0.1f).ToString("#0.#")));
					sb.Append(" / ");
					sb.Append(string.Format(GameContext.GetLocalizeString("#ABILITYPANEL_STRDEFENSE"), (mod * 0.5f).ToString("#0.#")));
				}
			break;

			case 19:
				mod = StatManager.Instance.MainSlot[19];
				if (mod != 0)
				{
					sb.Append(string.Format(GameContext.GetLocalizeString("#ABILITYPANEL_DEXDAMAGE"), (mod * 0.1f).ToString("#0.#")));
					sb.Append(" / ");
					sb.Append(string.Format(GameContext.GetLocalizeString("#ABILITYPANEL_DEXEVASION"), (mod * 0.01f).ToString("#0.#")));
				}
				break;

			case 20:
				mod = StatManager.Instance.MainSlot[20];
				if (mod != 0)
				{
					sb.Append(string.Format(GameContext.GetLocalizeString("#ABILITYPANEL_INTDAMAGE"), (mod * 0.1f).ToString("#0.#")));
					sb.Append(" / ");
					sb.Append(string.Format(GameContext.GetLocalizeString("#ABILITYPANEL_INTELEMENTDEFENSE"), (mod * 0.5f).ToString("#0.#")));
				}
				break;

			case 21:
				mod = StatManager.Instance.MainSlot[21];
				if (mod != 0)
				{
					sb.Append(string.Format(GameContext.GetLocalizeString("#ABILITYPANEL_STMEFFECT"), (mod * 10f).ToString("#0.#")));
					sb.Append(" / ");
					sb.Append(string.Format(GameContext.GetLocalizeString("#ABILITYPANEL_STMDEFENSE"), (mod * 0.5f).ToString("#0.#")));
				}
				break;
		}

		DescriptionLabel.text = sb.ToString();
		sb.Remove(0, sb.Length);
	}

	void UpdateEtc()
	{
		if (StatIdx < 0)
		{
			return;
		}

		NameLabel.text = GameDataTables.Instance.GetAttrName(StatIdx, 0f);
		ValueLabel.text = GameDataTables.Instance.GetAttrValueString(StatIdx, GameDataTables.Instance.GetUpgradeStatsToAttrValue(StatIdx, StatManager.Instance.BaseSlot[StatIdx]));

		// Gold rows cost 3000 plus 50 per level, so level 4 costs 3200. Gem rows cost 30 plus 2
		// per level (38 at level 4) and zero the gold cost so the click charges gems. Slots 148
		// and 149 set both costs.
		switch (StatIdx)
		{
			case 18:
			case 19:
			case 20:
			case 21:
				CostIcon.spriteName = "gold";
				CostLabel.color = GameDataTables.GoldColor;
				goldCost.Value = 3000 + StatManager.Instance.BaseSlot[StatIdx] * 50;
				CostLabel.text = goldCost.Value.ToString("#,0");
				break;
			case 3:
			case 4:
			case 6:
			case 41:
			case 44:
				CostIcon.spriteName = "gem";
				CostLabel.color = GameDataTables.BlueColor;
				goldCost.Value = 0;
				gemCost.Value = 30 + StatManager.Instance.BaseSlot[StatIdx] * 2;
				CostLabel.text = gemCost.Value.ToString("#,0");
				break;
			case 148:
			case 149:
				CostIcon.spriteName = "gold";
				CostLabel.color = GameDataTables.GoldColor;
				goldCost.Value = 10000000;
				gemCost.Value = 10;
				CostLabel.text = goldCost.Value.ToString("#,0");
				break;
		}

		// At the table's cap the max label replaces the badge. OnClickUpgradeBtn repeats this
		// check before spending.
		if (GameDataTables.Instance.IsUpgradeStstsMax(StatIdx, StatManager.Instance.BaseSlot[StatIdx]))
		{
			AffordBadge.SetActive(false);
			MaxLabel.SetActive(true);
		}
		else
		{
			AffordBadge.SetActive(true);
			MaxLabel.SetActive(false);
		}
	}

	void UpdateSpecial()
	{
		if (StatIdx < 0)
		{
			return;
		}

		LockedOverlay.SetActive(false);

		NameLabel.text = GameDataTables.Instance.GetAttrName(StatIdx, 0f);
		ValueLabel.text = GameDataTables.Instance.GetAttrValueString(StatIdx, GameDataTables.Instance.GetUpgradeStatsToAttrValue(StatIdx, StatManager.Instance.SpecialSlot[StatIdx]));

		// Only 148 and 149 have a price; any other index returns here with buttons and the max
		// label unchanged. An ExtraSlot of 1000 or more selects the higher price.
		switch (StatIdx)
		{
			case 148:
			case 149:
				CostIcon.spriteName = "gold";
				CostLabel.color = GameDataTables.GoldColor;

				if (1000 <= GameContext.Options.ExtraSlot)
				{
					goldCost.Value = 10000000;
					gemCost.Value = 200;
				}
				else
				{
					goldCost.Value = 3000000;
					gemCost.Value = 50;
				}
				CostLabel.text = goldCost.Value.ToString("#,0");
				break;
			default:
				return;
		}

		// Only the badge and the ten and hundred buttons are toggled in this mode; the single and
		// thousand buttons keep their state.
		int remainStats = GameContext.Options.ExtraSlot - GetSpecialStats();

		AffordBadge.SetActive(remainStats >= 1);
		TenButton.SetActive(remainStats >= 10);
		HundredButton.SetActive(remainStats >= 100);

		// The max label shows only when redistribution is off, no points remain, and ExtraSlot has
		// reached the stage limit.
		if (StatManager.Instance.SpecialActive)
		{
			MaxLabel.SetActive(false);
		}
		else if (remainStats > 0)
		{
			MaxLabel.SetActive(false);
		}
		else
		{
			int maxStats = GameDataTables.Instance.GetSpecialStstsMax(GameContext.Options.RewardStage);
			bool isMax = (maxStats <= GameContext.Options.ExtraSlot);

			MaxLabel.SetActive(isMax);
		}
	}

	/// <summary>
	/// Buys one Misc level. The stage check runs before the mode check, so its message can appear
	/// on rows of other modes too; cap, flag and affordability checks follow in order.
	/// </summary>
	public void OnClickUpgradeBtn()
	{
		SoundManager.Instance.PlaySND("ButtonClick", 0f);

		if (GameContext.Options.RewardStage < 50)
		{
			MessagePopup.SimpleMsg("#MSG_UPGRADESTATS_LEVEL", true);
			return;
		}

		if (Mode != PanelMode.Misc)
		{
			return;
		}

		if (GameDataTables.Instance.IsUpgradeStstsMax(StatIdx, StatManager.Instance.BaseSlot[StatIdx]))
		{
			return;
		}

		if (StatSetPanel.IsEventBound)
		{
			MessagePopup.SimpleYesNoMsg("#MSG_UPGRADESTATGEMLOCK", new MessagePopup.ChoiceCallback(OnAskGemResult));
			return;
		}

		// Gold wins when both costs are set, as for slots 148 and 149. A row with neither cost
		// reports an error.
		if (0 < goldCost.Value)
		{
			if (GameContext.Options.CoinCount < goldCost.Value)
			{
				MessagePopup.SimpleMsg("#MSG_CHECK_GOLD", true);
				return;
			}
		}
		else if (0 < gemCost.Value)
		{
			if (GameContext.Options.GemBalance < gemCost.Value)
			{
				MessagePopup.SimpleMsg("#MSG_CHECK_GEM", true);
				return;
			}
		}
		else
		{
			MessagePopup.SimpleMsg("#MSG_ERROR", true);
			return;
		}

		// Each upgrade also uses one HerbCount, so it must be positive.
		if (GameContext.Options.HerbCount <= 0)
		{
			MessagePopup.SimpleMsg("#MSG_CHECK_HERB", true);
			return;
		}

		// The message carries the balances from before the deduction below, with cnt fixed at 1.
		MessageDef.Send_Msg_C_UpgradeStats kMsg = new MessageDef.Send_Msg_C_UpgradeStats();
		kMsg.type = StatIdx;
		kMsg.gem = GameContext.Options.GemBalance;
		kMsg.gold = GameContext.Options.CoinCount;
		kMsg.herb = GameContext.Options.HerbCount;
		kMsg.cnt = 1;
		GameContext.LoginNetwork.Send(kMsg);

		// Local balances change right after sending, without waiting for a reply, and the currency
		// is chosen by the same branch as the check above.
		if (0 < goldCost.Value)
		{
			GameContext.Options.CoinCount -= goldCost.Value;
		}
		else if (0 < gemCost.Value)
		{
			GameContext.Options.GemBalance -= gemCost.Value;
		}
		GameContext.Options.HerbCount--;

		StatManager.Instance.BaseSlot[StatIdx]++;
		EventDispatcher.Instance.FireEvent(false, "EVENT_UpdateMoney");
		UpdateState();
	}

	/// <summary>
	/// Each fixed-count main button checks stage 50 first, then redistributes when MainActive is
	/// set and upgrades otherwise.
	/// </summary>
	public void OnClickUpgrade1Btn()
	{
		SoundManager.Instance.PlaySND("ButtonClick", 0f);

		if (GameContext.Options.RewardStage < 50)
		{
			MessagePopup.SimpleMsg("#MSG_UPGRADESTATS_LEVEL", true);
			return;
		}

		if (StatManager.Instance.MainActive)
		{
			RedistributeMainStat(1);
		}
		else
		{
			UpgradeMainStat(1);
		}
	}

	public void OnClickUpgrade10Btn()
	{
		SoundManager.Instance.PlaySND("ButtonClick", 0f);

		if (GameContext.Options.RewardStage < 50)
		{
			MessagePopup.SimpleMsg("#MSG_UPGRADESTATS_LEVEL", true);
			return;
		}

		if (StatManager.Instance.MainActive)
		{
			RedistributeMainStat(10);
		}
		else
		{
			UpgradeMainStat(10);
		}
	}

	public void OnClickUpgrade100Btn()
	{
		SoundManager.Instance.PlaySND("ButtonClick", 0f);

		if (GameContext.Options.RewardStage < 50)
		{
			MessagePopup.SimpleMsg("#MSG_UPGRADESTATS_LEVEL", true);
			return;
		}

		if (StatManager.Instance.MainActive)
		{
			RedistributeMainStat(100);
		}
		else
		{
			UpgradeMainStat(100);
		}
	}

	public void OnClickUpgrade1000Btn()
	{
		SoundManager.Instance.PlaySND("ButtonClick", 0f);

		if (GameContext.Options.RewardStage < 50)
		{
			MessagePopup.SimpleMsg("#MSG_UPGRADESTATS_LEVEL", true);
			return;
		}

		if (StatManager.Instance.MainActive)
		{
			RedistributeMainStat(1000);
		}
		else
		{
			UpgradeMainStat(1000);
		}
	}

	/// <summary>
	/// Spends all remaining main points. With none left, num is zero or negative and the callee's
	/// cnt &lt;= 0 guard returns.
	/// </summary>
	public void OnClickUpgradeAllBtn()
	{
		SoundManager.Instance.PlaySND("ButtonClick", 0f);

		if (GameContext.Options.RewardStage < 50)
		{
			MessagePopup.SimpleMsg("#MSG_UPGRADESTATS_LEVEL", true);
			return;
		}

		int num = GameContext.Options.DropCount - GetMainStats();

		if (StatManager.Instance.MainActive)
		{
			RedistributeMainStat(num);
		}
		else
		{
			UpgradeMainStat(num);
		}
	}
}
