/*
 * Drives a skill upgrade panel around two shared fields, currentSkill and sacrificeSkill.
 * SetSacrificeItem marks or unmarks at most one inventory skill as the sacrifice. _OnClickGoldBtn
 * sends an upgrade request that carries the player's balances and the optional sacrifice, then
 * lowers the local counters and takes the sacrifice out of the inventory. ResetState fills the
 * stat labels: only current values from grade 10 up, and current plus next-level values in a
 * comparison area below that. SetSacrificeItem and ResetState both finish by calling UpdateState
 * so the rest of the panel reflects the change.
 */
using UnityEngine;

public partial class SkillUpgradePanel : MonoBehaviour
{
	#region Public Methods
	/// <summary>
	/// Returns true when the selection changed. Picking the selected item again clears it, picking
	/// one while none is selected makes it the sacrifice, and picking a different item while
	/// another is selected is refused.
	/// </summary>
	public bool SetSacrificeItem(ItemInventory.SkillItem skillItem)
	{
		// While Locked, no selection change is accepted and the marks stay as they are.
		if (Locked)
			return false;

		// A reference comparison: clicking the current sacrifice again clears it and its mark.
		if (skillItem == sacrificeSkill)
		{
			skillItem.IsMarked = false;
			sacrificeSkill = null;
			UpdateState();
			return true;
		}
		else if (sacrificeSkill == null)
		{
			skillItem.IsMarked = true;
			sacrificeSkill = skillItem;
			UpdateState();
			return true;
		}

		// Another item is already the sacrifice, so this one stays unmarked until the first is
		// cleared.
		return false;
	}
	#endregion Public Methods

	#region GUI Event Methods
	public void _OnClickGoldBtn()
	{
		MessageDef.Send_Msg_C_UpgradeSkill msg = new MessageDef.Send_Msg_C_UpgradeSkill();
		// Request type is 3 when a sacrifice is attached and 2 when it is not. The sacrifice id is
		// set only in the type 3 case.
		msg.type = (sacrificeSkill != null) ? 3 : 2;
		msg.skill_id = currentSkill.Key;
		msg.gem = GameContext.Options.GemBalance;
		msg.gold = GameContext.Options.CoinCount;
		msg.herb = GameContext.Options.HerbCount;
		if (sacrificeSkill != null)
			msg.sacrifice_skill_id = sacrificeSkill.Key;

		// Sends the request, then starts the CoUpgrade coroutine by name, then lowers the local
		// balances at once without waiting for a reply.
		GameContext.LoginNetwork.Send(msg);
		StartCoroutine("CoUpgrade");
		// The counters are subtracted from CoinCount and HerbCount after their values were copied
		// into msg, so the message carries the balances from before this deduction.
		GameContext.Options.CoinCount -= gemCounter.Value;
		GameContext.Options.HerbCount -= goldCounter.Value;

		// Lets other listeners refresh their money display after the local deduction.
		EventDispatcher.Instance.FireEvent(false, "EVENT_UpdateMoney");

		// The sacrifice is removed from the inventory and the field cleared, so a second click
		// sends a type 2 request.
		if (sacrificeSkill != null)
		{
			ItemInventory.Instance.RemoveSkill(sacrificeSkill);
			sacrificeSkill = null;
		}
	}
	#endregion GUI Event Methods

