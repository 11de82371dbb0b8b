/*
 * Loads base64-encoded CSV tables into lookup collections and answers item, attribute, mission and
 * upgrade queries from them. Each loader reads one file through ReadFileCSV, decodes each data row
 * from base64, splits it on commas and parses the columns in a fixed order. LoadRandomBoxInfo
 * fills Waves and Bosses by looking up ChestRewardsById, so that table has to be filled before it
 * runs. The query methods return null or a default when an id is not found.
 */
using System;
using System.Collections.Generic;

public partial class GameDataTables
{
	public GameDataTables.IndexMapper loader;

	private static GameDataTables instance;

	public int PrimaryEquipmentCount;

	public int Grade1Count;

	public int Grade2Count;

	public int Grade3Count;

	public int Group101Count;

	public int DefaultGroupCount;

	public int GroupNeg57Count;

	public int ItemCategory30To60Count;

	public int GroupNeg6Count;

	private bool loaded;

	private void LoadRandomBoxInfo()
	{
		string[] array = this.ReadFileCSV("Scripts/RandomBoxInfo");
		if (array == null)
		{
			return;
		}

		StageData stageData = null;
		int num = 0;
		// Row 0 and the last array element are never parsed; only the rows between them are.
		for (int i = 1; i < array.Length - 1; i++)
		{
			array[i] = System.Text.Encoding.Default.GetString(Convert.FromBase64String(array[i]));
			string[] array2 = array[i].Split(",".ToCharArray());
			stageData = new StageData();
			num = 0;
			if (string.Empty != array2[num].Trim())
			{
				stageData.StageId = this.StringToInt("cashshop_itemtype", array2[num].Trim(), -1);
			}
			// A row is dropped if its first column is empty or maps to zero or less, which
			// includes the -1 fallback passed above.
			if (stageData.StageId <= 0)
			{
				continue;
			}
			num++;
			if (string.Empty != array2[num].Trim())
			{
				int key = int.Parse(array2[num].Trim());
				// If the key is missing, TryGetValue leaves Waves null, and the row is still
				// added.
				this.ChestRewardsById.TryGetValue(key, out stageData.Waves);
			}
			num++;
			if (string.Empty != array2[num].Trim())
			{
				int key = int.Parse(array2[num].Trim());
				this.ChestRewardsById.TryGetValue(key, out stageData.Bosses);
			}
			this.EventEntries.Add(stageData.StageId, stageData);
		}
	}

	/// <summary>
	/// Adds Tier to this grade's list at every level from RequiredLevel to Count, inclusive,
	/// creating the dictionary and the list on first use. For example, RequiredLevel 3 and Count 5
	/// add the tier at levels 3, 4 and 5, and nothing is added when RequiredLevel is greater than
	/// Count.
	/// </summary>
	private void AddGradeItemList(int grade, ItemData itemData)
	{
		List<int> list = null;
		for (int i = itemData.RequiredLevel; i <= itemData.Count; i++)
		{
			if (this.IdListsByLevelA[i] == null)
			{
				this.IdListsByLevelA[i] = new Dictionary<int, List<int>>();
				list = new List<int>();
				list.Add(itemData.Tier);
				this.IdListsByLevelA[i].Add(grade, list);
			}
			else if (this.IdListsByLevelA[i].TryGetValue(grade, out list))
			{
				list.Add(itemData.Tier);
			}
			else
			{
				list = new List<int>();
				list.Add(itemData.Tier);
				this.IdListsByLevelA[i].Add(grade, list);
			}
		}
	}

	public bool IsBelt(int itemId)
	{
		// The lower bound 450000 is inclusive and the upper bound 500000 is exclusive.
		return 450000 <= itemId && itemId < 500000;
	}

	public float GetRandomAttrValue(int minIndex, int maxIndex, float baseValue, int level, float bonusRate, float minValue, float maxValue, float levelRate)
	{
		float num = 0f;
		int num2 = 0;
		float num3 = 0f;
		for (int i = minIndex; i <= maxIndex; i++)
		{
			num += this.AttackIntervals[i];
		}
		num3 = UnityEngine.Random.Range(0f, num);
		// Weighted pick: for weights 5, 3, 2 and a roll of 6.5, the first weight is subtracted to
		// leave 1.5, which fits within 3, so the second index wins. If no break happens, num2
		// stays 0 and the last return is used.
		for (int j = minIndex; j <= maxIndex; j++)
		{
			if (this.AttackIntervals[j] < num3)
			{
				num3 -= this.AttackIntervals[j];
			}
			else
			{
				num2 = j;
				break;
			}
		}
		float num4 = 0f;
		// For example, RewardStage 520 gives 0.06*3 + 0.064 + 20*0.0018 = 0.28. Above 600 the flat
		// 0.18 applies, so RewardStage 601 gives 0.424 + 61*0.0016 = 0.5216.
		if (200 <= GameContext.Options.RewardStage)
		{
			num4 += 0.06f;
		}
		if (300 <= GameContext.Options.RewardStage)
		{
			num4 += 0.06f;
		}
		if (400 <= GameContext.Options.RewardStage)
		{
			num4 += 0.06f;
		}
		if (500 <= GameContext.Options.RewardStage)
		{
			num4 += 0.064f;
		}
		// The two branches almost meet: RewardStage 600 takes the else path, giving 0.244 +
		// 100*0.0018 + 60*0.0016 = 0.52.
		if (600 < GameContext.Options.RewardStage)
		{
			num4 += 0.18f;
			num4 += (float)(GameContext.Options.RewardStage - 540) * 0.0016f;
		}
		else
		{
			if (510 <= GameContext.Options.RewardStage)
			{
				num4 += (float)(GameContext.Options.RewardStage - 500) * 0.0018f;
			}
			if (550 <= GameContext.Options.RewardStage)
			{
				num4 += (float)(GameContext.Options.RewardStage - 540) * 0.0016f;
			}
		}
		float num5 = 0f;
		// Only when a bonus is present is the lower bound capped to baseValue - 1 once it would
		// pass baseValue.
		if (0f < bonusRate)
		{
			num4 += bonusRate;
			num5 = baseValue * num4;
			if (baseValue < num5)
			{
				num5 = baseValue - 1f;
			}
		}
		else
		{
			num5 = baseValue * num4;
		}
		float num6 = UnityEngine.Random.Range(num5, baseValue);
		float num7 = (float)level * levelRate;
		// num2 is an absolute index, not an offset from minIndex. Each tier from 1 to 4 moves the
		// level window up by 0.08, and every other index uses the 0.6 to 0.68 window.
		if (num2 == 1)
		{
			return UnityEngine.Random.Range(minValue + num7 * 0.68f, maxValue + num7 * 0.76f) + num6;
		}
		if (num2 == 2)
		{
			return UnityEngine.Random.Range(minValue + num7 * 0.76f, maxValue + num7 * 0.84f) + num6;
		}
		if (num2 == 3)
		{
			return UnityEngine.Random.Range(minValue + num7 * 0.84f, maxValue + num7 * 0.92f) + num6;
		}
		if (num2 == 4)
		{
			return UnityEngine.Random.Range(minValue + num7 * 0.92f, maxValue + num7 * 1f) + num6;
		}
		return UnityEngine.Random.Range(minValue + num7 * 0.6f, maxValue + num7 * 0.68f) + num6;
	}

