/*
 * Keeps the player's item inventory, reached through a lazily created shared Instance, and handles
 * its stats, random rewards, attributes, equipping and sorting. _ResetStat rebuilds a character
 * stat table from fixed base values, upgrade levels read from StatManager, and the RewardStage
 * option. The random item helpers pick an item index from small weighted tables, roll a grade
 * through GameDataTables, and pass both to shared creation methods. Attribute helpers fill the
 * main, legend and base attribute arrays of a new item. EquipNecklace and EquipBook place items
 * into fixed equipSlotItems positions and then call UpdateStat, and SortCompareDescending chains
 * several tie-breaking checks into one ordering.
 */
using System;
using System.Collections.Generic;

public partial class ItemInventory {

    public static ItemInventory Instance
    {
        // The instance is created on the first read, so every later caller gets the same object.
        get
        {
            if (instance == null)
                instance = new ItemInventory();
            return instance;
        }
    }

    /// <summary>
    /// Fills the three skill slots of the given character; a null character is ignored.
    /// </summary>
    public void SetSkill(PlayerCharacter SlotUI)
    {
        if (null == SlotUI)
            return;

        // In event mode the slots come from allItems, not from the equipped skills.
        if (GameContext.ClientHandler.IsEventMode())
        {
            // The three event skills are added only when allItems is empty, so later calls reuse
            // the same objects.
            if (allItems.Count == 0)
            {
                SkillItem Skill = new SkillItem();
                Skill.Grade2 = 10;
                Skill.Data = GameDataTables.Instance.GetSkillInfo("teleport");
                allItems.Add(Skill);
                
                Skill = new SkillItem();
                Skill.Grade2 = 10;
                Skill.Data = GameDataTables.Instance.GetSkillInfo("invincible");
                allItems.Add(Skill);
                
                Skill = new SkillItem();
                Skill.Grade2 = 10;
                Skill.Data = GameDataTables.Instance.GetSkillInfo("berserker");
                allItems.Add(Skill);
            }

            // The first three allItems entries always go into slots 0, 1 and 2, in that order.
            SlotUI.SetSkill( 0, (SkillItem)allItems[0] );
            SlotUI.SetSkill( 1, (SkillItem)allItems[1] );
            SlotUI.SetSkill( 2, (SkillItem)allItems[2] );
            return;
        }

        // Equip slots 7, 8 and 9 map to skill slots 0, 1 and 2; an empty equip slot clears its
        // skill slot by passing null.
        Item ItemItem = equipSlotItems[ 7 ];
        if( null != ItemItem )
            SlotUI.SetSkill( 0, (SkillItem)ItemItem );
        else
            SlotUI.SetSkill( 0, null );

        ItemItem = equipSlotItems[ 8 ];
        if( null != ItemItem )
            SlotUI.SetSkill( 1, (SkillItem)ItemItem );
        else
            SlotUI.SetSkill( 1, null );

        ItemItem = equipSlotItems[ 9 ];
        if( null != ItemItem )
            SlotUI.SetSkill( 2, (SkillItem)ItemItem );
        else
            SlotUI.SetSkill( 2, null );
    }

    /// <summary>
    /// Returns the item stored under key in collectionItems, or null when the key is absent.
    /// </summary>
    public Item GetCollectionItem(int key)
    {
        Item found = null;
        if (collectionItems.TryGetValue(key, out found))
        {
            return found;
        }
        return null;
    }

    /// <summary>
    /// Linear scan: true only when an item with this Index also has HasEquipment set.
    /// </summary>
    public bool IsEquip(int index)
    {
        for (int i = 0; i < items.Count; ++i)
        {
            if( items[ i ].HasEquipment && items[ i ].Index == index )
                return true;
        }

        return false;
    }
    
    public Item GetSortedItem(int index)
    {
        // An index at or past the end of sortedItems gives null; GetSortedItemCnt gives the bound.
        if( index < sortedItems.Count )
            return sortedItems[ index ];
        return null;
    }

    /// <summary>
    /// Matches by reference and removes only the first match; returns false when the item is not in
    /// skillItems.
    /// </summary>
    public bool RemoveSkill(Item ItemItem)
    {
        for( int i = 0; i < skillItems.Count; ++i )
        {
            if( ItemItem == skillItems[ i ] )
            {
                skillItems.RemoveAt( i );
                return true;
            }
        }
        return false;
    }

