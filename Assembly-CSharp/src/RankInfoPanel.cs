/*
 * Fills one row of a ranking list for several ranking kinds. Each public Set method writes the
 * rank, and the player name coloured by level, and a record for its kind, then calls SetRankTrophy
 * to style the rank by position. The ice and normal dungeon rows share GetRecordString for their
 * record text. The rank dungeon row builds its own two-line record. The item row hides the record
 * label and shows the item's icon, grade, name and harvest instead.
 */
using UnityEngine;

public class RankInfoPanel : MonoBehaviour
{
	public UISprite TrophyIcon;
	public UILabel RankLabel;
	public UILabel NameLabel;
	public UILabel RecordLabel;
	public UISprite ItemIcon;
	public UISprite GradeIcon;
	public UILabel DisplayNameLabel;
	public UILabel DamageLabel;

	public void SetIceDungeon(int rank, long userid, string name, int level, int arg1, int arg2)
	{
		RecordLabel.gameObject.SetActive(true);
		ItemIcon.gameObject.SetActive(false);
		// The "#0" format prints the integer with no group separators, so 0 shows as "0".
		RankLabel.text = rank.ToString("#0");
		NameLabel.text = name;
		NameLabel.color = GameDataTables.Instance.GetPlayerLevelColor(level);
		RecordLabel.text = GetRecordString(GameContext.GetLocalizeString("#GUIDEPANEL_ICEDUNGEON"), arg1, arg2);
		RecordLabel.color = Color.white;
		SetRankTrophy(rank);
	}

	public void SetRankDungeon(int rank, long userid, string name, int level, int arg1, int arg2)
	{
		RecordLabel.gameObject.SetActive(true);
		// A rank of 0 or above 1000 shows the localized "over" text, formatted with 1000, instead
		// of a number.
		if (rank == 0 || 1000 < rank)
		{
			RankLabel.text = string.Format(GameContext.GetLocalizeString("#RANKDUNGEONPANEL_RANK_OVER"), (object)1000);
		}
		else
		{
			RankLabel.text = rank.ToString("#0");
		}
		NameLabel.text = name;
		NameLabel.color = GameDataTables.Instance.GetPlayerLevelColor(level);
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
		// A zero level or zero time means there is no record, so the rank text set above is
		// cleared and a "nothing" message is shown.
		if (arg1 == 0 || arg2 == 0)
		{
			RankLabel.text = string.Empty;
			stringBuilder.Append(GameContext.GetLocalizeString("#RANKDUNGEONPANEL_RANK_NOTHING"));
		}
		else
		{
			stringBuilder.Append("Lv.");
			stringBuilder.Append(arg1);
			stringBuilder.Append("\n");
			// Seconds become h:mm:ss with unwrapped hours, so 3725 gives "1:02:05" and 90000 gives
			// "25:00:00".
			stringBuilder.Append(arg2 / 3600);
			stringBuilder.Append(":");
			stringBuilder.Append((arg2 / 60 % 60).ToString("00"));
			stringBuilder.Append(":");
			stringBuilder.Append((arg2 % 60).ToString("00"));
		}
		RecordLabel.text = stringBuilder.ToString();
		RecordLabel.color = Color.white;
		// A rank of 0 or above 1000 falls to the default style, so the "over" text shows in white
		// with no medal.
		SetRankTrophy(rank);
	}

	public void SetLevel(int rank, long userid, string name, int level, long exp)
	{
		RecordLabel.gameObject.SetActive(true);
		ItemIcon.gameObject.SetActive(false);
		RankLabel.text = rank.ToString("#0");
		NameLabel.text = name;
		NameLabel.color = GameDataTables.Instance.GetPlayerLevelColor(level);
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
		stringBuilder.Append("Lv.");
		stringBuilder.Append(level);
		stringBuilder.Append(" / ");
		stringBuilder.Append("Exp.");
		// The "#,0" format adds group separators for the current culture, so 1234567 shows as
		// "1,234,567" where the separator is a comma.
		stringBuilder.Append(exp.ToString("#,0"));
		RecordLabel.text = stringBuilder.ToString();
		// Unlike the dungeon rows, which use white, this record takes the same level colour as the
		// name.
		RecordLabel.color = GameDataTables.Instance.GetPlayerLevelColor(level);
		SetRankTrophy(rank);
	}