	#region Helper Methods
	/// <summary>
	/// Hides the action bar and detail panel, rebuilds the five stat rows from currentSkill.Data,
	/// and ends with UpdateState. Each row shows only when its amount and the matching data value
	/// are both above zero.
	/// </summary>
	private void ResetState()
	{
		var data = currentSkill.Data;
		string seconds = GameContext.GetLocalizeString("#SECOND");

		// From grade 10 up, only current values are shown; the bottom labels are cleared and the
		// compare and bonus roots are hidden.
		if (10 <= currentSkill.Grade2)
		{
			if (0f < FirstAmount && 0f < data.DamageRate)
			{
				string key;
				// The effect type picks the caption of the first row. Any type not listed falls
				// back to #MSG_MAINDAMAGE.
				if (data.EffectType.CompareTo("focus") == 0)
					key = "#MSG_CRITDAMAGE";
				else if (data.EffectType.CompareTo("sworddance") == 0)
					key = "#MSG_CRITCHANCE";
				else if (data.EffectType.CompareTo("heal") == 0 || data.EffectType.CompareTo("dotheal") == 0)
					key = "#MSG_REGENERATION";
				else if (data.EffectType.CompareTo("useshield") == 0)
					key = "#MSG_REDUCTION";
				else if (data.EffectType.CompareTo("staminabomb") == 0)
					key = "#MSG_STAMINATODAMAGE";
				else
					key = "#MSG_MAINDAMAGE";

				// Percent format: FirstAmount 0.15 plus BaseCoefficient 0.25 gives 0.4, shown as "
				// 40%".
				BonusLabels[0].Text = GameContext.GetLocalizeString(key) + (FirstAmount + currentSkill.BaseCoefficient).ToString(" #0%");
				BonusLabels[0].gameObject.SetActive(true);
			}
			else
			{
				BonusLabels[0].gameObject.SetActive(false);
			}

			// Durations use " #0.#", so 4 shows as " 4" and 2.5 as " 2.5", followed by the
			// localized seconds suffix.
			if (0f < SecondAmount && 0f < data.Duration)
			{
				BonusLabels[1].Text = GameContext.GetLocalizeString("#MSG_MAINDURATION") + (SecondAmount + currentSkill.CalcCurrentBonus).ToString(" #0.#") + seconds;
				BonusLabels[1].gameObject.SetActive(true);
			}
			else
			{
				BonusLabels[1].gameObject.SetActive(false);
			}

			if (0f < ThirdAmount && 0f < data.DamageRate)
			{
				BonusLabels[2].Text = GameContext.GetLocalizeString("#MSG_BUFFDAMAGE") + (ThirdAmount + currentSkill.BaseCoefficient).ToString(" #0%");
				BonusLabels[2].gameObject.SetActive(true);
			}
			else
			{
				BonusLabels[2].gameObject.SetActive(false);
			}

			if (0f < FourthAmount && 0f < data.BuffDuration)
			{
				BonusLabels[3].Text = GameContext.GetLocalizeString("#MSG_BUFFDURATION") + (FourthAmount + currentSkill.CalcLevelRate).ToString(" #0.#") + seconds;
				BonusLabels[3].gameObject.SetActive(true);
			}
			else
			{
				BonusLabels[3].gameObject.SetActive(false);
			}

			// The cooldown row depends only on data.CoolTime being positive and has no amount
			// field of its own.
			if (0f < data.CoolTime)
			{
				BonusLabels[4].Text = GameContext.GetLocalizeString("#MSG_COOLTIME") + currentSkill.CalcUnitRemainder.ToString(" #0.#") + seconds;
				BonusLabels[4].gameObject.SetActive(true);
			}
			else
			{
				BonusLabels[4].gameObject.SetActive(false);
			}

			for (int i = 0; i < BottomLabels.Length; i++)
				BottomLabels[i].Text = string.Empty;

			CompareRoot.SetActive(false);
			BonusRoot.SetActive(false);
		}
		else
		{
			// Below grade 10, each row fills a matching BottomLabels entry with the next-level
			// value using the same caption, so both label arrays need at least five entries.
			if (0f < FirstAmount && 0f < data.DamageRate)
			{
				string key;
				if (data.EffectType.CompareTo("focus") == 0)
					key = "#MSG_CRITDAMAGE";
				else if (data.EffectType.CompareTo("sworddance") == 0)
					key = "#MSG_CRITCHANCE";
				else if (data.EffectType.CompareTo("heal") == 0 || data.EffectType.CompareTo("dotheal") == 0)
					key = "#MSG_REGENERATION";
				else if (data.EffectType.CompareTo("useshield") == 0)
					key = "#MSG_REDUCTION";
				else if (data.EffectType.CompareTo("staminabomb") == 0)
					key = "#MSG_STAMINATODAMAGE";
				else
					key = "#MSG_MAINDAMAGE";

				string label = GameContext.GetLocalizeString(key);
				BonusLabels[0].Text = label + (FirstAmount + currentSkill.BaseCoefficient).ToString(" #0%");
				// Current and next values share FirstAmount and differ only in BaseCoefficient
				// versus NextEffectValue.
				BottomLabels[0].Text = label + (FirstAmount + currentSkill.NextEffectValue).ToString(" #0%");
				BonusLabels[0].gameObject.SetActive(true);
				BottomLabels[0].gameObject.SetActive(true);
			}
			else
			{
				BonusLabels[0].gameObject.SetActive(false);
				BottomLabels[0].gameObject.SetActive(false);
			}

			if (0f < SecondAmount && 0f < data.Duration)
			{
				string label = GameContext.GetLocalizeString("#MSG_MAINDURATION");
				BonusLabels[1].Text = label + (SecondAmount + currentSkill.CalcCurrentBonus).ToString(" #0.#") + seconds;
				BottomLabels[1].Text = label + (SecondAmount + currentSkill.NextLevelRatio).ToString(" #0.#") + seconds;
				BonusLabels[1].gameObject.SetActive(true);
				BottomLabels[1].gameObject.SetActive(true);
			}
			else
			{
				BonusLabels[1].gameObject.SetActive(false);
				BottomLabels[1].gameObject.SetActive(false);
			}

			if (0f < ThirdAmount && 0f < data.DamageRate)
			{
				string label = GameContext.GetLocalizeString("#MSG_BUFFDAMAGE");
				BonusLabels[2].Text = label + (ThirdAmount + currentSkill.BaseCoefficient).ToString(" #0%");
				BottomLabels[2].Text = label + (ThirdAmount + currentSkill.NextEffectValue).ToString(" #0%");
				BonusLabels[2].gameObject.SetActive(true);
				BottomLabels[2].gameObject.SetActive(true);
			}
			else
			{
				BonusLabels[2].gameObject.SetActive(false);
				BottomLabels[2].gameObject.SetActive(false);
			}

			if (0f < FourthAmount && 0f < data.BuffDuration)
			{
				string label = GameContext.GetLocalizeString("#MSG_BUFFDURATION");
				BonusLabels[3].Text = label + (FourthAmount + currentSkill.CalcLevelRate).ToString(" #0.#") + seconds;
				BottomLabels[3].Text = label + (FourthAmount + currentSkill.NextLevelRate).ToString(" #0.#") + seconds;
				BonusLabels[3].gameObject.SetActive(true);
				BottomLabels[3].gameObject.SetActive(true);
			}
			else
			{
				BonusLabels[3].gameObject.SetActive(false);
				BottomLabels[3].gameObject.SetActive(false);
			}

			if (0f < data.CoolTime)
			{
				string label = GameContext.GetLocalizeString("#MSG_COOLTIME");
				BonusLabels[4].Text = label + currentSkill.CalcUnitRemainder.ToString(" #0.#") + seconds;
				BottomLabels[4].Text = label + currentSkill.NextUpgradeCost.ToString(" #0.#") + seconds;
				BonusLabels[4].gameObject.SetActive(true);
				BottomLabels[4].gameObject.SetActive(true);
			}
			else
			{
				BonusLabels[4].gameObject.SetActive(false);
				BottomLabels[4].gameObject.SetActive(false);
			}

			// Shows the comparison area and the chance label, which are used only in this branch.
			CompareRoot.SetActive(true);
			BonusRoot.SetActive(true);
			ChanceLabel.gameObject.SetActive(true);
		}

		// Flags both layouts for repositioning, because rows may have been shown or hidden above.
		FirstToggle.RepositionPending = true;
		CancelButton.RepositionPending = true;
		ActionBar.gameObject.SetActive(false);
		DetailPanel.gameObject.SetActive(false);
		UpdateState();
	}
	#endregion Helper Methods
}