	public float GetIceDungeonIncrementRate(int level)
	{
		// Level 1 gives 1.0 and level 6 gives 2.0.
		return 1f + (float)(level - 1) * 0.2f;
	}

	public float GetExpPercentageOnCurLevel(int level, long currentExp, long totalExp)
	{
		float result = 0f;
		// result stays 0 unless the helper assigns it through the ref parameter.
		this._GetExpPercentageOnCurLevel(level, currentExp, totalExp, ref result);
		return result;
	}

	/// <summary>
	/// Groups entries into lists by EffectId, so a set keeps every one of its rows in file order. A
	/// row with EffectId 0, including one with an empty first column, is dropped.
	/// </summary>
	private void LoadSetAttrInfo()
	{
		string[] array = this.ReadFileCSV("Scripts/SetAttrInfo");
		if (array == null)
		{
			return;
		}
		EffectEntry item = null;
		List<EffectEntry> list = null;
		int num = 0;
		for (int i = 1; i < array.Length - 1; i++)
		{
			array[i] = System.Text.Encoding.Default.GetString(System.Convert.FromBase64String(array[i]));
			string[] array2 = array[i].Split(",".ToCharArray());
			item = new EffectEntry();
			num = 0;
			if (string.Empty != array2[num].Trim())
			{
				item.EffectId = int.Parse(array2[num].Trim());
			}
			num++;
			if (string.Empty != array2[num].Trim())
			{
				item.Duration = int.Parse(array2[num].Trim());
			}
			num++;
			if (string.Empty != array2[num].Trim())
			{
				item.Key = array2[num].Trim();
			}
			num++;
			if (string.Empty != array2[num].Trim())
			{
				item.Stacks = (short)this.GetStringToInt("attr_type", array2[num].Trim(), 0);
			}
			num++;
			if (string.Empty != array2[num].Trim())
			{
				// The invariant culture makes '.' the decimal separator whatever the system locale
				// is.
				item.Chance = float.Parse(array2[num].Trim(), System.Globalization.CultureInfo.InvariantCulture);
			}
			if (item.EffectId != 0)
			{
				list = null;
				if (this.BuffsById.TryGetValue(item.EffectId, out list))
				{
					list.Add(item);
				}
				else
				{
					list = new List<EffectEntry>();
					list.Add(item);
					this.BuffsById.Add(item.EffectId, list);
				}
			}
		}
	}

	/// <summary>
	/// Returns the first entry at or after startIndex whose Kind matches. A caller can pass a
	/// previous match's index plus one to find the next entry, and gets null when the id or the
	/// kind is missing.
	/// </summary>
	public ItemModifier GetAttrInfo(int id, int kind, int startIndex = 0)
	{
		List<ItemModifier> list = null;
		if (this.AttrInfosById.TryGetValue(id, out list))
		{
			for (int i = startIndex; i < list.Count; i++)
			{
				if (list[i].Kind == kind)
				{
					return list[i];
				}
			}
		}
		return null;
	}

	public string GetDamageElementBBCode(int element)
	{
		switch (element)
		{
		case 22:
			return "[FF8000]";
		case 23:
			return "[00A6FF]";
		case 24:
			return "[80FF00]";
		case 25:
			return "[FFEB04]";
		default:
			// Any element other than 22 to 25 gets the white tag.
			return "[ffffff]";
		}
	}

	public GameDataTables.MissionInfo GetMissionInfo(int id)
	{
		GameDataTables.MissionInfo result = null;
		if (this.NestedRecordsById.TryGetValue(id, out result))
		{
			return result;
		}
		return null;
	}

	public bool UpgradeSkillbyGold(int level)
	{
		// The integer Range excludes 10000, so the roll runs from 0.00 to 99.99 and is read as a
		// percentage. A CooldownTimes value of 25 succeeds about a quarter of the time, and 100 or
		// more always succeeds.
		float num = (float)UnityEngine.Random.Range(0, 10000) * 0.01f;
		if (num < this.CooldownTimes[level])
		{
			return true;
		}
		return false;
	}
}
