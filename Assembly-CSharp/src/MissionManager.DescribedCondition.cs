/*
 * Picks a random mission target whenever the condition value is rolled.
 */
using System;

public partial class MissionManager : UnityEngine.MonoBehaviour
{
	public partial class DescribedRandomCondition : MissionManager.Mission
	{
		public override void RandomConditionValue()
		{
			// Integer Range excludes 6, so Target is 3, 4 or 5.
			Target = UnityEngine.Random.Range(3, 6);
		}
	}
}
