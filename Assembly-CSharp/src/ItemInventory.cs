/*
 * Holds a player's items and equipment, grouped by kind. Ordinary items go in a list, materials
 * and skills in their own lists, collection entries in a dictionary keyed by Index, and equipped
 * gear in a 13-slot array. AddItem routes new items to the right container. GetRandomItem and its
 * wrappers draw ids from the data tables, filter them by table flags and the shared RewardStage,
 * then build the item. SortItemWithOrder stores the filter and order that ProcessSortOrder later
 * uses to sort sortedItems. GetSave and GetSaveBinary write out only the ordinary item list, and
 * Init empties the containers and zeroes the stats.
 */
using UnityEngine;
using System.Collections.Generic;
using MessageDef;

public partial class ItemInventory
{
  static private ItemInventory	instance = null;

  private float baseRate;
  private float bonusB;
  private float bonusC;
  private float bonusD;
  private int   filterCategory;
  private int   playerLevel;
  private Item  excludedItem;
  private bool  isSorted;
  public bool   HasNewItem;
  private int   cursorA;
  private int   cursorB;
  private bool  dirtyFlag;
  private int   categoryFilter;
  private int   excludedMaterialId;
  private PlayerCharacter equipTarget;

	///<장착된 장비 아이템들
  private Item[]                      equipSlotItems    = new Item[13];
  /// <summary>
  /// Only this list is written by GetSave and GetSaveBinary, and only this list is searched by
  /// RemoveItem and GetBestCollectionItem.
  /// </summary>
  private List<Item>                  items             = new List<Item>();
  /// <summary>
  /// SubtractMaterial casts every entry to MaterialItem, so only MaterialItem instances may be
  /// stored here.
  /// </summary>
  private List<Item>                  materials         = new List<Item>();
  /// <summary>
  /// AddItem puts only SkillItem instances here, and UpgradeSkill relies on that when it casts. The
  /// count is checked against Capacity for the capacity string and the empty-slot count.
  /// </summary>
  private List<Item>                  skillItems        = new List<Item>();
  public List<Item>                   allItems          = new List<Item>();
  private List<Item>                  sortedItems       = new List<Item>();
  /// <summary>
  /// Keyed by item Index. AddItem keeps the first item for each Index and drops any later
  /// duplicate.
  /// </summary>
  private Dictionary<int, Item>       collectionItems   = new Dictionary<int, Item>();
  private Dictionary<int, Item>       skillsByKey       = new Dictionary<int, Item>();
  private List<AttrEntry2>            attrBuffer        = new List<AttrEntry2>();
  private List<AttrEntry2>            selectedAttrs     = new List<AttrEntry2>();
  private List<Item>                  attrSourceItems   = new List<Item>();
  private StatTable                   collectionStats   = new StatTable();
  /// <summary>
  /// Exposed through Stats, zeroed by Init, and sent in slot-independent order as the stats list of
  /// the raid message.
  /// </summary>
  private StatTable                   baseStats         = new StatTable();
  private StatTable                   compareStats      = new StatTable();
  private ItemFilter                  sortFilter        = ItemFilter.All;
  private SortOrder                   sortField         = SortOrder.SetItem;
  private ItemDisplayMode             showMode          = ItemDisplayMode.All;

  /// 할로윈 변신 박스.
  public Item OpenHalloweenBox(WaveEntry aInfo)
  {
    return _CreateBoxItem(aInfo);
  }

  /// <summary>
  /// Returns the attribute name, five spaces, then the value string for the entry at selectedIndex.
  /// If the index is at or past the end, the result is an empty string. A negative index never
  /// matches in the loop, so it also returns an empty string.
  /// </summary>
  public string GetCollectionSelectedItemsAttrs(int selectedIndex)
  {
    if (selectedAttrs.Count <= selectedIndex)
      return string.Empty;

    AttrEntry2 selectAttrItem = null;
    for (int i = 0; i < selectedAttrs.Count; i++)
    {
      if (i == selectedIndex)
      {
        selectAttrItem = selectedAttrs[i];
        return GameDataTables.Instance.GetAttrName(selectAttrItem.Tier, selectAttrItem.Magnitude) + "     " + GameDataTables.Instance.GetAttrValueString(selectAttrItem.Tier, selectAttrItem.Magnitude);
      }
    }
    return string.Empty;
  }

