public partial class GameDataTables
{
	/// <summary>
	/// Lowers attrValue by a tolerance that depends on the attribute type. There are four steps:
	/// 0.5, 0.05, 0.005 and 0.0005. For example, type 13 with value 1.2 returns 1.15.
	/// </summary>
	private float GetAttrValueAllowableRange(int attrType, float attrValue)
	{
		switch (attrType)
		{
		case 1:
		case 2:
		case 9:
		case 10:
		case 11:
		case 18:
		case 19:
		case 20:
		case 21:
		case 22:
		case 23:
		case 24:
		case 25:
		case 26:
		case 27:
		case 28:
		case 29:
		case 50:
		case 71:
		case 80:
		case 127:
		case 128:
		{
			float num2 = 0.5f;
			return attrValue - num2;
		}
		case 13:
		case 40:
		case 43:
		{
			float num3 = 0.05f;
			return attrValue - num3;
		}
		case 15:
		case 51:
		case 86:
		case 91:
		case 103:
		case 132:
		case 163:
		case 164:
		{
			float num8 = 0.0050f;
			return attrValue - num8;
		}
		case 3:
		case 4:
		case 5:
		case 6:
		case 7:
		case 12:
		case 14:
		case 16:
		case 17:
		case 35:
		case 36:
		case 37:
		case 38:
		case 39:
		case 41:
		case 42:
		case 44:
		case 45:
		case 46:
		case 47:
		case 48:
		case 49:
		case 52:
		case 53:
		case 54:
		case 55:
		case 56:
		case 57:
		case 66:
		case 67:
		case 69:
		case 70:
		case 72:
		case 79:
		case 81:
		case 82:
		case 133:
		case 153:
		{
			float num14 = 0.00050f;
			return attrValue - num14;
		}
		case 8:
		case 30:
		case 31:
		case 32:
		case 33:
		case 34:
		case 143:
		case 144:
		case 145:
		case 146:
		case 147:
		case 165:
		// The types listed here share the default branch, so they and every unlisted type get the
		// value back with nothing subtracted.
		default:
			return attrValue;
		}
	}

	/// <summary>
	/// The cost is 48 per attribute point plus a base set by itemIndex. Indices 0 to 4 give a base
	/// of 10, 30, 50, 75 or 100, and any other index gives 0. For example, itemIndex 2 with
	/// attrValue 3 gives 144 + 50 = 194.
	/// </summary>
	public int GetChangeAttrByGemCost(int itemIndex, int attrValue)
	{
		int num = 0;
		switch (itemIndex)
		{
		case 0:
			num = 10;
			break;
		case 1:
			num = 30;
			break;
		case 2:
			num = 50;
			break;
		case 3:
			num = 75;
			break;
		case 4:
			num = 100;
			break;
		}
		return 48 * attrValue + num;
	}

	/// <summary>
	/// Sorts mainitem.Tier into one category list by id range. Only the first matching check
	/// counts, so a protective-gear id never reaches the accessory check. A belt is recorded in
	/// both the armor list and the belt list. Ids that match no check are not recorded, and adding
	/// the same id again appends a duplicate.
	/// </summary>
	private void AddCategoryItemList(int itemTag, ItemData mainitem)
	{
		int itemId = mainitem.Tier;
		if (IsWeapon(itemId))
		{
			WeaponIds.Add(itemId);
		}
		else if (IsSub(itemId))
		{
			SubWeaponIds.Add(itemId);
		}
		else if (IsProtectiveGear(itemId))
		{
			ArmorItemIds.Add(itemId);
			if (IsBelt(itemId))
			{
				BeltIds.Add(itemId);
			}
		}
		else if (IsAccessory(itemId))
		{
			AccessoryIds.Add(itemId);
		}
		else if (IsCostume(itemId))
		{
			CostumeIds.Add(itemId);
		}
		else if (IsMaterial(itemId))
		{
			MaterialIds.Add(itemId);
		}
	}

	/// <summary>
	/// Only these three local indices have a belt material count; every other index returns 0.
	/// </summary>
	public int GetBeltMakingMaterialCnt(int itemLocalIdx)
	{
		if (itemLocalIdx == 900007)
		{
			return 40;
		}
		if (itemLocalIdx == 900008)
		{
			return 1;
		}
		if (itemLocalIdx == 900009)
		{
			return 5;
		}
		return 0;
	}

