/*
 * Nested Mission subclasses that each roll a random Target in RandomConditionValue; LegTextBuilder
 * also formats its localized description using that target and the progress.
 */
using System;
using UnityEngine;

public partial class MissionManager : MonoBehaviour
{

	public partial class LegTextBuilder : Mission
	{
		public override void RandomConditionValue()
		{
			// The integer Range excludes its upper bound, so Target is 3 to 9.
			this.Target = UnityEngine.Random.Range(3, 10);
		}
		public override string GetDesc()
		{
			string localizeString = GameContext.GetLocalizeString(this.Info.Text);
			if (this.IsCompleted)
			{
				return string.Format(localizeString + "\n< " + GameContext.GetLocalizeString("#MISSION_COMPLETED") + " >", this.TargetInt);
			}
			// A target of one gets no counter line, and {0} receives progress rather than target.
			if (this.Target == 1f)
			{
				return string.Format(localizeString, this.ProgressInt);
			}
			return string.Format(localizeString + "\n< " + this.ProgressInt.ToString("#0") + " / " + this.TargetInt.ToString("#0") + " >", this.TargetInt);
		}
	}

	public class LowRangeRoller : Mission
	{
		public override void RandomConditionValue()
		{
			this.Target = UnityEngine.Random.Range(3, 10);
		}
	}

	public class MissionKind4 : Mission
	{
		public override void RandomConditionValue()
		{
			// Range(1, 5) yields 1 to 4, so Target is 5, 10, 15 or 20.
			this.Target = UnityEngine.Random.Range(1, 5) * 5;
		}
	}

	public partial class MissionKind5 : Mission
	{
		public override void RandomConditionValue()
		{
			// Target is 1 or 2.
			this.Target = UnityEngine.Random.Range(1, 3);
		}
	}
}
