/*
 * Drives the skill-upgrade panel. SetUpgradeSkill stores the skill, fills its icon, labels and
 * amounts, then calls ResetState; UpdateSkillInfo refreshes colors, costs and success chances.
 * OnClick_Upgrade and OnClick_Simple send the same upgrade request, start the CoUpgrade coroutine,
 * deduct local balances using the counters UpdateSkillInfo last stored, and consume any sacrifice
 * skill. _SkillUp takes the confirmation flag and plays the result sequence, and OnClick_Result
 * closes the panel unless Locked is set. The steps share currentSkill, sacrificeSkill and the
 * three counters.
 */
using UnityEngine;
using System.Collections;


public partial class SkillUpgradePanel : MonoBehaviour
{
	public void UpdateSkillInfo()
	{
		if (currentSkill == null)
		{
			return;
		}

		// If the skill is no longer in the inventory, the panel closes instead of showing stale
		// data.
		if (!ItemInventory.Instance.HasSkill(currentSkill))
		{
			OnClickCloseBtn();
			return;
		}

		// The badge color comes from Grade2 and is then copied to the name and level labels, so
		// all three match.
		LevelBadge.SetColor(GameDataTables.Instance.GetLevelColor(currentSkill.Grade2));
		NameLabel.Apply(LevelBadge.GetColor());
		LevelLabel.SetColor(LevelBadge.GetColor());
		LevelLabel.Text	= GameContext.GetLocalizeString("#SKILLDESC_THUMBNAIL_LEVEL") + " " + currentSkill.Grade2.ToString("#0");

		// The costs depend on whether a sacrifice is chosen, and the click handlers later deduct
		// these same counter values.
		if ( sacrificeSkill != null )
		{
			SacrificeIcon.gameObject.SetActive(true);
			SacrificeIcon.LoadTexture(sacrificeSkill.DisplayName);
			SacrificeIcon.Apply(sacrificeSkill.GetIconColor());
			NextLevelBadge.Apply(GameDataTables.Instance.GetLevelColor(sacrificeSkill.Grade2));
			gemCounter.Value = 1000;
			goldCounter.Value	= 1;
			gemCost.Value = 150;
		}
		else
		{
			SacrificeIcon.gameObject.SetActive(false);
			gemCounter.Value = 5500;
			goldCounter.Value = 1;
			gemCost.Value = 150;
		}

		GemCostLabel.Text	= gemCounter.Value.ToString("#0");
		HerbCostLabel.Text	= goldCounter.Value.ToString("#0");
		HerbCostLabel2.Text	= gemCost.Value.ToString("#0");

		// The chance line is shown only while Grade2 is below 10; otherwise it is cleared.
		if ( currentSkill.Grade2 < 10 )
		{
			// Chances are looked up for the next grade, Grade2 + 1: a grade 3 skill shows the
			// grade 4 entries, and 0.25 is formatted as "25%".
			ChanceLabel.Text	= string.Format(GameContext.GetLocalizeString("#SKILLUPPANEL_SUCCESSCHANCE"), GameDataTables.Instance.GetSkillChanceByGold(currentSkill.Grade2 + 1).ToString("0.#%"), GameDataTables.Instance.GetSkillChanceByGem(currentSkill.Grade2 + 1).ToString("0.#%"));
		}
		else
		{
			ChanceLabel.Text	= string.Empty;
		}
	}

	public void			OnClick_Upgrade ()
	{
		MessageDef.Send_Msg_C_UpgradeSkill	data	= new MessageDef.Send_Msg_C_UpgradeSkill ();
		
		// The request type tells the server whether a sacrifice is included: 3 with one, 2
		// without.
		data.type = sacrificeSkill != null ? 3 : 2;
		data.skill_id = currentSkill.Key;
		data.gem = GameContext.Options.GemBalance;
		data.gold = GameContext.Options.CoinCount;
		data.herb = GameContext.Options.HerbCount;

		if ( sacrificeSkill != null )
		{
			data.sacrifice_skill_id = sacrificeSkill.Key;
		}

		// The request goes out before the local deduction. CoUpgrade is started by name, so
		// renaming that method breaks this call.
		GameContext.LoginNetwork.Send(data);
		StartCoroutine("CoUpgrade");
		
		GameContext.Options.CoinCount -= gemCounter.Value;
		GameContext.Options.HerbCount = GameContext.Options.HerbCount - goldCounter.Value;
		EventDispatcher.Instance.FireEvent(false, "EVENT_UpdateMoney");
		
		// The sacrifice is removed from the inventory and cleared, so a later click does not send
		// it again.
		if ( sacrificeSkill != null )
		{
			ItemInventory.Instance.RemoveSkill(sacrificeSkill);
			sacrificeSkill	= null;
		}		
	}
	