    public Item OpenHeroBox(WaveEntry entry)
    {
        // A Delay of 2 creates a hero from entry.Group; any other value goes through the box item
        // path.
        if (entry.Delay == 2)
            return _CreateItemHero(entry.Group);
        else
            return _CreateBoxItem(entry);
    }

    public void SetBonusB(float value)
    {
        bonusB = value;
    }

    /// <summary>
    /// Zeroes every entry of the table up to Stats.Count, then writes fixed bases and upgrade-table
    /// values on top.
    /// </summary>
    void _ResetStat(ref StatTable ChrState)
    {
        for (int i = 0; i < Stats.Count; ++i)
        {
            ChrState[ i ] = 0f;
        }

        int upgradeLevel = 0;
        float attrValue = 0f;

        // Entries not set below stay at the zero written by the loop above.
        ChrState[ 1 ] = 1f;

        upgradeLevel = StatManager.Instance.SpecialSlot[ 148 ];
        attrValue = GameDataTables.Instance.GetUpgradeStatsToAttrValue(148, upgradeLevel);
        // Using += here matches = in effect, because the loop above has just zeroed this entry.
        ChrState[ 148 ] += attrValue;

        upgradeLevel = StatManager.Instance.SpecialSlot[ 149 ];
        attrValue = GameDataTables.Instance.GetUpgradeStatsToAttrValue(149, upgradeLevel);
        ChrState[ 149 ] = attrValue;

        // Bonuses stack: each threshold reached adds its amount on top of the earlier ones.
        // Example: RewardStage 612 passes 605 and 610, adding 20 to both 148 and 149; at 650 or
        // more the total is 4×10 + 4×15 + 20 + 30 = 150.
        if( 600 < GameContext.Options.RewardStage ) //전직 레벨
        {
            if( 605 <= GameContext.Options.RewardStage )
            {
                ChrState[ 148 ] += 10f;
                ChrState[ 149 ] += 10f;
            }
            if( 610 <= GameContext.Options.RewardStage )
            {
                ChrState[ 148 ] += 10f;
                ChrState[ 149 ] += 10f;
            }
            if( 615 <= GameContext.Options.RewardStage )
            {
                ChrState[ 148 ] += 10f;
                ChrState[ 149 ] += 10f;
            }
            if( 620 <= GameContext.Options.RewardStage )
            {
                ChrState[ 148 ] += 10f;
                ChrState[ 149 ] += 10f;
            }

            if( 625 <= GameContext.Options.RewardStage )
            {
                ChrState[ 148 ] += 15f;
                ChrState[ 149 ] += 15f;
            }
            if( 630 <= GameContext.Options.RewardStage )
            {
                ChrState[ 148 ] += 15f;
                ChrState[ 149 ] += 15f;
            }
            if( 635 <= GameContext.Options.RewardStage )
            {
                ChrState[ 148 ] += 15f;
                ChrState[ 149 ] += 15f;
            }
            if( 640 <= GameContext.Options.RewardStage )
            {
                ChrState[ 148 ] += 15f;
                ChrState[ 149 ] += 15f;
            }

            if( 645 <= GameContext.Options.RewardStage )
            {
                ChrState[ 148 ] += 20f;
                ChrState[ 149 ] += 20f;
            }
            if( 650 <= GameContext.Options.RewardStage )
            {
                ChrState[ 148 ] += 30f;
                ChrState[ 149 ] += 30f;
            }
        }

        upgradeLevel = StatManager.Instance.BaseSlot[ 3 ];
        attrValue = GameDataTables.Instance.GetUpgradeStatsToAttrValue(3, upgradeLevel);
        // The upgrade value is added to a fixed base of 0.05 here, and to 0.2 for stat 4 below.
        ChrState[ 3 ] = 0.05f + attrValue;

        upgradeLevel = StatManager.Instance.BaseSlot[ 4 ];
        attrValue = GameDataTables.Instance.GetUpgradeStatsToAttrValue(4, upgradeLevel);
        ChrState[ 4 ] = 0.2f + attrValue;

        ChrState[ 30 ] = 1f;
        upgradeLevel = StatManager.Instance.BaseSlot[ 41 ];
        attrValue = GameDataTables.Instance.GetUpgradeStatsToAttrValue(41, upgradeLevel);
        ChrState[ 41 ] = attrValue;

        upgradeLevel = StatManager.Instance.BaseSlot[ 6 ];
        attrValue = GameDataTables.Instance.GetUpgradeStatsToAttrValue(6, upgradeLevel);
        ChrState[ 6 ] = attrValue;

        upgradeLevel = StatManager.Instance.BaseSlot[ 44 ];
        attrValue = GameDataTables.Instance.GetUpgradeStatsToAttrValue(44, upgradeLevel);
        ChrState[ 44 ] = attrValue;

        ChrState[ 40 ] = 1f;
        upgradeLevel = StatManager.Instance.MainSlot[18];
        attrValue = GameDataTables.Instance.GetUpgradeStatsToAttrValue(18, upgradeLevel);
        ChrState[ 18 ] = attrValue;

        upgradeLevel = StatManager.Instance.MainSlot[19];
        attrValue = GameDataTables.Instance.GetUpgradeStatsToAttrValue(19, upgradeLevel);
        ChrState[ 19 ] = attrValue;

        upgradeLevel = StatManager.Instance.MainSlot[20];
        attrValue = GameDataTables.Instance.GetUpgradeStatsToAttrValue(20, upgradeLevel);
        ChrState[ 20 ] = attrValue;

        upgradeLevel = StatManager.Instance.MainSlot[21];
        attrValue = GameDataTables.Instance.GetUpgradeStatsToAttrValue(21, upgradeLevel);
        ChrState[ 21 ] = attrValue;

        // Stats 18 to 21 each gain RewardStage, capped at 650. Example: stage 300 adds 300 and
        // stage 700 adds 650; stage 650 itself takes the else branch and still adds 650.
        if (650 < GameContext.Options.RewardStage)
        {
            ChrState[18] += 650f;
            ChrState[19] += 650f;
            ChrState[20] += 650f;
            ChrState[21] += 650f;
        }
        else
        {
            ChrState[18] += GameContext.Options.RewardStage;
            ChrState[19] += GameContext.Options.RewardStage;
            ChrState[20] += GameContext.Options.RewardStage;
            ChrState[21] += GameContext.Options.RewardStage;
        }
        ChrState[67] = 0.5f;

        ChrState[115] = 0.2f;

        ChrState[101] = 1f;

    }
    