	/// <summary>
	/// Builds "title Lv.level / h:mm:ss". For example, ("X", 12, 59) gives "X Lv.12 / 0:00:59".
	/// </summary>
	private string GetRecordString(string title, int level, int sec)
	{
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder(64);
		stringBuilder.Append(title);
		stringBuilder.Append(" Lv.");
		stringBuilder.Append(level);
		stringBuilder.Append(" / ");
		stringBuilder.Append(sec / 3600);
		stringBuilder.Append(":");
		stringBuilder.Append((sec / 60 % 60).ToString("00"));
		stringBuilder.Append(":");
		stringBuilder.Append((sec % 60).ToString("00"));
		return stringBuilder.ToString();
	}

	public void SetNormalDungeon(int rank, long userid, string name, int level, int arg1, int arg2)
	{
		RecordLabel.gameObject.SetActive(true);
		ItemIcon.gameObject.SetActive(false);
		RankLabel.text = rank.ToString("#0");
		NameLabel.text = name;
		NameLabel.color = GameDataTables.Instance.GetPlayerLevelColor(level);
		RecordLabel.text = GetRecordString(GameContext.GetLocalizeString("#GUIDEPANEL_NORMALDUNGEON"), arg1, arg2);
		RecordLabel.color = Color.white;
		SetRankTrophy(rank);
	}

	public void SetItem(int arg0, long userid, string name, int level, long exp, int id, int arg1, int arg2, float harvest)
	{
		RecordLabel.gameObject.SetActive(false);
		ItemIcon.gameObject.SetActive(true);
		RankLabel.text = arg0.ToString("#0");
		NameLabel.text = name;
		NameLabel.color = GameDataTables.Instance.GetPlayerLevelColor(level);
		ItemData value = null;
		// If the id is missing, TryGetValue leaves value null, so the icon is hidden and the
		// grade, name and damage labels keep their earlier contents.
		GameDataTables.Instance.ItemsById.TryGetValue(id, out value);
		if (value != null)
		{
			ItemIcon.spriteName = value.IconName;
			ItemIcon.color = GameDataTables.Instance.GetIconColor(value);
			// The grade colour from arg1 is also used for the display name. arg2 picks the damage
			// colour, and harvest is rounded to a whole number with separators.
			GradeIcon.color = GameDataTables.Instance.GetGradeColor(arg1);
			DisplayNameLabel.color = GradeIcon.color;
			DisplayNameLabel.text = GameDataTables.Instance.GetDisplayName(value);
			DamageLabel.color = GameDataTables.Instance.GetDamageColorByAttr(arg2);
			DamageLabel.text = harvest.ToString("#,0");
		}
		else
		{
			ItemIcon.gameObject.SetActive(false);
		}
		SetRankTrophy(arg0);
	}

	/// <summary>
	/// Ranks 1 to 3 get a gold, silver or bronze medal at 56, 48 or 40 px and yellow rank text at
	/// size 34, 32 or 30. Every other rank, including 0, hides the medal and uses white size-24
	/// text. Every branch sets the font size and colour, so no earlier styling carries over.
	/// </summary>
	private void SetRankTrophy(int rank)
	{
		TrophyIcon.gameObject.SetActive(true);
		switch (rank)
		{
		case 1:
			TrophyIcon.spriteName = "medal_gold";
			TrophyIcon.width = 56;
			TrophyIcon.height = 56;
			RankLabel.fontSize = 34;
			RankLabel.color = Color.yellow;
			break;
		case 2:
			TrophyIcon.spriteName = "medal_silver";
			TrophyIcon.width = 48;
			TrophyIcon.height = 48;
			RankLabel.fontSize = 32;
			RankLabel.color = Color.yellow;
			break;
		case 3:
			TrophyIcon.spriteName = "medal_bronze";
			TrophyIcon.width = 40;
			TrophyIcon.height = 40;
			RankLabel.fontSize = 30;
			RankLabel.color = Color.yellow;
			break;
		default:
			TrophyIcon.gameObject.SetActive(false);
			RankLabel.fontSize = 24;
			RankLabel.color = Color.white;
			break;
		}
	}
}
