/*
 * Fills a reward button's display from one RewardData. It writes the day label, then picks an icon
 * sprite and a description by the reward's Amount code. It keeps the reward in currentReward and
 * finally calls UpdateState.
 */
using UnityEngine;
using UnityEngine.UI;

public partial class AdRewardButton : MonoBehaviour {

	/// <summary>
	/// The argument must not be null, because its fields are read at once.
	/// </summary>
	public void Init(RewardData a)
	{
		currentReward = a;
		// RewardId is formatted with "#0" and followed by the localized "#DAY" text, so RewardId 3
		// shows "3" and then that text.
		DayLabel.text = a.RewardId.ToString( "#0" ) + GameContext.GetLocalizeString( "#DAY" );
		// Amount works here as a reward-type code, not a quantity; the count or grade is held in
		// Currency.
		switch( a.Amount )
		{
		// Gold uses "#0", which has no group separators, unlike the other counted kinds: 12000
		// shows "x 12000", while gems show "x 12,000" with the current culture's separator.
		case 0:
			ItemIcon.spriteName = "gold";
			descriptionLabel.text = "x " + a.Currency.ToString( "#0" );
			break;
		case 1:
			ItemIcon.spriteName = "gem";
			descriptionLabel.text = "x " + a.Currency.ToString( "#,0" );
			break;
		case 2:
			ItemIcon.spriteName = "key";
			descriptionLabel.text = "x " + a.Currency.ToString( "#,0" );
			break;
		case 3:
			ItemIcon.spriteName = "herb";
			descriptionLabel.text = "x " + a.Currency.ToString( "#,0" );
			break;
		// In cases 4 to 13, Currency is a box grade; GetBoxGradeString turns it into text on a
		// second line under the chest name.
		case 4:
			ItemIcon.spriteName = "chest_weapon";
			descriptionLabel.text = GameContext.GetLocalizeString( "#CHESTNAME_WEAPONBYGEM" ) + "\n" + GameDataTables.Instance.GetBoxGradeString( a.Currency );
			break;
		case 5:
			ItemIcon.spriteName = "cheststaff";
			descriptionLabel.text = GameContext.GetLocalizeString( "#CHESTNAME_STAFFBYGEM" ) + "\n" + GameDataTables.Instance.GetBoxGradeString( a.Currency );
			break;
		case 6:
			ItemIcon.spriteName = "chestsword";
			descriptionLabel.text = GameContext.GetLocalizeString( "#CHESTNAME_SWORDBYGEM" ) + "\n" + GameDataTables.Instance.GetBoxGradeString( a.Currency );
			break;
		case 7:
			ItemIcon.spriteName = "chestbow";
			descriptionLabel.text = GameContext.GetLocalizeString( "#CHESTNAME_BOWBYGEM" ) + "\n" + GameDataTables.Instance.GetBoxGradeString( a.Currency );
			break;
		case 8:
			ItemIcon.spriteName = "chest_protectivegear";
			descriptionLabel.text = GameContext.GetLocalizeString( "#CHESTNAME_PROTECTIVEGEARBYGEM" ) + "\n" + GameDataTables.Instance.GetBoxGradeString( a.Currency );
			break;
		case 9:
			ItemIcon.spriteName = "chesthelm";
			descriptionLabel.text = GameContext.GetLocalizeString( "#CHESTNAME_HELMBYGEM" ) + "\n" + GameDataTables.Instance.GetBoxGradeString( a.Currency );
			break;
		case 10:
			ItemIcon.spriteName = "chestarmor";
			descriptionLabel.text = GameContext.GetLocalizeString( "#CHESTNAME_ARMORBYGEM" ) + "\n" + GameDataTables.Instance.GetBoxGradeString( a.Currency );
			break;
		case 11:
			ItemIcon.spriteName = "chestglove";
			descriptionLabel.text = GameContext.GetLocalizeString( "#CHESTNAME_GLOVEBYGEM" ) + "\n" + GameDataTables.Instance.GetBoxGradeString( a.Currency );
			break;
		case 12:
			ItemIcon.spriteName = "chestboots";
			descriptionLabel.text = GameContext.GetLocalizeString( "#CHESTNAME_BOOTSBYGEM" ) + "\n" + GameDataTables.Instance.GetBoxGradeString( a.Currency );
			break;
		case 13:
			ItemIcon.spriteName = "chestshield";
			descriptionLabel.text = GameContext.GetLocalizeString( "#CHESTNAME_SHIELDBYGEM" ) + "\n" + GameDataTables.Instance.GetBoxGradeString( a.Currency );
			break;
		// Skill and costume chests show only their name; Currency is not displayed.
		case 14:
			ItemIcon.spriteName = "chest_skill";
			descriptionLabel.text = GameContext.GetLocalizeString( "#CHESTNAME_SKILLBYGEM" );
			break;
		case 15:
			ItemIcon.spriteName = "chest_costume";
			descriptionLabel.text = GameContext.GetLocalizeString( "#CHESTNAME_COSTUME" );
			break;
		case 16:
			ItemIcon.spriteName = "legend_shard";
			descriptionLabel.text = "x " + a.Currency.ToString( "#,0" );
			break;
		}

		// An Amount outside 0 to 16 matches no case, so the icon and description keep their
		// previous values, and UpdateState still runs.
		UpdateState();
	}
}