	/// <summary>
	/// Capacity is stored in GameContext.Options.ShopLevel, so reads and writes go to that option;
	/// GetEmptyCnt and IsSkillFull both check against it.
	/// </summary>
	public int Capacity
    {
		get
		{ 
			return GameContext.Options.ShopLevel;
		}
		set 
		{
			GameContext.Options.ShopLevel = value;
		}
	}

	/// <summary>
	/// Only stores the mode and category; nothing is re-sorted until SortItem runs.
	/// </summary>
	public void SetDisplayMode(ItemDisplayMode displayMode, int category = 0)
	{
		showMode = displayMode;
		filterCategory = category;
	}

	/// <summary>
	/// Stores the new filter and both cursors, clears isSorted and dirtyFlag, then sorts at once so
	/// the sorted list matches the new settings.
	/// </summary>
	public void SortItemByCategory(ItemFilter EListType, int E, int G, int M)
	{
		sortFilter = EListType;
		categoryFilter = E;
		cursorA = G;
		cursorB = M;
		isSorted = false;
		dirtyFlag = false;
		SortItem();
	}


    public Item GetRandomTrophyBox(int minGrade, int maxGrade)
    {
        // Ten entries, seven of 20 and three of 45, so Random.Range(0, 10) picks index 20 with 70%
        // and 45 with 30% odds.
        List<int> LimitTable = new List<int>();
        LimitTable.Add( 20 );
        LimitTable.Add( 20 );
        LimitTable.Add( 20 );
        LimitTable.Add( 45 );
        LimitTable.Add( 20 );
        LimitTable.Add( 20 );

        LimitTable.Add( 20 );
        LimitTable.Add( 45 );
        LimitTable.Add( 20 );
        LimitTable.Add( 45 );

        int itemIndex = LimitTable[ UnityEngine.Random.Range( 0, LimitTable.Count ) ];
        return GetRandomItemByGem( itemIndex, minGrade, maxGrade);
    }