  private bool _SetRandomAttrForEvent(EquipmentItem target, bool attrInit, float ratio_)
  {
    int weaponGradeType = target.Index;
    int newGrade = target.Grade;
    int category = target.GetCategory();

    List<ItemModifier> attrList = null;
    // Candidate attributes are looked up by the item's SlotIndex. If there is no entry, the method
    // returns false and no attribute arrays are touched.
    if (!GameDataTables.Instance.AttrInfosById.TryGetValue(target.Info.SlotIndex, out attrList))
      return false;

    // Copying the list means any edits made through attrList by the setters below stay off the
    // shared table entry.
    attrList = new List<ItemModifier>(attrList);
    if (attrList.Count <= 0)
        return false;

    SetMainAttr(weaponGradeType, 2, 4, GameContext.Options.RewardStage, newGrade, 0.000f, attrList, ref target.MainAttrs);

    // Only items of grade 4 or above get legend attributes. Lower grades keep whatever LegendAttrs
    // already holds.
    if (4 <= newGrade)
    {
      SetLegendAttr(category, ratio_, ref target.LegendAttrs);
    }

    // The method's result is SetBaseAttr's result, because the main and legend steps above do not
    // affect the return value.
    return SetBaseAttr(weaponGradeType, newGrade, 0.4f, 0.010f, attrList, ref target.SubAttrs);
  }

  public bool IsEquipSkill(int key)
  {
    for (int i = 0; i < skillItems.Count; i++)
    {
      // A skill counts only if it both matches the key and reports HasEquipment. Unequipped copies
      // are ignored.
      if (skillItems[i].HasEquipment && skillItems[i].Index == key)
        return true;
    }

    return false;
  }

  public Item GetCollectionSkill(int key)
  {
    Item skillInfo = null;
    if (skillsByKey.TryGetValue(key, out skillInfo))
    {
        return skillInfo;
    }

    return null;
  }

  public string GetSkillCapacityString()
  {
  	// For example, 3 skills with Capacity 20 give "3 / 20".
  	return skillItems.Count.ToString("#0")+" / "+Capacity.ToString("#0");
  }

  private void RemoveAttrSample(int attnum, ref List<ItemModifier> attrList)
  {
    for (int i = 0; i < attrList.Count; i++)
    {
      if (attrList[i].Kind == attnum)
      {
        attrList.RemoveAt(i);
        break;
      }
    }
  }

  /// <summary>
  /// Joins each item's GetJson output into an array by string concatenation. Two items give
  /// "[a,b]". With no items, the loop never runs and the check below closes the bracket, giving
  /// "[]".
  /// </summary>
  public string GetSave()
  {
    string json = "[";
    for (int idx = 0; idx < items.Count; idx++)
    {
      if (idx < items.Count - 1)
      {
        json += items[idx].GetJson() + ",";
      }
      else
      {
        json += items[idx].GetJson() + "]";
      }
    }

    if (items.Count == 0)
      json += "]";

    return json;
  }

  /// <summary>
  /// Maps an attribute kind to an amount. Some kinds return fixed values, others return counts from
  /// the data tables scaled by a factor, and any kind not listed returns 0.
  /// </summary>
  private float GetCAM(int attnum)
  {
    switch (attnum)
    {
    case 210:
    case 211:
    case 212:
    case 213:
    case 214:
    case 215:
    case 216:
    case 217:
    case 218:
    case 219:
    case 220:
    case 221:
    case 222:
    case 223:
    case 224:
      return 0.01f;

    case 225:
    case 226:
    case 227:
      return 0.03f;
    
    case 228:
    case 229:
    case 230:
      return 0.04f;
    case 17:
      return 0.04f;
    case 18:
    case 19:
    case 20:
    case 21:
    case 9:
      return 40f;
    
    case 45:
    case 46:
    case 47:
    case 48:
    case 49:
    case 70:
      return 0.03f;        
      
    // Table-based cases scale a count. For example, with GroupNeg57Count of 5, kind 148 returns 10
    // and kind 149 returns 5.
    case 148:
      return GameDataTables.Instance.GroupNeg57Count * 2f;
    case 149:
      return GameDataTables.Instance.GroupNeg57Count;
    case 166:
      return GameDataTables.Instance.Grade1Count;
    case 167:
      return GameDataTables.Instance.Grade2Count;
    case 168:
      return GameDataTables.Instance.Grade3Count;
    case 127:
      return GameDataTables.Instance.Group101Count;
    case 231:
      return GameDataTables.Instance.DefaultGroupCount * 2f;
    case 10:
      return GameDataTables.Instance.ItemCategory30To60Count * 2f;
    case 11:
      return GameDataTables.Instance.GroupNeg6Count * 4f;
    }
    
    return 0;
  }

