/*
 * Nested Mission subclasses each override one hook: some roll a random Target, some play a click
 * sound on touch (one also opens a store page and fires its mission trigger), and one builds a
 * localized time-limit description.
 */
using UnityEngine;

public partial class MissionManager : MonoBehaviour
{
	public partial class IntRandomConditions : Mission
	{
		/// <summary>
		/// Integer Random.Range excludes its upper bound, so Target is 1, 2 or 3.
		/// </summary>
		public override void RandomConditionValue() { Target = Random.Range(1, 4); }
	}

	public class ChanceRandomConditions : Mission
	{
		public override void RandomConditionValue() { Target = Random.Range(1, 4); }
	}

	public class MissionKind17 : Mission
	{
		/// <summary>
		/// Rolls 1 to 6 and multiplies by 5, giving 5, 10, …, 30.
		/// </summary>
		public override void RandomConditionValue() { Target = Random.Range(1, 7) * 5; }
	}

	public class MissionKind18 : Mission
	{
		public override void Touch()
		{
			SoundManager.Instance.PlaySND("ButtonClick", 0f);
			Application.OpenURL("market://details?id=com.example.game");
			GameContext.FireMissionTriger(18, 1f);
		}
	}

	public class MissionKind19 : Mission
	{
		public override void Touch()
		{
			SoundManager.Instance.PlaySND("ButtonClick", 0f);
		}
	}

	public class MissionKind20 : Mission
	{
	}

	public class MissionKind21 : Mission
	{
	}

	public partial class DescribedRandomCondition : Mission
	{
		public override string GetDesc()
		{
			// The "#0 " format prints a whole number followed by a space before the seconds label,
			// so 30 gives "( 30 " + label + " )".
			return GameContext.GetLocalizeString(LocalizationKeys.MissionTimeLimit) + "( " + TargetInt.ToString("#0 ") + GameContext.GetLocalizeString("#SECOND") + " )";
		}
	}
}
