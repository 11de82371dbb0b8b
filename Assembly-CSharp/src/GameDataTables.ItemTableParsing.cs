/*
 * Loads game data tables from CSV text assets into the shared tables of GameDataTables, and
 * provides small helpers for localized labels, item-id category math and gem-based random rolls.
 * Each loader reads a file through ReadFileCSV, reads rows from index 1 up to but not including
 * the last array element, and, except for the banned-word list, Base64-decodes each row before
 * splitting it on commas. Columns are read strictly in order, and a blank column leaves its field
 * at its default. Coded text columns become integers through GetStringToInt, which looks up a
 * "type_value" key in NameToCode. The item loader uses GetItemIndexToCategory to sort items into
 * per-category lists and counters.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;
using System.Globalization;

public partial class GameDataTables{

	/// <summary>
	/// Builds one ItemData per row and registers it in ItemsById, the category and feature lists,
	/// and the Quality groups in EntriesById. A row with fewer columns than the loader reads throws
	/// IndexOutOfRangeException, and every column after the first is read by position, so inserting
	/// or removing a column shifts all later fields.
	/// </summary>
	void LoadItemInfo(){
		string[] csvArray = ReadFileCSV("Scripts/ItemInfo");
		if(csvArray == null)
			return;

		// The per-category counters are reset before the rows are read, so each call counts only
		// the rows of this load. The item tables themselves are not cleared here.
		Grade1Count = 0;
		Grade2Count = 0;
		Grade3Count = 0;
		Group101Count = 0;
		DefaultGroupCount = 0;
		GroupNeg57Count = 0;
		ItemCategory30To60Count = 0;
		GroupNeg6Count = 0;

		ItemData itemInfo = null;
		List<ItemData> specialDropList = null;

		int index = 0;
		int nCategory = 0;
		int nTemp = 0;
		// Row 0 is skipped, and the last array element is never read, so data must sit between
		// them.
		for(int i = 1; i < csvArray.Length-1; ++i){
			// Each stored row is Base64 text. It is decoded with the platform default encoding
			// before splitting, so a field cannot contain a comma.
			csvArray[i] = Encoding.Default.GetString( Convert.FromBase64String(csvArray[i]) );

			string[] inStrings = csvArray[i].Split(',');
			
			itemInfo = new ItemData();
			index = 0;

			if(string.Empty != inStrings[index].Trim()){
				// int.Parse follows the current culture, float.Parse reads the invariant format,
				// and both throw on malformed text, which stops the whole load.
				itemInfo.Tier = int.Parse(inStrings[index].Trim());
			}
			else{
				// A blank Tier column skips the whole row, so nothing from it is registered.
				continue;
			}
			++index;

			if(string.Empty != inStrings[index].Trim()){
				// The code 1 marks the item stackable and 2 marks it equipped. Any other value
				// sets neither, so the two flags are never both set by this column.
				nTemp = int.Parse(inStrings[index].Trim());
				if(nTemp == 1){
					itemInfo.IsStackable = true;
				}else if(nTemp == 2){
					itemInfo.IsEquipped = true;
				}
			}
			++index;

			if(string.Empty != inStrings[index].Trim()){
				itemInfo.DebugSuffix = inStrings[index].Trim();
			}
			++index;

			if(string.Empty != inStrings[index].Trim()){
				// Only the exact lowercase names red, green, blue and yellow are recognised. Any
				// other text leaves Tint at its default.
				if(inStrings[index].Trim().CompareTo("red") == 0){
					itemInfo.Tint = Color.red;
				}else if(inStrings[index].Trim().CompareTo("green") == 0){
					itemInfo.Tint = Color.green;
				}else if(inStrings[index].Trim().CompareTo("blue") == 0){
					itemInfo.Tint = Color.blue;
				}else if(inStrings[index].Trim().CompareTo("yellow") == 0){
					itemInfo.Tint = Color.yellow;
				}
			}
			++index;

			// This flag is inverted: any text in the column enables the item, and a blank column
			// disables it.
			if(string.Empty != inStrings[index].Trim()){
				itemInfo.IsDisabled = false;
			}else{
				itemInfo.IsDisabled = true;
			}
			++index;
			
			if(string.Empty != inStrings[index].Trim()){
				itemInfo.RequiredLevel = int.Parse(inStrings[index].Trim());
			}
			++index;

			if(string.Empty != inStrings[index].Trim()){
				itemInfo.Count = int.Parse(inStrings[index].Trim());
			}
			++index;

			if(string.Empty != inStrings[index].Trim()){
				itemInfo.Durability = int.Parse(inStrings[index].Trim());
			}
			++index;

			if(string.Empty != inStrings[index].Trim()){
				itemInfo.MaxDurability = int.Parse(inStrings[index].Trim());
			}
			++index;

			if(string.Empty != inStrings[index].Trim()){
				itemInfo.Weight = float.Parse(inStrings[index].Trim(), CultureInfo.InvariantCulture);
			}
			++index;

			if(string.Empty != inStrings[index].Trim()){
				itemInfo.Price = float.Parse(inStrings[index].Trim(), CultureInfo.InvariantCulture);
			}
			++index;

			if(string.Empty != inStrings[index].Trim()){
				itemInfo.Damage = float.Parse(inStrings[index].Trim(), CultureInfo.InvariantCulture);
			}
			++index;

			if(string.Empty != inStrings[index].Trim()){
				itemInfo.Range = float.Parse(inStrings[index].Trim(), CultureInfo.InvariantCulture);
			}
			++index;

			if(string.Empty != inStrings[index].Trim()){
				itemInfo.Speed = float.Parse(inStrings[index].Trim(), CultureInfo.InvariantCulture);
			}
			++index;

			if(string.Empty != inStrings[index].Trim()){
				itemInfo.SocketCount = int.Parse(inStrings[index].Trim());
			}
			else{
				// When the column is blank, SocketCount is derived from the item id by
				// GetItemIndexToLocalIndex rather than left at zero.
				itemInfo.SocketCount = GetItemIndexToLocalIndex(itemInfo.Tier);
			}
			++index;

			if(string.Empty != inStrings[index].Trim()){
				itemInfo.IconName = inStrings[index].Trim();
			}
			++index;

			if(string.Empty != inStrings[index].Trim()){
				itemInfo.NameKey = inStrings[index].Trim();
			}
			else{
				// Falls back to a key built from the id. For example, Tier 215003 gives
				// "#ITEMNAME_215003".
				itemInfo.NameKey = "#ITEMNAME_" + itemInfo.Tier.ToString("#0");
			}
			++index;

			if(string.Empty != inStrings[index].Trim()){
				itemInfo.ModelPath = inStrings[index].Trim();
			}
			++index;

			if(string.Empty != inStrings[index].Trim()){
				itemInfo.SoundName = inStrings[index].Trim();
			}
			++index;
			
			if(string.Empty != inStrings[index].Trim()){
				itemInfo.Quality = int.Parse(inStrings[index].Trim());
			}
			++index;

			if(string.Empty != inStrings[index].Trim()){
				itemInfo.SlotIndex = int.Parse(inStrings[index].Trim());
			}
			else{
				// Falls back to the id's category. For example, Tier 215003 gives 215003 / 10000 =
				// 21.
				itemInfo.SlotIndex = Instance.GetItemIndexToCategory(itemInfo.Tier);
			}
			++index;

			if(string.Empty != inStrings[index].Trim()){
				// The text is looked up as "attr_type_" plus the value. An unknown value yields 0,
				// which the cast keeps as 0.
				itemInfo.Rarity = (short)GetStringToInt("attr_type", inStrings[index].Trim(), 0);
			}
			++index;

			if(string.Empty != inStrings[index].Trim()){
				itemInfo.Cooldown = float.Parse(inStrings[index].Trim(), CultureInfo.InvariantCulture);
			}
			++index;

			if(string.Empty != inStrings[index].Trim()){
				itemInfo.Description = inStrings[index].Trim();
			}
			++index;
			
			if(string.Empty != inStrings[index].Trim()){
				itemInfo.Category = int.Parse(inStrings[index].Trim());
			}
			++index;

			if(string.Empty != inStrings[index].Trim()){
				// From here on, each flag column is true when it holds any text at all, including
				// "0". Only a blank column leaves the flag false.
				itemInfo.IsNew = true;
			}
			++index;

			if(string.Empty != inStrings[index].Trim()){
				itemInfo.IsQuest = true;
			}
			++index;

			if(string.Empty != inStrings[index].Trim()){
				itemInfo.IsUsable = true;
			}
			++index;

			if(string.Empty != inStrings[index].Trim()){
				itemInfo.IsSellable = true;
			}
			++index;

			if(string.Empty != inStrings[index].Trim()){
				itemInfo.IsTradable = true;
			}
			++index;

			if(string.Empty != inStrings[index].Trim()){
				itemInfo.IsBound = true;
			}
			++index;

			if(string.Empty != inStrings[index].Trim()){
				itemInfo.IsHidden = true;
			}
			++index;

			if(string.Empty != inStrings[index].Trim()){
				itemInfo.IsLocked = true;
			}
			++index;

			if(string.Empty != inStrings[index].Trim()){
				itemInfo.IsFavorite = true;
			}
			++index;

			if(string.Empty != inStrings[index].Trim()){
				itemInfo.IsCraftable = true;
			}
			++index;

			if(string.Empty != inStrings[index].Trim()){
				itemInfo.IsEnchanted = true;
			}
			++index;

			if(string.Empty != inStrings[index].Trim()){
				itemInfo.Tag = inStrings[index].Trim();
			}
			++index;

			if(string.Empty != inStrings[index].Trim()){
				// Only the x and y of Offset and the x of Scale come from the table, and their
				// other components keep whatever ItemData gives them.
				itemInfo.Offset.x = float.Parse(inStrings[index].Trim(), CultureInfo.InvariantCulture);
			}
			++index;

			if(string.Empty != inStrings[index].Trim()){
				itemInfo.Offset.y = float.Parse(inStrings[index].Trim(), CultureInfo.InvariantCulture);
			}
			++index;

			if(string.Empty != inStrings[index].Trim()){
				itemInfo.Scale.x = float.Parse(inStrings[index].Trim(), CultureInfo.InvariantCulture);
			}
			++index;

			if(string.Empty != inStrings[index].Trim()){
				itemInfo.UpgradeLevel = int.Parse(inStrings[index].Trim());
			}
			
			// A Tier of 0 keeps the item out of every table, though the row was still fully
			// parsed.
			if(itemInfo.Tier != 0){
				ItemsById.Add(itemInfo.Tier, itemInfo);
				
				nCategory = GetItemIndexToCategory(itemInfo.Tier);
				
				// Only items that are neither stackable nor equipped feed the counters. Categories
				// absent from the switch, such as 90, are counted nowhere.
				if(!itemInfo.IsStackable && !itemInfo.IsEquipped){
					switch(nCategory){
					case 1:
						{
							++Grade1Count;
						}
						break;
					case 2:
						{
							++Grade2Count;
						}
						break;
					case 3:
						{
							++Grade3Count;
						}
						break;
					case 20:
						{
							++DefaultGroupCount;
						}
						break;
					// Categories 21 to 23 share one counter here and are then folded into 20 for
					// list registration below. For example, id 225001 gives category 22, adds to
					// Group101Count, and is listed under category 20.
					case 21:
					case 22:
					case 23:
						{
							++Group101Count;
						}
						break;
					case 30:
					case 40:
					case 45:
					case 50:
					case 60:
						{
							ItemCategory30To60Count++;
						}
						break;
					case 70:
						{
							GroupNeg6Count++;
						}
						break;
					case 80:
						{
							GroupNeg57Count++;
						}
						break;
					}
				}
				
				// This folding must come after the switch, or items in 21 to 23 would be counted
				// as DefaultGroupCount instead.
				if(nCategory == 21 
					|| nCategory == 22 
					|| nCategory == 23){
					nCategory = 20;
				}
				
				AddCategoryItemList(nCategory, itemInfo);
				
				AddGradeItemList(nCategory, itemInfo);
				
				// Each feature flag parsed above adds the item to one more list under the same
				// folded category. An item can appear in several of these lists.
				if(itemInfo.IsQuest){
					AddBossItemList(nCategory, itemInfo);
				}
				
				if(itemInfo.IsUsable){
					AddHuntItemList(nCategory, itemInfo);
				}
				
				if(itemInfo.IsSellable){
					AddLegendItemList(nCategory, itemInfo);
				}
				
				if(itemInfo.IsTradable){
					AddCompositionItemList(nCategory, itemInfo);
				}
				
				if(itemInfo.IsHidden){
					AddIceDungeonItemList(nCategory, itemInfo);
				}
				
				if(itemInfo.IsEnchanted){
					AddSecretRoomItemList(nCategory, itemInfo);
				}

				// Items with the same positive Quality share one list in EntriesById. Components
				// points at that shared list, so an item sees every same-Quality item loaded
				// before or after it.
				if(itemInfo.Quality > 0){
					specialDropList = null;
					if(EntriesById.TryGetValue(itemInfo.Quality, out specialDropList)){
						specialDropList.Add(itemInfo);
					}else{
						specialDropList = new List<ItemData>();
						specialDropList.Add(itemInfo);
						EntriesById.Add(itemInfo.Quality, specialDropList);
					}
					
					// When BuffsById has no entry for this Quality, TryGetValue sets Effects to
					// its default.
					BuffsById.TryGetValue(itemInfo.Quality, out itemInfo.Effects);
					itemInfo.Components = specialDropList;
				}
			}
		}
	}
	
	
	/// <summary>
	/// Fills BannedWords from the first column of each row. Unlike the other loaders, these rows
	/// are read as plain text without Base64 decoding, and blank entries are skipped.
	/// </summary>
	void LoadSwearWords(){
    	string[] csvArray = ReadFileCSV("Scripts/SwearWord");
    	if(csvArray == null)
			return;
		
		string wordPtr = string.Empty;
		int index = 0;
		
		for(int i = 1; i < csvArray.Length-1; ++i){
			string[] inStrings = csvArray[i].Split(',');

			index = 0;

			wordPtr = inStrings[index].Trim();
			
			if(wordPtr != null && 0 < wordPtr.Length){
				BannedWords.Add(wordPtr);
			}
		}
    }

	/// <summary>
	/// Builds one CharacterStats per row, keyed by Level in EquipmentById and by Name in
	/// EquipmentByName, and sorts learnable entries into ActiveSkillIds and the three bit-flag
	/// lists.
	/// </summary>
	void LoadSkillInfo(){
		string[] csvArray = ReadFileCSV("Scripts/SkillInfo");
		if(csvArray == null)
			return;
		
		CharacterStats skillInfo = null;
		int index = 0;
		bool isLearnSkill = false;
		
		for(int i = 1; i < csvArray.Length-1; ++i){
			
			csvArray[i] = Encoding.Default.GetString( Convert.FromBase64String(csvArray[i]) );
			
			string[] inStrings = csvArray[i].Split(',');
			
			skillInfo = new CharacterStats();
			isLearnSkill = false;
			index = 0;
			
			if(string.Empty != inStrings[index].Trim()){
				skillInfo.Level = int.Parse(inStrings[index].Trim());
			}
			++index;
			
			if(string.Empty != inStrings[index].Trim()){
				skillInfo.Name = inStrings[index].Trim();
			}
			++index;
			
			if(string.Empty != inStrings[index].Trim()){
				skillInfo.Title = inStrings[index].Trim();
			}
			++index;
			
			if(string.Empty != inStrings[index].Trim()){
				skillInfo.Portrait = inStrings[index].Trim();
			}
			++index;
			
			if(string.Empty != inStrings[index].Trim()){
				skillInfo.Model = inStrings[index].Trim();
			}
			++index;
			
			if(string.Empty != inStrings[index].Trim()){
				skillInfo.Animation = inStrings[index].Trim();
			}
			++index;
			
			if(string.Empty != inStrings[index].Trim()){
				// Gold and Experience come from coded text looked up as "skill_category_" and
				// "skill_range_" plus the value. An unknown value yields 0.
				skillInfo.Gold = GetStringToInt("skill_category", inStrings[index].Trim(), 0);
			}
			++index;
			
			if(string.Empty != inStrings[index].Trim()){
				skillInfo.Experience = GetStringToInt("skill_range", inStrings[index].Trim(), 0);
			}
			++index;
			
			if(string.Empty != inStrings[index].Trim()){
				skillInfo.Tooltip = inStrings[index].Trim();
			}
			++index;

			if(string.Empty != inStrings[index].Trim()){
				skillInfo.Sound = inStrings[index].Trim();
			}
			++index;
			
			if(string.Empty != inStrings[index].Trim()){
				// Any text in this column marks the entry learnable. The flag is kept only in a
				// local variable and is used just for the list registration below.
				isLearnSkill = true;
			}
			++index;
			
			if(string.Empty != inStrings[index].Trim()){
				skillInfo.IsAlive = true;
			}
			++index;
			
			if(string.Empty != inStrings[index].Trim()){
				skillInfo.IsVisible = true;
			}
			++index;
			
			if(string.Empty != inStrings[index].Trim()){
				skillInfo.Kills = int.Parse(inStrings[index].Trim());
			}
			++index;
			
			if(string.Empty != inStrings[index].Trim()){
				skillInfo.Strength = float.Parse(inStrings[index].Trim(), CultureInfo.InvariantCulture);
			}
			++index;
			
			if(string.Empty != inStrings[index].Trim()){
				skillInfo.Speed = float.Parse(inStrings[index].Trim(), CultureInfo.InvariantCulture);
			}
			++index;
			
			if(string.Empty != inStrings[index].Trim()){
				skillInfo.MaxHealth = float.Parse(inStrings[index].Trim(), CultureInfo.InvariantCulture);
			}
			++index;
			
			if(string.Empty != inStrings[index].Trim()){
				skillInfo.Range = float.Parse(inStrings[index].Trim(), CultureInfo.InvariantCulture);
			}
			++index;
			
			if(string.Empty != inStrings[index].Trim()){
				skillInfo.Defense = float.Parse(inStrings[index].Trim(), CultureInfo.InvariantCulture);
			}
			++index;
			
			if(string.Empty != inStrings[index].Trim()){
				skillInfo.Armor = float.Parse(inStrings[index].Trim(), CultureInfo.InvariantCulture);
			}
			++index;
			
			if(string.Empty != inStrings[index].Trim()){
				skillInfo.Attack = float.Parse(inStrings[index].Trim(), CultureInfo.InvariantCulture);
			}
			++index;
			
			if(string.Empty != inStrings[index].Trim()){
				skillInfo.Evasion = float.Parse(inStrings[index].Trim(), CultureInfo.InvariantCulture);
			}
			++index;
			
			if(string.Empty != inStrings[index].Trim()){
				skillInfo.Critical = float.Parse(inStrings[index].Trim(), CultureInfo.InvariantCulture);
			}
			++index;
			
			if(string.Empty != inStrings[index].Trim()){
				skillInfo.Mana = float.Parse(inStrings[index].Trim(), CultureInfo.InvariantCulture);
			}
			++index;
			
			if(string.Empty != inStrings[index].Trim()){
				skillInfo.Accuracy = float.Parse(inStrings[index].Trim(), CultureInfo.InvariantCulture);
			}
			++index;
			
			if(string.Empty != inStrings[index].Trim()){
				// Three columns are packed into Rank: the first as is, the second shifted left 1
				// and the third shifted left 2. For example, columns 1, 0 and 1 give 1 | 0 | 4 =
				// 5, which sets bits 0 and 2. The first value is not masked, so a 3 there also
				// sets bit 1.
				skillInfo.Rank = int.Parse(inStrings[index].Trim());
			}
			++index;
			if(string.Empty != inStrings[index].Trim()){
				skillInfo.Rank |= (int.Parse(inStrings[index].Trim()) << 1);
			}
			++index;
			if(string.Empty != inStrings[index].Trim()){
				skillInfo.Rank |= (int.Parse(inStrings[index].Trim()) << 2);
			}
			++index;
			
			if(string.Empty != inStrings[index].Trim()){
				skillInfo.Height = float.Parse(inStrings[index].Trim(), CultureInfo.InvariantCulture);
			}
			++index;
			
			if(string.Empty != inStrings[index].Trim()){
				skillInfo.Faction = inStrings[index].Trim();
			}
			++index;
			
			if(string.Empty != inStrings[index].Trim()){
				skillInfo.Radius = float.Parse(inStrings[index].Trim(), CultureInfo.InvariantCulture);
			}
			++index;
			
			if(string.Empty != inStrings[index].Trim()){
				skillInfo.ClassName = inStrings[index].Trim();
			}
			++index;
			
			if(string.Empty != inStrings[index].Trim()){
				skillInfo.Luck = float.Parse(inStrings[index].Trim(), CultureInfo.InvariantCulture);
			}
			
			// As with items, a Level of 0 keeps the entry out of the id tables and the counts.
			if(skillInfo.Level != 0){
				EquipmentById.Add(skillInfo.Level, skillInfo);
				
				// Entries whose Gold code is 2 are left out of PrimaryEquipmentCount and out of
				// the learnable lists.
				if(skillInfo.Gold != 2){
					PrimaryEquipmentCount++;
				}
				
				if(isLearnSkill && skillInfo.Gold != 2){
					ActiveSkillIds.Add(skillInfo.Level);
					
					// Bit 0 selects IdListB, bit 1 selects IdListA and bit 2 selects IdListD. With
					// Rank 5, the entry goes into IdListB and IdListD.
					if((1 & skillInfo.Rank) > 0){
						IdListB.Add(skillInfo.Level);
					}
					if((2 & skillInfo.Rank) > 0){
						IdListA.Add(skillInfo.Level);
					}
					if((4 & skillInfo.Rank) > 0){
						IdListD.Add(skillInfo.Level);
					}
				}
				
				// Mass is chosen from the Faction text: 0.3 for immediate cast, 0.8 for throw or
				// quick cast, and 1 otherwise, with Level 40 raised to 1.1.
				if(skillInfo.Faction.CompareTo("TriggerSkillImmediatelyCast") == 0){
					skillInfo.Mass = 0.3f;
				}else if(skillInfo.Faction.CompareTo("TriggerSkillThrow") == 0 || skillInfo.Faction.CompareTo("TriggerSkillQuickCast") == 0){
					skillInfo.Mass = 0.8f;
				}else{
					skillInfo.Mass = 1f;
					
					if(skillInfo.Level == 40){
						skillInfo.Mass = 1.1f;
					}
				}
			}
			
			// Name registration sits outside the Level check, so an entry with Level 0 but a name
			// is still reachable by name.
			if(skillInfo.Name.CompareTo(string.Empty) != 0){
				EquipmentByName.Add(skillInfo.Name, skillInfo);
			}
		}
	}

	/// <summary>
	/// Maps indexes 1 to 7 to localized class-panel tab labels. Any other index returns an empty
	/// string.
	/// </summary>
	public string GetCharacteristicName(int charcIndex){
		string tempString = string.Empty;
		switch(charcIndex){
		case 1:
			{
				tempString = GameContext.GetLocalizeString("#CLASSPANEL_TAB_SWORDSMANSHIP");
			}
			break;
		case 2:
			{
				tempString = GameContext.GetLocalizeString("#CLASSPANEL_TAB_HUNT");
			}
			break;
		case 3:
			{
				tempString = GameContext.GetLocalizeString("#CLASSPANEL_TAB_MAGIC");
			}
			break;
		case 4:
			{
				tempString = GameContext.GetLocalizeString("#CLASSPANEL_TAB_DEFENSE");
			}
			break;
		case 5:
			{
				tempString = GameContext.GetLocalizeString("#CLASSPANEL_TAB_MYSTERY");
			}
			break;
		case 6:
			{
				tempString = GameContext.GetLocalizeString("#CLASSPANEL_TAB_PAIN");
			}
			break;
		case 7:
			{
				tempString = GameContext.GetLocalizeString("#CLASSPANEL_TAB_ELEMENT");
			}
			break;
		default:
			break;
		}

		return tempString;
	}


	/// <summary>
	/// Covers all seven DayOfWeek values. An out-of-range cast value falls through and returns an
	/// empty string.
	/// </summary>
	public string GetDayOfWeekToLocalizeString(DayOfWeek dayOfType){
		string tempString = string.Empty;
		switch(dayOfType){
		case DayOfWeek.Sunday:
			{
				tempString = GameContext.GetLocalizeString("#DAYOFWEEK_SUNDAY");
			}
			break;
		case DayOfWeek.Monday:
			{
				tempString = GameContext.GetLocalizeString("#DAYOFWEEK_MONDAY");
			}
			break;
		case DayOfWeek.Tuesday:
			{
				tempString = GameContext.GetLocalizeString("#DAYOFWEEK_TUESDAY");
			}
			break;
		case DayOfWeek.Wednesday:
			{
				tempString = GameContext.GetLocalizeString("#DAYOFWEEK_WEDNESDAY");
			}
			break;
		case DayOfWeek.Thursday:
			{
				tempString = GameContext.GetLocalizeString("#DAYOFWEEK_THURSDAY");
			}
			break;
		case DayOfWeek.Friday:
			{
				tempString = GameContext.GetLocalizeString("#DAYOFWEEK_FRIDAY");
			}
			break;
		case DayOfWeek.Saturday:
			{
				tempString = GameContext.GetLocalizeString("#DAYOFWEEK_SATURDAY");
			}
			break;
		}

		return tempString;
	}

	/// <summary>
	/// The cost is linear in grade: grade 3 costs 3 * 1000 = 3000. The int multiply is unchecked,
	/// so a very large grade wraps around.
	/// </summary>
	public int GetRareSacrificeStoneGoldCost(int rareStoneGrade){
		int goldValue = (rareStoneGrade * 1000);
		
		return goldValue;
	}

	/// <summary>
	/// Returns defaultValue only for an empty targetValue. Otherwise the result is the NameToCode
	/// entry for targetType + "_" + targetValue, or 0 when that key is missing, whatever
	/// defaultValue is. For example, "attr_type" and "abc" look up "attr_type_abc".
	/// </summary>
	int GetStringToInt(string targetType, string targetValue, int defaultValue = 0){
		int iReturn = 0;
		if(targetValue.CompareTo(string.Empty) == 0){
			return defaultValue;
		}
		
		string getterString = targetType + "_" + targetValue;
		
		NameToCode.TryGetValue(getterString, out iReturn);
		
		return iReturn;
	}

	/// <summary>
	/// The category is the id divided by 10000, with integer truncation, and 90 to 93 are folded
	/// into 90. For example, 215003 gives 21, and 920001 gives 92, which becomes 90.
	/// </summary>
	public int GetItemIndexToCategory(int itemIndex){
		int nCategory = itemIndex / 10000;
		
		if(90 <= nCategory 
			&& nCategory <= 93){
			nCategory = 90;
		}
		
		return nCategory;
	}

	/// <summary>
	/// Picks an index from start to end, inclusive, with probability proportional to its
	/// SkillRanges weight. Weights 10, 30 and 60 for indexes 0 to 2 sum to 100. A roll of 35
	/// exceeds 10, leaving 25, which is at most 30, so index 1 is returned.
	/// </summary>
	public int GetRandomGradeByGem(int start, int end){
		float randomMax = 0f;
		 
		for(int i = start; i <= end; ++i){
			randomMax += SkillRanges[i];
		}
		
		// Random.Range with float arguments can return randomMax itself, which the at-most
		// comparison still matches at the last index.
		float randomCenter = UnityEngine.Random.Range(0f, randomMax);
		
		for(int i = start; i <= end; ++i){
			if(randomCenter <= SkillRanges[i]){
				return i;
			}
			randomCenter -= SkillRanges[i];
		}

		// Reached only when no cumulative weight covers the roll. The result is then 0, not start.
		return 0;
	}

	/// <summary>
	/// Returns the gem chance as a fraction. CooldownTimes[gemIndex] is doubled as a percentage,
	/// capped at 100 and scaled by 0.01. For example, 30 gives 60, which gives 0.6, and 70 gives
	/// 140, which is capped to 1.0.
	/// </summary>
	public float GetSkillChanceByGem(int gemIndex){
		float chance = CooldownTimes[gemIndex] * 2f;
		
		if(100f < chance){
			chance = 100f;
		}
		
		return chance * 0.01f;
	}

	public bool UpgradeSkillbyGem(int gemIndex){
		// The int overload of Random.Range excludes its upper bound, so the roll runs from 0.00 to
		// 99.99 in steps of 0.01.
		float randomValue = UnityEngine.Random.Range(0, 10000) * 0.01f;
		
		// The roll is compared against the same doubled percentage as GetSkillChanceByGem. A value
		// of 30 succeeds on 6000 of the 10000 rolls, which is 60 percent, and a doubled value of
		// 100 or more always succeeds.
		if(randomValue < CooldownTimes[gemIndex] * 2f){
			return true;
		}
		
		return false;
	}

	/// <summary>
	/// The step numbers match the enum names: STEP_1 is step 1 and STEP_6 is step 6. Any other
	/// value returns an empty string.
	/// </summary>
	public string GetLegendModeString(StageController.Difficulty eTeype){
		switch(eTeype){
		case (StageController.Difficulty)1:
			return GameContext.GetLocalizeString("#LEGENDMODE_STEP_1");
		case (StageController.Difficulty)2:
			return GameContext.GetLocalizeString("#LEGENDMODE_STEP_2");
		case (StageController.Difficulty)3:
			return GameContext.GetLocalizeString("#LEGENDMODE_STEP_3");
		case (StageController.Difficulty)4:
			return GameContext.GetLocalizeString("#LEGENDMODE_STEP_4");
		case (StageController.Difficulty)5:
			return GameContext.GetLocalizeString("#LEGENDMODE_STEP_5");
		case (StageController.Difficulty)6:
			return GameContext.GetLocalizeString("#LEGENDMODE_STEP_6");
		default:
			return string.Empty;
		}
	}

	/// <summary>
	/// The chance falls by 0.1 per level, from 0.6 at level 1 to 0.2 at level 5. Any other level,
	/// including 0 or 6, gets the level 1 chance of 0.6.
	/// </summary>
	public float GetCharacteristicTierUpChance(int charcLevel){
		switch(charcLevel){
		case 1:
			return 0.6f;
		case 2:
			return 0.5f;
		case 3:
			return 0.4f;
		case 4:
			return 0.3f;
		case 5:
			return 0.2f;
		default:
			return 0.6f;
		}
	}

	public int GetLesserBeltPieceCnt(int charcLevel){
		if(charcLevel == 3){
			return 1;
		}else if(charcLevel == 4){
			return 4;
		}else{
			return 0;
		}
	}

	/// <summary>
	/// Percentage kinds are stored as whole numbers, so they are scaled down. For example, a
	/// MinValue of 15 becomes 0.15.
	/// </summary>
	public float GetBaseAttrMin(ItemModifier attrInfo){
		float returnValue = attrInfo.MinValue;
		
		if(IsPercentageValue(attrInfo.Kind)){
			returnValue *= 0.01f;
		}
		
		return returnValue;
	}

	/// <summary>
	/// Fills EffectsByName from the first three columns of each row. The table is cleared before
	/// reading, so calling this again replaces the previous entries instead of adding to them.
	/// </summary>
	public void LoadSoundInfo(){
		EffectsByName.Clear();
		
		string[] csvArray = ReadFileCSV("Scripts/SoundInfo");
		if(csvArray == null)
			return;
		
		ChapterInfo soundInfo = null;
		int index = 0;
		
		for(int i = 1; i < csvArray.Length-1; ++i){
			
			csvArray[i] = Encoding.Default.GetString( Convert.FromBase64String(csvArray[i]) );
			
			string[] inStrings = csvArray[i].Split(',');
			
			soundInfo = new ChapterInfo();
			index = 0;
			
			if(string.Empty != inStrings[index].Trim()){
				soundInfo.ChapterTitle = inStrings[index].Trim();
			}
			++index;
			
			if(string.Empty != inStrings[index].Trim()){
				soundInfo.Subtitle = inStrings[index].Trim();
			}
			++index;
			
			if(string.Empty != inStrings[index].Trim()){
				// This is the last column read, so no index step follows. Any text marks the entry
				// unlocked.
				soundInfo.IsUnlocked = true;
			}
			
			if(string.Empty != soundInfo.ChapterTitle){
				EffectsByName.Add(soundInfo.ChapterTitle, soundInfo);
			}
		}
	}

	/// <summary>
	/// Builds one WeaponConfig per row and registers it twice, by ModelName in SkillParamsByName
	/// and by Slot in CashShopItemsById.
	/// </summary>
	void LoadIProjectileInfo(){
		string[] csvArray = ReadFileCSV("Scripts/ProjectileInfo");
		if(csvArray == null)
			return;
		
		WeaponConfig projectileInfo = null;
		int index = 0;
		
		for(int i = 1; i < csvArray.Length-1; ++i){
			
			csvArray[i] = Encoding.Default.GetString( Convert.FromBase64String(csvArray[i]) );
			
			string[] inStrings = csvArray[i].Split(',');
			
			projectileInfo = new WeaponConfig();
			index = 0;
			
			if(string.Empty != inStrings[index].Trim()){
				projectileInfo.Slot = int.Parse(inStrings[index].Trim());
			}
			++index;
			
			if(string.Empty != inStrings[index].Trim()){
				projectileInfo.ModelName = inStrings[index].Trim();
			}
			++index;
			
			if(string.Empty != inStrings[index].Trim()){
				projectileInfo.IconKey = inStrings[index].Trim();
			}
			++index;
			
			if(string.Empty != inStrings[index].Trim()){
				projectileInfo.FireSound = inStrings[index].Trim();
			}
			++index;
			
			if(string.Empty != inStrings[index].Trim()){
				projectileInfo.ReloadSound = inStrings[index].Trim();
			}
			++index;
			
			if(string.Empty != inStrings[index].Trim()){
				projectileInfo.EmptySound = inStrings[index].Trim();
			}
			++index;
			
			if(string.Empty != inStrings[index].Trim()){
				projectileInfo.IsTwoHanded = true;
			}
			++index;
			
			if(string.Empty != inStrings[index].Trim()){
				projectileInfo.MuzzleEffect = inStrings[index].Trim();
			}
			++index;
			
			if(string.Empty != inStrings[index].Trim()){
				projectileInfo.ScopeModel = inStrings[index].Trim();
			}
			++index;
			
			if(string.Empty != inStrings[index].Trim()){
				projectileInfo.MagazineModel = inStrings[index].Trim();
			}
			++index;
			
			if(string.Empty != inStrings[index].Trim()){
				projectileInfo.GripModel = inStrings[index].Trim();
			}
			++index;
			
			if(string.Empty != inStrings[index].Trim()){
				projectileInfo.StockModel = inStrings[index].Trim();
			}
			++index;
			
			if(string.Empty != inStrings[index].Trim()){
				// Ammo, MagazineSize, FireMode, BurstCount and ReserveAmmo come from coded text
				// looked up with their projectile_ prefixes. An unknown value yields 0.
				projectileInfo.Ammo = GetStringToInt("projectile_effectpos", inStrings[index].Trim(), 0);
			}
			++index;
			
			if(string.Empty != inStrings[index].Trim()){
				projectileInfo.MagazineSize = GetStringToInt("projectile_collisiontype", inStrings[index].Trim(), 0);
			}
			++index;
			
			if(string.Empty != inStrings[index].Trim()){
				projectileInfo.DamageScale = float.Parse(inStrings[index].Trim(), CultureInfo.InvariantCulture);
			}
			++index;
			
			if(string.Empty != inStrings[index].Trim()){
				projectileInfo.IsAutomatic = true;
			}
			++index;
			
			if(string.Empty != inStrings[index].Trim()){
				projectileInfo.IsBurstFire = true;
			}
			++index;
			
			if(string.Empty != inStrings[index].Trim()){
				projectileInfo.FireMode = GetStringToInt("projectile_damagetype", inStrings[index].Trim(), 0);
			}
			++index;
			
			if(string.Empty != inStrings[index].Trim()){
				projectileInfo.Recoil = float.Parse(inStrings[index].Trim(), CultureInfo.InvariantCulture);
			}
			++index;
			
			if(string.Empty != inStrings[index].Trim()){
				projectileInfo.Spread = float.Parse(inStrings[index].Trim(), CultureInfo.InvariantCulture);
			}
			++index;
			
			if(string.Empty != inStrings[index].Trim()){
				projectileInfo.RateScale = float.Parse(inStrings[index].Trim(), CultureInfo.InvariantCulture);
			}
			++index;
			
			if(string.Empty != inStrings[index].Trim()){
				projectileInfo.BurstCount = GetStringToInt("projectile_bufftype", inStrings[index].Trim(), 0);
			}
			++index;
			
			if(string.Empty != inStrings[index].Trim()){
				projectileInfo.ReloadTime = float.Parse(inStrings[index].Trim(), CultureInfo.InvariantCulture);
			}
			++index;
			
			if(string.Empty != inStrings[index].Trim()){
				projectileInfo.Sway = float.Parse(inStrings[index].Trim(), CultureInfo.InvariantCulture);
			}
			++index;
			
			if(string.Empty != inStrings[index].Trim()){
				projectileInfo.Handling = float.Parse(inStrings[index].Trim(), CultureInfo.InvariantCulture);
			}
			++index;
			
			if(string.Empty != inStrings[index].Trim()){
				projectileInfo.IsScoped = true;
			}
			++index;
			
			if(string.Empty != inStrings[index].Trim()){
				projectileInfo.ReserveAmmo = GetStringToInt("projectile_bufftype", inStrings[index].Trim(), 0);
			}
			++index;
			
			if(string.Empty != inStrings[index].Trim()){
				projectileInfo.Zoom = float.Parse(inStrings[index].Trim(), CultureInfo.InvariantCulture);
			}
			++index;
			
			if(string.Empty != inStrings[index].Trim()){
				projectileInfo.Velocity = float.Parse(inStrings[index].Trim(), CultureInfo.InvariantCulture);
			}
			++index;
			
			if(string.Empty != inStrings[index].Trim()){
				projectileInfo.IsSuppressed = true;
			}
			++index;
			
			if(string.Empty != inStrings[index].Trim()){
				projectileInfo.IsLocked = true;
			}
			
			// Only rows with a ModelName reach either table, so a row with a Slot but no model
			// name is dropped.
			if(string.Empty != projectileInfo.ModelName){
				SkillParamsByName.Add(projectileInfo.ModelName, projectileInfo);
				CashShopItemsById.Add(projectileInfo.Slot, projectileInfo);
			}
		}
	}

	/// <summary>
	/// Builds one ResourceData per row and stores it in CashShopProductsById, keyed by the number
	/// in the first column. Rows whose key parses to 0 are not stored.
	/// </summary>
	void LoadCashShopInfo(){
		string[] csvArray = ReadFileCSV("Scripts/CashShopInfo");
		if(csvArray == null)
			return;
		
		ResourceData GameBillInfo = null;
		int index = 0;
		
		for(int i = 1; i < csvArray.Length-1; ++i){
			
			csvArray[i] = Encoding.Default.GetString( Convert.FromBase64String(csvArray[i]) );
			
			string[] inStrings = csvArray[i].Split(',');
			
			GameBillInfo = new ResourceData();
			index = 0;
			
			// Unlike the other loaders, several columns here go through ParseInt or ParseFloat
			// with a default instead of an empty check.
			GameBillInfo.Wood = ParseInt(inStrings[index].Trim(), 0);
			++index;
			
			if(string.Empty != inStrings[index].Trim()){
				GameBillInfo.Key = inStrings[index].Trim();
			}
			++index;
			
			if(string.Empty != inStrings[index].Trim()){
				GameBillInfo.Label = inStrings[index].Trim();
			}
			++index;
			
			if(string.Empty != inStrings[index].Trim()){
				GameBillInfo.Icon = inStrings[index].Trim();
			}
			++index;
			
			if(string.Empty != inStrings[index].Trim()){
				GameBillInfo.Sprite = inStrings[index].Trim();
			}
			++index;
			
			// The price type is first looked up as "cashshop_pricetype_" plus the text. If that
			// yields 0, the same text is parsed as a plain number instead.
			GameBillInfo.Stone = GetStringToInt("cashshop_pricetype", inStrings[index].Trim(), 0);
			
			if(GameBillInfo.Stone == 0){
				GameBillInfo.Stone = ParseInt(inStrings[index].Trim(), 0);
			}
			++index;
			
			if(string.Empty != inStrings[index].Trim()){
				GameBillInfo.Description	 = inStrings[index].Trim();
				
				// Sound normally copies Description, with the single value "uh_noads" mapped to
				// "uh_noads_new".
				if(GameBillInfo.Description.CompareTo("uh_noads") == 0){
					GameBillInfo.Sound = "uh_noads_new";
				}else{
					GameBillInfo.Sound = GameBillInfo.Description;
				}
			}
			++index;
			
			if(string.Empty != inStrings[index].Trim()){
				GameBillInfo.Model = inStrings[index].Trim();
			}
			
			// The pre-increments move index forward before each read, so these six calls read the
			// next six columns in order. After them, index still points at the last one until the
			// ++index below.
			GameBillInfo.Iron = ParseInt(inStrings[++index].Trim(), 0);
			GameBillInfo.Yield = ParseFloat(inStrings[++index].Trim(), 0f);
					
			GameBillInfo.Capacity = GetStringToInt("cashshop_itemtype", inStrings[++index].Trim(), 0);
			GameBillInfo.Storage = GetStringToInt("cashshop_rewardtype", inStrings[++index].Trim(), 0);
			GameBillInfo.Cost = ParseInt(inStrings[++index].Trim(), 0);
			GameBillInfo.Bonuses[0] = ParseInt(inStrings[++index].Trim(), 0);
			// The second bonus is always 0 and does not come from the table.
			GameBillInfo.Bonuses[1] = 0;
			++index;

			if (string.Empty != inStrings [index].Trim()) {
				GameBillInfo.Category = inStrings [index].Trim ();
			}
			++index;
			
			if(string.Empty != inStrings[index].Trim()){
				GameBillInfo.Time = ParseInt(inStrings[index].Trim(), 0);
			}
			++index;

			if(string.Empty != inStrings[index].Trim()){
				GameBillInfo.Workers = ParseInt(inStrings[index].Trim(), 0);
			}
			++index;
			
			if(string.Empty != inStrings[index].Trim()){
				// Uses StringToInt with a default of -1. A blank column skips the call and leaves
				// ResourceLevel at its field default.
				GameBillInfo.ResourceLevel = StringToInt("datecontents_checktype", inStrings[index].Trim(), -1);
			}
			
			// A Wood value of 0 means a blank or unparsable key, so the row is dropped.
			if(GameBillInfo.Wood != 0){
				CashShopProductsById.Add(GameBillInfo.Wood, GameBillInfo);
			}
		}
	}
}
