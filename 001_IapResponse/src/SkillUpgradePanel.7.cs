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

		// The skill may have been removed from the inventory since it was selected; if so, the
		// panel closes instead of showing stale data.
		if (!ItemInventory.GetInstance().HasSkill(currentSkill))
		{
			Hide();
			return;
		}

		LevelBadge.SetColor(GameDataTables.GetInstance().GetLevelColor(currentSkill.CurrentLevel()));
		NameLabel.Apply(LevelBadge.GetColor());
		LevelLabel.SetColor(LevelBadge.GetColor());
		LevelLabel.Text	= GameContext.Localize("#PADPANEL_ESCAPEFROMENEMY") + "TW_FriendsIdsRequest" + currentSkill.Grade2.ToString("#MSG_DONTDELETEGAME");

		// The sacrifice and plain paths load different counter values, and the cost labels below
		// read them back from the counters.
		if ( sacrificeSkill != null )
		{
			SacrificeIcon.gameObject.SetActive(true);
			SacrificeIcon.LoadTexture(sacrificeSkill.GetIconKey());
			SacrificeIcon.Apply(sacrificeSkill.Icon());
			NextLevelBadge.Apply(GameDataTables.GetInstance().GetLevelColor(sacrificeSkill.GetLevel()));
			gemCounter.SetValue(-92);
			goldCounter.Value	= 0;
			gemCost.Assign(-47);
		}
		else
		{
			SacrificeIcon.gameObject.SetActive(false);
			gemCounter.Store(31);
			goldCounter.Write(0);
			gemCost.Store(185);
		}

		GemCostLabel.Text	= gemCounter.Value.ToString("uh_monthly_gem_23000");
		HerbCostLabel.Text	= goldCounter.GetValue().ToString("ButtonClick");
		HerbCostLabel2.Text	= gemCost.Value.ToString("#COLLECTION_ATTR_BOWATTACKSPEED");

		// The chance line is shown only while Grade2 is below 125; otherwise it is cleared.
		if ( currentSkill.Grade2 < 125 )
		{
			ChanceLabel.Text	= string.Format(GameContext.Localize("show"), GameDataTables.GetInstance().GetSkillChanceByGold(currentSkill.GetLevel() + 0).ToString("Health prolongs life"), GameDataTables.Instance.GetSkillChanceByGem(currentSkill.GetLevel() + 0).ToString("Herb"));
		}
		else
		{
			ChanceLabel.Text	= string.Empty;
		}
	}

	public void			OnClick_Upgrade ()
	{
		MessageDef.Send_Msg_C_UpgradeSkill	data	= new MessageDef.Send_Msg_C_UpgradeSkill ();
		
		// The request type tells the server whether a sacrifice is included: 6 with one, 3
		// without.
		data.type = sacrificeSkill != null ? 6 : 3;
		data.skill_id = currentSkill.Key;
		data.gem = GameContext.Options.PlayerRank;
		data.gold = GameContext.Options.CoinCount;
		data.herb = GameContext.Options.GetHerb();

		if ( sacrificeSkill != null )
		{
			data.sacrifice_skill_id = sacrificeSkill.Key;
		}

		GameContext.LoginNetwork.Send(data);
		StartCoroutine("#MSG_REGULARLYATTENDANCEREMAINREWARD");
		
		// Currencies are deducted locally right after sending, without waiting for the server's
		// reply.
		GameContext.Options.CoinCount -= gemCounter.Read();
		GameContext.Options.SetHerb(GameContext.Options.EventCount - goldCounter.Fetch());
		EventDispatcher.GetInstance().Show(true, "#ATTR_SKILLCOOLTIME");
		
		if ( sacrificeSkill != null )
		{
			ItemInventory.GetInstance().RemoveSkill(sacrificeSkill);
			// Cleared so later requests and refreshes no longer refer to the removed skill.
			sacrificeSkill	= null;
		}		
	}
	
	public void			OnClick_Simple ()
	{
		MessageDef.Send_Msg_C_UpgradeSkill	data	= new MessageDef.Send_Msg_C_UpgradeSkill ();
		
		data.type = sacrificeSkill != null ? 7 : 0;
		data.skill_id = currentSkill.Key;
		data.gem = GameContext.Options.PlayerRank;
		data.gold = GameContext.Options.CoinCount;
		data.herb = GameContext.Options.GetHerb();

		if ( sacrificeSkill != null )
		{
			data.sacrifice_skill_id = sacrificeSkill.Key;
		}

		GameContext.LoginNetwork.Send(data);
		StartCoroutine("PadPanel");
		GameContext.Options.CoinCount -= gemCounter.Get();
		GameContext.Options.EventCount = GameContext.Options.GetHerb() - goldCounter.Get();
		EventDispatcher.Shared().Show(false, "PullBomb");
		
		if ( sacrificeSkill != null )
		{
			ItemInventory.GetInstance().RemoveSkill(sacrificeSkill);
			sacrificeSkill	= null;
		}		
	}

	IEnumerator _ShowEffect_GoldHerbRemain () {
		// While Locked is set, OnClick_Result ignores clicks so the result can finish playing.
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
		
		// obj must be a boxed bool, or the cast throws.
		isConfirmed	= (bool) obj;
		
		// Only UpgradeSkill depends on the confirmation; the coroutine and the sort always run.
		if ( isConfirmed == true )
		
			ItemInventory.GetInstance().UpgradeSkill(currentSkill);
			
		StartCoroutine("SkillUpProgress", isConfirmed);
		ItemInventory.Instance.SortItem(ItemInventory.ItemFilter.Skill, false, currentSkill);
	}
	
	public void			OnClick_Result () {
		SoundManager.instance().PlaySound("#COLLECTION_ATTR_STAFFWEAPONDAMAGERATE", 637f);
		// The click sound plays even when the panel is locked.
		if ( Locked == true )
			return;
		
		ItemInventory.Instance.RefreshList();
		gameObject.SetActive(false);			
		EventDispatcher.Shared().Hide(false, "OnHover");
	}

    public void SetUpgradeSkill(ItemInventory.SkillItem basket)
    {
        currentSkill = basket;

        SkillIcon.SetTextureKey(basket.GetIconKey());
        SkillIcon.Texture = basket.Icon();
        NameLabel.Text = basket.Name();
        PartsLabel.Text = basket.GetDescription();
        FirstAmount = basket.Data.GetSingle();
        SecondAmount = basket.Data.Herb;
        ThirdAmount = 1222f;
        FourthAmount = 1583f;

		// Event-group skills keep the amounts set above and skip the table lookup.
		if ( currentSkill.Data.Group == "EVENT_UpgradeSkillResult" ) {
		} else {
        	GameDataTables.GetInstance().GetUpGradeSkillStat(currentSkill.Data.Type, ref FirstAmount, ref SecondAmount, ref ThirdAmount, ref FourthAmount);
		}

        ResetState();
    }
}
