/*
 * Refreshes the skill upgrade panel from the current skill and an optional sacrifice skill. It
 * closes the panel if the skill is no longer owned, then colors the level labels, sets fixed costs
 * and shows success chances.
 */
using UnityEngine;

public partial class SkillUpgradePanel : MonoBehaviour
{
	public void UpdateState()
	{
		if (this.currentSkill == null)
		{
			return;
		}
		// Returns right after closing, so nothing below touches a skill the inventory no longer
		// holds.
		if (!ItemInventory.Instance.HasSkill(this.currentSkill))
		{
			this.OnClickCloseBtn();
			return;
		}

		this.LevelBadge.Color = GameDataTables.Instance.GetLevelColor(this.currentSkill.Grade2);
		this.NameLabel.Color = this.LevelBadge.Color;
		this.LevelLabel.Color = this.LevelBadge.Color;
		this.LevelLabel.Text = GameContext.GetLocalizeString("#SKILLDESC_THUMBNAIL_LEVEL") + " " + this.currentSkill.Grade2.ToString("#0");

		bool hasSacrifice = this.sacrificeSkill != null;
		this.SacrificeIcon.gameObject.SetActive(hasSacrifice);
		// The gem cost depends only on whether a sacrifice is chosen: 1000 with one, 5500 without.
		if (hasSacrifice)
		{
			this.SacrificeIcon.SpriteName = this.sacrificeSkill.DisplayName;
			this.SacrificeIcon.Color = this.sacrificeSkill.GetIconColor();
			this.NextLevelBadge.Color = GameDataTables.Instance.GetLevelColor(this.sacrificeSkill.Grade2);
			this.gemCounter.Value = 1000;
		}
		else
		{
			this.gemCounter.Value = 5500;
		}
		this.goldCounter.Value = 1;
		this.gemCost.Value = 150;

		this.GemCostLabel.Text = this.gemCounter.Value.ToString("#0");
		this.HerbCostLabel.Text = this.goldCounter.Value.ToString("#0");
		this.HerbCostLabel2.Text = this.gemCost.Value.ToString("#0");

		// At grade 10 or above the chance label is cleared and the method stops.
		if (this.currentSkill.Grade2 >= 10)
		{
			this.ChanceLabel.Text = string.Empty;
			return;
		}
		// Chances are looked up for the next grade, so grade 3 looks up 4, and "0.#%" shows 0.25
		// as "25%".
		int nextLevel = this.currentSkill.Grade2 + 1;
		string goldChance = GameDataTables.Instance.GetSkillChanceByGold(nextLevel).ToString("0.#%");
		string gemChance = GameDataTables.Instance.GetSkillChanceByGem(nextLevel).ToString("0.#%");
		this.ChanceLabel.Text = string.Format(GameContext.GetLocalizeString("#SKILLUPPANEL_SUCCESSCHANCE"), goldChance, gemChance);
	}
}
