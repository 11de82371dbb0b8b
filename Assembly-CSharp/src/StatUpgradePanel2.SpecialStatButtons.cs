/*
 * Click handlers for the special-stat buttons. Each one plays the click sound and passes a fixed
 * count of 1, 10 or 100. The count goes to RedistributeSpecialStat when
 * StatManager.Instance.SpecialActive is set, and to UpgradeSpecialStat otherwise.
 */
using UnityEngine;

public partial class StatUpgradePanel2
{
	public void OnClickSpecialStat1Btn()
	{
		SoundManager.Instance.PlaySND("ButtonClick", 0f);

		if (StatManager.Instance.SpecialActive)
		{
			RedistributeSpecialStat(1);
		}
		else
		{
			UpgradeSpecialStat(1);
		}
	}

	public void OnClickSpecialStat10Btn()
	{
		SoundManager.Instance.PlaySND("ButtonClick", 0f);

		if (StatManager.Instance.SpecialActive)
		{
			RedistributeSpecialStat(10);
		}
		else
		{
			UpgradeSpecialStat(10);
		}
	}

	public void OnClickSpecialStat100Btn()
	{
		SoundManager.Instance.PlaySND("ButtonClick", 0f);

		if (StatManager.Instance.SpecialActive)
		{
			RedistributeSpecialStat(100);
		}
		else
		{
			UpgradeSpecialStat(100);
		}
	}
}
