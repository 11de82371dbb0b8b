/*
 * Shows a buff's icon and, when clicked, builds a text description and sends it out through the
 * event dispatcher. SetActiveBuff and SetInactiveBuff store the owner, id and level, look up the
 * buff's table entry, take the icon sprite from its Title, refresh the text when an Info label
 * exists, and set IsActive. OnClick plays a click sound, then picks one of three description
 * formats. OnDisable drops the language-update listener.
 */
using UnityEngine;

public partial class BuffStatusView : MonoBehaviour 
{
	public void SetOwner(PlayerCharacter inE)
	{
		this.owner = inE;
	}
	
	public void SetActiveBuff(PlayerCharacter _owner, int _level, int _buffId)
	{
		this.owner = _owner;
		this.buffId = _buffId;
		this.BuffLevel = _level;
		this.buffInfo = GameDataTables.Instance.GetBuffInfo(_buffId);
		this.BuffIcon.spriteName = this.buffInfo.Title;
		
		// SetText runs only when the Info label exists, so a view without it just shows the icon.
		if( null != this.Info)
			SetText();

		this.IsActive = true;
	}
	
	public void SetInactiveBuff(PlayerCharacter inC, int inE, int inD)
	{
		this.owner = inC;
		this.buffId = inD;
		this.BuffLevel = inE;
		this.buffInfo = GameDataTables.Instance.GetBuffInfo(inD);
		this.BuffIcon.spriteName = this.buffInfo.Title;
		
		if( null != this.Info)
			SetText();
		
		// The only difference from SetActiveBuff is that IsActive ends up false here.
		this.IsActive = false;
	}

	void OnDisable()
	{
		if(null!= this.Info)
		{
			// The listener is removed only when Info is set.
			EventDispatcher.Instance.RemoveListener("EVENT_NotifyUpdateLanguage", new VoidCallback(OnNotifyUpdateLanguage));
		}
	}

	public void OnClick()
	{
		SoundManager.Instance.PlaySND("ButtonClick", 0f);
		
		if(this.buffId == 29)
		{
			// This sum adds a bonus for each RewardStage threshold reached. For example, 627
			// passes 605 to 620 (four times 10) and 625 (15), giving 55. A stage of 650 or more
			// gives 150, and 600 or less gives 0.
			float localnum1 = 0f;
			if(600 < GameContext.Options.RewardStage)
			{
				if(605 <= GameContext.Options.RewardStage)
				{
					localnum1 += 10f;
				}
				if(610 <= GameContext.Options.RewardStage)
				{
					localnum1 += 10f;
				}
				if(615 <= GameContext.Options.RewardStage)
				{
					localnum1 += 10f;
				}
				if(620 <= GameContext.Options.RewardStage)
				{
					localnum1 += 10f;
				}
				if(625 <= GameContext.Options.RewardStage)
				{
					localnum1 += 15f;
				}
				if(630 <= GameContext.Options.RewardStage)
				{
					localnum1 += 15f;
				}
				if(635 <= GameContext.Options.RewardStage)
				{
					localnum1 += 15f;
				}
				if(640 <= GameContext.Options.RewardStage)
				{
					localnum1 += 15f;
				}
				if(645 <= GameContext.Options.RewardStage)
				{
					localnum1 += 20f;
				}
				if(650 <= GameContext.Options.RewardStage)
				{
					localnum1 += 30f;
				}
			}
			this.descriptionText = "\n" + (null != this.Info ? this.Info.text : string.Empty) + "\n\n";
			// The same RewardStage value is shown for all four attributes. "#,0" drops decimals and
			// groups thousands, so 1234 shows as "1,234".
			this.descriptionText = this.descriptionText + GameContext.GetLocalizeString("#ATTR_STR") + " +" + GameContext.Options.RewardStage.ToString("#,0") + "\n";
			this.descriptionText = this.descriptionText + GameContext.GetLocalizeString("#ATTR_DEX") + " +" + GameContext.Options.RewardStage.ToString("#,0") + "\n";
			this.descriptionText = this.descriptionText + GameContext.GetLocalizeString("#ATTR_INT") + " +" + GameContext.Options.RewardStage.ToString("#,0") + "\n";
			this.descriptionText = this.descriptionText + GameContext.GetLocalizeString("#ATTR_STM") + " +" + GameContext.Options.RewardStage.ToString("#,0") + "\n";
			// The two bonus lines appear only when RewardStage is 605 or more.
			if(0f < localnum1)
			{
				this.descriptionText = this.descriptionText + GameContext.GetLocalizeString("#ATTR_HANDDAMAGE") + " +" + localnum1.ToString("#,0") + "\n";
				this.descriptionText = this.descriptionText + GameContext.GetLocalizeString("#ATTR_DAMAGEEXTINCTION") + " +" + localnum1.ToString("#,0") + "\n";
			}
			// All three branches fire this same event with a string payload.
			EventDispatcher.Instance.FireEvent(true, "EVENT_ShowBuffDetailInfo", (object)this.descriptionText);
		}
		else if(this.buffInfo.Footer.CompareTo(string.Empty) != 0)
		{
			// A non-empty Footer is used as a localization key, and its text goes after a blank
			// line.
			EventDispatcher.Instance.FireEvent(true, "EVENT_ShowBuffDetailInfo", (object)("\n" + (null != this.Info ? this.Info.text : string.Empty) + "\n\n" + GameContext.GetLocalizeString(this.buffInfo.Footer)));
		}
		else
		{
			// With no footer, only the Info text is sent, or an empty body if Info is missing.
			EventDispatcher.Instance.FireEvent(true, "EVENT_ShowBuffDetailInfo", (object)("\n" + (null != this.Info ? this.Info.text : string.Empty)));
		}
	}
}