  /// <summary>
  /// Reads and writes the shared RewardStage option. That same value gates _CheckCondition and is
  /// sent as the level in the raid message, so setting it changes both.
  /// </summary>
  public int MaxAttainLevel
  {
    get
    {
      return GameContext.Options.RewardStage;
    }
    set
    {
      GameContext.Options.RewardStage = value;
    }
  }

  public void SendPlayerEquipedItemsToRaidServer()
  {
    // Does nothing while the chat connection is down, so nothing is queued for later.
    if (!GameContext.ChatNetwork.IsConnected())
      return;

    Send_Msg_C_Raid_SetPlayerInfo msg = new Send_Msg_C_Raid_SetPlayerInfo();

    msg.nickname = GameContext.Options.PlayerName;
    msg.level = GameContext.Options.RewardStage;
    // Sends exactly one entry per slot, in slot order, with 0 for an empty slot. The server
    // therefore always gets 13 ids, where a slot's position carries its meaning.
    for (int i = 0; i < equipSlotItems.Length; i++)
    {
      if (equipSlotItems[i] != null)
      {
        msg.items.Add(equipSlotItems[i].Index);
      }
      else
      {
        msg.items.Add(0);
      }
    }

    for (int i = 0; i < baseStats.Count; i++)
    {
      msg.stats.Add(baseStats[i]);
    }

    GameContext.ChatNetwork.Send(msg);
  }

  /// <summary>
  /// Write-only. Init clears it back to null.
  /// </summary>
  public PlayerCharacter EquipTarget
  {
  	set
  	{
  		equipTarget = value;
  	}
  }

  public Item GetRandomItemForAlchemy(int _type, int _grade)
  {
    // Grade and use count are the same here, so GetRandomItem never re-rolls the grade.
    return GetRandomItem(_type, _grade, _grade);
  }

  // 도감에서 아이템 타입으로 최고수치의 도감만 보여주기 위해 만듦.
  private Item GetBestCollectionItem(int attrTypeKey)
  {
    // Keeps the item with the highest GetMainAttrValue among those whose Index equals attrTypeKey.
    // On a tie the earlier item stays, and with no match the result is null.
    Item bestItem = null;

    for (int i = 0; i < items.Count; i++)
    {      
      if (items[i].Index != attrTypeKey)
        continue;

      if (bestItem == null)
        bestItem = items[i];
      else
      {
        if (bestItem.GetMainAttrValue() < items[i].GetMainAttrValue())
          bestItem = items[i];
      }
    }
    
    return bestItem;
  }

  private void ProcessSortOrder()
  {
    // Sorts sortedItems in place. The Material filter ignores sortField entirely. List.Sort is not
    // stable, so items that compare equal may change order between calls.
    if (sortFilter == ItemFilter.Skill)
    {
      // With the skill filter, SetItem sorts the same as Grade.
      switch (sortField)
      {
      case SortOrder.SetItem:
      case SortOrder.Grade:
        sortedItems.Sort(SortCompare);
        break;
      case SortOrder.Descending:
        sortedItems.Sort(SortCompareDescending);
        break;
      case SortOrder.Ascending:
        sortedItems.Sort(SortCompareAscending);
        break;
      default:
        sortedItems.Sort(SortCompare);
        break;
      }
    }
    else if (sortFilter == ItemFilter.Material)
    {
      sortedItems.Sort(SortCompareMaterial);
    }
    else
    {
      switch (sortField)
      {
      case SortOrder.SetItem:
        sortedItems.Sort(SortCompareSetItem);
        break;
      case SortOrder.Grade:
        sortedItems.Sort(SortCompare);
        break;
      case SortOrder.Descending:
        sortedItems.Sort(SortCompareDescending);
        break;
      case SortOrder.Ascending:
        sortedItems.Sort(SortCompareAscending);
        break;
      default:
        sortedItems.Sort(SortCompare);
        break;
      }
    }
  }
  
