using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public partial class SkillUpgradePanel : MonoBehaviour
{
	public IconView SkillIcon;
	public IconView LevelBadge;
	public TextLabel NameLabel;
	public TextLabel LevelLabel;
	public TextLabel PartsLabel;
	public IconView SacrificeIcon;
	public IconView NextLevelBadge;
	public TableLayout FirstToggle;
	public TextLabel[] BonusLabels;
	public TableLayout CancelButton;
	public TextLabel[] BottomLabels;
	public GameObject CompareRoot;
	public GameObject BonusRoot;
	public TextLabel GemCostLabel;
	public TextLabel HerbCostLabel;
	public TextLabel HerbCostLabel2;
	public IconView ActionBar;
	public TextLabel DetailButtonA;
	public TextLabel DetailButtonB;
	public TextLabel DetailPanel;
	public GameObject ChestPanel;
	public GameObject ChestClosePanel;
	public TextLabel ChanceLabel;
	/// <summary>
	/// Null until a skill is assigned. Refresh and RefreshEvolution return early on null, but
	/// RequestUpgrade, ConfirmUpgrade, ShowUpgradeBonus, ShowEvolutionBonus and OnUpgradeResult
	/// dereference it unchecked, so they need it set first.
	/// </summary>
	ItemInventory.SkillItem currentSkill;
	/// <summary>
	/// At most one sacrifice is held at a time. Null means a plain upgrade with no second skill
	/// consumed.
	/// </summary>
	ItemInventory.SkillItem sacrificeSkill;
	bool Locked = false;
	bool isConfirmed = false;
	/// <summary>
	/// These default to 0. Every threshold they are compared against is positive, so an amount left
	/// at 0 never fills its bonus row.
	/// </summary>
	float FirstAmount;
	float SecondAmount;
	float ThirdAmount;
	float FourthAmount;

	/// <summary>
	/// Builds the routine object and hands it this panel as owner, so the routine can reach the
	/// panel's fields while it runs.
	/// </summary>
	private IEnumerator CreateActionRoutine()
	{
		ActionRoutine routine = new ActionRoutine();
		routine.Owner = this;
		return routine;
	}

	/// <summary>
	/// Fills the bonus rows for an upgrade, as ResetState does. BonusLabels and BottomLabels need at
	/// least 5 entries.
	/// </summary>
	private void ShowUpgradeBonus()
	{
		var data = currentSkill.Data;
		string seconds = GameContext.GetLocalizeString("#SECOND");

		// At grade 10 and above only current values are shown. The next-level row is blanked and
		// the compare and bonus roots are hidden.
		if (10 <= currentSkill.Grade2)
		{
			// A row appears only when both the panel amount and the skill's data value are
			// positive. Otherwise it is hidden, so text from an earlier skill never lingers.
			if (0f < FirstAmount && 0f < data.DamageRate)
			{
				string key;
				if (data.EffectType.CompareTo("focus") == 0)
					key = "#MSG_CRITDAMAGE";
				else if (data.EffectType.CompareTo("heal") == 0 || data.EffectType.CompareTo("dotheal") == 0)
					key = "#MSG_REGENERATION";
				else if (data.EffectType.CompareTo("useshield") == 0)
					key = "#MSG_REDUCTION";
				else if (data.EffectType.CompareTo("staminabomb") == 0)
					key = "#MSG_STAMINATODAMAGE";
				else
					key = "#MSG_MAINDAMAGE";

				// " #0%" scales by 100, so 0.25 shows as " 25%".
				BonusLabels[0].Text = GameContext.GetLocalizeString(key) + (FirstAmount + currentSkill.BaseCoefficient).ToString(" #0%");
				BonusLabels[0].gameObject.SetActive(true);
			}
			else
			{
				BonusLabels[0].gameObject.SetActive(false);
			}

			if (0f < SecondAmount && 0f < data.Duration)
			{
				// " #0.#" keeps at most one decimal, so 2.5 shows as " 2.5" and 3.0 as " 3".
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

			// The cooldown row has no amount gate and depends only on CoolTime.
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

				// The same label prefixes both the current row and the next-level row.
				string label = GameContext.GetLocalizeString(key);
				BonusLabels[0].Text = label + (FirstAmount + currentSkill.BaseCoefficient).ToString(" #0%");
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

			CompareRoot.SetActive(true);
			BonusRoot.SetActive(true);
			ChanceLabel.gameObject.SetActive(true);
		}

		// These are flagged for repositioning because rows were just shown or hidden. UpdateState
		// runs last, after every row is set.
		FirstToggle.RepositionPending = true;
		CancelButton.RepositionPending = true;
		ActionBar.gameObject.SetActive(false);
		DetailPanel.gameObject.SetActive(false);
		UpdateState();
	}

	/// <summary>
	/// With no sacrifice chosen this sends the upgrade right away. It deducts gems locally without
	/// waiting for the server's answer.
	/// </summary>
	public void RequestUpgrade()
	{
        SoundManager.Instance.PlaySND("ButtonClick", 0f);
        // A cost of 0 or below is rejected just like a shortfall. A cost that was never assigned
        // therefore cannot produce a free request.
        if (GameContext.Options.PlayerRank < gemCost.Value || gemCost.Value <= 0)
        {
            MessagePopup.SimpleMsg("#MSG_CHECK_GEM", true);
        }
        else
        {
            // With a sacrifice chosen, this path only shows a notice and sends nothing.
            if (sacrificeSkill != null)
            {
                MessagePopup.SimpleMsg("#MSG_NO_SACRIFICE", true);
            }
            else
            {
                MessageDef.Send_Msg_C_UpgradeSkill request = new MessageDef.Send_Msg_C_UpgradeSkill();
                request.type = 1;
                request.skill_id = currentSkill.Key;
                request.gem = GameContext.Options.PlayerRank;
                request.gold = GameContext.Options.CoinCount;
                request.herb = GameContext.Options.EventCount;
                GameContext.LoginNetwork.Send(request);
                // The string overload of StartCoroutine looks up a method of this component by
                // name at runtime. Renaming that method breaks the call without a compile error.
                StartCoroutine("CoUpgrade");
                // The deduction runs after Send, before any result. For example, 500 gems with a
                // cost of 120 leaves 380 at once, whatever the outcome.
                GameContext.Options.PlayerRank = GameContext.Options.PlayerRank - gemCost.Value;
                EventDispatcher.Instance.FireEvent(false, "EVENT_UpdateMoney");
            }
        }
    }

	/// <summary>
	/// Read-only view of Locked. While it is true, ToggleSacrifice changes nothing.
	/// </summary>
	public bool IsLocked
	{
		get
		{
			return Locked;
		}
	}

	/// <summary>
	/// Builds the result animation. The success flag and owner are fixed when it is created.
	/// </summary>
	private IEnumerator CreateAnimationSequence(bool success)
	{
		AnimationSequence sequence = new AnimationSequence();
		sequence.IsSuccess = success;
		sequence.Owner = this;
		return sequence;
	}

	/// <summary>
	/// Redraws the header, the cost labels and the chance text for an upgrade. It does nothing with
	/// no skill, and it closes the panel once the inventory no longer holds the skill.
	/// </summary>
	public void Refresh()
	{
		if (currentSkill == null)
		{
			return;
		}
		// The skill may have left the inventory since the panel opened. Drawing it then would show
		// an item the player no longer owns.
		if (ItemInventory.Instance.HasSkill(currentSkill) == false)
		{
			OnClickCloseBtn();
			return;
		}
		LevelBadge.Apply(GameDataTables.Instance.GetLevelColor(currentSkill.Grade2));
		NameLabel.Apply(LevelBadge.Tint);
		LevelLabel.Tint = LevelBadge.GetColor();
		LevelLabel.Text = GameContext.GetLocalizeString("#SKILLDESC_THUMBNAIL_LEVEL") + " " + currentSkill.Grade2.ToString("#0");
		// The three cost counters take different values depending on whether a sacrifice is
		// picked. Toggling the sacrifice therefore has to call this again to keep the cost labels
		// right.
		if (sacrificeSkill != null)
		{
			SacrificeIcon.gameObject.SetActive(true);
			SacrificeIcon.SpriteName = sacrificeSkill.DisplayName;
			SacrificeIcon.SetColor(sacrificeSkill.GetIconColor());
			NextLevelBadge.Apply(GameDataTables.Instance.GetLevelColor(sacrificeSkill.Grade2));
			gemCounter.Value = 1000;
			goldCounter.Value = 1;
			gemCost.Value = 150;
		}
		else
		{
			SacrificeIcon.gameObject.SetActive(false);
			gemCounter.Value = 5500;
			goldCounter.Value = 1;
			gemCost.Value = 150;
		}

        GemCostLabel.Text = gemCounter.Value.ToString("#0");
        HerbCostLabel.Text = goldCounter.Value.ToString("#0");
        HerbCostLabel2.Text = gemCost.Value.ToString("#0");
		// The gold chance is looked up for the next level. At level 4 the chance for level 5 is
		// shown. From grade 18 up the label is emptied instead.
		if (currentSkill.Grade2 < 10)
		{
			ChanceLabel.Text = string.Format(GameContext.GetLocalizeString("#SKILLUPPANEL_SUCCESSCHANCE"), new object[]
			{
				GameDataTables.Instance.GetSkillChanceByGold(currentSkill.Grade2 + 1).ToString("0.#%"),
				GameDataTables.Instance.GetSkillChanceByGem(currentSkill.Grade2 + 1).ToString("0.#%")
			});
		}
		else
		{
			ChanceLabel.Text = string.Empty;
		}
    }

	/// <summary>
	/// Evolution counterpart of ShowUpgradeBonus; the rows are filled the same way.
	/// </summary>
	private void ShowEvolutionBonus()
	{
		var data = currentSkill.Data;
		string seconds = GameContext.GetLocalizeString("#SECOND");

		// At grade 10 and above only current values are shown. The next-level row is blanked and
		// the compare and bonus roots are hidden.
		if (10 <= currentSkill.Grade2)
		{
			// A row appears only when both the panel amount and the skill's data value are
			// positive. Otherwise it is hidden, so text from an earlier skill never lingers.
			if (0f < FirstAmount && 0f < data.DamageRate)
			{
				string key;
				if (data.EffectType.CompareTo("focus") == 0)
					key = "#MSG_CRITDAMAGE";
				else if (data.EffectType.CompareTo("heal") == 0 || data.EffectType.CompareTo("dotheal") == 0)
					key = "#MSG_REGENERATION";
				else if (data.EffectType.CompareTo("useshield") == 0)
					key = "#MSG_REDUCTION";
				else if (data.EffectType.CompareTo("staminabomb") == 0)
					key = "#MSG_STAMINATODAMAGE";
				else
					key = "#MSG_MAINDAMAGE";

				// " #0%" scales by 100, so 0.25 shows as " 25%".
				BonusLabels[0].Text = GameContext.GetLocalizeString(key) + (FirstAmount + currentSkill.BaseCoefficient).ToString(" #0%");
				BonusLabels[0].gameObject.SetActive(true);
			}
			else
			{
				BonusLabels[0].gameObject.SetActive(false);
			}

			if (0f < SecondAmount && 0f < data.Duration)
			{
				// " #0.#" keeps at most one decimal, so 2.5 shows as " 2.5" and 3.0 as " 3".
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

			// The cooldown row has no amount gate and depends only on CoolTime.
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

				// The same label prefixes both the current row and the next-level row.
				string label = GameContext.GetLocalizeString(key);
				BonusLabels[0].Text = label + (FirstAmount + currentSkill.BaseCoefficient).ToString(" #0%");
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

			CompareRoot.SetActive(true);
			BonusRoot.SetActive(true);
			ChanceLabel.gameObject.SetActive(true);
		}

		// These are flagged for repositioning because rows were just shown or hidden. UpdateState
		// runs last, after every row is set.
		FirstToggle.RepositionPending = true;
		CancelButton.RepositionPending = true;
		ActionBar.gameObject.SetActive(false);
		DetailPanel.gameObject.SetActive(false);
		UpdateState();
	}

	/// <summary>
	/// Evolution counterpart of Refresh. When the skill is gone from the inventory it calls
	/// HidePanel rather than ClosePanel.
	/// </summary>
	public void RefreshEvolution()
	{
		if (currentSkill == null)
		{
			return;
		}
		if (ItemInventory.Instance.HasSkill(currentSkill) == false)
		{
			OnClickCloseBtn();
			return;
		}
		LevelBadge.Apply(GameDataTables.Instance.GetLevelColor(currentSkill.Grade2));
		NameLabel.Apply(LevelBadge.GetCurrentColor());
		LevelLabel.Apply(LevelBadge.GetCurrentColor());
		LevelLabel.Text = GameContext.GetLocalizeString("#SKILLDESC_THUMBNAIL_LEVEL") + " " + currentSkill.Grade2.ToString("#0");
		if (sacrificeSkill != null)
		{
			SacrificeIcon.gameObject.SetActive(true);
			SacrificeIcon.SpriteName = sacrificeSkill.DisplayName;
			SacrificeIcon.SetColor(sacrificeSkill.GetIconColor());
			NextLevelBadge.Apply(GameDataTables.Instance.GetLevelColor(sacrificeSkill.Grade2));
			gemCounter.Value = 1000;
			goldCounter.Value = 1;
			gemCost.Value = 150;
		}
		else
		{
			SacrificeIcon.gameObject.SetActive(false);
			gemCounter.Value = 5500;
			goldCounter.Value = 1;
			gemCost.Value = 150;
		}
        GemCostLabel.Text = gemCounter.Value.ToString("#0");
        HerbCostLabel.Text = goldCounter.Value.ToString("#0");
        HerbCostLabel2.Text = gemCost.Value.ToString("#0");
        // The chance text appears only below level 105, so it shows at 104 and is emptied at 105.
        // The gem chance is looked up for grade + 1.
        if (currentSkill.Grade2 < 10)
		{
			ChanceLabel.Text = string.Format(GameContext.GetLocalizeString("#SKILLUPPANEL_SUCCESSCHANCE"), new object[]
			{
				GameDataTables.Instance.GetSkillChanceByGold(currentSkill.Grade2 + 1).ToString("0.#%"),
				GameDataTables.Instance.GetSkillChanceByGem(currentSkill.Grade2 + 1).ToString("0.#%")
			});
		}
		else
		{
			ChanceLabel.Text = string.Empty;
		}
	}

	/// <summary>
	/// Sends the upgrade with or without a sacrifice. Currencies are deducted and the sacrifice
	/// removed locally as soon as the request goes out, before the result arrives.
	/// </summary>
	public void ConfirmUpgrade()
	{
		MessageDef.Send_Msg_C_UpgradeSkill request = new MessageDef.Send_Msg_C_UpgradeSkill();
		// Type 5 marks an upgrade without a sacrifice and type 2 one with a sacrifice. Sending the
		// wrong type for the selection would not match the request's contents.
		request.type = ((sacrificeSkill == null) ? 2 : 3);
		request.skill_id = currentSkill.Key;
		request.gem = GameContext.Options.PlayerRank;
		request.gold = GameContext.Options.CoinCount;
		request.herb = GameContext.Options.EventCount;
		// sacrifice_skill_id is set only when a sacrifice exists. Otherwise it keeps the message's
		// default.
		if (sacrificeSkill != null)
		{
			request.sacrifice_skill_id = sacrificeSkill.Key;
		}
		GameContext.LoginNetwork.Send(request);
		StartCoroutine("CoUpgrade");
        // Coins drop by the gem counter and the event count by the gold counter. For example,
        // 1,000 coins with a counter of 91 leaves 909.
        GameContext.Options.CoinCount = GameContext.Options.CoinCount - gemCounter.Value;
        GameContext.Options.EventCount = GameContext.Options.EventCount - goldCounter.Value;
		EventDispatcher.Instance.FireEvent(false, "EVENT_UpdateMoney");
		// The sacrifice's Key is already copied into the request above. Only after that is it safe
		// to remove the skill from the inventory and clear the reference.
		if (sacrificeSkill != null)
		{
			ItemInventory.Instance.RemoveSkill(sacrificeSkill);
			sacrificeSkill = null;
		}
	}

	/// <summary>
	/// The result must be a boxed bool. A null or any other type makes the cast throw before
	/// anything is updated.
	/// </summary>
	private void OnUpgradeResult(object result)
	{
		this.isConfirmed = (bool)result;
		if (this.isConfirmed)
		{
			// The inventory copy of the skill is upgraded only on success. A failure leaves it
			// unchanged.
			ItemInventory.Instance.UpgradeSkill(this.currentSkill);
		}
		// Starts the result coroutine by name, passing the flag as its single argument.
		base.StartCoroutine("CreateAnimationSequence", this.isConfirmed);
		// The inventory is re-sorted on both success and failure, with the current skill passed to
		// the sort.
		ItemInventory.Instance.SortItem(ItemInventory.ItemFilter.Skill, false, this.currentSkill);
	}

	/// <summary>
	/// Selects or clears the sacrifice. It returns false only when an existing selection is
	/// cleared. A locked panel, a new selection, or a second different skill all return true.
	/// </summary>
	public bool ToggleSacrifice(ItemInventory.SkillItem skill)
	{
		if (Locked == true)
		{
			return true;
		}
		if (skill == sacrificeSkill)
		{
			skill.IsMarked = false;
			sacrificeSkill = null;
            UpdateState();
			return false;
		}
		else
		{
			// Only one sacrifice can be picked. A different skill is taken only when no sacrifice
			// is held yet.
			if (sacrificeSkill == null)
			{
				skill.IsMarked = true;
				sacrificeSkill = skill;
                Refresh();
				return true;
			}

			// Another skill is already the sacrifice. Nothing changes and the view is not
			// refreshed.
			return true;
		}
	}
}
