/*
 * Holds shared constants and table helpers: CSV loaders, cost formulas, level-band lookups and
 * name and color pickers. Each loader reads rows through ReadFileCSV, skips index 0 and the final
 * element, Base64-decodes each remaining row, splits it on commas and reads the cells in a fixed
 * column order by advancing an `id` cursor. The results fill shared tables such as AttrInfosById,
 * DropInfosByName, ExpTable, ItemInfos and ItemInfosByGrade. LoadMonsterInfo resolves cells
 * through ItemByKey and DropInfosByName, so those tables must be filled before it runs. Otherwise
 * the `Dialogue` and `Movement` links are left null.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;
using System.Globalization;

public partial class GameDataTables
{
	#region ConstantValue
	/// <summary>
	/// These are public static fields without `readonly`, so any code can reassign them at runtime
	/// and every later reader sees the new value.
	/// </summary>
	public static float ScaleMultiplier = 2.2f;
	public static long MaxExpCap = 70000000;
	public static float BaseLimit = 6000;
	//黃色
	public static Color GoldColor = new Color(1f, 0.78f, 0f);
	public static Color BlueColor = new Color(0.6f, 0.84f, 1f);
	public static Color DefaultColor = Color.white;
	public static Color NeutralColor = Color.white;
	
	public static Color OrangeColor = new Color(1f, 0.7f, 0f);

	public static Color TanColor = new Color (0.78f, 0.67f, 0.52f);

	public static Color PinkColor = new Color(1f, 0.5f, 1f);
	#endregion


	/// <summary>
	/// Registers the item under iQuality for every level from RequiredLevel to Count inclusive. For
	/// example, RequiredLevel 3 and Count 5 appends it at levels 3, 4 and 5. If RequiredLevel
	/// exceeds Count, nothing is added. BossItemsByLevel must be long enough to index Count.
	/// </summary>
	void AddBossItemList(int iQuality, ItemData iLInfo)
	{
		// Reused as the `out` target of TryGetValue, so on a hit it points at the list already
		// stored in the dictionary. Adding to it therefore updates that stored list.
		List<ItemData> bossItemList = null;
		for (int i = iLInfo.RequiredLevel; i <= iLInfo.Count; ++ i)
		{

			// An empty level slot means this is the first item at that level, so the per-quality
			// dictionary and the list are created together.
			if (BossItemsByLevel[i] == null) {
				BossItemsByLevel[i] = new Dictionary<int, List<ItemData>> ();
				bossItemList = new List<ItemData> (); 
				bossItemList.Add (iLInfo); 
				BossItemsByLevel [i].Add (iQuality, bossItemList); 
			} else if (BossItemsByLevel [i].TryGetValue (iQuality, out bossItemList) == true) {
				bossItemList.Add (iLInfo);
			} else {
				// The level already has a dictionary but nothing yet for this quality.
				bossItemList = new List<ItemData> (); 
				bossItemList.Add (iLInfo); 
				BossItemsByLevel [i].Add (iQuality, bossItemList); 
			}
		}
	}

	/// <summary>
	/// Files the Tier into the first category whose check matches, in this order. A Tier matching
	/// none of the checks is not recorded. Belts are tested only inside the protective-gear branch,
	/// so a belt Tier lands in both ArmorItemIds and BeltIds.
	/// </summary>
	void LoadItemInfo(int itemsid, ItemData itemDefInfo)
	{
		if (IsWeapon(itemDefInfo.Tier) == true) { //Weapon Add
			WeaponIds.Add(itemDefInfo.Tier);
		} else if (IsSub (itemDefInfo.Tier) == true) { //SubWeapon Add
			SubWeaponIds.Add(itemDefInfo.Tier);
		} else if (IsProtectiveGear (itemDefInfo.Tier) == true) { //Armor Add
			ArmorItemIds.Add(itemDefInfo.Tier);
			if (IsBelt(itemDefInfo.Tier) == true) { //Belt Add
				BeltIds.Add(itemDefInfo.Tier);
			}

		} else if (IsAccessory (itemDefInfo.Tier) == true) { //Accessory Add
			AccessoryIds.Add(itemDefInfo.Tier);
		} else if (IsCostume (itemDefInfo.Tier) == true) { //Costume Add
			CostumeIds.Add(itemDefInfo.Tier);
		} else if (IsMaterial (itemDefInfo.Tier) == true) { //IsMaterial Add
			MaterialIds.Add(itemDefInfo.Tier);
		}
	}

	#region GetInfo
	/// <summary>
	/// The null check matters because Dictionary.TryGetValue throws ArgumentNullException for a
	/// null key. A missing name also yields null.
	/// </summary>
	public CharacterStats GetSkillInfoWithNoIndex(string strEffectName)
	{
		CharacterStats skillInfo = null;
		if (strEffectName == null)
			return null;
		if (EquipmentByName.TryGetValue(strEffectName, out skillInfo) == true) {
			return skillInfo;
		}
		return null;
	}

	/// <summary>
	/// Linear scan of EquipmentById that returns the first entry whose Name equals strName. It
	/// returns null when none match, so the cost grows with the table size.
	/// </summary>
	public CharacterStats GetSkillInfo(string strName)
	{
		foreach (KeyValuePair<int, CharacterStats> pair in EquipmentById) {
			if (strName == pair.Value.Name) {
				return pair.Value;
			}
		}
		return null;
	}

	/// <summary>
	/// Flat multiplier: a base of 5 costs 40.
	/// </summary>
	public int GetEventSkullGemCost(int iBase){
		return iBase * 8;		
	}
	#endregion

	/// <summary>
	/// Only codes 1 through 6, 11 and 12 have localized names. Any other code, including 7 through
	/// 10, returns an empty string.
	/// </summary>
	public string GetCrowdControlName(int iCrowdControlIndex)
	{
		string str = string.Empty;
		switch (iCrowdControlIndex) {
		case 1:
			str = GameContext.GetLocalizeString ("#CROWDCONTROLNAME_FIRE");
			break;
		case 2:
			str = GameContext.GetLocalizeString ("#CROWDCONTROLNAME_ICE");
			break;
		case 3:
			str = GameContext.GetLocalizeString ("#CROWDCONTROLNAME_SHOCK");
			break;
		case 4:
			str = GameContext.GetLocalizeString ("#CROWDCONTROLNAME_POISON");
			break;
		case 5:
			str = GameContext.GetLocalizeString ("#CROWDCONTROLNAME_BLEEDING");
			break;
		case 6:
			str = GameContext.GetLocalizeString ("#CROWDCONTROLNAME_STUN");
			break;
		case 11:
			str = GameContext.GetLocalizeString ("#CROWDCONTROLNAME_FREEZE");
			break;
		case 12:
			str = GameContext.GetLocalizeString ("#CROWDCONTROLNAME_KNOCKDOWN");
			break;
		default:
			break;
		}
			
		return str;
	}

	/// <summary>
	/// Integer division adds one herb per full 200 levels. Levels 0 to 199 cost 1, 200 costs 2 and
	/// 450 costs 3.
	/// </summary>
	public int GetUpgradeMainStatHerbCost(int iMainStatLevel)
	{
		return 1 + iMainStatLevel / 200;
	}


	/// <summary>
	/// Change types 0 to 4 set a base of 1 to 5, and an unknown type leaves the base at 0. Each
	/// herb then adds 2. For example, type 2 with herbCount 3 gives 3*2+3 = 9.
	/// </summary>
	public int GetChangeAttrByHerbCost(int changeType, int herbCount)
	{
		int baseCost = 0;
		switch (changeType) {
		case 0:
			baseCost = 1; 
			break;
		case 1:
			baseCost = 2; 
			break;
		case 2:
			baseCost = 3; 
			break;
		case 3:
			baseCost = 4; 
			break;
		case 4:
			baseCost = 5; 
			break;
		}
		return herbCount * 2 + baseCost;
	}

	/// <summary>
	/// The base doubles with each change type (180, 360, 720, 1440, 2880), and an unknown type
	/// gives 0. Each goldCount adds 1876. For example, type 1 with goldCount 2 gives 3752+360 =
	/// 4112.
	/// </summary>
	public int GetChangeAttrByGoldCost(int changeType, int goldCount)
	{
		int baseCost = 0;
		switch (changeType) {
		case 0:
			baseCost = 180; 
			break;
		case 1:
			baseCost = 360; 
			break;
		case 2:
			baseCost = 720; 
			break;
		case 3:
			baseCost = 1440; 
			break;
		case 4:
			baseCost = 2880; 
			break;
		}
		return goldCount * 1876 + baseCost;
	}

	/// <summary>
	/// The minimum rate rises by 0.1 per change type up to 0.4 for type 4. Unknown types give 0.
	/// </summary>
	public float GetAttrMinValueRateByGold(int iChangeType)
	{
		switch(iChangeType)
		{
		case 0:
			return 0f;
		case 1:
			return 0.1f;
		case 2:
			return 0.2f;
		case 3:
			return 0.3f;
		case 4:
			return 0.4f;
		default:
			return 0;
		}
	}
	
	/// <summary>
	/// Returns 0.5 no matter what.
	/// </summary>
	public float GetAttrMinValueRateByGem()
	{
		return 0.5f;
	}

	/// <summary>
	/// A timestamp later than now returns false at once. Otherwise both times go through
	/// GameContext's conversions, the start is moved forward by iMonth-1 months, and the result is
	/// true only when now falls in a later calendar month or year. For example, a start of Jan 15
	/// with iMonth 1 gives false on Jan 31 and true on Feb 1. With iMonth 2 the start becomes Feb
	/// 15, so Feb 20 gives false and Mar 1 gives true.
	/// </summary>
	public bool IsOverMonth(long lTimeStamp, int iMonth = 1)
	{
		if (GameContext.UniversalTimeToUnixTimeStamp () < lTimeStamp)
			return false;

		System.DateTime startTime = GameContext.UnixTimeStampToKorTime (lTimeStamp);
		System.DateTime nowTime = GameContext.GetKorTime ();
		if (iMonth > 1)
			startTime = startTime.AddMonths (iMonth - 1);

		if (startTime < nowTime) {
			if (startTime.Year < nowTime.Year || startTime.Month < nowTime.Month)
				return true;
		}
		return false;
	}

	/// <summary>
	/// Levels below 100 give 0. Level 100 gives 3, with one more per full 20 levels above that, so
	/// 150 gives 3+2 = 5. The cap of 13 is reached at level 300.
	/// </summary>
	public int GetCharacteristicCnt(int iLevel)
	{
		int iValue = 0;
		if (iLevel >= 100)
			iValue = 3 + (iLevel - 100) / 20;
		if (iValue > 13) {
			return 13;
		}

		return iValue;
	}

	public bool IsSub(int iIndex)
	{
		return iIndex >= 200000 && iIndex < 300000;
	}

	/// <summary>
	/// Difficulty value 7 is fixed at 51; the formula would otherwise give 86. Other values give 16
	/// plus 10 per step, so 0 gives 16 and 3 gives 46.
	/// </summary>
	public int GetStartLegendLevel(StageController.Difficulty difficulty)
	{
		if (difficulty == (StageController.Difficulty)7)
			return 51;

		return 16 + (int)difficulty * 10;
	}

	/// <summary>
	/// Fills only the `ref` values that are still 0, so callers pass 0 for anything they want
	/// filled; an unknown name leaves all four unchanged. Spread is taken only when FireMode is 2,
	/// and velocity and zoom only when ReserveAmmo is nonzero. Once all four are positive it stops.
	/// Otherwise it recurses into the entries named by EmptySound and then ReloadSound, so values
	/// found earlier take priority.
	/// </summary>
	public void GetSkillParam(string strSkillName, ref float fReloadTime, ref float fSpread, ref float fVelocity, ref float fZoom)
	{
		WeaponConfig config = null;
		if (SkillParamsByName.TryGetValue (strSkillName, out config) == true) {
			if (fReloadTime == 0f && config.ReloadTime > 0f)
				fReloadTime = config.ReloadTime;
			if (fSpread == 0f && config.FireMode == 2)
				fSpread = config.Spread;
			if (config.ReserveAmmo != 0) {
				if (fVelocity == 0f && config.Velocity > 0f)
					fVelocity = config.Velocity;
				if (fZoom == 0f && config.Zoom > 0f)
					fZoom = config.Zoom;
			}

			if (fReloadTime > 0f && fSpread > 0f && fVelocity > 0f && fZoom > 0f)
				return;

			if (config.EmptySound.Length > 0)
				GetSkillParam (config.EmptySound, ref fReloadTime, ref fSpread, ref fVelocity, ref fZoom);
			if (config.ReloadSound.Length > 0)
				GetSkillParam (config.ReloadSound, ref fReloadTime, ref fSpread, ref fVelocity, ref fZoom);
		}
	}

	/// <summary>
	/// Columns are Id, Label, Kind (looked up by GetStringToInt under "attr_type"), MinValue,
	/// MaxValue and Weight. An empty cell leaves that field at its default. A row shorter than six
	/// cells throws IndexOutOfRangeException. Rows with Id 0 are dropped, and rows that share an Id
	/// are gathered into one list.
	/// </summary>
	void LoadAttrInfo()
	{
		string[] strArrData = ReadFileCSV("Scripts/AttrInfo");
		if (strArrData == null)
			return;

		ItemModifier AttContextInfo = null;
		List<ItemModifier> listRange = null;
		int id = 0;
		
		for (int i = 1; i < strArrData.Length - 1; i++) {
			strArrData [i] = Encoding.Default.GetString (System.Convert.FromBase64String (strArrData [i]));
			string[] well = strArrData[i].Split(new char[] { ',' });

			AttContextInfo = new ItemModifier ();
			id = 0;
			if (string.Empty != well [id].Trim ()) {
				AttContextInfo.Id = int.Parse (well [id].Trim ());
			}
			id ++;
			if (string.Empty != well [id].Trim ()) {
				AttContextInfo.Label = well [id].Trim ();
			}
			id ++;
			if (string.Empty != well [id].Trim ()) {
				AttContextInfo.Kind = (short)GetStringToInt ("attr_type", well [id].Trim (), 0);
			}
			id ++;
			if (string.Empty != well [id].Trim ()) {
				// InvariantCulture makes the parse read '.' as the decimal separator whatever the
				// device locale is.
				AttContextInfo.MinValue = float.Parse (well [id].Trim (), CultureInfo.InvariantCulture);
			}
			id ++;
			if (string.Empty != well [id].Trim ()) {
				AttContextInfo.MaxValue = float.Parse (well [id].Trim (), CultureInfo.InvariantCulture);
			}
			id ++;
			if (string.Empty != well [id].Trim ()) {
				AttContextInfo.Weight = float.Parse (well [id].Trim (), CultureInfo.InvariantCulture);
			}
						
			if (AttContextInfo.Id != 0)
			{
				listRange = null;	
				if (AttrInfosById.TryGetValue(AttContextInfo.Id, out listRange) == true)
				{
					listRange.Add(AttContextInfo);
				}
				else
				{
					listRange = new List<ItemModifier>();
					listRange.Add(AttContextInfo);
					AttrInfosById.Add(AttContextInfo.Id, listRange);
				}
			}
		}
	}
	
	/// <summary>
	/// Adds a fixed offset, so type 3 maps to 900003.
	/// </summary>
	public int GetWeaponMaterial(int iMaterialTypeIndex)
	{
		return iMaterialTypeIndex + 900000;
	}
	/// <summary>
	/// Returns the first entry in AttributeValuesA whose Kind equals iAttIndex, or null if none
	/// does.
	/// </summary>
	public ItemModifier GetWeaponLegendAttr(int iAttIndex)
	{
		for (int i = 0; i < AttributeValuesA.Count; i++) {
			if (AttributeValuesA [i].Kind == iAttIndex) {
				return AttributeValuesA [i];
			}
		}
		return null;
	}

	/// <summary>
	/// Reads a name cell, then 5 cells into JumpHeights and 18 into TurnRates, so each row needs at
	/// least 24 cells. WalkSpeed and RunSpeed are the sums of the two groups, and empty cells add
	/// nothing to them. Entries are keyed by ProfileName, and Dictionary.Add throws on a repeated
	/// name.
	/// </summary>
	void LoadDropInfo()
	{
		string[] strArrData = ReadFileCSV("Scripts/DropInfo");
		if (strArrData == null)
			return;

		MovementProfile dropInfo = null;
		int id = 0;

		for (int i = 1; i < strArrData.Length - 1; i++) {
			strArrData [i] = Encoding.Default.GetString (System.Convert.FromBase64String (strArrData [i]));
			string[] well = strArrData[i].Split(new char[] { ',' });

			dropInfo = new MovementProfile ();
			id = 0;
			if (string.Empty != well [id].Trim ()) {
				dropInfo.ProfileName = well [id].Trim ();
			}
			// Reset before summing so WalkSpeed holds only this row's total.
			dropInfo.WalkSpeed = 0;
			for (int k = 0; k < 5; k++) {
				id++;
				if (string.Empty != well [id].Trim ()) {
					dropInfo.JumpHeights[k] = float.Parse (well [id].Trim (), CultureInfo.InvariantCulture);
					dropInfo.WalkSpeed += dropInfo.JumpHeights[k];
				}
			}
			dropInfo.RunSpeed = 0;
			for (int k = 0; k < 18; k++) {
				id++;
				if (string.Empty != well [id].Trim ()) {
					dropInfo.TurnRates[k] = float.Parse (well [id].Trim (), CultureInfo.InvariantCulture);
					dropInfo.RunSpeed += dropInfo.TurnRates[k];
				}
			}

			if (string.Empty != dropInfo.ProfileName) {
				DropInfosByName.Add(dropInfo.ProfileName, dropInfo);
			}
		}
	}
	
	/// <summary>
	/// Each row holds a level and its experience value. Only levels 1 to 650 are stored. An
	/// unparsable level falls back to 0 through ParseInt and is skipped by the range test, and an
	/// unparsable amount is stored as 0.
	/// </summary>
	void LoadExpTable()
	{
		string[] strArrData = ReadFileCSV("Scripts/ExpTable");
		if (strArrData == null)
			return;

		int id = 0;
		int index = 0;
		ExpTable[0] = 0;

		for (int i = 1; i < strArrData.Length - 1; i++) {
			strArrData [i] = Encoding.Default.GetString (System.Convert.FromBase64String (strArrData [i]));
			string[] well = strArrData[i].Split(new char[] { ',' });

			id = 0;
			index = 0;
			
			index = ParseInt (well [id].Trim (), 0);
			id++;
			
			if (string.Empty != well [id].Trim () && 0 < index && index <= 650) {
				ExpTable [index] = ParseLong (well [id].Trim (), 0L);
			}
		}
	}
	#region GetInfo
	/// <summary>
	/// Stackable items use their own Tint; everything else is white.
	/// </summary>
	public Color GetIconColor(ItemData itemInfo)
	{
		if (itemInfo.IsStackable == true)
			return itemInfo.Tint;
		
		return Color.white;
	}

	/// <summary>
	/// Codes 1 to 5 each pick a fixed color, and any other code gives white.
	/// </summary>
	public Color GetDamageTextColor(int iLevel, bool isNoneBlink = false)
	{
		switch (iLevel) {
		case 1:
			return new Color(1f, 0.5f, 0f);
		case 2:
			return new Color(0f, 0.65f, 1f);
		case 4:
			return new Color(0.5f, 1f, 0f);
		case 3:
			return Color.yellow;
		case 5:
			return Color.red;
		default:
			return Color.white;
		}
	}
	#endregion

	/// <summary>
	/// Rounds down to a band: steps of 100 up to 500, then steps of 50 up to 700, capped at 700.
	/// For example, 99 gives 0, 480 gives 400 and 625 gives 600.
	/// </summary>
	public int GetStandardLevel (int iLevel)
	{
		if (iLevel >= 700) {
			return 700;
		} else if (iLevel >=     650) {
			return 650;
		} else if (iLevel >= 600) {
			return 600;
		} else if (iLevel >= 550) {
			return 550;
		} else if (iLevel >= 500) {
			return 500;
		} else if (iLevel >= 400) {
			return 400;
		} else if (iLevel >= 300) {
			return 300;
		} else if (iLevel >= 200) {
			return 200;
		} else if (iLevel >= 100) {
			return 100;
		} else {
			return 0;
		}
	}
	/// <summary>
	/// Uses the same thresholds as GetStandardLevel and returns one bracketed tag per band.
	/// Changing the bands in one method without the other puts them out of step.
	/// </summary>
	public string GetPlayerLevelBBCode (int iLevel)
	{
		if (iLevel >= 700) {
			return "[FF0000]";
		} else if (iLevel >= 650) {
			return "[9F5DFF]";
		} else if (iLevel >= 600) {
			return "[FF5000]";
		} else if (iLevel >= 550) {
			return "[97D6FF]";
		} else if (iLevel >= 500) {
			return "[FFB400]";
		} else if (iLevel >= 400) {
			return "[FFFF00]";
		} else if (iLevel >= 300) {
			return "[FF40FF]";
		} else if (iLevel >= 200) {
			return "[00B4FF]";
		} else if (iLevel >= 100) {
			return "[80FF00]";
		} else {
			return "[ffffff]";
		}
	}
	/// <summary>
	/// Grade 4 shows only its own colored name. Any other grade shows a range from itself up to
	/// grade 4, as " (name~name)".
	/// </summary>
	public string GetBoxGradeString (int grade)
	{
		System.Text.StringBuilder strBuilder = new System.Text.StringBuilder ();
		if(grade == 4) {
			strBuilder.Append (" (");
			strBuilder.Append (GetGradeNameWithColor (grade));
			strBuilder.Append (")");
		} else {
			strBuilder.Append (" (");
			strBuilder.Append (GetGradeNameWithColor (grade));
			strBuilder.Append ("~");
			strBuilder.Append (GetGradeNameWithColor (4));
			strBuilder.Append (")");
		}
		return strBuilder.ToString ();
	}

	/// <summary>
	/// Columns are read in a fixed order, and the Tags array length sets how many tag cells are
	/// consumed, so the column layout depends on it. Index is parsed without an emptiness check, so
	/// an empty Index cell throws FormatException. Rows with Index &gt;= 0 go into ItemInfos, where
	/// a repeated Index throws on Add. When the range category is nonzero, the row is also added to
	/// ItemInfosByGrade under that category.
	/// </summary>
	void LoadMonsterInfo()
	{
		string[] strArrData = ReadFileCSV("Scripts/MonsterInfo");
		if (strArrData == null)
			return;

		MonsterData monsterDefInfo = null;
		int id = 0;
		int nRange = 0;
		
		for (int i = 1; i < strArrData.Length - 1; i++) {
			strArrData [i] = Encoding.Default.GetString (System.Convert.FromBase64String (strArrData [i]));
			string[] well = strArrData[i].Split(new char[] { ',' });

			monsterDefInfo = new MonsterData();
			id = 0;
			nRange = 0;
			
			monsterDefInfo.Index = int.Parse (well [id].Trim ());

			id++;
			
			if (string.Empty != well [id].Trim ()) {
				monsterDefInfo.Id = well [id].Trim ();
			}
			
			id++;
			
			if (string.Empty != well [id].Trim ()) {
				monsterDefInfo.Prefab = well [id].Trim ();
			}
			
			id++;
			
			if (string.Empty != well [id].Trim ()) {
				monsterDefInfo.Category = well [id].Trim ();
			}
			
			id++;
			
			if (string.Empty != well [id].Trim ()) {
				// The range category is kept in a local variable only and is used later to choose
				// the grade bucket.
				nRange = GetStringToInt ("monster_rangecategory", well [id].Trim (), 0);
			}
			
			id++;
			
			if (string.Empty != well [id].Trim ()) {
				monsterDefInfo.Count = int.Parse (well [id].Trim ());
			}
			
			id++;
			
			if (string.Empty != well [id].Trim ()) {
				monsterDefInfo.Health = float.Parse (well [id].Trim (), CultureInfo.InvariantCulture);
			}
			id ++;
			if (string.Empty != well [id].Trim ()) {
				monsterDefInfo.MoveSpeed = float.Parse (well [id].Trim (), CultureInfo.InvariantCulture);
			}
			id ++;
			if (string.Empty != well [id].Trim ()) {
				monsterDefInfo.Sight = float.Parse (well [id].Trim (), CultureInfo.InvariantCulture);
			}
			id ++;
			if (string.Empty != well [id].Trim ()) {
				monsterDefInfo.Hearing = float.Parse (well [id].Trim (), CultureInfo.InvariantCulture);
			}
			id ++;
			if (string.Empty != well [id].Trim ()) {
				monsterDefInfo.AttackRange = float.Parse (well [id].Trim (), CultureInfo.InvariantCulture);
			}
			id ++;
			if (string.Empty != well [id].Trim ()) {
				monsterDefInfo.AttackDamage = float.Parse (well [id].Trim (), CultureInfo.InvariantCulture);
			}
			id ++;
			if (string.Empty != well [id].Trim ()) {
				monsterDefInfo.AttackInterval = float.Parse (well [id].Trim (), CultureInfo.InvariantCulture);
			}
			id ++;
			if (string.Empty != well [id].Trim ()) {
				monsterDefInfo.Armor = float.Parse (well [id].Trim (), CultureInfo.InvariantCulture);
			}
			id ++;
			if (string.Empty != well [id].Trim ()) {
				monsterDefInfo.Poise = float.Parse (well [id].Trim (), CultureInfo.InvariantCulture);
			}
			id ++;
			if (string.Empty != well [id].Trim ()) {
				monsterDefInfo.Aggression = float.Parse (well [id].Trim (), CultureInfo.InvariantCulture);
			}
			id ++;
			if (string.Empty != well [id].Trim ()) {
				monsterDefInfo.Wander = float.Parse (well [id].Trim (), CultureInfo.InvariantCulture);
			}
			
			id ++;
			
			if (string.Empty != well [id].Trim ()) {
				// Any non-empty cell counts as true, whatever its text says.
				monsterDefInfo.CanFly = true;
			}
			
			id++;
			
			if (string.Empty != well [id].Trim()) {
				monsterDefInfo.Sound = well [id].Trim();
			}
			
			id++;
			
			if (string.Empty != well [id].Trim()) {
				// Parsed as hexadecimal, so the cell "1F" yields 31.
				monsterDefInfo.XpReward = int.Parse (well [id].Trim(), System.Globalization.NumberStyles.HexNumber);
			}

			id++;
			
			if (string.Empty != well [id].Trim()) {
				monsterDefInfo.Animator = well [id].Trim();
			}
			
			id++;
			
			if (string.Empty != well [id].Trim()) {
				monsterDefInfo.GoldReward = GetStringToInt ("monster_weapontype", well [id].Trim (), 0);
			}

			id++;			

			if (string.Empty != well [id].Trim()) {
				monsterDefInfo.Icon = well [id].Trim();
			}
			
			id++;
			
			if (string.Empty != well [id].Trim()) {
				monsterDefInfo.Tooltip = well [id].Trim();
			}
			
			for (int p = 0; p < monsterDefInfo.Tags.Length; ++p) {
				id++;
				if (string.Empty != well [id].Trim()) {
					monsterDefInfo.Tags[p] = well [id].Trim();
				}
			}

			id++;
			
			if (string.Empty != well [id].Trim ()) {
				// On a miss, TryGetValue sets Dialogue to null, so an unknown key clears the field
				// rather than leaving it unchanged.
				ItemByKey.TryGetValue (well [id].Trim (), out monsterDefInfo.Dialogue);
			}
			
			id++;
			
			if (string.Empty != well [id].Trim()) {
				monsterDefInfo.Scale = float.Parse (well [id].Trim (), CultureInfo.InvariantCulture);
			}

			id++;			

			if (string.Empty != well [id].Trim()) {
				monsterDefInfo.Tier = int.Parse (well [id].Trim ());
			}
			id++;
			if (string.Empty != well [id].Trim ()) {
				// Needs DropInfosByName to be filled already; an unknown name sets Movement to
				// null.
				DropInfosByName.TryGetValue (well [id].Trim (), out monsterDefInfo.Movement);
			}
			
			id++;
			
			if (string.Empty != well [id].Trim()) {
				monsterDefInfo.SpawnWeight = float.Parse (well [id].Trim (), CultureInfo.InvariantCulture);
			}

			if(monsterDefInfo.Index >= 0){
				ItemInfos.Add(monsterDefInfo.Index, monsterDefInfo);
				if (nRange != 0) {
					// The list for each category is created on first use, and the array must be
					// long enough to index nRange.
					if(ItemInfosByGrade[nRange] == null)
						ItemInfosByGrade[nRange] = new List<MonsterData>();
					
					ItemInfosByGrade[nRange].Add(monsterDefInfo);
				}
			}
		}
	}
}