  /// <summary>
  /// If _grade is below _use_count, the grade is re-rolled first. Ids for the type at that grade
  /// are then filtered: missing, locked, craftable and new entries are dropped, and the rest must
  /// pass _CheckCondition. One survivor is picked uniformly, or null is returned if none remain.
  /// </summary>
  public Item GetRandomItem(int wItemType, int _grade, int _use_count)
  {
    int grade = _grade;
    
    if (_grade < _use_count)
    {
      grade = GameDataTables.Instance.GetRandomGrade(_grade, _use_count);
    }

    // 조합시 사용될 가능성 있는 우선순위 테이블 생성.
    List<int> priority = null;
    if(GameDataTables.Instance.IdListsByLevelA[grade].TryGetValue( wItemType, out priority ) == false)
    {
      return null;
    }

    List<int> item_list = new List<int>();
    ItemData attrTable = null; 
    for (int i = 0; i < priority.Count; i++)
    {
      if(GameDataTables.Instance.ItemsById.TryGetValue( priority[i], out attrTable ) == false)
        continue;  

      if (attrTable.IsLocked == true)
        continue;

      if (attrTable.IsCraftable == true)
        continue;

      if (attrTable.IsNew == true)
        continue;

      // 벨트 일 때는 조건 무시 및 아이템들 모두 꺼내오기.
      if (wItemType == 45 || _CheckCondition(attrTable))
        item_list.Add(priority[i]);
    }

    if (item_list.Count == 0)
      return null;

    // The item is built with the possibly re-rolled grade, not with _grade.
    return _CreateItem(item_list[UnityEngine.Random.Range(0, item_list.Count)], grade);
  }

  public float BonusC
  {
    get
    {
      return bonusC;
    }
  }

  public bool IsEquipEventItem()
  {
    for (int i = 0; i < equipSlotItems.Length; i++)
    {
      // True as soon as any equipped item is stackable.
      if (equipSlotItems[i] != null && equipSlotItems[i].IsStackable)
        return true;
    }
    return false;
  }

  public Item GetRandomSub(int usedGrade, int _use_count, bool isGemItem = false )
  {
    List<int> Sub_list = new List<int>();
    
    // The list holds only 20, so num is always 20 and the random pick has no effect.
    Sub_list.Add(20);

    int num = Sub_list[UnityEngine.Random.Range(0, Sub_list.Count)];
    if( isGemItem )
      return GetRandomItemByGem(num, usedGrade, _use_count);
    else
      return GetRandomItem(num, usedGrade, _use_count);
  }

  public Item GetEventHalloweenCostume()
  {
    // Always builds the same fixed id at grade 4.
    return _CreateItem(800032, 4);
  }

  private bool _CheckCondition(ItemData attrTable)
  {
    // Durability acts as the required threshold here. Each flag compares it with the same
    // RewardStage, and the first flag whose check passes accepts the item.
    if (attrTable.IsQuest)
    {
      if (attrTable.Durability <= GameContext.Options.RewardStage)
        return true;
    }

    if (attrTable.IsUsable)
    {
      if (attrTable.Durability <= GameContext.Options.RewardStage)
        return true;
    }

    if (attrTable.IsSellable)
    {
      if (attrTable.Durability <= GameContext.Options.RewardStage)
        return true;
    }

    if (attrTable.IsTradable)
    {
      if (attrTable.Durability <= GameContext.Options.RewardStage)
        return true;
    }

    if (attrTable.IsHidden)
    {
      // Hidden items pass only at RewardStage 500 or above, with a ChatLevel above 0, and when
      // Durability is above 75 and at most ChatLevel * 75. For example, ChatLevel 2 admits
      // Durability 76 to 150.
      if (500 <= GameContext.Options.RewardStage && 75 < attrTable.Durability && 0 < GameContext.Options.ChatLevel && attrTable.Durability <= GameContext.Options.ChatLevel * 75)
        return true;
    }

    return false;
  }

