/*
 * Nests Mission subclasses in MissionManager; the detail one formats localized mission text with a
 * completed marker, bare progress, or a progress/target counter.
 */
using UnityEngine;

public partial class MissionManager : MonoBehaviour
{
	public partial class DescriptionTextBuilder : Mission
	{
	}

	public class DetailTextBuilder : Mission
	{
		public override void RandomConditionValue()
		{
		}

		public override string GetDesc()
		{
			string text = GameContext.GetLocalizeString(Info.Text);
			if (IsCompleted)
			{
				return string.Format(text + "\n< " + GameContext.GetLocalizeString("#MISSION_COMPLETED") + " >", TargetInt);
			}
			// A target of exactly one fills the placeholder with progress and appends no counter.
			if (Target == 1f)
			{
				return string.Format(text, ProgressInt);
			}
			return string.Format(text + "\n< " + ProgressInt.ToString("#0") + " / " + TargetInt.ToString("#0") + " >", TargetInt);
		}
	}

	public partial class LegTextBuilder : Mission
	{
	}
}
