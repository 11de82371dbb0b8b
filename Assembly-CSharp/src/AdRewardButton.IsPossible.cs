/*
 * Reports whether the current reward can be granted, requiring a passed IsOverDay check on
 * Options.Bonus and a RewardId that matches the stage.
 */
using UnityEngine;

public partial class AdRewardButton : MonoBehaviour
{
	private bool IsPossible()
	{
		if (this.currentReward == null)
		{
			return false;
		}
		if (GameDataTables.Instance.IsOverDay(GameContext.Options.Bonus, 1))
		{
			// At the maximum day RewardId 1 also qualifies; StoryStage + 1 qualifies in any case,
			// e.g. stage 3 accepts reward 4.
			if (GameDataTables.Instance.IsAttendanceMaxDay(GameContext.Options.StoryStage) && this.currentReward.RewardId == 1)
			{
				return true;
			}
			if (this.currentReward.RewardId == GameContext.Options.StoryStage + 1)
			{
				return true;
			}
		}
		return false;
	}
}