	/// <summary>
	/// Within each category, the result rises by 3 for each listed attribute, and the category
	/// shifts it by 1. For example, category 2 with attribute 54 gives 214. An unknown category or
	/// attribute returns -1.
	/// </summary>
	public int GetWeaponLegendAttrTypeToCollectionType(int cat, int attrType)
	{
		if (cat == 1)
		{
			switch (attrType)
			{
			case 52:
				return 210;
			case 54:
				return 213;
			case 53:
				return 216;
			case 56:
				return 219;
			case 57:
				return 222;
			case 7:
				return 225;
			case 45:
				return 228;
			}
		}
		if (cat == 2)
		{
			switch (attrType)
			{
			case 52:
				return 211;
			case 54:
				return 214;
			case 53:
				return 217;
			case 56:
				return 220;
			case 57:
				return 223;
			case 7:
				return 226;
			case 45:
				return 229;
			}
		}
		if (cat == 3)
		{
			switch (attrType)
			{
			case 52:
				return 212;
			case 54:
				return 215;
			case 53:
				return 218;
			case 56:
				return 221;
			case 57:
				return 224;
			case 7:
				return 227;
			case 45:
				return 230;
			}
		}
		return -1;
	}

	public int GetObjType(int type_id)
	{
		// Takes the upper 16 bits of type_id; the mask drops sign bits when type_id is negative.
		// For example, 0x00030005 returns 3.
		return (65535 & (type_id >> 16));
	}

	/// <summary>
	/// Builds CharacteristicsById as a two-level index: SkillId leads to a DungeonData, and Rank
	/// leads to a GroupData holding that rank's SkillData rows. Each row must have at least six
	/// comma-separated fields: id, SkillId, Rank, MaxRank, Element and Power. Empty fields keep the
	/// default value.
	/// </summary>
	private void LoadCharacteristicInfo()
	{
		string[] array = ReadFileCSV("Scripts/CharacteristicInfo");
		if (array != null)
		{
			DungeonData dungeon = null;
			GroupData group = null;
			SkillData skill = null;
			string suffix = string.Empty;
			int id = 0;
			int column = 0;
			// Starts at 1 to skip the header row and stops before the last element of the array.
			for (int i = 1; i < array.Length - 1; i++)
			{
				// Each row is Base64 text; it is decoded with the default encoding and written
				// back into the array before it is split.
				array[i] = System.Text.Encoding.Default.GetString(System.Convert.FromBase64String(array[i]));
				string[] array2 = array[i].Split(","[0]);
				skill = new SkillData();
				column = 0;
				id = ParseInt(array2[column].Trim(), 0);
				// A row whose first field is missing, non-numeric or not positive is skipped,
				// assuming ParseInt returns the fallback 0 in those cases.
				if (id <= 0)
				{
					continue;
				}
				column++;
				if (string.Empty != array2[column].Trim())
				{
					skill.SkillId = ParseInt(array2[column].Trim(), 0);
				}
				column++;
				if (string.Empty != array2[column].Trim())
				{
					skill.Rank = ParseInt(array2[column].Trim(), 0);
				}
				column++;
				if (string.Empty != array2[column].Trim())
				{
					skill.MaxRank = ParseInt(array2[column].Trim(), 0);
				}
				column++;
				if (string.Empty != array2[column].Trim())
				{
					skill.Element = (short)GetStringToInt("attr_type", array2[column].Trim(), 0);
				}
				column++;
				if (string.Empty != array2[column].Trim())
				{
					skill.Power = float.Parse(array2[column].Trim(), System.Globalization.CultureInfo.InvariantCulture);
				}
				if (!CharacteristicsById.TryGetValue(skill.SkillId, out dungeon))
				{
					dungeon = new DungeonData();
					dungeon.DungeonId = skill.SkillId;
					CharacteristicsById.Add(dungeon.DungeonId, dungeon);
				}
				if (!dungeon.Groups.TryGetValue(skill.Rank, out group))
				{
					group = new GroupData();
					group.GroupId = skill.Rank;
					dungeon.Groups.Add(group.GroupId, group);
				}
				// The three numbers are joined as text, so SkillId 12, Rank 3 and MaxRank 5 give
				// the suffix "1235".
				suffix = string.Concat(skill.SkillId.ToString(), skill.Rank, skill.MaxRank);
				skill.SkillName = "characteristic_" + suffix;
				skill.IconPath = "#PASSIVE_NAME_" + suffix;
				skill.Summary = "#PASSIVE_DESC_" + suffix;
				group.Skills.Add(skill);
			}
		}
	}

	/// <summary>
	/// Keeps the last four decimal digits. For example, 1700123 gives 123.
	/// </summary>
	public int GetItemIndexToLocalIndex(int itemIndex)
	{
		return itemIndex % 10000;
	}

	/// <summary>
	/// A level outside the table returns 100 times the entry for level 650, so the table needs at
	/// least 651 entries.
	/// </summary>
	public long GetPlayerMaxExp(int level)
	{
		if (0 <= level && level < ExpTable.Length)
		{
			return ExpTable[level];
		}
		return ExpTable[650] * 100;
	}