	/// <summary>
	/// Runs the same steps as OnClick_Upgrade, in the same order.
	/// </summary>
	public void			OnClick_Simple ()
	{
		MessageDef.Send_Msg_C_UpgradeSkill	data	= new MessageDef.Send_Msg_C_UpgradeSkill ();
		
		data.type = sacrificeSkill != null ? 3 : 2;
		data.skill_id = currentSkill.Key;
		data.gem = GameContext.Options.GemBalance;
		data.gold = GameContext.Options.CoinCount;
		data.herb = GameContext.Options.HerbCount;

		if ( sacrificeSkill != null )
		{
			data.sacrifice_skill_id = sacrificeSkill.Key;
		}

		GameContext.LoginNetwork.Send(data);
		StartCoroutine("CoUpgrade");
		GameContext.Options.CoinCount -= gemCounter.Value;
		GameContext.Options.HerbCount = GameContext.Options.HerbCount - goldCounter.Value;
		EventDispatcher.Instance.FireEvent(false, "EVENT_UpdateMoney");
		
		if ( sacrificeSkill != null )
		{
			ItemInventory.Instance.RemoveSkill(sacrificeSkill);
			sacrificeSkill	= null;
		}		
	}

	IEnumerator _ShowEffect_GoldHerbRemain () {
		// Setting Locked makes OnClick_Result ignore clicks until Locked is reset.
		Locked	= true;
		CompareRoot.gameObject.SetActive(false);
		BonusRoot.gameObject.SetActive(false);
		DetailPanel.gameObject.SetActive(true);
		DetailButtonA.gameObject.SetActive(false);
		DetailButtonB.gameObject.SetActive(false);
		ChestClosePanel.SetActive(false);
		ChanceLabel.gameObject.SetActive(false);
		yield return new WaitForEndOfFrame();
	}
	
	void				_SkillUp (object obj) {
		
		// obj must be a boxed bool, or the cast throws InvalidCastException.
		isConfirmed	= (bool) obj;
		
		// With no braces, only the UpgradeSkill call depends on the flag; the animation and the
		// sort run for both outcomes.
		if ( isConfirmed == true )
		
			ItemInventory.Instance.UpgradeSkill(currentSkill);
			
		StartCoroutine("CreateAnimationSequence", isConfirmed);
		ItemInventory.Instance.SortItem(ItemInventory.ItemFilter.Skill, false, currentSkill);
	}
	
	public void			OnClick_Result () {
		SoundManager.Instance.PlaySND("ButtonClick", 0f);
		// The click sound still plays when the click is ignored.
		if ( Locked == true )
			return;
		
		ItemInventory.Instance.ResetSacrificeItem();
		gameObject.SetActive(false);			
		EventDispatcher.Instance.FireEvent(false, "EVENT_NotifyCloseSkillUpPanel");
	}

    public void SetUpgradeSkill(ItemInventory.SkillItem basket)
    {
        currentSkill = basket;

        SkillIcon.SpriteName = basket.DisplayName;
        SkillIcon.Color = basket.GetIconColor();
        NameLabel.Text = basket.GetDisplayName();
        PartsLabel.Text = basket.GetPartsName();
        FirstAmount = basket.Data.GetSingle();
        SecondAmount = basket.Data.Herb;
        ThirdAmount = 0f;
        FourthAmount = 0f;

		// staminabomb skills keep the amounts read from their data, and every other skill has them
		// overwritten through GetSkillParam's ref parameters.
		if ( currentSkill.Data.Group == "staminabomb" ) {
		} else {
        	GameDataTables.Instance.GetSkillParam(currentSkill.Data.Type, ref FirstAmount, ref SecondAmount, ref ThirdAmount, ref FourthAmount);
		}

        // ResetState runs last, after currentSkill and all four amounts are set.
        ResetState();
    }
}
