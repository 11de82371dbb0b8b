/*
 * Manages the collection side of the inventory and the helpers around it. SetCollectionItem moves
 * items between the items list and the collectionItems dictionary, which is keyed by item Index.
 * UpdateCollectionStat sums the collected items into the collectionStats table, and
 * SortCollectionItemsAttrs turns the positive entries of that table into attrBuffer entries, so it
 * must run after UpdateCollectionStat to show current values. The other methods build random items
 * from GameDataTables data, put items into fixed equipSlotItems positions and then call
 * UpdateStat, and supply comparison functions for sorting. Randomness comes from the int overload
 * of UnityEngine.Random.Range, whose upper bound is exclusive.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class ItemInventory
{
    /// <summary>
    /// Stores collectionState in the matched item's StackCount and may move the item. State 0 moves
    /// it from collectionItems back into items. State 1 moves it from items into collectionItems
    /// when HasUniqueKey(uniqueKey) is true; otherwise it only relabels a matching item already in
    /// collectionItems. State 2 only relabels inside collectionItems. Any other state, or a key
    /// that matches nothing, changes nothing.
    /// </summary>
    public void SetCollectionItem( long uniqueKey, int collectionState )
    {
        Item item = null;
        if ( collectionState == 0 )
        {
            foreach ( KeyValuePair< int, Item > iter in collectionItems )
            {
                item = iter.Value;
                if ( uniqueKey == item.Key )
                {
                    item.StackCount = collectionState;
                    items.Add( item );
                    // The item is removed from collectionItems while that dictionary is being
                    // enumerated. The break right after matters, because advancing the foreach
                    // after the removal would throw InvalidOperationException.
                    collectionItems.Remove( item.Index );
                    break;
                }
            }
        }
        else if ( collectionState == 1 )
        {
            if ( HasUniqueKey( uniqueKey ) )
            {
                for ( int i = 0; i < items.Count; ++i )
                {
                    item = items[ i ];
                    if ( uniqueKey == item.Key )
                    {
                        item.StackCount = collectionState;
                        // Dictionary.Add throws ArgumentException if collectionItems already holds
                        // an entry with the same Index, so each Index can be in the collection
                        // only once.
                        collectionItems.Add( item.Index, item );
                        // RemoveAt shifts the later entries down. The loop stops right away, so no
                        // shifted index is visited.
                        items.RemoveAt( i );
                        break;
                    }
                }
            }
            else
            {
                // This path runs when HasUniqueKey is false. The item is expected to be in the
                // collection already, and only its state is rewritten.
                foreach ( KeyValuePair< int, ItemInventory.Item > iter in collectionItems )
                {
                    item = iter.Value;
                    if ( uniqueKey == item.Key )
                    {
                        item.StackCount = collectionState;
                        break;
                    }
                }
            }
        }
        else if ( collectionState == 2 )
        {
            foreach ( KeyValuePair< int, Item > iter in collectionItems )
            {
                item = iter.Value;
                if ( uniqueKey == item.Key )
                {
                    item.StackCount = collectionState;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Passes kind and value to the client handler's SendHack and then calls ApplicationQuitDelay
    /// with 1f. Every call to this method is followed by that quit request.
    /// </summary>
    public void SendHack( int kind, int value )
    {
        GameContext.ClientHandler.SendHack( kind, value );
        GameContext.ClientHandler.ApplicationQuitDelay( 1f );
    }

    public bool GetChangeAttrByHerb( ItemInventory.EquipmentItem item, ref ItemInventory.AttrEntry[] attrInfos )
    {
        // The two rates go into the same argument positions that GetChangeAttrByMaterial fills
        // with a minimum-value rate and a rare-attribute rate. Here they are fixed at 0.25 and
        // 0.005.
        return _SetChangeAttrByHold( item, 0.25f, 0.005f, ref attrInfos );
    }

    public string GetCapacityString()
    {
        // With 12 items and a Capacity of 40 this gives "12 / 40". The #0 format always shows at
        // least one digit, so an empty inventory shows "0 / 40".
        string ret = string.Format( "{0:#0} / {1:#0}", items.Count, Capacity );
        return ret;
    }

    /// <summary>
    /// Refuses the quiver and returns false when slot 1 holds an item of category 1 or 2. Otherwise
    /// it swaps the new item into the Quiver slot and recalculates stats.
    /// </summary>
    private bool EquipQuiver( ItemInventory.EquipmentItem item )  // Quiver 
    {
        // Slot 1 is read by a literal index here, while the Quiver slot below is reached through
        // EquipSlot.
        ItemInventory.Item weapon = equipSlotItems[ 1 ];
        if ( weapon != null )
        {
            int weaponCategory = weapon.GetCategory();
            if ( weaponCategory == 1 || weaponCategory == 2 )
            {
                return false;
            }
        }

        // The current occupant of the Quiver slot is passed as it stands, which is null when the
        // slot is empty.
        UnequipItem( equipSlotItems[ (int)EquipSlot.Quiver ] );
        item.MainSlot = EquipSlot.Quiver;
        equipSlotItems[ (int)EquipSlot.Quiver ] = item;

        UpdateStat();

        return true;
    }

    // 컨텐츠별 정렬.
    public void SortItemByContents( ItemInventory.ItemFilter contentsType, int contentsValue, int motionOrder )
    {
        // This overload passes false for both trailing flags of the five-argument
        // SortItemByContents.
        SortItemByContents( contentsType, contentsValue, motionOrder, false, false );
    }

    public bool GetChangeAttrByTest( ItemInventory.EquipmentItem item, ref ItemInventory.AttrEntry[] attrInfos )    // 검사기
    {
        // Uses the same call as the herb variant with higher fixed rates: 0.8 for the first rate
        // and 0.01 for the second.
        return _SetChangeAttrByHold( item, 0.8f, 0.01f, ref attrInfos );
    }

    /// <summary>
    /// Runs only on an empty items list. It creates and equips a default weapon taken from item id
    /// 20000, then adds skill items whose Code equals "triplestrike".
    /// </summary>
    public void DefaultWeapon()  // 기본 무기 세팅.
    {
        if ( 0 < items.Count )
        {
            return;
        }

        EquipmentItem defaultWeapon = new ItemInventory.EquipmentItem();
        // The out argument writes straight into the Info field. If id 20000 is missing, the weapon
        // is neither added nor equipped, but the skill step below still runs.
        if ( GameDataTables.Instance.ItemsById.TryGetValue( 20000, out defaultWeapon.Info ) )
        {
            // Main attributes come from the category and grade defaults before the item is added
            // and equipped.
            GetDefaultAttr( defaultWeapon.GetCategory(), defaultWeapon.Grade, ref defaultWeapon.MainAttrs );

            AddItem( defaultWeapon, true );
            EquipItem( defaultWeapon );
        }

        // One SkillItem instance is created before the loop. Each match overwrites its Data and
        // adds it again, so the same object is added once per match.
        SkillItem skill = new SkillItem();
        // The scan starts at index 1, so the entry at index 0 of EquipmentById is never compared.
        for ( int i = 1; i < GameDataTables.Instance.EquipmentById.Count; i++ )
        {
            if ( GameDataTables.Instance.EquipmentById[ i ].Code.CompareTo( "triplestrike" ) == 0 )
            {
                skill.Data = GameDataTables.Instance.EquipmentById[ i ];
                AddItem( skill, true );
            }
        }
    }

    public void Test()
    {
        return;
    }

    /// <summary>
    /// Builds an EquipmentItem from an item id and grade, and returns null if the id is unknown or
    /// attribute generation fails. The grade is cast to byte, so a value above 255 wraps.
    /// </summary>
    private ItemInventory.Item _CreateItem( int itemId, int grade )
    {
        EquipmentItem item = new EquipmentItem();
        item.Grade = (byte)grade;
        if ( GameDataTables.Instance.ItemsById.TryGetValue( (int)itemId, out item.Info ) == false )
        {
            return null;
        }

        // Items whose data has IsEquipped set get their attributes from _SetRandomAttrForEvent.
        // All other items go through _SetRandomAttr, which fills the main, legend and sub
        // attribute arrays together.
        if ( item.Info.IsEquipped )  // 이벤트 아이템.
        {
            if ( _SetRandomAttrForEvent( item, false, 0f ) == false )
            {
                return null;
            }
        }
        else
        {
            if ( _SetRandomAttr( item.Index, item.Grade, false, 0f, ref item.MainAttrs, ref item.LegendAttrs, ref item.SubAttrs ) == false )
            {
                return null;
            }
        }

        return item;
    }

    public ItemInventory.Item GetRandomCostume( int itemId, int gradeMin, int gradeMax )  // 이템코드 지정.
    {
        // Range excludes gradeMax, so gradeMin 2 and gradeMax 5 yield a grade of 2, 3 or 4. The
        // grade is drawn even when the id check below fails and null is returned.
        int itemGrade = UnityEngine.Random.Range( gradeMin, gradeMax );

        if ( GameDataTables.Instance.ItemsById.ContainsKey( itemId ) )
        {
            return _CreateItem( itemId, itemGrade );
        }

        return null;
    }

    public int GetItemCnt()
    {
        return items.Count;
    }

    public bool IsCollectionSelectedItem( ItemInventory.Item item )
    {
        // A linear scan of attrSourceItems that returns true on the first entry equal to item
        // under the == operator.
        for ( int i = 0; i < attrSourceItems.Count; ++i )
        {
            if ( attrSourceItems[ i ] == item )
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Rebuilds selectedAttrs from scratch. For each source item in list order, it adds the main
    /// attributes, then the sub attributes, then the legend attributes.
    /// </summary>
    public void SortCollectionSelectedItemsAttrs()
    {
        EquipmentItem item = null;
        selectedAttrs.Clear();

        for ( int i = 0; i < attrSourceItems.Count; ++i )
        {
            // A null entry survives the explicit cast and is skipped. A non-null entry that is not
            // an EquipmentItem would make the cast throw InvalidCastException.
            item = (EquipmentItem)attrSourceItems[ i ];
            if ( item == null )
            {
                continue;
            }
            AddSelectedAttr( item.MainAttrs );
            AddSelectedAttr( item.SubAttrs );
            AddSelectedAttr( item.LegendAttrs );
        }
    }

    /// <summary>
    /// Works like _CreateItem, but the attributes come from GetItemInfoInWorld, which uses the
    /// current game mode. It returns null only when the id is unknown.
    /// </summary>
    public Item ApplyItem( int itemId, int grade )
    {
        EquipmentItem newItem = new EquipmentItem();
        newItem.Grade = (byte)grade;
        if ( GameDataTables.Instance.ItemsById.TryGetValue( (int)itemId, out newItem.Info ) == false )
        {
            return null;
        }

        // The bool result is not checked, so newItem is returned whether or not its attributes
        // were filled.
        GetItemInfoInWorld( ref newItem );

        return newItem;
    }

    /// <summary>
    /// The getter returns the array itself, so callers write into the same slots these methods use.
    /// The setter replaces the whole array.
    /// </summary>
    public Item[] EquipSlotItems { get { return equipSlotItems; } set { equipSlotItems = value; } }

    /// <summary>
    /// Sort order for items: nulls last; IsStackable2 items first; then lock state; equipped items
    /// before unequipped ones; then quality or inventory membership; Grade and Grade2 from high to
    /// low; Index from low to high; and finally the main attribute value from high to low.
    /// </summary>
    int SortCompareSetItem( ItemInventory.Item item0, ItemInventory.Item item1 )
    {
        int ret = 0;
        // A null item0 returns 1 even when item1 is also null.
        if ( item0 == null )
        {
            return 1;
        }

        if ( item1 == null )
        {
            return -1;
        }

        if ( item0.IsStackable2 == true && item1.IsStackable2 == false )
        {
            return -1;
        }

        if ( item0.IsStackable2 == false && item1.IsStackable2 == true )
        {
            return 1;
        }

        ret = _SortCodition_LockToTop( item0, item1 );  // 잠김 상태 정렬.
        if ( ret != 0 )
        {
            return ret;
        }

        if ( item0.IsEquipped == true && item1.IsEquipped == false )
        {
            return -1;
        }

        if ( item1.IsEquipped == true && item0.IsEquipped == false )
        {
            return 1;
        }

        // Both items are cast to EquipmentItem here, so IsInventoryItem being true must mean the
        // object really is an EquipmentItem.
        if ( item0.IsInventoryItem == true && item1.IsInventoryItem == true )
        {
            EquipmentItem item0Arm = (EquipmentItem)item0;
            EquipmentItem item1Arm = (EquipmentItem)item1;
            // When both qualities are positive, the lower quality sorts first. For example,
            // qualities 2 and 5 give -1, so the item with quality 2 comes first.
            if ( 0 < item0Arm.Info.Quality && 0 < item1Arm.Info.Quality )
            {
                if ( item0Arm.Info.Quality < item1Arm.Info.Quality )
                {
                    return -1;
                }
                else if ( item1Arm.Info.Quality < item0Arm.Info.Quality )
                {
                    return 1;
                }
            }
            else
            {
                // When only one quality is positive, that item goes first. For example, quality 3
                // against quality 0 returns -1 for item0. Equal qualities fall through to the
                // grade checks.
                if ( 0 < item0Arm.Info.Quality && item1Arm.Info.Quality < item0Arm.Info.Quality )
                {
                    return -1;
                }

                if ( 0 < item1Arm.Info.Quality && item0Arm.Info.Quality < item1Arm.Info.Quality )
                {
                    return 1;
                }
            }
        }
        else
        {
            if ( item0.IsInventoryItem == true && item1.IsInventoryItem == false )
            {
                return -1;
            }

            if ( item0.IsInventoryItem == false && item1.IsInventoryItem == true )
            {
                return 1;
            }
        }

        // Returning 1 when item0 has the lower Grade puts higher grades first. For example, grade
        // 4 comes before grade 2.
        if ( item0.Grade < item1.Grade )
        {
            return 1;
        }
        else if ( item1.Grade < item0.Grade )
        {
            return -1;
        }

        if ( item0.Grade2 < item1.Grade2 )
        {
            return 1;
        }
        else if ( item1.Grade2 < item0.Grade2 )
        {
            return -1;
        }

        // Index is compared in the opposite direction from Grade, so the lower Index comes first.
        if ( item0.Index < item1.Index )
        {
            return -1;
        }
        else if ( item1.Index < item0.Index )
        {
            return 1;
        }

        if ( item0.GetMainAttrValue() < item1.GetMainAttrValue() )
        {
            return 1;
        }
        else if ( item1.GetMainAttrValue() < item0.GetMainAttrValue() )
        {
            return -1;
        }

        return 0;
    }

    /// <summary>
    /// Switches the display mode, resets filterCategory to 0 and re-sorts with the stored settings.
    /// </summary>
    public void SortItemByShow( ItemDisplayMode motion )
    {
        showMode = motion;
        filterCategory = 0;
        SortItem();
    }

    /// <summary>
    /// Clears all equip slots and rebuilds them from the HasEquipment flag on items and skillItems.
    /// When two items claim the same MainSlot, the later one wins, and skill items are written
    /// after regular items.
    /// </summary>
    void UpdateEquipState()
    {
        for ( int part = 0; part < equipSlotItems.Length; ++part )
        {
            equipSlotItems[ part ] = null;
        }

        for ( int i = 0; i < items.Count; ++i )
        {
            if ( items[ i ].HasEquipment == false )
            {
                continue;
            }

            equipSlotItems[ (int)items[ i ].MainSlot ] = items[ i ];
        }

        for ( int i = 0; i < skillItems.Count; ++i )
        {
            if ( skillItems[ i ].HasEquipment == false )
            {
                continue;
            }

            equipSlotItems[ (int)skillItems[ i ].MainSlot ] = skillItems[ i ];
        }
    }

    public bool GetChangeAttrByMaterial( ItemInventory.EquipmentItem item, int sellBonusGold, ref ItemInventory.AttrEntry[] attrInfos )
    {
        // The minimum-value rate comes from the table for the given gold amount. The
        // rare-attribute rate is 0.009 only when sellBonusGold is exactly 4, and 0 otherwise.
        float attrMinValueRate = GameDataTables.Instance.GetAttrMinValueRateByGold( sellBonusGold );
        float rareAttrRate = sellBonusGold == 4 ? 0.009f : 0f;

        return _SetChangeAttrByHold( item, attrMinValueRate, rareAttrRate, ref attrInfos );
    }

    public ItemInventory.Item GetRandomItemForTouch( int itemId )  // 터치
    {
        // Delegates to _CreateItemEx with the fixed arguments 4 and 0.2.
        return _CreateItemEx( itemId, 4, 0.2f );
    }

    /// <summary>
    /// Recomputes collectionStats from scratch: every entry is zeroed, then each collected
    /// EquipmentItem adds to one entry chosen by its category. Most categories add Grade / 4; for
    /// example, grade 3 adds 0.75. Category 70 adds the full grade. Category 80 adds Grade / 2 to
    /// entry 148 and Grade / 4 to entry 149, so grade 4 adds 2 and 1. _LimitCollectionStat runs
    /// last, on the summed values.
    /// </summary>
    public void UpdateCollectionStat()  // 컬렉션 능력치 갱신
    {
        EquipmentItem item = null;

        for ( int i = 0; i < collectionStats.Count; ++i )
        {
            collectionStats[ i ] = 0f;
        }

        foreach ( KeyValuePair< int, Item > iter in collectionItems )
        {
            // A null value survives the cast and is skipped.
            item = (EquipmentItem)iter.Value;
            if ( item == null )
            {
                continue;
            }

            if ( item.GetCategory() == 1 )
            {
                // The cast to int and division by 4f give a float. Grade 1 adds 0.25 rather than
                // the 0 an integer division would give.
                collectionStats[ 166 ] += ( (int)item.Grade / 4f );
                // Only grade 4 items with a first legend attribute pass that attribute's Tier to
                // the legend helper. The category number 1, 2 or 3 is passed along with it.
                if ( item.Grade == 4 && item.LegendAttrs[ 0 ] != null )
                {
                    _CollectionStatWeaponLegendAttr( 1, item.LegendAttrs[ 0 ].Tier );
                }
            }
            else if ( item.GetCategory() == 2 )
            {
                collectionStats[ 167 ] += ( (int)item.Grade / 4f );
                if ( item.Grade == 4 && item.LegendAttrs[ 0 ] != null )
                {
                    _CollectionStatWeaponLegendAttr( 2, item.LegendAttrs[ 0 ].Tier );
                }
            }
            else if ( item.GetCategory() == 3 )
            {
                collectionStats[ 168 ] += ( (int)item.Grade / 4f );
                if ( item.Grade == 4 && item.LegendAttrs[ 0 ] != null )
                {
                    _CollectionStatWeaponLegendAttr( 3, item.LegendAttrs[ 0 ].Tier );
                }
            }
            else if ( item.GetCategory() == 20 )
            {
                collectionStats[ 231 ] += ( (int)item.Grade / 4f );
                if ( item.Grade == 4 && item.LegendAttrs[ 0 ] != null )
                {
                    _CollectionStatProtectiveGearLegendAttr( item.LegendAttrs[ 0 ].Tier );
                }
            }
            else if ( item.GetCategory() == 21 || item.GetCategory() == 22 || item.GetCategory() == 23 )
            {
                collectionStats[ 127 ] += ( (int)item.Grade / 4f );
                if ( item.Grade == 4 && item.LegendAttrs[ 0 ] != null )
                {
                    _CollectionStatProtectiveGearLegendAttr( item.LegendAttrs[ 0 ].Tier );
                }
            }
            else if ( item.GetCategory() == 30 || item.GetCategory() == 40 || item.GetCategory() == 45 || item.GetCategory() == 50 || item.GetCategory() == 60 )
            {
                collectionStats[ 10 ] += ( (int)item.Grade / 4f );
                if ( item.Grade == 4 && item.LegendAttrs[ 0 ] != null )
                {
                    _CollectionStatProtectiveGearLegendAttr( item.LegendAttrs[ 0 ].Tier );
                }
            }
            else if ( item.GetCategory() == 70 )  // Accessory1
            {
                // Unlike the other categories, category 70 adds the whole grade, so grade 4 adds
                // 4.
                collectionStats[ 11 ] += (int)item.Grade;
                if ( item.Grade == 4 && item.LegendAttrs[ 0 ] != null )
                {
                    _CollectionStatAccessoryLegendAttr( item.LegendAttrs[ 0 ].Tier );
                }
            }
            else if ( item.GetCategory() == 80 )  // Costume
            {
                collectionStats[ 148 ] += ( (int)item.Grade / 2f );
                collectionStats[ 149 ] += ( (int)item.Grade / 4f );
            }
        }

        _LimitCollectionStat();
    }

    // 방어구 중에 랜덤.
    public ItemInventory.Item GetRandomProtectiveGear( int itemLevel, int itemGrade, bool bGemReinforce = false )
    {
        // Picks one of the four categories 30, 40, 50 and 60 with equal chance. Range(0, 4)
        // returns 0 to 3.
        List< int > categoryForRandom = new List< int >();
        categoryForRandom.Add( 30 );
        categoryForRandom.Add( 40 );
        categoryForRandom.Add( 50 );
        categoryForRandom.Add( 60 );

        int randomIndex = UnityEngine.Random.Range( 0, categoryForRandom.Count );
        int reinforceTypeForRandom = 0;
        reinforceTypeForRandom = categoryForRandom[ randomIndex ];
        // The same category, level and grade go to the gem-based generator when bGemReinforce is
        // true, and to GetRandomItem otherwise.
        if ( bGemReinforce == true )
        {
            return GetRandomItemByGem( reinforceTypeForRandom, itemLevel, itemGrade );
        }
        return GetRandomItem( reinforceTypeForRandom, itemLevel, itemGrade );
    }

    // 아이템 속성 벡터에 옵션 값 설정.
    void _SetAttrToStats( ItemInventory.Item item, ref ItemInventory.StatTable attrs, ref Dictionary< int, int > dicSets )
    {
        // Adds one item's contribution to the stat table attrs and counts its set group in
        // dicSets.
        short attrIndex = 0;
        float attrValue = 0;
        EquipmentItem itemArm = null;

        itemArm = (EquipmentItem)item;
        // A nonzero Quality counts as a set group. dicSets ends up with the number of items seen
        // per group; for example, three items of group 7 give dicSets[7] == 3.
        if ( itemArm.Info.Quality != 0 )  // 세트 그룹
        {
            if ( dicSets.ContainsKey( itemArm.Info.Quality ) )
            {
                dicSets[ itemArm.Info.Quality ]++;
            }
            else
            {
                dicSets.Add( itemArm.Info.Quality, 1 );
            }
        }

        if ( itemArm.IsWeapon() )
        {
            // Entry 1 accumulates across calls, while entries 30, 31, 32 and 2 are assigned. When
            // more than one weapon passes through, the last one's values remain in those four
            // entries.
            attrs[ 1 ] += itemArm.UpgradedValue;
            attrs[ 30 ] = itemArm.Info.Price;
            attrs[ 31 ] = itemArm.Info.Damage;
            attrs[ 32 ] = itemArm.Info.Range;
            attrs[ 2 ] = itemArm.Info.Speed;
        }

        // A belt contributes its Rarity stat only at grade 4. Every other item contributes at any
        // grade.
        if ( !itemArm.IsBelt() || ( itemArm.IsBelt() && itemArm.Grade == 4 ) )  // 벨트는 전설까지만 적용
        {
            if ( itemArm.Info.Rarity != 0 )
            {
                // Rarity 77 writes Cooldown into entries 171 and 77 by assignment. Any other
                // nonzero Rarity is used as a stat index and adds Cooldown to that entry.
                if ( itemArm.Info.Rarity == 77 )  // 메소 획득량
                {
                    attrs[ 171 ] = itemArm.Info.Cooldown;
                    attrs[ 77 ] = itemArm.Info.Cooldown;
                }
                else
                {
                    attrs[ itemArm.Info.Rarity ] += itemArm.Info.Cooldown;
                }
            }
        }


        for ( int i = 0; i < itemArm.MainAttrs.Length; ++i )
        {
            if ( itemArm.MainAttrs[ i ] == null )
            {
                continue;
            }
            // The attribute's Tier is used as the stat index. Only indices from 1 to 235 are
            // applied; for example, Tier 0 or Tier 236 is skipped.
            attrIndex = itemArm.MainAttrs[ i ].Tier;
            if ( attrIndex < 1 )
            {
                continue;
            }
            if ( 236 <= attrIndex )
            {
                continue;
            }
            attrValue = itemArm.MainAttrs[ i ].Amount;
            attrs[ attrIndex ] += attrValue;
        }

        // Sub attributes follow the same 1 to 235 rule as the main attributes above.
        for ( int i = 0; i < itemArm.SubAttrs.Length; ++i )
        {
            if ( itemArm.SubAttrs[ i ] == null )
            {
                continue;
            }
            attrIndex = itemArm.SubAttrs[ i ].Tier;
            if ( attrIndex < 1 )
            {
                continue;
            }
            if ( 236 <= attrIndex )
            {
                continue;
            }
            attrValue = itemArm.SubAttrs[ i ].Amount;
            attrs[ attrIndex ] += attrValue;
        }

        // Legend attributes follow the same rule, so all three arrays add into the same stat
        // table.
        for ( int i = 0; i < itemArm.LegendAttrs.Length; ++i )
        {
            if ( itemArm.LegendAttrs[ i ] == null )
            {
                continue;
            }
            attrIndex = itemArm.LegendAttrs[ i ].Tier;
            if ( attrIndex < 1 )
            {
                continue;
            }
            if ( 236 <= attrIndex )
            {
                continue;
            }
            attrValue = itemArm.LegendAttrs[ i ].Amount;
            attrs[ attrIndex ] += attrValue;
        }
    }

    // 방어구 중에 랜덤.
    public ItemInventory.Item GetRandomHighProtectiveGear( int itemLevel, int grade )
    {
        int reinforceType = 0;
        // Exactly 77 out of 0 to 99 takes the first branch, a 1 in 100 chance.
        int rareRate = UnityEngine.Random.Range(0, 100); // 0 ~ 99

        if ( rareRate == 77 )
        {
            reinforceType = 45;  // 망토

            // This branch ignores the incoming itemLevel and uses 2 as the first argument to
            // GetRandomGrade. The result is raised to at least 3.
            itemLevel = GameDataTables.Instance.GetRandomGrade( 2, grade );
            if( itemLevel < 3 )
            {
                itemLevel = 3;
            }
        }
        else
        {
            List< int > categoryForRandom = new List< int >();
            categoryForRandom.Add( 30 );
            categoryForRandom.Add( 40 );
            categoryForRandom.Add( 50 );
            categoryForRandom.Add( 60 );
            // Otherwise one of the four categories 30, 40, 50 and 60 is chosen with equal chance,
            // and the rolled level is raised to at least 2.
            reinforceType = categoryForRandom[ UnityEngine.Random.Range( 0, categoryForRandom.Count ) ];

            itemLevel = GameDataTables.Instance.GetRandomGrade( itemLevel, grade );
            if ( itemLevel < 2 )
            {
                itemLevel = 2;
            }
        }

        // The incoming grade is overwritten, so GetRandomItem receives the rolled level as both
        // its level and its grade.
        grade = itemLevel;

        return GetRandomItem( reinforceType, itemLevel, grade );
    }

    /// <summary>
    /// Stores the filter, the ascending flag (kept in isSorted) and an item to exclude, then
    /// re-sorts with those settings.
    /// </summary>
    public void SortItem( ItemInventory.ItemFilter contentsType, bool bSortAscending = true, ItemInventory.Item newItem = null )
    {
        sortFilter = contentsType;
        isSorted = bSortAscending;
        excludedItem = newItem;
        SortItem();
    }

    /// <summary>
    /// Fills an item's main, legend and sub attributes using rates that depend on the current game
    /// mode. It returns false if the category has no modifier list or the list is empty; otherwise
    /// it returns SetBaseAttr's result.
    /// </summary>
    public bool GetItemInfoInWorld( ref EquipmentItem item )
    {
        List< ItemModifier > rndFactors = null;
        if ( false == GameDataTables.Instance.AttrInfosById.TryGetValue( item.GetCategory(), out rndFactors ) )
        {
            return false;
        }

        // A new list is built from the table's list, so the setters below receive a list separate
        // from the one stored in AttrInfosById.
        System.Collections.Generic.List<ItemModifier> infoListInCategory = new System.Collections.Generic.List<ItemModifier>( rndFactors );
        if ( infoListInCategory.Count <= 0 )  // 해당 Category의 ItemInfo가 없음.
        {
            return false;
        }

        int worldType = 0;
        int boardType = 0;
        int bonusCount = 4;
        float rareAttrRate = 0f;
        float boardAttrRate = 0.2f;
        float boardRareAttrRate = 0.01f;

        // Only one mode branch applies. If no mode matches, worldType stays 0 and the defaults
        // above are used.
        if ( GameContext.ClientHandler.IsHuntMode() )
        {
            worldType = (int)GameContext.ClientHandler.HuntStage;

            // In hunt mode, grade 4 items on stages 99 to 102 get board type 4 and a rare rate
            // that rises from 0.3 to 0.45 in steps of 0.05.
            if ( item.Grade == 4 )
            {
                if ( GameContext.ClientHandler.HuntStage == 99 )
                {
                    boardType = 4;
                    rareAttrRate = 0.3f;
                }
                else if ( GameContext.ClientHandler.HuntStage == 100 )
                {
                    boardType = 4;
                    rareAttrRate = 0.35f;
                }
                else if ( GameContext.ClientHandler.HuntStage == 101 )
                {
                    boardType = 4;
                    rareAttrRate = 0.4f;
                }
                else if ( GameContext.ClientHandler.HuntStage == 102 )
                {
                    boardType = 4;
                    rareAttrRate = 0.45f;
                }
            }
        }
        else if ( GameContext.ClientHandler.IsIceDungeon() )
        {
            // The ice dungeon stage is offset by 75. For example, stage 3 gives worldType 78,
            // which falls in the top board type.
            worldType = (int)GameContext.ClientHandler.IceDungeonStage + 75;
        }
        else if ( GameContext.ClientHandler.IsBossMode() )
        {
            worldType = (int)GameContext.ClientHandler.BossStage;
        }
        else if ( GameContext.ClientHandler.IsLegendMode() )
        {
            if ( GameContext.ClientHandler.IsSecretRoom() )
            {
                // For example, floor 3 gives worldType 86 and an added 0.02, so the rare rate is
                // 0.12, the board attribute rate 0.32, and the board rare rate 0.12. A worldType
                // of 86 then maps to board type 3.
                worldType = 82 + (GameContext.ClientHandler.SecretRoomFloor - 1) * 2;
                float addedRareAttrRate = (GameContext.ClientHandler.SecretRoomFloor - 1) * 0.01f;
                rareAttrRate = 0.1f + addedRareAttrRate;
                boardAttrRate = 0.3f + addedRareAttrRate;
                boardRareAttrRate = 0.1f + addedRareAttrRate;
            }
            else
            {
                worldType = GameContext.ClientHandler.LegendStage;
            }
        }

        // Thresholds are 21, 41 and 61, giving board types 1, 2 and 3. Below 21 the board type is
        // unchanged, and so is the board type 4 set above.
        if ( 4 == boardType )
        {
        }
        else if ( 61 <= worldType )
        {
            boardType = 3;
        }
        else if ( 41 <= worldType )
        {
            boardType = 2;
        }
        else if ( 21 <= worldType )
        {
            boardType = 1;
        }

        // SetMainAttr's bool result is ignored. Only SetBaseAttr's result decides this method's
        // return value.
        SetMainAttr( item.Index, boardType, bonusCount, worldType, item.Grade, rareAttrRate, infoListInCategory, ref item.MainAttrs );

        if ( 4 <= item.Grade )  // 전설부터는 항상 강화 등급 가짐
        {
            // Legend attributes are set with a rate argument of 0f, without any of the mode-based
            // rates above.
            SetLegendAttr( item.GetCategory(), 0f, ref item.LegendAttrs );
        }

        return SetBaseAttr( item.Index, item.Grade, boardAttrRate, boardRareAttrRate, infoListInCategory, ref item.SubAttrs );
    }

    public Item GetRandomCostume( int gradeMin, int gradeMax )
    {
        // 아이템 등급 정한다.
        int itemGrade = UnityEngine.Random.Range( gradeMin, gradeMax );

        // Category 80 is passed with a trailing 0 to the composition generator.
        return _GetRandomItemForComposition( 80, itemGrade, 0 );
    }

    // 벨트 착용.
    bool EquipBelt( ItemInventory.EquipmentItem item )
    {
        UnequipItem( equipSlotItems[ (int)EquipSlot.Belt ] );
        item.MainSlot = EquipSlot.Belt;
        equipSlotItems[ (int)EquipSlot.Belt ] = item;
        UpdateStat();

        return true;
    }

    /// <summary>
    /// Collection sort order: lock state first, then Index with its sign flipped, then grade, main
    /// attribute value and level, each as its helper returns it.
    /// </summary>
    int SortCompareForCollection( ItemInventory.Item item0, ItemInventory.Item item1 )
    {
        int ret = 0;

        ret = _SortCodition_LockToTop( item0, item1 );  // 잠김 상태 정렬.
        if ( ret != 0 )
        {
            return ret;
        }

        ret = _SortCodition_Index( item0, item1 );  // 인덱스 정렬.
        if ( ret != 0 )
        {
            // Multiplying by -1 reverses the order that _SortCodition_Index produces, for this
            // comparison only.
            return ret * -1;
        }

        ret = _SortCodition_Grade( item0, item1 );
        if ( ret != 0 )
        {
            return ret;
        }

        ret = _SortCodition_MainAttrValue( item0, item1 );
        if ( ret != 0 )
        {
            return ret;
        }

        ret = _SortCodition_Level( item0, item1 );
        if ( ret != 0 )
        {
            return ret;
        }

        return 0;
    }

    /// <summary>
    /// Exposes the bonusB field under the name Weight, with no conversion in either direction.
    /// </summary>
    public float Weight { get { return bonusB; } set { bonusB = value; } }

    /// <summary>
    /// Serialises attributes as one count byte followed by each entry's GetBinary data. Counting
    /// stops at the first null, so [a, b, null, c] writes 2, then a and b, and c is dropped.
    /// </summary>
    public static byte[] GetAttrBinary( ItemInventory.AttrEntry[] attrInfos )
    {
        System.Collections.ArrayList datas = new System.Collections.ArrayList();
        // The count is a byte, so more than 255 leading entries would wrap the stored count.
        byte cnt = 0;
        for ( int i = 0; i < attrInfos.Length; ++i )
        {
            if ( attrInfos[ i ] == null )
            {
                break;
            }
            ++cnt;
        }
        datas.Add( cnt );
        for ( int i = 0; i < cnt; ++i )
        {
            datas.Add( attrInfos[ i ].GetBinary() );
        }

        return ByteReader.ArrayListToByte( datas, false );
    }

    /// <summary>
    /// Ordering: IsStackable2 items first, then lock state and equip state as the helpers return
    /// them, then level and main attribute value with their signs flipped, then Index as returned.
    /// No null check is made, so both items must be non-null.
    /// </summary>
    int SortCompareAscending( ItemInventory.Item item0, ItemInventory.Item item1 )
    {
        int ret = 0;

        if ( item0.IsStackable2 == true && item1.IsStackable2 == false )
        {
            return -1;
        }

        if ( item0.IsStackable2 == false && item1.IsStackable2 == true )
        {
            return 1;
        }

        ret = _SortCodition_LockToTop( item0, item1 );  // 잠김 상태 정렬.
        if ( ret != 0 )
        {
            return ret;
        }

        ret = _SortCodition_Equip( item0, item1 );  // 장착 상태.
        if ( ret != 0 )
        {
            return ret;
        }

        ret = _SortCodition_Level( item0, item1 );  // 착용 레벨 정렬.
        if ( ret != 0 )
        {
            return ret * -1;
        }

        ret = _SortCodition_MainAttrValue( item0, item1 );
        if ( ret != 0 )
        {
            return ret * -1;
        }

        ret = _SortCodition_Index( item0, item1 );
        if ( ret != 0 )
        {
            return ret;
        }

        return 0;
    }

    /// <summary>
    /// Returns the first collection entry flagged IsCollectionItem whose category matches, or null
    /// if there is none. Dictionary enumeration order is not defined, so with several matches the
    /// choice of which one is returned is not fixed.
    /// </summary>
    public Item GetCollectionEquippedItem( int category )
    {
        foreach ( KeyValuePair< int, ItemInventory.Item > iter in collectionItems )
        {
            Item item = iter.Value;
            if ( item.IsCollectionItem == true && item.GetCategory() == category )
            {
                return item;
            }
        }
        return null;
    }

    public bool GetChangeAttrByGem( ItemInventory.EquipmentItem item, ref ItemInventory.AttrEntry[] attrInfos )
    {
        // The gem minimum-value rate comes from the table. The rare-attribute rate is fixed at
        // 0.01.
        float attrMinValueRate = GameDataTables.Instance.GetAttrMinValueRateByGem();
        return _SetChangeAttrByHold( item, attrMinValueRate, 0.01f, ref attrInfos );
    }

    // 전체에서 뽑기.
    Item _GetRandomAllItem( int category, int grade, int exceptItemId = 0 )
    {
        List< int > candidates;
        if ( GameDataTables.Instance.IdListsByLevelA[ grade ].TryGetValue( category, out candidates ) == false )
        {
            return null;
        }

        List< int > candidatesFilterd = new List< int >();
        ItemData itemInfo = null;
        for ( int i = 0; i < candidates.Count; ++i)
        {
            if ( GameDataTables.Instance.ItemsById.TryGetValue( candidates[ i ], out itemInfo ) == false )
            {
                continue;
            }

            if ( itemInfo.IsLocked == true )
            {
                continue;
            }

            if ( itemInfo.IsCraftable == true )
            {
                continue;
            }

            if ( itemInfo.IsNew == true )
            {
                continue;
            }

            // This compares the entry's Tier with exceptItemId. With the default argument 0, every
            // entry whose Tier is 0 is also excluded.
            if ( itemInfo.Tier == exceptItemId )
            {
                continue;
            }

            candidatesFilterd.Add( candidates[ i ] );
        }

        // Each surviving candidate is equally likely. If all were filtered out, Range(0, 0)
        // returns 0 and indexing the empty list throws ArgumentOutOfRangeException.
        return _CreateItem( candidatesFilterd[ UnityEngine.Random.Range( 0, candidatesFilterd.Count ) ], grade );
    }

    /// <summary>
    /// Rebuilds attrBuffer from collectionStats. For each listed index whose value is above 0, it
    /// appends a new AttrEntry2 with Tier set to that index and Magnitude set to the value, in the
    /// fixed order of the checks below. For example, if only collectionStats[166] is 1.5, the
    /// buffer holds a single entry with Tier 166 and Magnitude 1.5.
    /// </summary>
    public void SortCollectionItemsAttrs()
    {
        AttrEntry2 item = null;
        attrBuffer.Clear();

        // Zero and negative values are left out entirely, so the buffer never holds an entry with
        // a non-positive magnitude.
        if ( 0f < collectionStats[ 148 ] )
        { // 코스튬 +1
            item = new ItemInventory.AttrEntry2();
            item.Tier = 148;
            item.Magnitude = collectionStats[ 148 ];
            attrBuffer.Add( item );
        }
        if ( 0f < collectionStats[ 149 ] )
        { //코스튬 +2
            item = new ItemInventory.AttrEntry2();
            item.Tier = 149;
            item.Magnitude = collectionStats[ 149 ];
            attrBuffer.Add( item );
        }

        if ( 0f < collectionStats[ 166 ] )
        { // 무기 +1
            item = new ItemInventory.AttrEntry2();
            item.Tier = 166;
            item.Magnitude = collectionStats[ 166 ];
            attrBuffer.Add( item );
        }

        // UpdateCollectionStat's own sums write only entries 166, 167, 168, 231, 127, 10, 11, 148
        // and 149. Values in this and the other entries here come from other code.
        if ( 0f < collectionStats[ 210 ] )
        { // 무기 1 Legend 하트돌진 공격력
            item = new AttrEntry2();
            item.Tier = 210;
            item.Magnitude = collectionStats[ 210 ];
            attrBuffer.Add( item );
        }
        if ( 0f < collectionStats[ 213 ] )
        { // 무기 1 Legend 하트돌진 강타
            item = new AttrEntry2();
            item.Tier = 213;
            item.Magnitude = collectionStats[ 213 ];
            attrBuffer.Add( item );
        }
        if ( 0f < collectionStats[ 216 ] )
        { // 무기 1 Legend 하트돌진 매력
            item = new AttrEntry2();
            item.Tier = 216;
            item.Magnitude = collectionStats[ 216 ];
            attrBuffer.Add( item );
        }
        if ( 0f < collectionStats[ 219 ] )
        { // 무기 1 Legend 팅커벨의 지팡이 공격력
            item = new AttrEntry2();
            item.Tier = 219;
            item.Magnitude = collectionStats[ 219 ];
            attrBuffer.Add( item );
        }
        if ( 0f < collectionStats[ 222 ] )
        { // 무기 1 Legend 팅커벨의 지팡이 강타
            item = new AttrEntry2();
            item.Tier = 222;
            item.Magnitude = collectionStats[ 222 ];
            attrBuffer.Add( item );
        }
        if ( 0f < collectionStats[ 225 ] )
        { // 무기 1 Legend 팅커벨의 지팡이 매력
            item = new AttrEntry2();
            item.Tier = 225;
            item.Magnitude = collectionStats[ 225 ];
            attrBuffer.Add( item );
        }
        if ( 0f < collectionStats[ 228 ] )
        { // 무기 1 Legend 팅커벨의 지팡이 속사
            item = new AttrEntry2();
            item.Tier = 228;
            item.Magnitude = collectionStats[ 228 ];
            attrBuffer.Add( item );
        }

        // Entries appear in the buffer in the order of these checks, not in numeric index order.
        // This group starts at 167.
        if ( 0f < collectionStats[ 167 ] )
        { // 보조무기
            item = new ItemInventory.AttrEntry2();
            item.Tier = 167;
            item.Magnitude = collectionStats[ 167 ];
            attrBuffer.Add( item );
        }

        if ( 0f < collectionStats[ 211 ] )
        { // 보조무기1 Legend 곰인형 피낙필드 공격력
            item = new AttrEntry2();
            item.Tier = 211;
            item.Magnitude = collectionStats[ 211 ];
            attrBuffer.Add( item );
        }
        if ( 0f < collectionStats[ 214 ] )
        { // 보조무기1 Legend 곰인형 피낙필드 강타
            item = new AttrEntry2();
            item.Tier = 214;
            item.Magnitude = collectionStats[ 214 ];
            attrBuffer.Add( item );
        }
        if ( 0f < collectionStats[ 217 ] )
        { // 보조무기1 Legend 곰인형 피낙필드 매력
            item = new AttrEntry2();
            item.Tier = 217;
            item.Magnitude = collectionStats[ 217 ];
            attrBuffer.Add( item );
        }
        if ( 0f < collectionStats[ 220 ] )
        { // 보조무기1 Legend 펭수인형 펭순이 공격력
            item = new AttrEntry2();
            item.Tier = 220;
            item.Magnitude = collectionStats[ 220 ];
            attrBuffer.Add( item );
        }
        if ( 0f < collectionStats[ 223 ] )
        { // 보조무기1 Legend 펭수인형 펭순이 강타
            item = new AttrEntry2();
            item.Tier = 223;
            item.Magnitude = collectionStats[ 223 ];
            attrBuffer.Add( item );
        }
        if ( 0f < collectionStats[ 226 ] )
        { // 보조무기1 Legend 펭수인형 펭순이 매력
            item = new AttrEntry2();
            item.Tier = 226;
            item.Magnitude = collectionStats[ 226 ];
            attrBuffer.Add( item );
        }
        if ( 0f < collectionStats[ 229 ] )
        { // 보조무기1 Legend 핑크곰인형 애니몬 속사
            item = new AttrEntry2();
            item.Tier = 229;
            item.Magnitude = collectionStats[ 229 ];
            attrBuffer.Add( item );
        }

        if ( 0f < collectionStats[ 168 ] )
        { // 한손무기
            item = new ItemInventory.AttrEntry2();
            item.Tier = 168;
            item.Magnitude = collectionStats[ 168 ];
            attrBuffer.Add( item );
        }

        if ( 0f < collectionStats[ 212 ] )
        { // 한손무기1 Legend 리본장식/슈퍼스타 환타스틱 데몰리션 공격력
            item = new AttrEntry2();
            item.Tier = 212;
            item.Magnitude = collectionStats[ 212 ];
            attrBuffer.Add( item );
        }
        if ( 0f < collectionStats[ 215 ] )
        { // 한손무기1 Legend 리본장식/슈퍼스타 환타스틱 데몰리션 강타
            item = new AttrEntry2();
            item.Tier = 215;
            item.Magnitude = collectionStats[ 215 ];
            attrBuffer.Add( item );
        }
        if ( 0f < collectionStats[ 218 ] )
        { // 한손무기1 Legend 리본장식/슈퍼스타 환타스틱 데몰리션 매력
            item = new AttrEntry2();
            item.Tier = 218;
            item.Magnitude = collectionStats[ 218 ];
            attrBuffer.Add( item );
        }
        if ( 0f < collectionStats[ 221 ] )
        { // 한손무기1 Legend 버섯돌이 젤리터스 공격력
            item = new AttrEntry2();
            item.Tier = 221;
            item.Magnitude = collectionStats[ 221 ];
            attrBuffer.Add( item );
        }
        if ( 0f < collectionStats[ 224 ] )
        { // 한손무기1 Legend 버섯돌이 젤리터스 강타
            item = new AttrEntry2();
            item.Tier = 224;
            item.Magnitude = collectionStats[ 224 ];
            attrBuffer.Add( item );
        }
        if ( 0f < collectionStats[ 227 ] )
        { // 한손무기1 Legend 버섯돌이 젤리터스 매력
            item = new AttrEntry2();
            item.Tier = 227;
            item.Magnitude = collectionStats[ 227 ];
            attrBuffer.Add( item );
        }
        if ( 0f < collectionStats[ 230 ] )
        { // 한손무기1 Legend 팝 플러슈 속사
            item = new AttrEntry2();
            item.Tier = 230;
            item.Magnitude = collectionStats[ 230 ];
            attrBuffer.Add( item );
        }

        // Both 127 and 231 are filled by UpdateCollectionStat's sums, for categories 21 to 23 and
        // category 20 respectively.
        if ( 0f < collectionStats[ 127 ] )
        { // 방어구
            item = new ItemInventory.AttrEntry2();
            item.Tier = 127;
            item.Magnitude = collectionStats[ 127 ];
            attrBuffer.Add( item );
        }
        if ( 0f < collectionStats[ 231 ] )
        { // 방어구
            item = new ItemInventory.AttrEntry2();
            item.Tier = 231;
            item.Magnitude = collectionStats[ 231 ];
            attrBuffer.Add( item );
        }

        // Entry 10 gets the sums for categories 30, 40, 45, 50 and 60.
        if ( 0f < collectionStats[ 10 ] )
        { // 로브
            item = new ItemInventory.AttrEntry2();
            item.Tier = 10;
            item.Magnitude = collectionStats[ 10 ];
            attrBuffer.Add( item );
        }
        if ( 0f < collectionStats[ 17 ] )
        { // 망토
            item = new ItemInventory.AttrEntry2();
            item.Tier = 17;
            item.Magnitude = collectionStats[ 17 ];
            attrBuffer.Add( item );
        }
        if ( 0f < collectionStats[ 9 ] )
        { // 벨트
            item = new ItemInventory.AttrEntry2();
            item.Tier = 9;
            item.Magnitude = collectionStats[ 9 ];
            attrBuffer.Add( item );
        }
        if ( 0f < collectionStats[ 18 ] )
        { // 상의
            item = new ItemInventory.AttrEntry2();
            item.Tier = 18;
            item.Magnitude = collectionStats[ 18 ];
            attrBuffer.Add( item );
        }
        if ( 0f < collectionStats[ 19 ] )
        { // 하의
            item = new ItemInventory.AttrEntry2();
            item.Tier = 19;
            item.Magnitude = collectionStats[ 19 ];
            attrBuffer.Add( item );
        }
        if ( 0f < collectionStats[ 20 ] )
        { // 장갑
            item = new ItemInventory.AttrEntry2();
            item.Tier = 20;
            item.Magnitude = collectionStats[ 20 ];
            attrBuffer.Add( item );
        }
        if ( 0f < collectionStats[ 21 ] )
        { // 신발
            item = new ItemInventory.AttrEntry2();
            item.Tier = 21;
            item.Magnitude = collectionStats[ 21 ];
            attrBuffer.Add( item );
        }

        // Entry 11 holds the full-grade sum for category 70.
        if ( 0f < collectionStats[ 11 ] )
        { // 엑세서리
            item = new ItemInventory.AttrEntry2();
            item.Tier = 11;
            item.Magnitude = collectionStats[ 11 ];
            attrBuffer.Add( item );
        }
        if ( 0f < collectionStats[ 45 ] )
        { // 엑세서리
            item = new ItemInventory.AttrEntry2();
            item.Tier = 45;
            item.Magnitude = collectionStats[ 45 ];
            attrBuffer.Add( item );
        }
        if ( 0f < collectionStats[ 70 ] )
        { // 엑세서리 2 Legend 이글아이
            item = new AttrEntry2();
            item.Tier = 70;
            item.Magnitude = collectionStats[ 70 ];
            attrBuffer.Add( item );
        }
        if ( 0f < collectionStats[ 46 ] )
        { // 엑세서리
            item = new ItemInventory.AttrEntry2();
            item.Tier = 46;
            item.Magnitude = collectionStats[ 46 ];
            attrBuffer.Add( item );
        }
        if ( 0f < collectionStats[ 47 ] )
        { // 엑세서리
            item = new ItemInventory.AttrEntry2();
            item.Tier = 47;
            item.Magnitude = collectionStats[ 47 ];
            attrBuffer.Add( item );
        }
        if ( 0f < collectionStats[ 48 ] )
        { // 엑세서리
            item = new ItemInventory.AttrEntry2();
            item.Tier = 48;
            item.Magnitude = collectionStats[ 48 ];
            attrBuffer.Add( item );
        }
        if ( 0f < collectionStats[ 49 ] )
        { // 엑세서리
            item = new ItemInventory.AttrEntry2();
            item.Tier = 49;
            item.Magnitude = collectionStats[ 49 ];
            attrBuffer.Add( item );
        }
    }

    public ItemFilter SortFilter { get { return sortFilter; } }

    /// <summary>
    /// Checks categories 1 to 3 against the item in slot 1 and categories 20 to 23 against the item
    /// in slot 2. Any other category, or an empty slot, returns false.
    /// </summary>
    private bool _IsEquippedItem( int category )
    {
        switch ( category )
        {
        case 1:
        case 2:
        case 3:
            if ( EquipSlotItems[ 1 ] != null && category == EquipSlotItems[ 1 ].GetCategory() )
            {
                return true;
            }
            break;
        case 20:
        case 21:
        case 22:
        case 23:
            if ( EquipSlotItems[ 2 ] != null && category == EquipSlotItems[ 2 ].GetCategory() )
            {
                return true;
            }
            break;
        }
        return false;
    }

    public Item GetRandomCostume( int itemId )  // 이템코드 지정.
    {
        List< int > categoryForRandom = new List< int >();
        categoryForRandom.Add( 2 );
        categoryForRandom.Add( 3 );
        categoryForRandom.Add( 4 );

        // The grade is drawn with equal chance from 2, 3 and 4.
        int itemGrade = categoryForRandom[ UnityEngine.Random.Range( 0, categoryForRandom.Count ) ];

        // A known id is built directly. An unknown id falls back to a random category 80 item of
        // the same grade.
        if ( GameDataTables.Instance.ItemsById.ContainsKey( itemId ) )
        {
            return _CreateItem( itemId, itemGrade );
        }

        return _GetRandomAllItem( 80, itemGrade );
    }

    /// <summary>
    /// Returns the Durability of the first material whose Index equals the id, used as that
    /// material's count. It returns 0 when no material matches.
    /// </summary>
    public int GetMaterialCnt( int materialItemId )
    {
        ItemInventory.MaterialItem item = null;
        for ( int i = 0; i < materials.Count; ++i )
        {
            item = (MaterialItem)materials[ i ];
            if ( item.Index == materialItemId )
            {
                return item.Durability;
            }
        }

        return 0;
    }

    /// <summary>
    /// Returns the Index of the first item in list order for which IsWeapon is true. It returns 0
    /// when there is none, which cannot be told apart from an item whose Index is 0.
    /// </summary>
    public int GetWeapon()
    {
        for ( int i = 0; i < items.Count; ++i )
        {
            if ( items[ i ].IsWeapon() )
            {
                return items[ i ].Index;
            }
        }

        return 0;
    }

    /// <summary>
    /// Always succeeds: it unequips the current Armor occupant, places the item there and
    /// recalculates stats.
    /// </summary>
    bool EquipArmor( ItemInventory.EquipmentItem item )  // 아머 착용 
    {
        UnequipItem( equipSlotItems[ (int)EquipSlot.Armor ] );
        item.MainSlot = EquipSlot.Armor;
        equipSlotItems[ (int)EquipSlot.Armor ] = item;

        UpdateStat();

        return true;
    }

    // 아이템 특정 속성에 대한 랜덤.
    public bool GetRandomMainAttr( int itemIndex, int itemLevel, ref ItemInventory.AttrEntry[] attrInfos )
    {
        // The item's category is looked up from its index, and that category selects the modifier
        // list. The list is copied before use, as in GetItemInfoInWorld.
        int itemCategory = GameDataTables.Instance.GetItemIndexToCategory( itemIndex );
        List< ItemModifier > rndFactors = null;
        if ( false == GameDataTables.Instance.AttrInfosById.TryGetValue( itemCategory, out rndFactors ) )
        {
            return false;
        }

        System.Collections.Generic.List<ItemModifier> infoListInCategory = new System.Collections.Generic.List<ItemModifier>( rndFactors );
        if ( infoListInCategory.Count <= 0 )  // 해당 Category의 ItemInfo가 없음.
        {
            return false;
        }

        // Compared with GetItemInfoInWorld, this call fixes boardType at 2 and the rare rate at 0,
        // and takes worldType from GameContext.Options.RewardStage instead of the game mode.
        // bonusCount is 4 in both.
        return SetMainAttr( itemIndex, 2, 4, GameContext.Options.RewardStage, itemLevel, 0f, infoListInCategory, ref attrInfos );
    }
}