	public bool IsAccessory(int item_id)
	{
		// Accessory ids are 700000 to 799999.
		if (700000 <= item_id && item_id < 800000)
		{
			return true;
		}
		return false;
	}

	~GameDataTables()
	{
	}

	public bool IsProtectiveGear(int item_id)
	{
		// Protective gear covers ids 300000 to 699999.
		if (300000 <= item_id && item_id < 700000)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Picks the weapon, defense or accessory lookup by objType. The result stays 0 for an unknown
	/// objType or a missing entry.
	/// </summary>
	public float GetLegendAttrMax(int objType, int legendItemLocalIndex)
	{
		float result = 0f;
		ItemModifier weaponLegendAttr = null;
		switch (objType)
		{
		case 1:
		case 2:
		case 3:
			weaponLegendAttr = GetWeaponLegendAttr(legendItemLocalIndex);
			if (weaponLegendAttr != null)
			{
				result = weaponLegendAttr.MaxValue;
			}
			break;
		case 20:
		case 21:
		case 22:
		case 23:
		case 30:
		case 40:
		case 45:
		case 50:
		case 60:
			weaponLegendAttr = GetDefenseLegendAttr(legendItemLocalIndex);
			if (weaponLegendAttr != null)
			{
				result = weaponLegendAttr.MaxValue;
			}
			break;
		case 70:
			weaponLegendAttr = GetAccessoryLegendAttr(legendItemLocalIndex);
			if (weaponLegendAttr != null)
			{
				result = weaponLegendAttr.MaxValue;
			}
			break;
		}
		return result;
	}

	public int GetEventSkullGoldCost(int keyCost)
	{
		return keyCost * 12800;
	}

	/// <summary>
	/// The cost grows linearly: idx 0 costs 130000 and idx 2 costs 390000.
	/// </summary>
	public int GetCharacteristicUpgradeGoldCost(int idx)
	{
		return 130000 + 130000 * idx;
	}

	public ItemModifier GetMainAttrInfo(int attr_type_id)
	{
		System.Collections.Generic.List<ItemModifier> value = null;
		if (AttrInfosById.TryGetValue(attr_type_id, out value))
		{
			// Returns the first modifier registered for the type, so each stored list must be
			// non-empty.
			return value[0];
		}
		return null;
	}

	private void AddCompositionItemList(int itemTag, ItemData mainitem)
	{
		System.Collections.Generic.List<int> value = null;
		// Adds the tier under itemTag for every level from RequiredLevel through Count, inclusive.
		// The dictionary and list for each level are created on first use. When RequiredLevel is
		// greater than Count, nothing is added.
		for (int i = mainitem.RequiredLevel; i <= mainitem.Count; i++)
		{
			if (CompositionItemsByLevel[i] == null)
			{
				CompositionItemsByLevel[i] = new System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<int>>();
				value = new System.Collections.Generic.List<int>();
				value.Add(mainitem.Tier);
				CompositionItemsByLevel[i].Add(itemTag, value);
			}
			else if (CompositionItemsByLevel[i].TryGetValue(itemTag, out value))
			{
				value.Add(mainitem.Tier);
			}
			else
			{
				value = new System.Collections.Generic.List<int>();
				value.Add(mainitem.Tier);
				CompositionItemsByLevel[i].Add(itemTag, value);
			}
		}
	}

	public string GetGradeNameWithColor(int itemGrade)
	{
		// Grades 0 to 4 map to localized color names; any other grade gives an empty string.
		switch (itemGrade)
		{
		case 0:
			return GameContext.GetLocalizeString("#ITEM_GRADE_COLOR_NORMAL");
		case 1:
			return GameContext.GetLocalizeString("#ITEM_GRADE_COLOR_MAGIC");
		case 2:
			return GameContext.GetLocalizeString("#ITEM_GRADE_COLOR_RARE");
		case 3:
			return GameContext.GetLocalizeString("#ITEM_GRADE_COLOR_ANCIENT");
		case 4:
			return GameContext.GetLocalizeString("#ITEM_GRADE_COLOR_LEGEND");
		default:
			return string.Empty;
		}
	}

	public bool TryMaxValue(float rate)
	{
		// Draws a number between 0 and 1, so rate works as a probability. A rate of 0.25 succeeds
		// about a quarter of the time, a rate above 1 always succeeds, and a rate of 0 or less
		// never does.
		float num = UnityEngine.Random.Range(0f, 100f) * 0.010f;
		if (num < rate)
		{
			return true;
		}
		return false;
	}
}