  /// <summary>
  /// The settings persist in fields, so later plain SortItem calls reuse this filter, order and
  /// excluded item. compareSetItem is stored in isSorted.
  /// </summary>
  public void SortItemWithOrder(ItemFilter compare, SortOrder order, bool compareSetItem = true, Item targetSetItem = null)
  {
    sortFilter = compare;
    sortField = order;
    isSorted = compareSetItem;
    excludedItem = targetSetItem;

    SortItem();
  }

  /// <summary>
  /// Same array layout as GetSave, except each element is the item's GetBinary bytes as a quoted
  /// Base64 string. An empty inventory gives "[]".
  /// </summary>
  public string GetSaveBinary()
  {
    string json = "[";
    for (int idx = 0; idx < items.Count; idx++)
    {
      if (idx < items.Count - 1)
      {
        json += "\"" + System.Convert.ToBase64String(items[idx].GetBinary()) + "\"" + ",";
      }
      else
      {
        json += "\"" + System.Convert.ToBase64String(items[idx].GetBinary()) + "\"" + "]";
      }
    }

    if (items.Count == 0)
      json += "]";

    return json;
  }

  /// <summary>
  /// Counts only marked items that are neither locked nor equipped. Inventory items add their Power
  /// and every other item adds a flat 50000. For example, one marked inventory item with Power 1200
  /// plus one other marked item gives 51200.
  /// </summary>
  public int GetSelectSellPrice()
  {
    int price = 0;
    Item item = null;
    for (int i = 0; i < sortedItems.Count; i++)
    {
      item = sortedItems[i];
      if (item.IsLocked)
        continue;

      if (item.IsEquipped)
        continue;

      if (!item.IsMarked)
        continue;

      if (item.IsInventoryItem)
        price += item.Power;
      else
        price += 50000;
    }
    return price;
  }

  private bool _IsLegendAttrOfEquippedWeapon(int category, int collectionType)
  {
    EquipmentItem weapon = null;
    // True only when slot 1 holds an item of this category at grade 4, its first legend attribute
    // is set, and that attribute's collection type equals collectionType.
    if (EquipSlotItems[1] != null && category == EquipSlotItems[1].GetCategory())
    {
      weapon = (EquipmentItem)EquipSlotItems[1];
      if (weapon != null && weapon.Grade == 4 && weapon.LegendAttrs[0] != null && collectionType == GameDataTables.Instance.GetWeaponLegendAttrTypeToCollectionType(category, weapon.LegendAttrs[0].Tier))
        return true;
    }
    return false;
  }

  /// <summary>
  /// Always returns true, including when a duplicate collection item is silently dropped.
  /// </summary>
  public bool AddItem(Item target)
  {
    if (target is SkillItem)
    {
      skillItems.Add(target);
    }
    else if (target.IsCollectionItem)
    {
      if (!collectionItems.ContainsKey(target.Index))
        collectionItems.Add(target.Index, target);
    }
    else
    {
      items.Add(target);
    }
    return true;
  }

  public void UpgradeSkill(Item target)
  {
    for (int i = 0; i < skillItems.Count; i++)
    {
      // Matches by reference. Grade2 stops at 10, so upgrading at 10 leaves it unchanged.
      if (target == skillItems[i])
      {
        SkillItem skill = (SkillItem)skillItems[i];
        if (skill.Grade2 < 10)
          skill.Grade2++;
        break;
      }
    }
  }