    /// <summary>
    /// Here 45 fills three of five entries (60%) and 20 fills two (40%), and the grade is chosen
    /// differently for each.
    /// </summary>
    public Item GetRandomTrophyBox2(int minGrade, int maxGrade)
    {
        List<int> LimitTable = new List<int>();
        LimitTable.Add( 45 );
        LimitTable.Add( 20 );
        LimitTable.Add( 45 );
        LimitTable.Add( 20 );
        LimitTable.Add( 45 );

        int itemIndex = LimitTable[ UnityEngine.Random.Range( 0, LimitTable.Count ) ];
        int grade = minGrade;
        // For index 45 the grade is maxGrade on a roll below 20 out of 100, which is 20% of the
        // time, and minGrade otherwise.
        if( 45 == itemIndex )
        {
            float roll = UnityEngine.Random.Range( 0f, 100f );
            if( roll < 20f )
                grade = maxGrade;
            else
                grade = minGrade;
        }
        else
        {
            grade = GameDataTables.Instance.GetRandomGradeByGem( minGrade, maxGrade );
        }

        // Tier 0 is passed explicitly for both branches.
        return _GetRandomAllItem(itemIndex, grade, 0);
    }

    /// <summary>
    /// Picks index 1, 2 or 3 with equal odds.
    /// </summary>
    public Item GetRandomHighWeapon(int minGrade, int maxGrade)
    {
        int itemIndex = 0;
        List<int> LimitTable = new List<int>();
        LimitTable.Add( 1 );
        LimitTable.Add( 2 );
        LimitTable.Add( 3 );
        itemIndex = LimitTable[ UnityEngine.Random.Range( 0, LimitTable.Count ) ];

        // The grade is rolled once and then passed as both bounds, so GetRandomItem receives a
        // single fixed grade.
        minGrade = GameDataTables.Instance.GetRandomGrade( minGrade, maxGrade );
        maxGrade = minGrade;
        return GetRandomItem(itemIndex, minGrade, maxGrade);
    }

    public Item GetRandomWeapon(int[] gradeRates, int itemIndex, int difficulty)
    {
        // An itemIndex of zero or below means any of 1, 2 or 3, chosen evenly; a positive value is
        // kept as given.
        if( 0 >= itemIndex )
        {
            List<int> LimitTable = new List<int>();
            LimitTable.Add(1);
            LimitTable.Add(2);
            LimitTable.Add(3);
            itemIndex = LimitTable[ UnityEngine.Random.Range( 0, LimitTable.Count ) ];
        }

        int grade = GameDataTables.Instance.GetRandomGradeByComposition(gradeRates);
        return _GetRandomItemForComposition(itemIndex, grade, difficulty );
    }

    public Item GetRandomNecklace(int[] gradeRates, int difficulty)
    {
        // The grade is drawn from gradeRates, and the index is always 70.
        int grade = GameDataTables.Instance.GetRandomGradeByComposition(gradeRates);

        return _GetRandomItemForComposition(70, grade, difficulty);
    }

    /// <summary>
    /// Returns null when GameDataTables has no id list for this grade and itemIndex.
    /// </summary>
    private Item _GetRandomFilteredItem(int itemIndex, int grade, int tier = 0)
    {
        List<int> LimitTable = null;
        if (!GameDataTables.Instance.IdListsByLevelA[grade].TryGetValue(itemIndex, out LimitTable))
        {
            return null;
        }

        List<int> candidates = new List<int>();
        ItemData itemData = null;
        for (int i = 0; i < LimitTable.Count; ++i)
        {
            // An id is dropped when it is missing from ItemsById, is locked, craftable or new, or
            // has a Tier equal to the tier argument; the rest stay candidates.
            if( !GameDataTables.Instance.ItemsById.TryGetValue( LimitTable[ i ], out itemData ) )
                continue;

            if( itemData.IsLocked )
                continue;

            if( itemData.IsCraftable )
                continue;

            if( itemData.IsNew )
                continue;

            if( itemData.Tier == tier )
                continue;
            
            candidates.Add(LimitTable[i]);
        }
        
        // Picks one remaining candidate with equal odds and creates it at the requested grade.
        return _CreateItem(candidates[UnityEngine.Random.Range(0, candidates.Count)], grade);
    }

    /// <summary>
    /// Unknown indices give null; known ones are always created at grade 1.
    /// </summary>
    public Item CreateItemByIndex(int index)
    {
        if (GameDataTables.Instance.ItemsById.ContainsKey(index))
        {
            return _CreateItem(index, 1);
        }
        return null;
    }

    /// <summary>
    /// Always creates item index 16 at grade 5.
    /// </summary>
    public Item CreateRewardItem()
    {
        return _CreateItem(16, 5);
    }

    private long _GenerateUniqueKey()
    {
        return GameContext.GenerateUniqueKey();
    }

