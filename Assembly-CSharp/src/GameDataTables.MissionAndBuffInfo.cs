/*
 * Builds fixed lookup tables for missions and buffs, loads monster dialogue rows from an encoded
 * CSV, and provides the small lookups and formulas used to show and price items and attributes.
 * The three loaders fill shared containers on this class: mission records are keyed by code,
 * dialogue is keyed by greeting text, and buffs go in a list in EventId order. Attribute methods
 * share one encoding for attribute 128, where the thousands part of the value is an entry id and
 * the remainder is the amount. The remaining methods are mostly pure mappings from numeric codes
 * or levels to localization keys, icon names, colors and costs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class GameDataTables
{
    /// <summary>
    /// Registers the mission descriptions under codes 0 to 22, each code once. Each record is added
    /// with Add, so a second call, or a new mission that reuses a code, fails if the container
    /// rejects duplicate keys as a Dictionary does.
    /// </summary>
    private void LoadMissionInfo()
	{
		GameDataTables.MissionInfo mission = null;

		mission = new GameDataTables.MissionInfo ();
		mission.Text = "#MISSION_DESC_SCORE";
		mission.Code = 0;
		this.NestedRecordsById.Add (mission.Code, mission);

		mission = new GameDataTables.MissionInfo ();
		mission.Text = "#MISSION_DESC_GOLD";
		mission.Code = 1;
		this.NestedRecordsById.Add (mission.Code, mission);

		mission = new GameDataTables.MissionInfo ();
		mission.Text = "#MISSION_DESC_PLAYCNT";
		mission.Code = 2;
		this.NestedRecordsById.Add (mission.Code, mission);

		mission = new GameDataTables.MissionInfo ();
		mission.Text = "#MISSION_DESC_RUSHTIMECNT";
		mission.Code = 3;
		this.NestedRecordsById.Add (mission.Code, mission);

		mission = new GameDataTables.MissionInfo ();
		mission.Text = "#MISSION_DESC_CLASHCNTATRUSHTIME";
		mission.Code = 4;
		this.NestedRecordsById.Add (mission.Code, mission);

		mission = new GameDataTables.MissionInfo ();
		mission.Text = "#MISSION_DESC_STATUPGRADE";
		mission.Code = 5;
		this.NestedRecordsById.Add (mission.Code, mission);

		mission = new GameDataTables.MissionInfo ();
		mission.Text = "#MISSION_DESC_BOWCNT";
		mission.Code = 6;
		this.NestedRecordsById.Add (mission.Code, mission);

		mission = new GameDataTables.MissionInfo ();
		mission.Text = "#MISSION_DESC_CHESTCNT";
		mission.Code = 7;
		this.NestedRecordsById.Add (mission.Code, mission);

		mission = new GameDataTables.MissionInfo ();
		mission.Text = "#MISSION_DESC_FLICKCNT";
		mission.Code = 8;
		this.NestedRecordsById.Add (mission.Code, mission);

		mission = new GameDataTables.MissionInfo ();
		mission.Text = "#MISSION_DESC_TIMECHARGECNT";
		mission.Code = 9;
		this.NestedRecordsById.Add (mission.Code, mission);

		mission = new GameDataTables.MissionInfo ();
		mission.Text = "#MISSION_DESC_DROPCNT";
		mission.Code = 10;
		this.NestedRecordsById.Add (mission.Code, mission);

		mission = new GameDataTables.MissionInfo ();
		mission.Text = "#MISSION_DESC_CRITICALCNT";
		mission.Code = 11;
		this.NestedRecordsById.Add (mission.Code, mission);

		mission = new GameDataTables.MissionInfo ();
		mission.Text = "#MISSION_DESC_BOMBCNT";
		mission.Code = 12;
		this.NestedRecordsById.Add (mission.Code, mission);

		mission = new GameDataTables.MissionInfo ();
		mission.Text = "#MISSION_DESC_BUFBOMBCNT";
		mission.Code = 13;
		this.NestedRecordsById.Add (mission.Code, mission);

		mission = new GameDataTables.MissionInfo ();
		mission.Text = "#MISSION_DESC_DOUBLESCORECNT";
		mission.Code = 14;
		this.NestedRecordsById.Add (mission.Code, mission);

		mission = new GameDataTables.MissionInfo ();
		mission.Text = "#MISSION_DESC_BUFDOUBLESCORECNT";
		mission.Code = 15;
		this.NestedRecordsById.Add (mission.Code, mission);

		mission = new GameDataTables.MissionInfo ();
		mission.Text = "#MISSION_DESC_BUFCOLORCHANGECNT";
		mission.Code = 16;
		this.NestedRecordsById.Add (mission.Code, mission);

		mission = new GameDataTables.MissionInfo ();
		mission.Text = "#MISSION_DESC_GOLDCNTINCHEST";
		mission.Code = 17;
		this.NestedRecordsById.Add (mission.Code, mission);

		mission = new GameDataTables.MissionInfo ();
		mission.Text = "#MISSION_DESC_REVIEW";
		mission.Code = 18;
		this.NestedRecordsById.Add (mission.Code, mission);

		mission = new GameDataTables.MissionInfo ();
		mission.Text = "#MISSION_DESC_WATCHREWARDAD";
		mission.Code = 19;
		this.NestedRecordsById.Add (mission.Code, mission);

		mission = new GameDataTables.MissionInfo ();
		mission.Text = "#MISSION_DESC_FAKEPURCHASE";
		mission.Code = 20;
		this.NestedRecordsById.Add (mission.Code, mission);

		mission = new GameDataTables.MissionInfo ();
		mission.Text = "#MISSION_DESC_NEXTPLAY";
		mission.Code = 21;
		this.NestedRecordsById.Add (mission.Code, mission);

		mission = new GameDataTables.MissionInfo ();
		mission.Text = "#MISSION_DESC_DELAY";
		mission.Code = 22;
		this.NestedRecordsById.Add (mission.Code, mission);
	}

	/// <summary>
	/// Each data row is Base64 text that is decoded and then split on plain commas, so a field
	/// cannot contain a comma. The loop starts at index 1 and stops before the final line, so the
	/// first and last lines of the file are never parsed.
	/// </summary>
	private void LoadMonsterPattern()
	{
		string[] lines = this.ReadFileCSV ("Scripts/MonsterPattern");
		// A missing or unreadable file leaves the dialogue table empty instead of failing.
		if (lines == null) {
			return;
		}
		DialogueLines dialogue = null;
		int col = 0;
		for (int i = 1; i < lines.Length - 1; i++) {
			// Each row needs at least eight comma-separated fields after decoding. A shorter row
			// makes the cols indexing below throw and stops the load.
			lines [i] = System.Text.Encoding.Default.GetString (System.Convert.FromBase64String (lines [i]));
			string[] cols = lines [i].Split (new char[]{ ',' });
			dialogue = new DialogueLines ();
			col = 0;
			// A blank or whitespace-only field leaves the matching property at its default, so
			// rows can omit individual lines.
			if (string.Empty != cols [col].Trim ()) {
				dialogue.Greeting = cols [col].Trim ();
			}
			col++;
			if (string.Empty != cols [col].Trim ()) {
				dialogue.Idle = cols [col].Trim ();
			}
			col++;
			if (string.Empty != cols [col].Trim ()) {
				dialogue.Attack = cols [col].Trim ();
			}
			col++;
			if (string.Empty != cols [col].Trim ()) {
				dialogue.Hurt = cols [col].Trim ();
			}
			col++;
			if (string.Empty != cols [col].Trim ()) {
				dialogue.Death = cols [col].Trim ();
			}
			col++;
			if (string.Empty != cols [col].Trim ()) {
				dialogue.Victory = cols [col].Trim ();
			}
			col++;
			if (string.Empty != cols [col].Trim ()) {
				dialogue.Taunt = cols [col].Trim ();
			}
			col++;
			if (string.Empty != cols [col].Trim ()) {
				dialogue.Farewell = cols [col].Trim ();
			}
			// The trimmed greeting is the lookup key, so rows with the same greeting collide on
			// Add.
			if (string.Empty != dialogue.Greeting) {
				this.ItemByKey.Add (dialogue.Greeting, dialogue);
			}
		}
	}

	/// <summary>
	/// The first, empty entry is added so that list position matches EventId: entries 1 to 32 are
	/// added in order, so buffInfos[n].EventId == n. Inserting or removing an entry anywhere in
	/// this sequence shifts every later position.
	/// </summary>
	private void LoadBuffInfoInfo()
	{
		EventData buff = null;

		buff = new EventData ();
		this.buffInfos.Add (buff);

		buff = new EventData ();
		buff.EventId = 1;
		buff.Title = "fire";
		buff.Body = "#CROWDCONTROLNAME_FIRE";
		this.buffInfos.Add (buff);

		buff = new EventData ();
		buff.EventId = 2;
		buff.Title = "ice";
		buff.Body = "#CROWDCONTROLNAME_ICE";
		this.buffInfos.Add (buff);

		buff = new EventData ();
		buff.EventId = 3;
		buff.Title = "shock";
		buff.Body = "#CROWDCONTROLNAME_SHOCK";
		this.buffInfos.Add (buff);

		buff = new EventData ();
		buff.EventId = 4;
		buff.Title = "poison";
		buff.Body = "#CROWDCONTROLNAME_POISON";
		this.buffInfos.Add (buff);

		buff = new EventData ();
		buff.EventId = 5;
		buff.Title = "bleeding";
		buff.Body = "#CROWDCONTROLNAME_BLEEDING";
		this.buffInfos.Add (buff);

		buff = new EventData ();
		buff.EventId = 6;
		buff.Title = "stun";
		buff.Body = "#CROWDCONTROLNAME_STUN";
		this.buffInfos.Add (buff);

		buff = new EventData ();
		buff.EventId = 7;
		buff.Title = "invincible";
		buff.Body = "#SKILLNAME_INVINCIBLE";
		this.buffInfos.Add (buff);

		buff = new EventData ();
		buff.EventId = 8;
		buff.Title = "expup";
		buff.Body = "#BUFF_EXPUP";
		this.buffInfos.Add (buff);

		buff = new EventData ();
		buff.EventId = 9;
		buff.Title = "goldup";
		buff.Body = "#BUFF_GOLDUP";
		this.buffInfos.Add (buff);

		buff = new EventData ();
		buff.EventId = 10;
		buff.Title = "berserker";
		buff.Body = "#SKILLNAME_BERSERKER";
		this.buffInfos.Add (buff);

		buff = new EventData ();
		buff.EventId = 11;
		buff.Title = "freeze";
		buff.Body = "#CROWDCONTROLNAME_FREEZE";
		this.buffInfos.Add (buff);

		buff = new EventData ();
		buff.EventId = 12;
		buff.Title = "knockdown";
		buff.Body = "#CROWDCONTROLNAME_KNOCKDOWN";
		this.buffInfos.Add (buff);

		buff = new EventData ();
		buff.EventId = 13;
		buff.Title = "avatar";
		buff.Body = "#SKILLNAME_AVATAR";
		this.buffInfos.Add (buff);

		buff = new EventData ();
		buff.EventId = 14;
		buff.Title = "focus";
		buff.Body = "#SKILLNAME_FOCUS";
		this.buffInfos.Add (buff);

		buff = new EventData ();
		buff.EventId = 15;
		buff.Title = "dotheal";
		buff.Body = "#SKILLNAME_DOTHEAL";
		this.buffInfos.Add (buff);

		buff = new EventData ();
		buff.EventId = 16;
		buff.Title = "shield";
		buff.Body = string.Empty;
		this.buffInfos.Add (buff);

		buff = new EventData ();
		buff.EventId = 17;
		buff.Title = "characteristic_441";
		buff.Body = "#PASSIVE_NAME_441";
		buff.Footer = "#PASSIVE_DESC_441";
		this.buffInfos.Add (buff);

		buff = new EventData ();
		buff.EventId = 18;
		buff.Title = "characteristic_441_c";
		buff.Body = "#PASSIVE_DESC_441";
		this.buffInfos.Add (buff);

		buff = new EventData ();
		buff.EventId = 19;
		buff.Title = "keyup";
		buff.Body = "#BUFF_KEYUP";
		this.buffInfos.Add (buff);

		buff = new EventData ();
		buff.EventId = 20;
		buff.Title = "speedup";
		buff.Body = "#BUFF_SPEEDUP";
		this.buffInfos.Add (buff);

		// Titles and text keys repeat here (ids 8 and 21 are both expup, 9 and 22 goldup), so only
		// EventId and list position tell these entries apart.
		buff = new EventData ();
		buff.EventId = 21;
		buff.Title = "expup";
		buff.Body = "#BUFF_EXPUP";
		this.buffInfos.Add (buff);

		buff = new EventData ();
		buff.EventId = 22;
		buff.Title = "goldup";
		buff.Body = "#BUFF_GOLDUP";
		this.buffInfos.Add (buff);

		buff = new EventData ();
		buff.EventId = 23;
		buff.Title = "keyup";
		buff.Body = "#BUFF_KEYUP";
		this.buffInfos.Add (buff);

		buff = new EventData ();
		buff.EventId = 24;
		buff.Title = "speedup";
		buff.Body = "#BUFF_SPEEDUP";
		this.buffInfos.Add (buff);

		buff = new EventData ();
		buff.EventId = 25;
		buff.Title = "sworddance";
		buff.Body = "#SKILLNAME_SWORDDANCE";
		this.buffInfos.Add (buff);

		buff = new EventData ();
		buff.EventId = 26;
		buff.Title = "goldmon_elitedamage";
		buff.Body = "#ATTR_ELITEDAMAGE";
		this.buffInfos.Add (buff);

		buff = new EventData ();
		buff.EventId = 27;
		buff.Title = "goldmon_goldup";
		buff.Body = "#ATTR_GOLDCHANCE";
		this.buffInfos.Add (buff);

		buff = new EventData ();
		buff.EventId = 28;
		buff.Title = "beginner";
		buff.Body = "#BUFF_BEIGINNER";
		buff.Footer = "#BUFF_BEIGINNER_DESC";
		this.buffInfos.Add (buff);

		buff = new EventData ();
		buff.EventId = 29;
		buff.Title = "level";
		buff.Body = "#BUFF_LEVEL";
		this.buffInfos.Add (buff);

		// This entry sets only a title and leaves Body and Footer at their defaults.
		buff = new EventData ();
		buff.EventId = 30;
		buff.Title = "collection";
		this.buffInfos.Add (buff);

		buff = new EventData ();
		buff.EventId = 31;
		buff.Title = "greatmeteor";
		buff.Body = "#BUFF_GREATMETEO";
		buff.Footer = "#ATTR_GREATMETEO";
		this.buffInfos.Add (buff);

		buff = new EventData ();
		buff.EventId = 32;
		buff.Title = "firebuff";
		buff.Body = "#BUFF_FIREBUFF";
		buff.Footer = "#ATTR_FIREBUFF";
		this.buffInfos.Add (buff);
	}

    /// <summary>
    /// Only rank 4 yields a piece. Every other rank, including unknown values, gives 0.
    /// </summary>
    public int GetGreaterBeltPieceCnt(int eRank)
	{
		if (eRank == 4)
		{
			return 1;
		}
		return 0;
	}

	/// <summary>
	/// Adds the item to each level bucket from RequiredLevel through Count inclusive, grouped by _l
	/// inside that level. For example, RequiredLevel 3 and Count 5 puts it in levels 3, 4 and 5. If
	/// RequiredLevel is greater than Count, nothing is added. EntriesByLevelE must have an index
	/// for every level in that range.
	/// </summary>
	private void AddIceDungeonItemList (int _l, ItemData _c)
	{
		List<ItemData> list = null;
		for (int i = _c.RequiredLevel; i <= _c.Count; i++) {
			// Buckets are created lazily, so a null slot means no item has reached that level yet.
			if (this.EntriesByLevelE [i] == null) {
				this.EntriesByLevelE [i] = new Dictionary<int, List<ItemData>> ();
				list = new List<ItemData> ();
				list.Add (_c);
				this.EntriesByLevelE [i].Add (_l, list);
			} else if (this.EntriesByLevelE [i].TryGetValue (_l, out list)) {
				list.Add (_c);
			} else {
				list = new List<ItemData> ();
				list.Add (_c);
				this.EntriesByLevelE [i].Add (_l, list);
			}
		}
	}

    /// <summary>
    /// Returns the first entry whose Kind, read as an int, equals _refID, or null if none matches.
    /// </summary>
    public ItemModifier GetDefenseLegendAttr(int _refID)
	{
		for (int i = 0; i < this.AttributeValuesB.Count; i++) {
			if ((int)this.AttributeValuesB [i].Kind == _refID) {
				return this.AttributeValuesB [i];
			}
		}

		return null;

    }

	/// <summary>
	/// Maps an item-type code to its localized guide text. Unlisted codes return an empty string
	/// without calling the localizer.
	/// </summary>
	public string GetChangeAttrGuide(int _type)
	{
		switch (_type) {
		case 1:
			return GameContext.GetLocalizeString ("#GUIDE_CHANGEATTR_STAFF");
		case 2:
			return GameContext.GetLocalizeString ("#GUIDE_CHANGEATTR_SWORD");
		case 3:
			return GameContext.GetLocalizeString ("#GUIDE_CHANGEATTR_BOW");
		case 20:
			return GameContext.GetLocalizeString ("#GUIDE_CHANGEATTR_SHIELD");
		case 21:
			return GameContext.GetLocalizeString ("#GUIDE_CHANGEATTR_BOOK");
		case 22:
			return GameContext.GetLocalizeString ("#GUIDE_CHANGEATTR_GUARDER");
		case 23:
			return GameContext.GetLocalizeString ("#GUIDE_CHANGEATTR_QUIVER");
		case 30:
			return GameContext.GetLocalizeString ("#GUIDE_CHANGEATTR_HELM");
		case 40:
			return GameContext.GetLocalizeString ("#GUIDE_CHANGEATTR_ARMOR");
		case 45:
			return GameContext.GetLocalizeString ("#GUIDE_CHANGEATTR_BELT");
		case 50:
			return GameContext.GetLocalizeString ("#GUIDE_CHANGEATTR_GLOVE");
		case 60:
			return GameContext.GetLocalizeString ("#GUIDE_CHANGEATTR_BOOTS");
		case 70:
			return GameContext.GetLocalizeString ("#GUIDE_CHANGEATTR_NECKLACE");
		case 80:
			return GameContext.GetLocalizeString ("#GUIDE_CHANGEATTR_COSTUME");
		default:
			return string.Empty;
		}
	}

	/// <summary>
	/// Grants one release at 100 and one more for each further full 50. For example, 99 gives 0,
	/// 149 gives 1 + 49/50 = 1, and 250 gives 1 + 150/50 = 4.
	/// </summary>
	public int GetCharacteristicReleaseCnt(int _startCnt)
	{
		if (_startCnt < 100)
		{
			return 0;
		}
		return 1 + (_startCnt - 100) / 50;
	}

	public int GetAncientSacrificeStoneGoldCost(int _startCnt)
	{
		return _startCnt * 3000;
	}

	/// <summary>
	/// Cost is 5^rank times the chance as a whole percent. For example, rank 2 and chance 0.35 give
	/// 25 * 35 = 875. A chance of zero or below costs nothing.
	/// </summary>
	public int GetItemCompositionCost(int rank, float chance)
	{
		if (chance <= 0f)
		{
			return 0;
		}
		// Rounding before truncating stops float error from turning, say, 0.29 * 100 = 28.999 into
		// 28.
		int percent = (int)Math.Round((double)(chance * 100f));
		int multiplier = (int)Mathf.Pow(5f, (float)rank);
		return multiplier * percent;
	}

	public int GetGreaterBeltPieceShardCost(int _cnt)
	{
		return _cnt * 10;
	}

	/// <summary>
	/// Valid indexes are 1 to 235, and anything outside gives an empty string. For index 128, _fVal
	/// carries an entry id in its thousands, so 12045 looks up id 12. A missing id still returns
	/// the label, prefixed with "Error ".
	/// </summary>
	public string GetCollectionAttrName(int index, float _fVal)
	{
		if (index < 1 || 236 <= index)
		{
			return string.Empty;
		}
		if (index == 128)
		{
			int key = (int)(_fVal / 1000f);
			CharacterStats clone = null;
			if (this.EquipmentById.TryGetValue(key, out clone))
			{
				return Instance.GetDisplayName(clone) + GameContext.GetLocalizeString(this.CollectionAttrKeys[index]);
			}
			return "Error " + GameContext.GetLocalizeString(this.CollectionAttrKeys[index]);
		}
		return GameContext.GetLocalizeString(this.CollectionAttrKeys[index]);
	}

	/// <summary>
	/// Boss and elite entries get DebugTag appended to their localized Portrait text; all others
	/// show only the localized text.
	/// </summary>
	public string GetDisplayName(CharacterStats _refClone)
    {
        if (_refClone.IsBoss || _refClone.IsElite)
        {
            return GameContext.GetLocalizeString(_refClone.Portrait) + _refClone.DebugTag;
        }
        else
        {
            return GameContext.GetLocalizeString(_refClone.Portrait);
        }
	}

	/// <summary>
	/// Stackable or equipped items get DebugSuffix appended to the localized name.
	/// </summary>
	public string GetDisplayName(ItemData _refItem)
    {
        if (_refItem.IsStackable || _refItem.IsEquipped)
        {
            return GameContext.GetLocalizeString(_refItem.NameKey) + _refItem.DebugSuffix;
        }
        else
        {
            return GameContext.GetLocalizeString(_refItem.NameKey);
        }
	}

	/// <summary>
	/// Maps reward types 0 to 16 to icon sprite names. Any other value returns an empty string.
	/// </summary>
	public string GetIconNameWithRewardType(int _eType)
	{
		switch (_eType)
		{
		case 0:
			return "gold";
		case 1:
			return "gem";
		case 2:
			return "key";
		case 3:
			return "herb";
		case 4:
			return "chest_weapon";
		case 5:
			return "cheststaff";
		case 6:
			return "chestsword";
		case 7:
			return "chestbow";
		case 8:
			return "chest_protectivegear";
        case 9:
			return "chesthelm";
		case 10:
			return "chestarmor";
		case 11:
			return "chestglove";
		case 12:
			return "chestboots";
		case 13:
			return "chestshield";
		case 14:
			return "chest_skill";
		case 15:
			return "chest_costume";
		case 16:
			return "legend_shard";
		default:
			return string.Empty;
		}
	}

	/// <summary>
	/// Unknown characteristic types fall back to the "default" icon name and never to an empty
	/// string.
	/// </summary>
	public string GetCharacteristicIconName(int _eType)
	{
		switch (_eType)
		{
		case 1:
			return "Swordsmanship";
		case 2:
			return "Hunt";
		case 3:
			return "Magic";
		case 4:
			return "Defense";
		case 5:
			return "Mystery";
		case 6:
			return "Pain";
		case 7:
			return "Element";
		default:
			return "default";
		}
	}

	/// <summary>
	/// Uses the same 1 to 235 bound as GetAttrName. Index 128 uses a fixed guide key instead of its
	/// AttrLocalizationKeys entry, because no id can be decoded here.
	/// </summary>
	public string GetGuideAttrName(int index)
	{
		if (index < 1 || 236 <= index)
		{
			return string.Empty;
		}
		if (index == 128)
		{
			return GameContext.GetLocalizeString("#ATTR_GUIDE_ONESKILLDAMAGERATE");
		}
		return GameContext.GetLocalizeString(this.AttrLocalizationKeys[index]);
	}

    public bool IsPercentageValue(short _type)//新增属性这里要加判断  
	{
		// GetBaseAttrMinAndMax relies on this list to scale these attribute kinds by 0.01.
		if (_type == 3 || _type == 4 || _type == 5 || _type == 7 || _type == 17 || _type == 14 || _type == 41 || _type == 42 || _type == 44 || _type == 15 || _type == 16 || _type == 45 || _type == 70 ||
		   _type == 46 || _type == 47 || _type == 48 || _type == 49 || _type == 6 || _type == 66 || _type == 51 || _type == 79 || _type == 69 || _type == 67)
		{
			return true;
		}
		return false;//不是百分比  
	}

	/// <summary>
	/// Frames step every 50 levels from 100. For example, 275 falls in 250 to 299 and gives
	/// characteframe_5. Levels 700 and above, and any level under 100 including negatives, give
	/// characteframe_1.
	/// </summary>
	public string GetPlayerLevelFrameName(int nLevel)
    {
        if (nLevel < 100)
        {
            return "characteframe_1";
        }
        else if (nLevel < 150)
        {
            return "characteframe_2";
        }
        else if (nLevel < 200)
        {
            return "characteframe_3";
        }
        else if (nLevel < 250)
        {
            return "characteframe_4";
        }
        else if (nLevel < 300)
        {
            return "characteframe_5";
        }
        else if (nLevel < 350)
        {
            return "characteframe_6";
        }
        else if (nLevel < 400)
        {
            return "characteframe_7";
        }
        else if (nLevel < 450)
        {
            return "characteframe_8";
        }
        else if (nLevel < 500)
        {
            return "characteframe_9";
        }
        else if (nLevel < 550)
        {
            return "characteframe_10";
        }
        else if (nLevel < 600)
        {
            return "characteframe_11";
        }
        else if (nLevel < 650)
        {
            return "characteframe_12";
        }
        else if (nLevel < 700)
        {
            return "characteframe_13";
        }
        else
        {
            return "characteframe_1";
        }
    }

    /// <summary>
    /// Checks run from the highest threshold down, so the first match wins. Bands are 100 levels
    /// wide below 500 (400 to 499 share yellow) and 50 wide from 500, and anything under 100 is
    /// white.
    /// </summary>
    public UnityEngine.Color GetPlayerLevelColor(int nLevel)
    {
        if (nLevel >= 700)
        {
            return new UnityEngine.Color(1f, 0f, 0f);
        }
        else if (nLevel >= 650)
        {
            return new UnityEngine.Color(0.62f, 0.36f, 1f);
        }
        else if (nLevel >= 600)
        {
            return new UnityEngine.Color(1f, 0.31f, 0f);
        }
        else if (nLevel >= 550)
        {
            return new UnityEngine.Color(0.59f, 0.84f, 1f);
        }
        else if (nLevel >= 500)
        {
            return new UnityEngine.Color(1f, 0.7f, 0f);
        }
        else if (nLevel >= 400)
        {
            return new UnityEngine.Color(1f, 1f, 0f);
        }
        else if (nLevel >= 300)
        {
            return new UnityEngine.Color(1f, 0.25f, 1f);
        }
        else if (nLevel >= 200)
        {
            return new UnityEngine.Color(0f, 0.7f, 1f);
        }
        else if (nLevel >= 100)
        {
            return new UnityEngine.Color(0.5f, 1f, 0f);
        }
        else
        {
            return UnityEngine.Color.white;
        }
    }

    /// <summary>
    /// Reports whether _val has reached the ceiling for this attribute kind. Items whose tier maps
    /// to category 80 never count as maxed. Equipped items look up the attribute by SlotIndex, and
    /// the rest by tier category. A missing attribute entry also returns false.
    /// </summary>
    public bool GetMaxAttr(ItemData _info, int _type, float _val)
	{
		int itemIndexToCategory = this.GetItemIndexToCategory((int)_info.Tier);
		if (itemIndexToCategory == 80)
		{
			return false;
		}
		ItemModifier attrInfo;
		if (_info.IsEquipped)
		{
			attrInfo = this.GetAttrInfo((int)_info.SlotIndex, (int)_type, 1);
			if (attrInfo == null)
			{
				return false;
			}
		}
		else
		{
			attrInfo = this.GetAttrInfo(itemIndexToCategory, (int)_type, 1);
			if (attrInfo == null)
			{
				return false;
			}
		}
		float maxValue = this.GetBaseAttrMax(attrInfo, (int)_type, 4);
		maxValue = this.GetAttrValueAllowableRange((int)_type, maxValue);
		// Attribute 128 packs an id in the thousands, so only the remainder is compared. For
		// example, 12045 becomes 45.
		if (_type == 128)
		{
			_val %= 1000f;
		}
		return _val >= maxValue;
	}

    /// <summary>
    /// The maximum is 4 * Weight + MaxValue. For example, Weight 5 and MaxValue 20 give 40.
    /// Percentage kinds then have both bounds scaled by 0.01, so 40 becomes 0.4. This always
    /// returns true.
    /// </summary>
    public bool GetBaseAttrMinAndMax(ItemModifier _ref, ref float _fMin, ref float _fMax)
    {
        int nAdsorRatio = 4;
        
        _fMin = _ref.MinValue;
        if (_ref.Kind == 128)
        {
            _fMax = (float)nAdsorRatio * (_ref.Weight) + _ref.MaxValue;
        }else
        {
            _fMax = (float)nAdsorRatio * (_ref.Weight) + _ref.MaxValue;
        }

        if (IsPercentageValue(_ref.Kind))
        {
            _fMin = _fMin * 0.01f;
            _fMax = _fMax * 0.01f;
        }

        return true;
    }

    /// <summary>
    /// Uses the same range check and the same index-128 id decoding as GetCollectionAttrName, but
    /// reads labels from AttrLocalizationKeys.
    /// </summary>
    public string GetAttrName(int index, float _fVal)
    {
        if (index < 1 || 236 <= index)
        {
            return string.Empty;
        }
        if (index == 128)
        {
            int key = (int)(_fVal / 1000f);
            CharacterStats clone = null;
            if (this.EquipmentById.TryGetValue(key, out clone))
            {
                return Instance.GetDisplayName(clone) + GameContext.GetLocalizeString(AttrLocalizationKeys[index]);
            }
            else
            {
                return "Error " + GameContext.GetLocalizeString(AttrLocalizationKeys[index]);
            }
        }
        return GameContext.GetLocalizeString(AttrLocalizationKeys[index]);
    }

    /// <summary>
    /// Fills grade chances 1 to 4 from five material counts, then shares whatever probability is
    /// left among the materials in proportion to their counts. _prob must hold at least five
    /// entries, and materials at least five. _prob[0] is not recomputed, but its current value is
    /// subtracted from the leftover and it receives material 0's share.
    /// </summary>
    public void GetRandomGradeChanceByComposition(int[] materials, ref float[] _prob)
	{
		_prob[1] = (float)materials[0] * 0.08f;
		_prob[2] = (float)materials[0] * 0.002f + (float)materials[1] * 0.07f;
		_prob[3] = ((float)materials[0] + (float)materials[1]) * 0.002f + (float)materials[2] * 0.06f;
		_prob[4] = ((float)materials[0] + (float)materials[1] + (float)materials[2]) * 0.002f + (float)materials[3] * 0.06f + (float)materials[4] * 0.18f;
		// Example: materials {10,0,0,0,0} with _prob[0] = 0 gives grades 1 to 4 as 0.8, 0.02, 0.02
		// and 0.02. The leftover is 0.14, and all of it goes to _prob[0], because material 0 is
		// the only one present.
		float remaining = 1f;
		float total = 0f;
		for (int i = 0; i < 5; i++)
		{
			if (0 < materials[i])
			{
				total += (float)materials[i];
			}
			remaining -= _prob[i];
		}
		for (int i = 0; i < 5; i++)
		{
			if (0 < materials[i])
			{
				// Material 4 has no grade slot of its own among the five indexes used here, so its
				// share of the leftover goes to grade 3.
				if (i == 4)
				{
					// total is at least the count being divided, because this branch runs only
					// when some material is positive.
					_prob[3] += remaining * ((float)materials[i] / total);
				}
				else
				{
					_prob[i] += remaining * ((float)materials[i] / total);
				}
			}
		}
	}

	/// <summary>
	/// Makes a weighted random pick from the table's Bosses, using each Interval as the weight. It
	/// returns null for an unknown id or when all weights sum to zero.
	/// </summary>
	public WaveEntry GetRandomBoxResult(int iRandomPickId)
	{
		StageData table = null;
		if (!this.EventEntries.TryGetValue(iRandomPickId, out table))
		{
			return null;
		}
		float totalWeight = 0f;
		for (int i = 0; i < table.Bosses.Count; i++)
		{
			totalWeight += table.Bosses[i].Interval;
		}
		
		if (totalWeight == 0f)
		{
			return null;
		}
		// Example: weights 2, 3 and 5 give a total of 10. A pick of 4.5 exceeds 2, becomes 2.5, is
		// at most 3, and so selects the second entry. The final null return covers a pick that
		// float rounding leaves just past the last weight.
		float pick = UnityEngine.Random.Range(0f, totalWeight);
		for (int i = 0; i < table.Bosses.Count; i++)
		{
			if (pick <= table.Bosses[i].Interval)
			{
				return table.Bosses[i];
			}
			pick -= table.Bosses[i].Interval;
		}
		return null;
	}

	/// <summary>
	/// Linear search that returns the first package whose SpawnId matches, or null.
	/// </summary>
	public WaveEntry GetRandomPackageInfo(int iPackageId)
	{
		for (int i = 0; i < this.randomPackages.Count; i++)
		{
			if (iPackageId == this.randomPackages[i].SpawnId)
			{
				return this.randomPackages[i];
			}
		}
		return null;
	}

	/// <summary>
	/// Only the empty string falls back to _default. Any other text goes to int.Parse, which throws
	/// on null or non-numeric input.
	/// </summary>
	private int ParseInt (string _str, int _default = 0)
	{
		if (string.Empty != _str) {
			return int.Parse (_str);
		}
		return _default;
	}
}