  public Item GetItemByKey(int _grade, int _use_count)
  {
    int itemType = 0;

    // Range(0, 100) yields 0 to 99, so type 70 at forced grade 3 has a 5% chance. Otherwise 20
    // appears once in the list and the other types twice each, giving 20 a 1/15 chance and each of
    // the others 2/15.
    int num = UnityEngine.Random.Range(0, 100);
    if (num < 5)
    {
      itemType = 70;
      _grade = 3;
    }
    else
    {
      List<int> num_list = new List<int>();

      num_list.Add(1);
      num_list.Add(1);
      num_list.Add(2);
      num_list.Add(2);
      num_list.Add(3);
      num_list.Add(3);
      num_list.Add(20);
      num_list.Add(30);
      num_list.Add(30);
      num_list.Add(40);
      num_list.Add(40);
      num_list.Add(50);
      num_list.Add(50);
      num_list.Add(60);
      num_list.Add(60);

      itemType = num_list[UnityEngine.Random.Range(0, num_list.Count)];
    }

    return GetRandomItem(itemType, _grade, _use_count);
  }

  public void SetEquipedWeapon(PlayerCharacter character)
  {
    // Covers slots 0 to 6. Only slot 1 is passed on, so every other slot, and slot 1 when it is
    // empty, is set to null on the character.
    for (int i = 0; i <= 6; i++)
    {
      if (EquipSlotItems[i] != null && i == 1)
        character.SetItem(i, ((EquipmentItem)EquipSlotItems[i]).Info);
      else
        character.SetItem(i, null);
    }
  }

  /// <summary>
  /// Resets slots, bonuses, containers and stats, and sets the filter back to All. sortField,
  /// showMode, allItems and compareStats are left as they are.
  /// </summary>
  public void Init()
  {
    for (int i = 0; i < equipSlotItems.Length; i++)
    {
      equipSlotItems[i] = null;
    }

    baseRate = 0f;
    bonusB = 0f;
    bonusC = 0f;
    bonusD = 0f;

    items.Clear();
    materials.Clear();
    skillItems.Clear();
    sortedItems.Clear();
    collectionItems.Clear();
    skillsByKey.Clear();
    attrBuffer.Clear();
    selectedAttrs.Clear();
    attrSourceItems.Clear();

    for (int i = 0; i < baseStats.Count; i++)
    {
      baseStats[i] = 0f;
    }

    for (int i = 0; i < collectionStats.Count; i++)
    {
      collectionStats[i] = 0f;
    }

    sortFilter = ItemFilter.All;
    playerLevel = 0;
    excludedItem = null;
    isSorted = false;
    equipTarget = null;
  }

  public Item GetEventBelt()
  {
    // Fixed type 45 at grade 4. Type 45 is the case GetRandomItem exempts from _CheckCondition.
    return _GetRandomAllItem(45, 4, 450001);
  }

  public int GetSkillEmptyCnt()
  {
    return Capacity - skillItems.Count;
  }

  /// <summary>
  /// Removes the first reference-equal match from the ordinary list only. Skills, materials and
  /// collection entries are never removed here.
  /// </summary>
  public bool RemoveItem(Item target)
  {
    for (int i = 0; i < items.Count; i++)
    {
      if (target == items[i])
      {
        items.RemoveAt(i);
        return true;
      }
    }
    return false;
  }

  public Item GetRandomCostume(int[] compositionGrades, int _use_count)
  {
    // The grade comes from the composition grades, not from the caller. Type 80 is fixed.
    int grade = GameDataTables.Instance.GetRandomGradeByComposition(compositionGrades);
    return _GetRandomItemForComposition(80, grade, _use_count);
  }

  public StatTable Stats
  {
    get
    {
      return baseStats;
    }
  }

  private bool EquipGlove(EquipmentItem target)
  {
    // The current glove in slot 5 is released first, so it does not stay marked as equipped once
    // it is replaced. UpdateStat runs last so the stats reflect the new glove.
    UnequipItem(equipSlotItems[5]);

    target.MainSlot = EquipSlot.Glove;
    equipSlotItems[5] = target;
    UpdateStat();
    return true;
  }

  public bool SubtractMaterial(int materialIndex, int amount)
  {
    // Lowers the Durability of the first material whose Index matches. Returns false, changing
    // nothing, when no such material is held.
    MaterialItem material = null;
    for (int i = 0; i < materials.Count; i++)
    {
      material = (MaterialItem)materials[i];
      if (material.Index == materialIndex)
      {
        material.Durability -= amount;
        return true;
      }
    }
    return false;
  }
}