    /// <summary>
    /// Free inventory slots; the result goes negative when items.Count is above Capacity.
    /// </summary>
    public int GetEmptyCnt()
    {
        return Capacity - items.Count;
    }

    public int GetItemCount()
    {
        return items.Count;
    }

    public bool IsSkillFull()
    {
        // Skill items are limited by the same Capacity value as regular items.
        return Capacity <= skillItems.Count;
    }

    /// <summary>
    /// Adds each eligible skill's Key to the packet, adds 50000 to the price, and removes the skill
    /// from skillItems straight away. Example: three marked skills with one locked give two keys
    /// and 100000.
    /// </summary>
    public int SelectSellPrice(MessageDef.Send_Msg_C_SellSkills packet)
    {
        int price = 0;
        Item skill = null;
        // Walking backward keeps the loop valid while Remove shrinks the list during iteration.
        for (int i = skillItems.Count - 1; 0 <= i; --i)
        {
            skill = skillItems[i];
            if (skill.IsLocked)
                continue;

            if (skill.IsEquipped)
                continue;

            // Only skills that are unlocked, unequipped and marked are sold; the rest are left in
            // place.
            if (!skill.IsMarked)
                continue;

            packet.skills.Add(skill.Key);
            price += 50000;
            skillItems.Remove(skill);
        }
        return price;
    }

    /// <summary>
    /// Returns false without changing any array when the item's category has no attribute list or
    /// an empty one.
    /// </summary>
    private bool _SetRandomAttr(int itemIndex, int grade, bool isPrimary, float legendBonus, ref AttrEntry[] mainAttrs, ref AttrEntry[] legendAttrs, ref AttrEntry[] baseAttrs)
    {
        int category = GameDataTables.Instance.GetItemIndexToCategory(itemIndex);
        List<ItemModifier> attrInfos = null;
        if (!GameDataTables.Instance.AttrInfosById.TryGetValue(category, out attrInfos))
        {
            return false;
        }

        // A fresh copy of the list is passed on, so changes made through attrInfos stay off the
        // cached table list.
        attrInfos = new List<ItemModifier>(attrInfos);
        if (attrInfos.Count <= 0)
        {
            return false;
        }

        // isPrimary only changes the second argument to SetMainAttr, 1 or 2; all other arguments
        // are the same.
        if (isPrimary)
            SetMainAttr(itemIndex, 1, 4, GameContext.Options.RewardStage, grade, 0f, attrInfos, ref mainAttrs);
        else
            SetMainAttr(itemIndex, 2, 4, GameContext.Options.RewardStage, grade, 0f, attrInfos, ref mainAttrs);

        // Legend attributes are added only at grade 4 or above.
        if (4 <= grade)
        {
            SetLegendAttr(category, legendBonus, ref legendAttrs);
        }

        // The method's result is that of SetBaseAttr alone.
        return SetBaseAttr(itemIndex, grade, 0.5f, 0.01f, attrInfos, ref baseAttrs);
    }

    /// <summary>
    /// Performs the same category lookup and list copy as _SetRandomAttr but fills only the main
    /// attributes, using its own fixed arguments.
    /// </summary>
    public bool GetMainAttr(int itemIndex, int grade, ref AttrEntry[] attrs)
    {
        int category = GameDataTables.Instance.GetItemIndexToCategory(itemIndex);
        List<ItemModifier> attrInfos = null;
        if (!GameDataTables.Instance.AttrInfosById.TryGetValue(category, out attrInfos))
        {
            return false;
        }

        attrInfos = new List<ItemModifier>(attrInfos);
        if (attrInfos.Count <= 0)
        {
            return false;
        }

        return SetMainAttr(itemIndex, 0, 0, GameContext.Options.RewardStage, grade, 1953f, attrInfos, ref attrs);
    }

    /// <summary>
    /// Always overwrites attrs[0] and returns true; attrs must have at least one element.
    /// </summary>
    public bool GetDefaultAttr(int category, int grade, ref AttrEntry[] attrs)
    {
        switch (category)
        {
        // Categories 1 to 3 get Tier 1 and Amount 50, and every other category gets Tier 10 and
        // Amount 30.
        case 1 :
        case 2 :
        case 3 :
            attrs[0] = new AttrEntry();
            attrs[0].Tier = 1;
            attrs[0].Amount = 50f;
            break;
        default :
            attrs[0] = new AttrEntry();
            attrs[0].Tier = 10;
            attrs[0].Amount = 30f;
            break;
        }
        return true;
    }

