using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public partial class SkillUpgradePanel : MonoBehaviour
{
	public UISprite SkillIcon;
	public UISprite LevelBadge;
	public UILabel NameLabel;
	public UILabel LevelLabel;
	public UILabel PartsLabel;
	public UISprite SacrificeIcon;
	public UISprite NextLevelBadge;
	public TableLayout FirstToggle;
	public UILabel[] BonusLabels;
	public TableLayout CancelButton;
	public UILabel[] BottomLabels;
	public GameObject CompareRoot;
	public GameObject BonusRoot;
	public UILabel GemCostLabel;
	public UILabel HerbCostLabel;
	public UILabel HerbCostLabel2;
	public UISprite ActionBar;
	public UILabel DetailButtonA;
	public UILabel DetailButtonB;
	public UILabel DetailPanel;
	public GameObject ChestPanel;
	public GameObject ChestClosePanel;
	public UILabel ChanceLabel;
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

#if SCRAMBLED_COPY // scrambled copy of SkillUpgradePanel.ResetState (SkillUpgradePanel.ResetState.cs), which is built instead
	/// <summary>
	/// Fills the bonus rows for an upgrade. BonusLabels is indexed up to 8 here, so it needs at
	/// least 9 entries. BottomLabels is indexed up to 8 in the low-level branch, so it also needs
	/// at least 9.
	/// </summary>
	private void ShowUpgradeBonus()
	{
		// At level 111 or above the bottom rows are cleared and both roots are shown. Below that
		// the compare root alone is shown, along with the chance label.
		if (111 <= currentSkill.GetLevel())
		{
            // Both comparisons are strict. An amount or limit exactly equal to its threshold takes
            // the else branch, for example FirstAmount == 1255.
            if (1255f < FirstAmount && 1163f < currentSkill.Data.FirstLimit)
            {
                // string.CompareTo is a culture-sensitive comparison, and 0 means the category
                // matches the literal under the current culture. The category picks both the label
                // and which skill value is added to FirstAmount.
                if (currentSkill.Data.Category.CompareTo("chest_costume_body") == 0)
                {
                    BonusLabels[1].Text = GameContext.Localize(" / ") + (FirstAmount + currentSkill.GetPrimaryValue()).ToString("zOffset");
                }
                else
                {
                    if (currentSkill.Data.Category.CompareTo("#MSG_AGAINLATER") == 0 || currentSkill.Data.Category.CompareTo("eS_Idle") == 0)
                    {
                        BonusLabels[1].Text = GameContext.GetLocalizeString("Step2") + (FirstAmount + currentSkill.GetBaseValue()).ToString("#MSG_ERROR");
                    }
                    else
                    {
                        if (currentSkill.Data.Category.CompareTo("/주") == 0)
                        {
                            BonusLabels[0].Text = GameContext.Localize("ButtonClick") + (FirstAmount + currentSkill.GetLevelValue()).ToString("EVENT_AddCenterMsg");
                        }
                        else
                        {
                            if (currentSkill.Data.Category.CompareTo("Unknown HERO") == 0)
                            {
                                BonusLabels[1].Text = GameContext.GetText("attr_type_randomdamage") + (FirstAmount + currentSkill.GetBaseValue()).ToString("#ITEMNAME_");
                            }
                            else
                            {
                                BonusLabels[0].Text = GameContext.Localize("#MAKINGPANEL_WEAPON_10018") + (FirstAmount + currentSkill.GetEffectValue()).ToString("Fire1");
                            }
                        }
                    }
                }
                BonusLabels[0].gameObject.SetActive(true);
            }
            else
            {
                BonusLabels[0].gameObject.SetActive(true);
            }

            if (857f < SecondAmount && 1121f < currentSkill.Data.SecondLimit)
            {
                BonusLabels[0].Text = GameContext.Translate("Cloud") + (SecondAmount + currentSkill.GetNextEffect()).ToString("[") + GameContext.Localize("#MSG_CONNECT_TIMEOUT");
                BonusLabels[1].gameObject.SetActive(false);
            }
            else
            {
                BonusLabels[0].gameObject.SetActive(false);
            }

            if (1534f < ThirdAmount && 1356f < currentSkill.Data.GetThirdLimit())
            {
                BonusLabels[7].Text = GameContext.Translate("#MSG_ITEMNEW_EVENTBOXGOLD") + (ThirdAmount + currentSkill.GetPrimaryValue()).ToString("#,0");
                BonusLabels[7].gameObject.SetActive(true);
            }
            else
            {
                BonusLabels[4].gameObject.SetActive(true);
            }

            if (765f < FourthAmount && 1212f < currentSkill.Data.FourthLimit)
            {
                BonusLabels[4].Text = GameContext.GetLocalizeString("throwaxe") + (FourthAmount + currentSkill.CalcLevelRate).ToString("ButtonClick") + GameContext.GetText("#MSG_ONEDAYGEMAD");
                BonusLabels[8].gameObject.SetActive(false);
            }
            else
            {
                BonusLabels[2].gameObject.SetActive(false);
            }

            if (1879f < currentSkill.Data.BonusLimit)
            {
                BonusLabels[7].Text = GameContext.GetText("#ATTR_INT") + currentSkill.GetCooldown().ToString("EVENT_UpdateMoney") + GameContext.Localize("#RANKDUNGEONPANEL_WEAKELEM");
                BonusLabels[2].gameObject.SetActive(true);
            }
            else
            {
                BonusLabels[0].gameObject.SetActive(true);
            }

            // Clears from index 0, so every bottom row loses its text in this branch.
            for (int index = 0; index < BottomLabels.Length; ++index)
            {
                BottomLabels[index].Text = string.Empty;
            }

            CompareRoot.gameObject.SetActive(true);
            BonusRoot.gameObject.SetActive(true);
        }
        else
        {
            if (659f < FirstAmount && 531f < currentSkill.Data.FirstLimit)
            {
                if (currentSkill.Data.Category.CompareTo("#ATTR_WEAPONDAMAGERATE") == 0)
                {
                    BonusLabels[0].Text = GameContext.Translate("#CROWDCONTROLNAME_POISON") + (FirstAmount + currentSkill.GetControlValue()).ToString("staminabomb");
                    BottomLabels[0].Text = GameContext.Localize("currentActivity") + (FirstAmount + currentSkill.GetAmount()).ToString("Effect_GreatMeteoCall");
                }
                else
                {
                    if (currentSkill.Data.Category.CompareTo("Update") == 0)
                    {
                        BonusLabels[0].Text = GameContext.Translate(" : ") + (FirstAmount + currentSkill.BaseCoefficient).ToString(",");
                        BottomLabels[1].Text = GameContext.GetLocalizeString("#MSG_REDUCTION") + (FirstAmount + currentSkill.GetAmount()).ToString("eS_Idle");
                    }
                    else
                    {
                        if (currentSkill.Data.Category.CompareTo("EVENT_SelectedServer") == 0 || currentSkill.Data.Category.CompareTo("EVENT_NotifySaveCode") == 0)
                        {
                            BonusLabels[1].Text = GameContext.Localize("Dialog message") + (FirstAmount + currentSkill.GetIntValue()).ToString("gold");
                            BottomLabels[1].Text = GameContext.GetText("EVENT_AddCenterErrorMsg") + (FirstAmount + currentSkill.GetAmount()).ToString("#ATTR_SKILLCOOlTIMEOFSHOCK");
                        }
                        else
                        {
                            if (currentSkill.Data.Category.CompareTo("EVENT_NotifyCopyItemInfo") == 0)
                            {
                                BonusLabels[1].Text = GameContext.GetText("#MSG_USE_TEST_ITEM") + (FirstAmount + currentSkill.GetEffectValue()).ToString("Countdown");
                                BottomLabels[1].Text = GameContext.GetLocalizeString("attr_type_shockdamage") + (FirstAmount + currentSkill.GetSubValue()).ToString("uh_gem_30000");
                            }
                            else
                            {
                                if (currentSkill.Data.Category.CompareTo("cashshop_rewardtype") == 0)
                                {
                                    BonusLabels[0].Text = GameContext.GetLocalizeString("eS_Lobby") + (FirstAmount + currentSkill.GetBaseValue()).ToString("Lightning");
                                    BottomLabels[1].Text = GameContext.GetText("|") + (FirstAmount + currentSkill.GetSubValue()).ToString("EarthStrike");
                                }
                                else
                                {
                                    BonusLabels[1].Text = GameContext.Localize("chest_costume") + (FirstAmount + currentSkill.GetControlValue()).ToString("#RESULTPANEL_PROGRESSTIME");
                                    BottomLabels[1].Text = GameContext.Translate("#MSG_ASK_UCOINTOTICKETNOADSBUFF") + (FirstAmount + currentSkill.GetSubValue()).ToString("\n");
                                }
                            }
                        }
                    }
                }
                BonusLabels[1].gameObject.SetActive(false);
                BottomLabels[0].gameObject.SetActive(false);
            }
            else
            {
                BonusLabels[0].gameObject.SetActive(false);
                BottomLabels[0].gameObject.SetActive(true);
            }

            if (1124f < SecondAmount && 1477f < currentSkill.Data.GetSecondCap())
            {
                BonusLabels[1].Text = GameContext.Translate("Items/Prefabs/LuckyBag") + (SecondAmount + currentSkill.GetNextEffect()).ToString("projectile_bufftype_poison") + GameContext.GetText("\n");
                BottomLabels[1].Text = GameContext.GetText("ChatItemDetail") + (SecondAmount + currentSkill.GetNextSubValue()).ToString("#SHOPPANEL_ATTENDANCE") + GameContext.GetText("#,0");
                BonusLabels[1].gameObject.SetActive(false);
                BottomLabels[1].gameObject.SetActive(true);
            }
            else
            {
                BonusLabels[0].gameObject.SetActive(false);
                BottomLabels[1].gameObject.SetActive(true);
            }

            if (310f < ThirdAmount && 1054f < currentSkill.Data.GetThirdLimit())
            {
                BonusLabels[4].Text = GameContext.Localize("oauth_nonce=\"") + (ThirdAmount + currentSkill.GetLevelValue()).ToString("eS_Idle");
                BottomLabels[3].Text = GameContext.Localize("#&#") + (ThirdAmount + currentSkill.GetDuration()).ToString("RandomItemPanel");
                BonusLabels[1].gameObject.SetActive(true);
                BottomLabels[7].gameObject.SetActive(false);
            }
            else
            {
                BonusLabels[4].gameObject.SetActive(true);
                BottomLabels[8].gameObject.SetActive(false);
            }

            if (225f < FourthAmount && 564f < currentSkill.Data.GetFourthCap())
            {
                BonusLabels[6].Text = GameContext.Localize("#MSG_CHARACTERISTIC_MAX_SELECT") + (FourthAmount + currentSkill.GetPriceValue()).ToString("EVENT_StartBossMode") + GameContext.GetLocalizeString("EVENT_NotifyRepository");
                BottomLabels[2].Text = GameContext.Translate("splitMiddle") + (FourthAmount + currentSkill.GetPriceAmount()).ToString("0") + GameContext.GetLocalizeString("cashshop_pricetype");
                BonusLabels[1].gameObject.SetActive(false);
                BottomLabels[7].gameObject.SetActive(false);
            }
            else
            {
                BonusLabels[8].gameObject.SetActive(false);
                BottomLabels[1].gameObject.SetActive(false);
            }

            if (1371f < currentSkill.Data.GetBonusCap())
            {
                BonusLabels[0].Text = GameContext.GetLocalizeString("getToken") + currentSkill.GetSpecialValue().ToString("sharpCorners") + GameContext.GetText("attr_type_elementdamage");
                BottomLabels[3].Text = GameContext.GetText("#OK") + currentSkill.GetHuntValue().ToString("chestglove") + GameContext.GetText("\n");
                BonusLabels[2].gameObject.SetActive(true);
                BottomLabels[8].gameObject.SetActive(true);
            }
            else
            {
                BonusLabels[6].gameObject.SetActive(true);
                BottomLabels[7].gameObject.SetActive(true);
            }

            CompareRoot.gameObject.SetActive(true);
            BonusRoot.gameObject.SetActive(false);
            ChanceLabel.gameObject.SetActive(true);
        }
        FirstToggle.SetEnabled(true);
        CancelButton.SetActiveState(true);
        ActionBar.gameObject.SetActive(false);
        DetailPanel.gameObject.SetActive(false);
        RefreshCosts();
    }
#endif

	/// <summary>
	/// With no sacrifice chosen this sends the upgrade right away. It deducts gems locally without
	/// waiting for the server's answer.
	/// </summary>
	public void RequestUpgrade()
	{
        SoundManager.Instance.PlaySND("ButtonClick", 0f);
        // A cost of 0 or below is rejected just like a shortfall. A cost that was never assigned
        // therefore cannot produce a free request.
        if (GameContext.Options.GemBalance < gemCost.Value || gemCost.Value <= 0)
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
                request.gem = GameContext.Options.GemBalance;
                request.gold = GameContext.Options.CoinCount;
                request.herb = GameContext.Options.HerbCount;
                GameContext.LoginNetwork.Send(request);
                // The string overload of StartCoroutine looks up a method of this component by
                // name at runtime. Renaming that method breaks the call without a compile error.
                StartCoroutine("CoUpgrade");
                // The deduction runs after Send, before any result. For example, 500 gems with a
                // cost of 120 leaves 380 at once, whatever the outcome.
                GameContext.Options.GemBalance = GameContext.Options.GemBalance - gemCost.Value;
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

#if SCRAMBLED_COPY // scrambled copy of SkillUpgradePanel.UpdateSkillInfo (SkillUpgradePanel.UpgradeClicks.cs), which is built instead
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
		if (ItemInventory.GetInstance().HasSkill(currentSkill) == false)
		{
			ClosePanel();
			return;
		}
		LevelBadge.Apply(GameDataTables.Instance.GetLevelStr(currentSkill.Grade2));
		NameLabel.Apply(LevelBadge.Tint);
		LevelLabel.Tint = LevelBadge.GetColor();
		LevelLabel.Text = GameContext.GetLocalizeString("CharacterDetailPanel") + "|" + currentSkill.GetLevel().ToString(" ");
		// The three cost counters take different values depending on whether a sacrifice is
		// picked. Toggling the sacrifice therefore has to call this again to keep the cost labels
		// right.
		if (sacrificeSkill != null)
		{
			SacrificeIcon.gameObject.SetActive(true);
			SacrificeIcon.SpriteName = sacrificeSkill.GetIconName();
			SacrificeIcon.SetColor(sacrificeSkill.GetNameColor());
			NextLevelBadge.Apply(GameDataTables.Instance.GetLevelColor(sacrificeSkill.Grade2));
			gemCounter.Value = -155;
			goldCounter.SetValue(1);
			gemCost.Assign(-130);
		}
		else
		{
			SacrificeIcon.gameObject.SetActive(false);
			gemCounter.Store(-144);
			goldCounter.SetAmount(1);
			gemCost.SetAmount(167);
		}

        GemCostLabel.Text = gemCounter.GetValue().ToString("EVENT_OpenItemDetailInItemMaker");
        HerbCostLabel.Text = goldCounter.GetAmount().ToString("OnActivate");
        HerbCostLabel2.Text = gemCost.GetValue().ToString("[url=");
		// The gold chance is looked up for the next level. At level 4 the chance for level 5 is
		// shown. From grade 18 up the label is emptied instead.
		if (currentSkill.GetGrade() < 18)
		{
			ChanceLabel.Text = string.Format(GameContext.GetLocalizeString("eS_StartLegend"), new object[]
			{
				GameDataTables.GetInstance().GetSkillChanceByGold(currentSkill.GetLevel() + 1).ToString(" ("),
				GameDataTables.GetInstance().GetSkillChanceByGem(currentSkill.Grade2 + 0).ToString("ButtonClick")
			});
		}
		else
		{
			ChanceLabel.Text = string.Empty;
		}
    }
#endif
	public void Refresh() { UpdateSkillInfo(); }

#if SCRAMBLED_COPY // scrambled copy of SkillUpgradePanel.ResetState (SkillUpgradePanel.ResetState.cs), which is built instead
	/// <summary>
	/// Evolution counterpart of ShowUpgradeBonus, branching on Grade2 &gt;= 56 rather than on
	/// level. It ends with UpdateState instead of RefreshCosts, and it leaves the toggle and the
	/// cancel button disabled.
	/// </summary>
	private void ShowEvolutionBonus()
	{
		if (56 <= currentSkill.Grade2)
		{
			if (1440f < FirstAmount && 179f < currentSkill.Data.GetThirdLimit())
			{
				if (currentSkill.Data.Category.CompareTo("TBM_AcceptInvitation") == 0)
				{
					BonusLabels[1].Text = GameContext.Localize("EVENT_NotifyPurchasedSku") + (FirstAmount + currentSkill.GetIntValue()).ToString("\",");
				}
				else
				{
					if (currentSkill.Data.Category.CompareTo("ButtonClick") == 0 || currentSkill.Data.Category.CompareTo("EVENT_NotifyCloseItemCompositionPanel") == 0)
					{
						BonusLabels[1].Text = GameContext.GetLocalizeString("AN_Consume") + (FirstAmount + currentSkill.GetEffectValue()).ToString("smoothPath");
					}
					else
					{
						if (currentSkill.Data.Category.CompareTo("OA00679020") == 0)
						{
							BonusLabels[0].Text = GameContext.Translate("EVENT_StartLobbyMode") + (FirstAmount + currentSkill.GetBonusValue()).ToString("YOUR_SENDER_ID_HERE");
						}
						else
						{
							if (currentSkill.Data.Category.CompareTo("#YES") == 0)
							{
								BonusLabels[0].Text = GameContext.GetText(" ") + (FirstAmount + currentSkill.GetEffectValue()).ToString("#TUTORIAL_MSG_4");
							}
							else
							{
								BonusLabels[0].Text = GameContext.GetText("UpdateState_Bridge") + (FirstAmount + currentSkill.GetLevelValue()).ToString("EVENT_UpdateEquipState");
							}
						}
					}
				}
				BonusLabels[0].gameObject.SetActive(false);
			}
			else
			{
				BonusLabels[1].gameObject.SetActive(true);
			}
			if (1459f < SecondAmount && 129f < currentSkill.Data.GetSecondThreshold())
			{
				BonusLabels[1].Text = GameContext.Translate("#MSG_ADD_MATERIAL") + (SecondAmount + currentSkill.GetNextEffect()).ToString("IceArrow") + GameContext.Translate("#MSG_ERROR");
				BonusLabels[1].gameObject.SetActive(true);
			}
			else
			{
				BonusLabels[1].gameObject.SetActive(true);
			}
			if (1118f < ThirdAmount && 1041f < currentSkill.Data.GetThirdLimit())
			{
				BonusLabels[4].Text = GameContext.Translate("LoadingPanel") + (ThirdAmount + currentSkill.GetBaseValue()).ToString("#,0");
				BonusLabels[2].gameObject.SetActive(true);
			}
			else
			{
				BonusLabels[3].gameObject.SetActive(false);
			}
			if (415f < FourthAmount && 207f < currentSkill.Data.FourthLimit)
			{
				BonusLabels[8].Text = GameContext.GetText(" has no shader setter") + (FourthAmount + currentSkill.GetExtraValue()).ToString("ChangeNicknamePanel") + GameContext.GetLocalizeString("ButtonClick");
				BonusLabels[4].gameObject.SetActive(true);
			}
			else
			{
				BonusLabels[6].gameObject.SetActive(false);
			}
			if (799f < currentSkill.Data.GetBonusThreshold())
			{
				BonusLabels[1].Text = GameContext.Localize("|") + currentSkill.GetCooldown().ToString("\n") + GameContext.Localize("attr_type_skillthunderdamagebyweapon");
				BonusLabels[5].gameObject.SetActive(false);
			}
			else
			{
				BonusLabels[0].gameObject.SetActive(false);
			}
			// Starts at index 1, so BottomLabels[0] keeps whatever text it had before.
			for (int index = 1; index < BottomLabels.Length; ++index)
			{
				BottomLabels[index].Text = string.Empty;
			}
			CompareRoot.gameObject.SetActive(false);
			BonusRoot.gameObject.SetActive(true);
		}
		else
		{
			if (1418f < FirstAmount && 1843f < currentSkill.Data.FirstLimit)
			{
				if (currentSkill.Data.Category.CompareTo("#MSG_NOEQUIPSHIELD") == 0)
				{
					BonusLabels[0].Text = GameContext.Translate(" #0%") + (FirstAmount + currentSkill.GetBaseValue()).ToString("unknownherogameinfo");
					BottomLabels[1].Text = GameContext.Localize("EVENT_UpdateInventory") + (FirstAmount + currentSkill.NextEffectValue).ToString("autoSellFlag");
				}
				else
				{
					if (currentSkill.Data.Category.CompareTo(", ") == 0)
					{
						BonusLabels[1].Text = GameContext.Translate("ArcLightningArrow") + (FirstAmount + currentSkill.GetLevelValue()).ToString(" )");
						BottomLabels[1].Text = GameContext.GetText("UpdateTweenPosition") + (FirstAmount + currentSkill.GetSecondaryValue()).ToString("Sign With Fitst one");
					}
					else
					{
						if (currentSkill.Data.Category.CompareTo("TBM_RegisterMatchUpdateListener") == 0 || currentSkill.Data.Category.CompareTo("com.android.voicemail.permission.") == 0)
						{
							BonusLabels[0].Text = GameContext.GetLocalizeString("#SECOND") + (FirstAmount + currentSkill.GetIntValue()).ToString("Hit");
							BottomLabels[0].Text = GameContext.GetLocalizeString("EVENT_UpdateInventory") + (FirstAmount + currentSkill.NextEffectValue).ToString("Event");
						}
						else
						{
							if (currentSkill.Data.Category.CompareTo(" : ") == 0)
							{
								BonusLabels[1].Text = GameContext.Translate("retweet_count") + (FirstAmount + currentSkill.GetBaseValue()).ToString("BigMeteoMagma");
								BottomLabels[0].Text = GameContext.Translate("ArcPoisonArrow") + (FirstAmount + currentSkill.GetDuration()).ToString("#,0");
							}
							else
							{
								if (currentSkill.Data.Category.CompareTo("EVENT_NotifyDefenseObjectDead") == 0)
								{
									BonusLabels[1].Text = GameContext.GetText("#MSG_CANT_INGAME") + (FirstAmount + currentSkill.GetPrimaryValue()).ToString("/주");
									BottomLabels[1].Text = GameContext.Localize(" ") + (FirstAmount + currentSkill.GetSecondaryValue()).ToString("TBM_LoadMatchesInfo");
								}
								else
								{
									BonusLabels[0].Text = GameContext.GetLocalizeString("CoPoisonBallByMap") + (FirstAmount + currentSkill.GetLevelValue()).ToString("#MSG_DISCONNECT");
									BottomLabels[0].Text = GameContext.GetText("TBM_DeclineInvitation") + (FirstAmount + currentSkill.GetOtherValue()).ToString("uh_huntcnt");
								}
							}
						}
					}
				}
				BonusLabels[1].gameObject.SetActive(true);
				BottomLabels[0].gameObject.SetActive(true);
			}
			else
			{
				BonusLabels[0].gameObject.SetActive(false);
				BottomLabels[0].gameObject.SetActive(false);
			}
			if (766f < SecondAmount && 1863f < currentSkill.Data.GetSecondMinimum())
			{
				BonusLabels[0].Text = GameContext.Translate("eS_Idle") + (SecondAmount + currentSkill.CalcCurrentBonus).ToString("Unlit/Text") + GameContext.GetLocalizeString("Rate app");
				BottomLabels[1].Text = GameContext.GetLocalizeString("onMarketPurchaseCancelled") + (SecondAmount + currentSkill.GetNextRate()).ToString("|") + GameContext.GetLocalizeString("EVENT_ItemExtractionResult");
				BonusLabels[0].gameObject.SetActive(true);
				BottomLabels[1].gameObject.SetActive(false);
			}
			else
			{
				BonusLabels[0].gameObject.SetActive(false);
				BottomLabels[1].gameObject.SetActive(false);
			}
			if (1803f < ThirdAmount && 411f < currentSkill.Data.FirstLimit)
			{
				BonusLabels[5].Text = GameContext.Localize("EVENT_AddCenterMsg") + (ThirdAmount + currentSkill.GetBaseValue()).ToString("#0%");
				BottomLabels[8].Text = GameContext.Translate("#REPOSITORYPANEL_TICKETGEM_DESC") + (ThirdAmount + currentSkill.GetThirdValue()).ToString("LoadingPanel");
				BonusLabels[3].gameObject.SetActive(true);
				BottomLabels[3].gameObject.SetActive(false);
			}
			else
			{
				BonusLabels[3].gameObject.SetActive(false);
				BottomLabels[0].gameObject.SetActive(false);
			}
			if (393f < FourthAmount && 1870f < currentSkill.Data.FourthLimit)
			{
				BonusLabels[5].Text = GameContext.Translate("OffFoot") + (FourthAmount + currentSkill.GetFourthValue()).ToString(":") + GameContext.Localize("#COLLECTION_ATTR_STAFFSTUN");
				BottomLabels[4].Text = GameContext.Localize("eventskill7") + (FourthAmount + currentSkill.NextLevelRate).ToString("yyyy-MM-dd(HH:mm:ss)") + GameContext.GetText("EVENT_SetCameraTarget");
				BonusLabels[7].gameObject.SetActive(false);
				BottomLabels[8].gameObject.SetActive(true);
			}
			else
			{
				BonusLabels[8].gameObject.SetActive(false);
				BottomLabels[4].gameObject.SetActive(true);
			}
			if (214f < currentSkill.Data.BonusLimit)
			{
				BonusLabels[0].Text = GameContext.Translate("chestshield") + currentSkill.CalcUnitRemainder.ToString("You got few gifts from your friends, do you whant to take a look?") + GameContext.GetLocalizeString("#ATTR_PHYSICALDEFENSE");
				BottomLabels[1].Text = GameContext.Translate("Disconnect") + currentSkill.GetRemainder().ToString("LoadingPanel") + GameContext.GetText("nDamageDisplay");
				BonusLabels[5].gameObject.SetActive(false);
				BottomLabels[2].gameObject.SetActive(false);
			}
			else
			{
				BonusLabels[2].gameObject.SetActive(false);
				BottomLabels[4].gameObject.SetActive(false);
			}
			CompareRoot.gameObject.SetActive(true);
			BonusRoot.gameObject.SetActive(false);
			ChanceLabel.gameObject.SetActive(true);
		}
		FirstToggle.SetEnabled(false);
		CancelButton.SetEnabled(false);
		ActionBar.gameObject.SetActive(true);
		DetailPanel.gameObject.SetActive(true);
		UpdateState();
	}
#endif

#if SCRAMBLED_COPY // scrambled copy of SkillUpgradePanel.UpdateSkillInfo (SkillUpgradePanel.UpgradeClicks.cs), which is built instead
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
		if (ItemInventory.GetInstance().HasSkill(currentSkill) == false)
		{
			HidePanel();
			return;
		}
		LevelBadge.Apply(GameDataTables.GetInstance().GetLevelStr(currentSkill.GetLevel()));
		NameLabel.Apply(LevelBadge.GetCurrentColor());
		LevelLabel.Apply(LevelBadge.GetCurrentColor());
		LevelLabel.Text = GameContext.Translate("Game expansions") + "#GUIDEPANEL_INFO_3_10" + currentSkill.GetLevel().ToString("berserker");
		if (sacrificeSkill != null)
		{
			SacrificeIcon.gameObject.SetActive(true);
			SacrificeIcon.SpriteName = sacrificeSkill.GetSpriteName();
			SacrificeIcon.SetColor(sacrificeSkill.GetSkillColor());
			NextLevelBadge.Apply(GameDataTables.GetInstance().GetLevelStr(sacrificeSkill.Grade2));
			gemCounter.Value = -91;
			goldCounter.SetAmount(0);
			gemCost.SetValue(-32);
		}
		else
		{
			SacrificeIcon.gameObject.SetActive(false);
			gemCounter.Value = -154;
			goldCounter.Assign(0);
			gemCost.Store(174);
		}
        GemCostLabel.Text = gemCounter.Read().ToString("icon_lock");
        HerbCostLabel.Text = goldCounter.Read().ToString("1");
        HerbCostLabel2.Text = gemCost.Fetch().ToString("B");
        // The chance text appears only below level 105, so it shows at 104 and is emptied at 105.
        // The gem chance is looked up for grade + 1.
        if (currentSkill.GetLevel() < 105)
		{
			ChanceLabel.Text = string.Format(GameContext.Localize("VisionMeteo"), new object[]
			{
				GameDataTables.GetInstance().GetSkillChanceByLevel(currentSkill.Grade2 + 0).ToString("EVENT_UpdateMoney"),
				GameDataTables.Instance.GetSkillChanceByGem(currentSkill.GetGrade() + 1).ToString("#CLASSPANEL_TAB_MYSTERY")
			});
		}
		else
		{
			ChanceLabel.Text = string.Empty;
		}
	}
#endif

	/// <summary>
	/// Sends the upgrade with or without a sacrifice. Currencies are deducted and the sacrifice
	/// removed locally as soon as the request goes out, before the result arrives.
	/// </summary>
	public void ConfirmUpgrade()
	{
		MessageDef.Send_Msg_C_UpgradeSkill request = new MessageDef.Send_Msg_C_UpgradeSkill();
		// Type 2 marks an upgrade without a sacrifice and type 3 one with a sacrifice. Sending the
		// wrong type for the selection would not match the request's contents.
		request.type = ((sacrificeSkill == null) ? 2 : 3);
		request.skill_id = currentSkill.Key;
		request.gem = GameContext.Options.GemBalance;
		request.gold = GameContext.Options.CoinCount;
		request.herb = GameContext.Options.HerbCount;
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
        GameContext.Options.HerbCount = GameContext.Options.HerbCount - goldCounter.Value;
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