    /// <summary>
    /// Picks a random modifier from the pool for the category and writes it into attrs[0].
    /// </summary>
    private bool SetLegendAttr(int category, float bonus, ref AttrEntry[] attrs)
    {
        int pick = 0;
        ItemModifier modifier = null;
        // A category not listed here leaves modifier null, so attrs is not touched, though the
        // method still returns true.
        switch (category)
        {
        case 1 :
        case 2 :
        case 3 :
            if (attrs[0] == null)
                attrs[0] = new AttrEntry();
            pick = UnityEngine.Random.Range(0, GameDataTables.Instance.AttributeValuesA.Count);
            modifier = GameDataTables.Instance.AttributeValuesA[pick];
            break;
        case 20 :
        case 21 :
        case 22 :
        case 23 :
        case 30 :
        case 40 :
        case 45 :
        case 50 :
        case 60 :
            if (attrs[0] == null)
                attrs[0] = new AttrEntry();
            pick = UnityEngine.Random.Range(0, GameDataTables.Instance.AttributeValuesB.Count);
            modifier = GameDataTables.Instance.AttributeValuesB[pick];
            break;
        case 70 :
            if (attrs[0] == null)
                attrs[0] = new AttrEntry();
            pick = UnityEngine.Random.Range(0, GameDataTables.Instance.AttributeValuesC.Count);
            modifier = GameDataTables.Instance.AttributeValuesC[pick];
            break;
        }

        if (modifier != null)
        {
            attrs[0].Tier = modifier.Kind;
            // The lower bound is raised by bonus times MaxValue. Example: MinValue 10, MaxValue 20
            // and bonus 0.25 give a roll between 15 and 20.
            attrs[0].Amount = UnityEngine.Random.Range(modifier.MinValue + bonus * modifier.MaxValue, modifier.MaxValue);
            // modifier.Tier sets the number of decimal places kept after rounding.
            attrs[0].Amount = (float)System.Math.Round((double)attrs[0].Amount, modifier.Tier);
        }
        return true;
    }

    /// <summary>
    /// Clears the current occupant of slot 10 first so only one necklace stays equipped, then
    /// recomputes stats.
    /// </summary>
    private bool EquipNecklace(EquipmentItem ItemItem)
    {
        UnequipItem(equipSlotItems[10]);
        ItemItem.MainSlot = EquipSlot.Necklace;
        equipSlotItems[10] = ItemItem;
        UpdateStat();
        return true;
    }

    private bool EquipBook(EquipmentItem ItemItem)
    {
        // Equipping is refused when slot 1 holds a category 2 or 3 item; in that case slot 2 and
        // the stats are left unchanged.
        if (equipSlotItems[1] != null)
        {
            int category = equipSlotItems[1].GetCategory();
            if (category == 2 || category == 3)
                return false;
        }

        UnequipItem(equipSlotItems[2]);
        ItemItem.MainSlot = EquipSlot.Book;
        equipSlotItems[2] = ItemItem;
        UpdateStat();
        return true;
    }

    /// <summary>
    /// Each itemIndex owns three consecutive collection stats, and grade 1, 2 or 3 picks which one
    /// grows. Example: index 53 at grade 2 adds 0.001 to stat 217; other grades or indices add
    /// nothing.
    /// </summary>
    private void _CollectionStatWeaponLegendAttr( int grade, int itemIndex )
    {
        if( 1 == grade )
        {
            switch(itemIndex)
            {
            case 52 :
                collectionStats[ 210 ] += 0.001f;
                break;
            case 54 :
                collectionStats[ 213 ] += 0.001f;
                break;
            case 53 :
                collectionStats[ 216 ] += 0.001f;
                break;
            case 56 :
                collectionStats[ 219 ] += 0.001f;
                break;
            case 57 :
                collectionStats[ 222 ] += 0.001f;
                break;
            case 7 :
                collectionStats[ 225 ] += 0.002f;
                break;
            case 45 :
                collectionStats[ 228 ] += 0.004f;
                break;
            }
        }
        else if( 2 == grade )
        {
            switch( itemIndex )
            {
            case 52 :
                collectionStats[ 211 ] += 0.001f;
                break;
            case 54 :
                collectionStats[ 214 ] += 0.001f;
                break;
            case 53 :
                collectionStats[ 217 ] += 0.001f;
                break;
            case 56 :
                collectionStats[ 220 ] += 0.001f;
                break;
            case 57 :
                collectionStats[ 223 ] += 0.001f;
                break;
            case 7 :
                collectionStats[ 226 ] += 0.002f;
                break;
            case 45 :
                collectionStats[ 229 ] += 0.004f;
                break;
            }
        }
        else if( 3 == grade )
        {
            switch(itemIndex)
            {
            case 52 :
                collectionStats[ 212 ] += 0.001f;
                break;
            case 54 :
                collectionStats[ 215 ] += 0.001f;
                break;
            case 53 :
                collectionStats[ 218 ] += 0.001f;
                break;
            case 56 :
                collectionStats[ 221 ] += 0.001f;
                break;
            case 57 :
                collectionStats[ 224 ] += 0.001f;
                break;
            case 7 :
                collectionStats[ 227 ] += 0.003f;
                break;
            case 45 :
                collectionStats[ 230 ] += 0.004f;
                break;	
            }
        }
    }

    /// <summary>
    /// attr is used directly as the stat index: 17 gains 0.001, while 9 and 18 to 21 gain 1; any
    /// other value is ignored.
    /// </summary>
    private void _CollectionStatProtectiveGearLegendAttr( int attr )
    {
        switch(attr)
        {
        case 17 :
            collectionStats[attr] += 0.001f;
            break;
        case 18 :
        case 19 :
        case 20 :
        case 21 :
        case 9 :
            collectionStats[attr] += 1;
            break;
        }
    }

    /// <summary>
    /// Comparer for sorting where a negative result puts A first. Stackable items come first, then
    /// each check runs in turn and the first non-zero result decides.
    /// </summary>
    int SortCompareDescending(Item ItemItemA, Item ItemItemB)
    {
        int result = 0;
        if (ItemItemA.IsStackable2 && !ItemItemB.IsStackable2)
        {
            return -1;
        }
        if (!ItemItemA.IsStackable2 && ItemItemB.IsStackable2)
        {
            return 1;
        }

        result = _SortCodition_LockToTop(ItemItemA, ItemItemB);
        if (0 != result)
            return result;

        result = _SortCodition_Equip(ItemItemA, ItemItemB);
        if (0 != result)
            return result;

        result = _SortCodition_Level(ItemItemA, ItemItemB);
        if (0 != result)
            return result;

        result = _SortCodition_MainAttrValue(ItemItemA, ItemItemB);
        if (0 != result)
            return result;

        result = _SortCodition_Index(ItemItemA, ItemItemB);
        if (0 != result)
            return result;

        return 0;
    }

    /// <summary>
    /// Equipped items sort ahead of unequipped ones; a pair that is both equipped or both
    /// unequipped ties.
    /// </summary>
    int _SortCodition_Equip(Item ItemItemA, Item ItemItemB)
    {
        if (ItemItemA.IsEquipped && !ItemItemB.IsEquipped)
        {
            return -1;
        }
        if (ItemItemB.IsEquipped && !ItemItemA.IsEquipped)
        {
            return 1;
        }

        return 0;
    }

    /// <summary>
    /// Higher Index comes first. Example: A with Index 5 and B with Index 3 gives -1, so A goes
    /// ahead.
    /// </summary>
    int _SortCodition_Index(Item ItemItemA, Item ItemItemB)
    {
        if (ItemItemB.Index < ItemItemA.Index)
        {
            return -1;
        }
        if (ItemItemA.Index < ItemItemB.Index)
        {
            return 1;
        }
        return 0;
    }

    /// <summary>
    /// Clears IsMarked on regular items, skills and materials, which includes the flag
    /// SelectSellPrice checks.
    /// </summary>
    public void ResetSacrificeItem()
    {
        for( int i = 0; i < items.Count; ++i )
            items[ i ].IsMarked = false;

        for( int i = 0; i < skillItems.Count; ++i )
            skillItems[ i ].IsMarked = false;

        for( int i = 0; i < materials.Count; ++i )
            materials[ i ].IsMarked = false;
    }
    
    #region public void function

    /// <summary>
    /// Empty body; calling it has no effect.
    /// </summary>
    public void OpenItemUI()
    {
    }

    /// <summary>
    /// Count of sortedItems, the upper bound for GetSortedItem indices.
    /// </summary>
    public int GetSortedItemCnt()
    {
        return sortedItems.Count;
    }

    #endregion
}
