/*
 * Keeps the inventory's derived state in step with its lists. It recomputes stats and reports
 * totals that exceed fixed limits, pushes equipped items and appearance stats onto a character,
 * answers lookups over items, skillItems and materials, and builds the filtered sortedItems view.
 * UpdateStat is the central path: it resets baseStats, reapplies equipment and collection effects,
 * runs the limit checks in CheckHackStat and then notifies equipTarget, and ChangeAttr calls back
 * into it for items that report HasEquipment. SortItem reads filter fields that this file never
 * assigns, rebuilds sortedItems, then runs ProcessShowItem and ProcessSortOrder. The remaining
 * methods create items from JSON, table ids or random draws, rolling attributes from
 * GameDataTables values scaled by GameContext.Options fields.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using UnityEngine.UI;
using MessageDef;

public partial class ItemInventory
{

    #region SECTION : INVENTORY

    /// <summary>
    /// Exposes compareStats, not Stats or baseStats, which are the fields UpdateStat and
    /// CheckHackStat work on.
    /// </summary>
    public StatTable CurrentStats
    {
        get { return compareStats; }
    }

    /// <summary>
    /// Recalculates stats in a fixed order: baseStats is reset first, equipment and collection
    /// state are refreshed, and _UpdateStat then rebuilds from baseStats. The limit check runs
    /// before equipTarget.OnUpdateStat, so a report can be sent even when no target is attached.
    /// </summary>
    public void UpdateStat()
    {
        _ResetStat(ref baseStats);
        UpdateEquipState();
        UpdateCollectionStat();
        _UpdateStat(ref baseStats, null);

        CheckHackStat();

        // With no equipTarget the stats are still recalculated and checked; only the notification
        // is skipped.
        if (null != equipTarget)
            equipTarget.OnUpdateStat(Stats);
    }

    /// <summary>
    /// Compares Stats entries against fixed upper limits in the order written. On the first limit
    /// exceeded it calls SendHack with 5 and a group code from 1 to 16, then stops, so at most one
    /// report goes out per call. Every test is a strict less-than on the limit, so a value equal to
    /// the limit passes: Stats[1] of exactly 70000 is not reported, while 70000.5 sends code 1.
    /// </summary>
    void CheckHackStat()
    {
        if (70000.0f < Stats[1])
        {
            SendHack(5, 1);
            return;
        }
        // Grouped tests report one shared code: if either Stats[3] or Stats[41] is above 2, code 2
        // is sent no matter which of them tripped.
        if (2f < Stats[3] || 2f < Stats[41])
        {
            SendHack(5, 2);
            return;
        }
        if (10f < Stats[4] || 10f < Stats[67])
        {
            SendHack(5, 3);
            return;
        }
        if (10f < Stats[70] || 10f < Stats[36] || 10f < Stats[37] || 10f < Stats[38] || 10f < Stats[39])
        {
            SendHack(5, 4);
            return;
        }
        if (10f < Stats[5] || 10f < Stats[6] || 10f < Stats[33])
        {
            SendHack(5, 5);
            return;
        }
        // Six entries share the 12000 limit and code 6.
        if (12000f < Stats[10] || 12000f < Stats[71] || 12000f < Stats[26] || 12000f < Stats[27] || 12000f < Stats[28] || 12000f < Stats[29])
        {
            SendHack(5, 6);
            return;
        }
        if (2000f < Stats[149])
        {
            SendHack(5, 7);
            return;
        }
        if (300000f < Stats[50])
        {
            SendHack(5, 8);
            return;
        }
        if (5f < Stats[44])
        {
            SendHack(5, 9);
            return;
        }
        if (2000f < Stats[40])
        {
            SendHack(5, 10);
            return;
        }
        if (500f < Stats[43])
        {
            SendHack(5, 11);
            return;
        }
        if (10000f < Stats[18] || 10000f < Stats[19] || 10000f < Stats[20] || 10000f < Stats[21])
        {
            SendHack(5, 12);
            return;
        }
        if (3f < Stats[30])
        {
            SendHack(5, 13);
            return;
        }
        if (2f < Stats[14])
        {
            SendHack(5, 14);
            return;
        }
        if (10f < Stats[32])
        {
            SendHack(5, 15);
            return;
        }
        // This is the last test. Reaching the end with nothing over its limit sends no report.
        if (5f < Stats[16])
        {
            SendHack(5, 16);
            return;
        }
    }

    /// <summary>
    /// Copies the equipped items in slots 0 through 6, seven slots in all, onto the character, and
    /// passes null for an empty slot so that slot is cleared on the character. Each filled slot is
    /// cast to EquipmentItem to read its Info. Appearance overrides are then applied from Stats,
    /// where a positive value is truncated to int and used as the argument.
    /// </summary>
    public void SetEquipedItems(PlayerCharacter character)
    {
        for (int slot = 0; slot <= 6; slot++)
        {
            if (null != EquipSlotItems[slot])
            {
                character.SetItem(slot, ((EquipmentItem)EquipSlotItems[slot]).Info);
            }
            else
            {
                character.SetItem(slot, null);
            }
        }

        // The costume is applied only when the option is on and Stats[171] is positive; 0 or a
        // negative value makes no SetCostume call at all.
        if (GameContext.Options.CostumeEnabled && 0f < Stats[171])
        {
            character.SetCostume((int)Stats[171]);
        }

        // Weapon appearance follows the category of the item in slot 1: category 1 reads
        // Stats[189], 2 reads Stats[190] and 3 reads Stats[191]. Any other category, or a value of
        // 0 or less, applies no override.
        if (null != EquipSlotItems[1])
        {
            int category = EquipSlotItems[1].GetCategory();
            if (category == 1)
            {
                if (0f < Stats[189]) character.SetWeaponApperance(category, (int)Stats[189]);
            }
            else if (category == 2)
            {
                if (0f < Stats[190]) character.SetWeaponApperance(category, (int)Stats[190]);
            }
            else if (category == 3)
            {
                if (0f < Stats[191]) character.SetWeaponApperance(category, (int)Stats[191]);
            }
        }

        // Only one override is applied for slot 2: the first positive value among Stats[192] to
        // Stats[195], checked in that order, wins. With Stats[192] at 0 and both Stats[193] and
        // Stats[194] positive, only SetBookApperance runs.
        if (null != EquipSlotItems[2])
        {
            if (0f < Stats[192]) character.SetShieldApperance((int)Stats[192]);
            else if (0f < Stats[193]) character.SetBookApperance((int)Stats[193]);
            else if (0f < Stats[194]) character.SetGuarderApperance((int)Stats[194]);
            else if (0f < Stats[195]) character.SetQuiverApperance((int)Stats[195]);
        }
    }

    /// <summary>
    /// Counts only items against Capacity; skillItems and materials take no room here. With
    /// Capacity 50 the inventory is full at 50 items, and it stays full above that.
    /// </summary>
    public bool IsFull()
    {
        return Capacity <= items.Count;
    }

    /// <summary>
    /// Linear search of items and then skillItems for a matching Key. Materials are not searched,
    /// so a key held only by a material returns false.
    /// </summary>
    public bool HasUniqueKey(long key)
    {
        for (int idx = 0; idx < items.Count; idx++)
        {
            if (key == items[idx].Key) return true;
        }

        for (int idx = 0; idx < skillItems.Count; idx++)
        {
            if (key == skillItems[idx].Key) return true;
        }

        return false;
    }

    /// <summary>
    /// Finds the first material whose Index equals id and answers whether its Durability covers
    /// count: Durability 3 gives true for count 3 and false for 4. Later entries with the same
    /// Index are never checked, and an id with no entry gives false even for count 0.
    /// </summary>
    public bool CheckMaterial(int id, int count)
    {
        MaterialItem material = null;
        for (int idx = 0; idx < materials.Count; idx++)
        {
            material = (MaterialItem)materials[idx];
            if (material.Index == id)
            {
                return count <= material.Durability;
            }
        }

        return false;
    }

    /// <summary>
    /// Clears both selection lists together so the attribute sources and the chosen attributes are
    /// emptied in one step.
    /// </summary>
    public void ResetCollectionSelectedItems()
    {
        attrSourceItems.Clear();
        selectedAttrs.Clear();
    }

    /// <summary>
    /// Moves every marked, unlocked, unequipped item out of items and into msg.items, and returns
    /// the sum of their Power values as the price. The loop runs from the end so that Remove does
    /// not shift entries still to be visited. Two marked items with Power 100 and 250 give 350.
    /// With nothing marked, msg is unchanged and 0 is returned.
    /// </summary>
    public int SelectSellPrice(Send_Msg_C_SellItems msg)
    {
        int price = 0;
        Item item = null;
        Send_Msg_C_SellItems.SellInfo info = null;

        for (int idx = items.Count - 1; 0 <= idx; idx--)
        {
            item = items[idx];
            if (item.IsLocked) continue;
            if (item.IsEquipped) continue;
            if (false == item.IsMarked) continue;

            info = new Send_Msg_C_SellItems.SellInfo();
            info.item_id = item.Key;
            info.grade = item.Grade;
            msg.items.Add(info);

            price += item.Power;
            // Removal happens here, so a second call on the same state finds these items gone and
            // adds nothing for them.
            items.Remove(item);
        }

        return price;
    }

    /// <summary>
    /// Finds the given item by reference in items and overwrites its SubAttrs slot by slot from
    /// attrs. A non-null entry has its Tier and Amount copied into the item's own AttrEntry, which
    /// is created if the slot was empty. A null entry clears the slot. attrs is indexed up to
    /// SubAttrs.Length, so it needs at least that many entries.
    /// </summary>
    public void ChangeAttr(Item item, AttrEntry[] attrs)
    {
        for (int idx = 0; idx < items.Count; idx++)
        {
            if (item != items[idx]) continue;

            EquipmentItem equip = (EquipmentItem)items[idx];
            for (int inx = 0; inx < equip.SubAttrs.Length; inx++)
            {
                // Copying the fields, rather than storing attrs[inx] itself, leaves the item
                // holding no reference to the caller's entries.
                if (null != attrs[inx])
                {
                    if (null == equip.SubAttrs[inx]) equip.SubAttrs[inx] = new AttrEntry();

                    equip.SubAttrs[inx].Tier = attrs[inx].Tier;
                    equip.SubAttrs[inx].Amount = attrs[inx].Amount;
                }
                else
                {
                    equip.SubAttrs[inx] = null;
                }
            }
            // Only the first matching item is changed.
            break;
        }

        // Stats are recalculated only when the item reports HasEquipment. This check runs even if
        // the item was not found in items.
        if (item.HasEquipment) UpdateStat();
    }

    private long GenerateUniqueKey()
    {
        return GameContext.GenerateUniqueKey();
    }

    /// <summary>
    /// Comparer for descending Grade2: it returns -1 when a has the higher Grade2, so a sorts
    /// first. Grade2 5 against 3 gives -1; equal values give 0.
    /// </summary>
    int _SortCodition_Level(Item a, Item b)
    {
        if (b.Grade2 < a.Grade2) return -1;
        if (a.Grade2 < b.Grade2) return 1;
        return 0;
    }

    /// <summary>
    /// Comparer for descending main attribute value, with the same sign rule as
    /// _SortCodition_Level. GetMainAttrValue can be called up to four times per comparison.
    /// </summary>
    int _SortCodition_MainAttrValue(Item a, Item b)
    {
        if (b.GetMainAttrValue() < a.GetMainAttrValue()) return -1;
        if (a.GetMainAttrValue() < b.GetMainAttrValue()) return 1;
        return 0;
    }

    /// <summary>
    /// Rebuilds sortedItems from scratch for the current sortFilter. Matches are appended in the
    /// order they sit in items, skillItems or materials, and the result then goes through
    /// ProcessShowItem and ProcessSortOrder. A filter with no case here leaves sortedItems empty,
    /// but it still goes through both steps.
    /// </summary>
    public void SortItem()
    {
        sortedItems.Clear();

        switch (sortFilter)
        {
            case ItemFilter.Skill:
                {
                    for (int idx = 0; idx < skillItems.Count; idx++)
                    {
                        // When isSorted is true every skill passes. When it is false, only
                        // unequipped, unlocked skills do. excludedItem is left out in both cases.
                        if (isSorted || (false == isSorted && false == skillItems[idx].IsEquipped && false == skillItems[idx].IsLocked))
                        {
                            if (skillItems[idx] != excludedItem) sortedItems.Add(skillItems[idx]);
                        }
                    }
                }
                break;
            case ItemFilter.Weapon:
                {
                    for (int idx = 0; idx < items.Count; idx++)
                    {
                        // Same isSorted rule as the skill case, but excludedItem is not checked
                        // here or in the other per-type cases that use this pattern.
                        if (items[idx].IsWeapon())
                        {
                            if (isSorted || (false == isSorted && false == items[idx].IsEquipped && false == items[idx].IsLocked)) sortedItems.Add(items[idx]);
                        }
                    }
                }
                break;
            case ItemFilter.Sub:
                {
                    for (int count = 0; count < items.Count; ++count)
                    {
                        if (items[count].IsSub())
                        {
                            if (isSorted || (false == isSorted && false == items[count].IsEquipped && false == items[count].IsLocked)) sortedItems.Add(items[count]);
                        }
                    }
                }
                break;
            case ItemFilter.ProtectiveGear:
                {
                    for (int count = 0; count < items.Count; ++count)
                    {
                        if (items[count].IsProtectiveGear())
                        {
                            if (isSorted || (false == isSorted && false == items[count].IsEquipped && false == items[count].IsLocked)) sortedItems.Add(items[count]);
                        }
                    }
                }
                break;
            case ItemFilter.Equipment:
                {
                    for (int idx = 0; idx < items.Count; idx++)
                    {
                        // Only items whose Grade equals playerLevel exactly qualify: playerLevel 3
                        // picks grade 3 and nothing else.
                        if (items[idx].Grade == playerLevel && false == items[idx].IsEquipped &&
                            items[idx] != excludedItem && false == items[idx].IsLocked)
                        {
                            sortedItems.Add(items[idx]);
                        }
                    }
                }
                break;
            case ItemFilter.NEW_ITEM:
                {
                    for (int idx = 0; idx < items.Count; idx++)
                    {
                        if (items[idx].IsNew) sortedItems.Add(items[idx]);
                    }
                }
                break;
            case ItemFilter.CONSUMABLE_ITEM:
                {
                    // Items are listed only in lobby mode; the material entries below are added in
                    // any mode.
                    if (true == GameContext.ClientHandler.IsLobbyMode())
                    {
                        for (int idx = 0; idx < items.Count; idx++)
                        {
                            // Grade may be at most two below playerLevel and has no upper bound:
                            // playerLevel 5 admits grade 3 and above. Costumes are left out.
                            if (playerLevel - 2 <= items[idx].Grade &&
                                false == items[idx].IsEquipped &&
                                items[idx] != excludedItem &&
                                false == items[idx].IsLocked &&
                                false == items[idx].IsCostume())
                            {
                                sortedItems.Add(items[idx]);
                            }
                        }
                    }

                    // Materials with one of three fixed Index values are added only while their
                    // Durability is above 0, after any items from the lobby pass.
                    for (int idx = 0; idx < materials.Count; idx++)
                    {
                        if (materials[idx].Index == 900004 || materials[idx].Index == 900010 || materials[idx].Index == 900011)
                        {
                            if (0 < ((MaterialItem)materials[idx]).Durability) sortedItems.Add(materials[idx]);
                        }
                    }
                }
                break;
            case ItemFilter.Accessory:
                {
                    for (int count = 0; count < items.Count; ++count)
                    {
                        if (items[count].IsAccessory())
                        {
                            if (isSorted || (false == isSorted && false == items[count].IsEquipped && false == items[count].IsLocked)) sortedItems.Add(items[count]);
                        }
                    }
                }
                break;
            case ItemFilter.Costume:
                {
                    for (int count = 0; count < items.Count; ++count)
                    {
                        if (items[count].IsCostume())
                        {
                            if (isSorted || (false == isSorted && false == items[count].IsEquipped && false == items[count].IsLocked)) sortedItems.Add(items[count]);
                        }
                    }
                }
                break;
            case ItemFilter.All:
                {
                    for (int count = 0; count < items.Count; ++count)
                    {
                        // All and the MIX filters share one shape: Grade must lie in the inclusive
                        // range cursorA to cursorB, IsEquipped must equal isSorted, and IsLocked
                        // must equal dirtyFlag. With cursorA 2, cursorB 4 and both flags false,
                        // the list holds unequipped, unlocked items of grades 2, 3 and 4. This
                        // case also leaves out category 80.
                        if (80 != items[count].GetCategory() &&
                            cursorA <= items[count].Grade && items[count].Grade <= cursorB &&
                            items[count].IsEquipped == isSorted && items[count].IsLocked == dirtyFlag)
                        {
                            sortedItems.Add(items[count]);
                        }
                    }
                }
                break;
            case ItemFilter.MIX_WEAPON:
                {
                    for (int count = 0; count < items.Count; ++count)
                    {
                        if (items[count].IsWeapon() &&
                            cursorA <= items[count].Grade && items[count].Grade <= cursorB &&
                            items[count].IsEquipped == isSorted && items[count].IsLocked == dirtyFlag)
                        {
                            sortedItems.Add(items[count]);
                        }
                    }
                }
                break;
            case ItemFilter.MIX_SUBTOOL:
                {
                    for (int count = 0; count < items.Count; ++count)
                    {
                        if (items[count].IsSub() &&
                            cursorA <= items[count].Grade && items[count].Grade <= cursorB &&
                            items[count].IsEquipped == isSorted && items[count].IsLocked == dirtyFlag)
                        {
                            sortedItems.Add(items[count]);
                        }
                    }
                }
                break;
            case ItemFilter.MIX_ARMOR:
                {
                    for (int count = 0; count < items.Count; ++count)
                    {
                        if (items[count].IsProtectiveGear() &&
                            cursorA <= items[count].Grade && items[count].Grade <= cursorB &&
                            items[count].IsEquipped == isSorted && items[count].IsLocked == dirtyFlag)
                        {
                            sortedItems.Add(items[count]);
                        }
                    }
                }
                break;
            case ItemFilter.MIX_ACCESSORY:
                {
                    for (int count = 0; count < items.Count; ++count)
                    {
                        if (items[count].IsAccessory() &&
                            cursorA <= items[count].Grade && items[count].Grade <= cursorB &&
                            items[count].IsEquipped == isSorted && items[count].IsLocked == dirtyFlag)
                        {
                            sortedItems.Add(items[count]);
                        }
                    }
                }
                break;
            case ItemFilter.MIX_COSTUME:
                {
                    for (int count = 0; count < items.Count; ++count)
                    {
                        if (items[count].IsCostume() &&
                            cursorA <= items[count].Grade && items[count].Grade <= cursorB &&
                            items[count].IsEquipped == isSorted && items[count].IsLocked == dirtyFlag)
                        {
                            sortedItems.Add(items[count]);
                        }
                    }
                }
                break;
            case ItemFilter.Material:
                {
                    for (int idx = 0; idx < materials.Count; idx++)
                    {
                        // Lists every material with Durability above 0, in list order.
                        if (0 < ((MaterialItem)materials[idx]).Durability)
                        {
                            sortedItems.Add(materials[idx]);
                        }
                    }
                }
                break;
            case ItemFilter.MIX_GIFTABLE:
                {
                    for (int count = 0; count < items.Count; ++count)
                    {
                        if (items[count].IsGiftable &&
                            cursorA <= items[count].Grade && items[count].Grade <= cursorB &&
                            items[count].IsEquipped == isSorted && items[count].IsLocked == dirtyFlag)
                        {
                            sortedItems.Add(items[count]);
                        }
                    }
                }
                break;
            case ItemFilter.TOTAL_STAT:
                {
                    for (int idx = 0; idx < items.Count; idx++)
                    {
                        // TOTAL_STAT, SPECIAL_WEAPON, COSTUME_MATERIAL and SET_ITEM all require
                        // Grade 4 and an unequipped, unlocked item. They differ only in which
                        // items qualify.
                        if (items[idx].Index == 450001 && 4 == items[idx].Grade &&
                            false == items[idx].IsEquipped && false == items[idx].IsLocked)
                        {
                            sortedItems.Add(items[idx]);
                        }
                    }
                }
                break;
            case ItemFilter.SPECIAL_WEAPON:
                {
                    for (int idx = 0; idx < items.Count; idx++)
                    {
                        if (items[idx].Index == 10011 || items[idx].Index == 210002 || items[idx].Index == 210005)
                        {
                            if (4 == items[idx].Grade && false == items[idx].IsEquipped && false == items[idx].IsLocked)
                            {
                                sortedItems.Add(items[idx]);
                            }
                        }
                    }
                }
                break;
            case ItemFilter.COSTUME_MATERIAL:
                {
                    for (int idx = 0; idx < items.Count; idx++)
                    {
                        // excludedMaterialId is compared with Index, so every costume sharing that
                        // Index is left out, not just one instance.
                        if (items[idx].IsCostume() && 4 == items[idx].Grade &&
                            false == items[idx].IsEquipped && false == items[idx].IsLocked &&
                            items[idx].Index != excludedMaterialId)
                        {
                            sortedItems.Add(items[idx]);
                        }
                    }
                }
                break;
            case ItemFilter.SET_ITEM:
                {
                    for (int idx = 0; idx < items.Count; idx++)
                    {
                        if (items[idx].Index == 300008 || items[idx].Index == 400008 || items[idx].Index == 500008 || items[idx].Index == 600008)
                        {
                            if (4 == items[idx].Grade && false == items[idx].IsEquipped && false == items[idx].IsLocked)
                            {
                                sortedItems.Add(items[idx]);
                            }
                        }
                    }
                }
                break;
            case ItemFilter.EVENT_TICKET:
                {
                    for (int idx = 0; idx < materials.Count; idx++)
                    {
                        if (materials[idx].Index == 910008 || materials[idx].Index == 910015)
                        {
                            if (0 < ((MaterialItem)materials[idx]).Durability) sortedItems.Add(materials[idx]);
                        }
                    }
                }
                break;
            case ItemFilter.LUCKY_NUMBER:
                {
                    for (int idx = 0; idx < items.Count; idx++)
                    {
                        // Only unequipped, unlocked grade 4 items are tested further.
                        if (4 != items[idx].Grade || items[idx].IsEquipped || items[idx].IsLocked) continue;

                        float value = items[idx].GetMainAttrValue();
                        // This is an exact float comparison: 776.9 does not match 777.
                        if (value == 4444f || value == 3333f || value == 2222f || value == 1111f ||
                            value == 999f || value == 888f || value == 777f || value == 1777f ||
                            value == 2777f || value == 3777f || value == 666f || value == 555f ||
                            value == 444f || value == 333f || value == 222f || value == 111f)
                        {
                            sortedItems.Add(items[idx]);
                        }
                    }
                }
                break;
            // Both filters share one body.
            case ItemFilter.EVENT_ONLY_MATERIAL:
            case ItemFilter.EVENT_ONLY_MATERIAL_2:
                {
                    for (int idx = 0; idx < materials.Count; idx++)
                    {
                        if (materials[idx].Index == 900006)
                        {
                            if (0 < ((MaterialItem)materials[idx]).Durability)
                            {
                                sortedItems.Add(materials[idx]);
                            }

                            // The search stops at the first 900006 entry whether or not it was
                            // added. At most one material is listed, and a later entry with the
                            // same Index is never reached.
                            break;
                        }
                    }
                }
                break;
            case ItemFilter.MIX_CATEGORY:
                {
                    for (int count = 0; count < items.Count; ++count)
                    {
                        // Works like the MIX cases, except that the category must equal
                        // categoryFilter.
                        if (items[count].GetCategory() == categoryFilter &&
                            cursorA <= items[count].Grade && items[count].Grade <= cursorB &&
                            items[count].IsEquipped == isSorted && items[count].IsLocked == dirtyFlag)
                        {
                            sortedItems.Add(items[count]);
                        }
                    }
                }
                break;
            case ItemFilter.GEM_MATERIAL:
                {
                    for (int idx = 0; idx < materials.Count; idx++)
                    {
                        // The Index range is inclusive at both ends, so 910000 and 930015 both
                        // qualify.
                        if (910000 <= materials[idx].Index && materials[idx].Index <= 930015 &&
                            0 < ((MaterialItem)materials[idx]).Durability)
                        {
                            sortedItems.Add(materials[idx]);
                        }
                    }
                }
                break;
            case ItemFilter.BELT_MAKING:
                {
                    for (int idx = 0; idx < materials.Count; idx++)
                    {
                        // A material qualifies when the belt-making table gives it a count above 0
                        // and it still has Durability.
                        if (0 < GameDataTables.Instance.GetBeltMakingMaterialCnt(materials[idx].Index) &&
                            0 < ((MaterialItem)materials[idx]).Durability)
                        {
                            sortedItems.Add(materials[idx]);
                        }
                    }
                }
                break;
            case ItemFilter.COLLECTION_GEM:
                {
                    for (int idx = 0; idx < materials.Count; idx++)
                    {
                        if (materials[idx].Index == 900012 && 0 < ((MaterialItem)materials[idx]).Durability)
                        {
                            sortedItems.Add(materials[idx]);
                        }
                    }
                }
                break;
            case ItemFilter.WEAPON_GATHER_ITEM:
                {
                    for (int idx = 0; idx < items.Count; ++idx)
                    {
                        // Lists grade 4 weapons that pass the same isSorted and dirtyFlag match as
                        // the MIX cases and whose GetMaterialCnt result is below 200: 199
                        // qualifies and 200 does not.
                        if (items[idx].IsWeapon() &&
                            4 == items[idx].Grade &&
                            items[idx].IsEquipped == isSorted && items[idx].IsLocked == dirtyFlag &&
                            GetMaterialCnt(GameDataTables.Instance.GetWeaponMaterial(items[idx].Index)) < 200)
                        {
                            sortedItems.Add(items[idx]);
                        }
                    }
                }
                break;
        }

        // Showing and ordering run after every filter, so ordering applies only to the filtered
        // list.
        ProcessShowItem();
        ProcessSortOrder();
    }

    /// <summary>
    /// Builds items from a list of JSON strings, each read through ToString. nCategory decides the
    /// type: a missing key reads as 0, and 0 or below skips the entry. A value below 200, such as
    /// 150, makes an EquipmentItem, and 200 or more makes a SkillItem. SetJson parses the same text
    /// again, and entries without script info are dropped before AddItemByBinary.
    /// </summary>
    public void SetLoad(ArrayList args)
    {
        Item item = null;
        int category;
        JsonReader data = null;
        for (int idx = 0; idx < args.Count; idx++)
        {
            data = new JsonReader(args[idx].ToString());
            category = data.GetInt32("nCategory", 0);
            if (category <= 0)
            {
                continue;
            }

            if (category < 200)
            {
                item = new EquipmentItem();
            }
            else
            {
                item = new SkillItem();
            }
            item.SetJson(args[idx].ToString());

            if (false == item.HasScriptInfo()) continue;

            AddItemByBinary(item);
        }

        return;
    }

    /// <summary>
    /// Returns null for an id absent from ItemsById; otherwise it creates the item with 4 as the
    /// second argument to _CreateItem.
    /// </summary>
    public Item GetRandomProtectiveGearForEventSet(int iScriptSn)
    {
        if (false == GameDataTables.Instance.ItemsById.ContainsKey(iScriptSn)) return null;

        return _CreateItem(iScriptSn, 4);
    }

    /// <summary>
    /// Draws 3 or 4 with equal chance as the second argument to _CreateItem. The draw happens
    /// before the id check, so Unity's random state advances even when null is returned.
    /// </summary>
    public Item GetRandomWeaponForEvent(int iScriptSn)
    {
        List<int> dummyLists = new List<int>();
        dummyLists.Add(3);
        dummyLists.Add(4);

        int category = dummyLists[UnityEngine.Random.Range(0, dummyLists.Count)];

        if (false == GameDataTables.Instance.ItemsById.ContainsKey(iScriptSn)) return null;

        return _CreateItem(iScriptSn, category);
    }

    /// <summary>
    /// Draws the first argument from the list 1, 1, 6: the duplicate gives 1 a two-in-three chance
    /// and 6 a one-in-three chance. When gem is true the value goes to GetRandomItemByGem.
    /// Otherwise it goes to the GetRandomItem overload taking three ints, not back into this
    /// method.
    /// </summary>
    public Item GetRandomItem(int grade, int level, bool gem = false)
    {
        List<int> dummyLists = new List<int>();
        dummyLists.Add(1);
        dummyLists.Add(1);
        dummyLists.Add(6);

        int category = dummyLists[UnityEngine.Random.Range(0, dummyLists.Count)];

        if (true == gem)
        {
            return GetRandomItemByGem(category, grade, level);
        }
        else
        {
            return GetRandomItem(category, grade, level);
        }
    }

    /// <summary>
    /// Fills only value[0], from attrs[0], and always returns true; a null value array leaves
    /// everything unchanged. attackpower is read from Options.RewardStage and nWarLv from
    /// Options.ChestCount. The Kind of attrs[0] chooses the tier and the scale applied to grade
    /// before GetRandomAttrValue, and the amount is rounded to a whole number at the end.
    /// </summary>
    bool SetMainAttr(int kind, int category, int level, int grade, int failstack, float addvalue, List<ItemModifier> attrs, ref AttrEntry[] value)
    {
        int type = 0;
        float fMultiple = 0.0f;

        float fMin = 0.0f;
        float fMax = 0.0f;

        int attackpower = GameContext.Options.RewardStage;

        int nWarLv = GameContext.Options.ChestCount;

        // Caps are applied before any use: a grade of 120 is treated as 102, and attackpower above
        // 650 is treated as 650.
        if (102 < grade) grade = 102;
        if (650 < attackpower) attackpower = 650;

        if (value != null)
        {
            // An empty first slot gets a new entry so the branches below can write into it.
            if (value[0] == null) value[0] = new AttrEntry();

            // Kind 1 draws one of five values with Range(0, 5), which for ints excludes the
            // maximum. Values 1 to 4 map to tiers 22 to 25, and 0 falls to the default tier 1,
            // each with a one-in-five chance.
            if (attrs[0].Kind == 1)
            {
                type = UnityEngine.Random.Range(0, 5);
                switch (type)
                {
                    case 1:
                        value[0].Tier = 22; break;
                    case 2:
                        value[0].Tier = 23; break;
                    case 3:
                        value[0].Tier = 24; break;
                    case 4:
                        value[0].Tier = 25; break;
                    default:
                        value[0].Tier = 1; break;
                }

                // These two kind values override the random tier after the draw.
                if (10013 == kind) value[0].Tier = 23;
                else if (20017 == kind) value[0].Tier = 1;

                // Example of the multiplier: war level 101 adds 0.96, ChatLevel 5 adds 0.05 and
                // combat power 600 adds (600 - 550) * 0.015 = 0.75. That gives 21.76, and grade 50
                // is then passed as 50 * 21.76 = 1088.
                fMultiple = 20.0f;
                // Only the highest nWarLv step applies: 102 and above adds 0.97, not 0.97 plus
                // 0.96 plus 0.95.
                if (102 <= nWarLv) { fMultiple += 0.97f; }
                else if (101 <= nWarLv) { fMultiple += 0.96f; }
                else if (100 <= nWarLv) { fMultiple += 0.95f; }
                // A ChatLevel of zero or less adds nothing.
                if (0 < GameContext.Options.ChatLevel) { fMultiple += GameContext.Options.ChatLevel * 0.01f; }
                // Because attackpower is capped at 650, this term adds at most 100 * 0.015 = 1.5.
                if (550 <= attackpower) { fMultiple += (attackpower - 550) * 0.015f; }

                // The range and weight of attrs[0] pass through unchanged; only the grade argument
                // carries the scale.
                value[0].Amount = GameDataTables.Instance.GetRandomAttrValue(category, level, grade * fMultiple, failstack, addvalue, attrs[0].MinValue, attrs[0].MaxValue, attrs[0].Weight);
            }
            else if (attrs[0].Kind == 10)
            {
                value[0].Tier = attrs[0].Kind;
                // Kinds 10 and 127 start from 2.0, and kind 11 starts from 1.0, with smaller steps
                // than kind 1. nWarLv 100 adds 0.1, ChatLevel 3 adds 0.003, and attackpower at its
                // 650 cap adds 100 * 0.0017 = 0.17. That gives 2.273 for kind 10 and 1.273 for
                // kind 11.
                fMultiple = 2.0f;
                if (102 <= nWarLv) { fMultiple += 0.12f; }
                else if (101 <= nWarLv) { fMultiple += 0.11f; }
                else if (100 <= nWarLv) { fMultiple += 0.1f; }
                if (0 < GameContext.Options.ChatLevel) { fMultiple += GameContext.Options.ChatLevel * 0.001f; }
                if (550 <= attackpower) { fMultiple += (attackpower - 550) * 0.0017f; }
                value[0].Amount = GameDataTables.Instance.GetRandomAttrValue(category, level, grade * fMultiple, failstack, addvalue, attrs[0].MinValue, attrs[0].MaxValue, attrs[0].Weight);
            }
            else if (attrs[0].Kind == 11)
            {
                value[0].Tier = attrs[0].Kind;
                fMultiple = 1.0f;
                if (102 <= nWarLv) { fMultiple += 0.12f; }
                else if (101 <= nWarLv) { fMultiple += 0.11f; }
                else if (100 <= nWarLv) { fMultiple += 0.1f; }
                if (0 < GameContext.Options.ChatLevel) { fMultiple += GameContext.Options.ChatLevel * 0.001f; }
                if (550 <= attackpower) { fMultiple += (attackpower - 550) * 0.0017f; }
                value[0].Amount = GameDataTables.Instance.GetRandomAttrValue(category, level, grade * fMultiple, failstack, addvalue, attrs[0].MinValue, attrs[0].MaxValue, attrs[0].Weight);
            }
            else if (attrs[0].Kind == 80)
            {
                value[0].Tier = attrs[0].Kind;
                // Kind 80 does not use GetRandomAttrValue. With failstack 2, Weight 10, MaxValue
                // 100 and MinValue 10, fMin is 2 * 10 + 100 = 120 and fMax is 10 + 0.8 * 120 =
                // 106.
                fMin = failstack * attrs[0].Weight + attrs[0].MaxValue;
                fMax = attrs[0].MinValue + 0.8f * fMin;

                // Capping fMax at fMin keeps the draw's first bound from exceeding its second. In
                // the example the amount falls between 106 and 120, and Unity's float Range can
                // return either end.
                if (fMin < fMax) fMax = fMin;

                value[0].Amount = UnityEngine.Random.Range(fMax, fMin);
                // Percentage tiers are scaled by 0.01 before the shared rounding below.
                if (true == GameDataTables.Instance.IsPercentageValue(value[0].Tier)) { value[0].Amount = value[0].Amount * 0.01f; }
            }
            else if (attrs[0].Kind == 127)
            {
                value[0].Tier = attrs[0].Kind;
                fMultiple = 2.0f;
                if (102 <= nWarLv) { fMultiple += 0.12f; }
                else if (101 <= nWarLv) { fMultiple += 0.11f; }
                else if (100 <= nWarLv) { fMultiple += 0.1f; }
                if (0 < GameContext.Options.ChatLevel) { fMultiple += GameContext.Options.ChatLevel * 0.001f; }
                if (550 <= attackpower) { fMultiple += (attackpower - 550) * 0.0017f; }
                value[0].Amount = GameDataTables.Instance.GetRandomAttrValue(category, level, grade * fMultiple, failstack, addvalue, attrs[0].MinValue, attrs[0].MaxValue, attrs[0].Weight);
            }

            // Math.Round with 0 digits rounds halves to the even neighbour, so 2.5 becomes 2 and
            // 3.5 becomes 4. This runs for every branch, and also when Kind matches none of them.
            value[0].Amount = (float)Math.Round(value[0].Amount, 0);
        }

        return true;
    }


    #region SECTION : 아이템 옵션 재설정

    /// <summary>
    /// Re-rolls an item's attributes from its category's option list, keeping option groups the
    /// item already carries out of the pool. Returns false when the category has no list or the
    /// list is empty; otherwise it returns the result of SetBaseAttr, called with addmin and
    /// addmax.
    /// </summary>
    bool _SetChangeAttrByHold(EquipmentItem item, float addmin, float addmax, ref AttrEntry[] attrValue)
    {
        List<ItemModifier> attrInfo = null;

        // The option table is keyed by the item's category, not by its Index.
        if (false == GameDataTables.Instance.AttrInfosById.TryGetValue(item.GetCategory(), out attrInfo)) { return false; }

        //. 기존 랜덤돌프 수치 목록을 복사한다
        attrInfo = new List<ItemModifier>(attrInfo);

        // An empty table entry ends the re-roll without touching attrValue.
        if (attrInfo.Count <= 0) { return false; }

        for (int count = 0; count < attrValue.Length; count++)
        {
            if (null == attrValue[count]) { continue; }

            if (attrValue[count].Tier == 0) { continue; }

            // The table list was copied above, so removals here leave the shared table data
            // unchanged. Options in the same group as an attribute the item already carries are
            // dropped, so the re-roll does not repeat a group. Null entries and Tier 0 entries are
            // treated as empty.
            for (int dummy = attrInfo.Count - 1; dummy > 0; dummy--)
            {
                if (true == GameDataTables.Instance.IsGroupAttr(attrInfo[dummy].Kind, attrValue[count].Tier))
                {
                    attrInfo.RemoveAt(dummy);
                }
            }
        }

        // attrValue is passed by ref, so SetBaseAttr writes its results into the caller's array.
        return SetBaseAttr(item.Index, item.Grade, addmin, addmax, attrInfo, ref attrValue);
    }

    /// <summary>
    /// Public entry point that fixes the add range at 5 to 688.
    /// </summary>
    public bool SetChangeAttrByHold(EquipmentItem item, ref AttrEntry[] attrValue)
    {
        return _SetChangeAttrByHold(item, 5.0f, 688.0f, ref attrValue);
    }

    #endregion

    #endregion


    #region SECTION : SKILL

    /// <summary>
    /// Matches by reference, so a different Item object for the same skill returns false.
    /// </summary>
    public bool HasSkill(Item skill)
    {
        for (int idx = 0; idx < skillItems.Count; idx++)
        {
            if (skill == skillItems[idx])
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Picks a random entry from EquipmentById and wraps it in a new SkillItem.
    /// probabilityFromRange is a fraction: the default 0.6 becomes 60. A roll between 0 and 100
    /// below that takes the path that also drops entries that Instance.HasSkill reports for their
    /// Level. Entries with Gold equal to 2 are dropped on every path.
    /// </summary>
    public Item GetRandomSkill(float probabilityFromRange = 0.6f)
    {
        List<CharacterStats> skillLists = null;

        // ToList builds a separate list, so the removals below leave EquipmentById untouched.
        skillLists = GameDataTables.Instance.EquipmentById.Values.ToList();

        float random = UnityEngine.Random.Range(0f, 100f);
        probabilityFromRange = probabilityFromRange * 100.0f;

        if (random < probabilityFromRange)
        {
            // Removing from the end keeps the indices of entries not yet visited valid.
            for (int dummy = skillLists.Count - 1; dummy >= 0; dummy--)
            {
                if (skillLists[dummy].Gold == 2)
                {
                    skillLists.RemoveAt(dummy);
                    continue;
                }

                if (true == Instance.HasSkill(skillLists[dummy].Level)) { skillLists.RemoveAt(dummy); continue; }
            }

            // If that pass leaves nothing, the list is rebuilt with only the Gold filter, so the
            // draw falls back to entries HasSkill had excluded.
            if (skillLists.Count <= 0)
            {
                skillLists = GameDataTables.Instance.EquipmentById.Values.ToList();

                for (int dummy = skillLists.Count - 1; dummy >= 0; dummy--)
                {
                    if (skillLists[dummy].Gold == 2)
                    {
                        skillLists.RemoveAt(dummy);
                        continue;
                    }
                }
            }
        }
        else
        {
            for (int dummy = skillLists.Count - 1; dummy >= 0; dummy--)
            {
                if (skillLists[dummy].Gold == 2) { skillLists.RemoveAt(dummy); continue; }
            }
        }

        // The new SkillItem is given only Data here; no key is assigned.
        SkillItem item = new SkillItem();
        item.Data = skillLists[UnityEngine.Random.Range(0, skillLists.Count)];

        return item;
    }

    #endregion

    /// <summary>
    /// A positive id is used as given and skips the random pick. Otherwise a candidate is drawn
    /// from the composition table for this grade and kind, leaving out locked and craftable
    /// entries. Kind 80 also needs MaxDurability no higher than the player's CombatPower, while
    /// other kinds go through _CheckCondition. Returns null when the kind has no table entry, no
    /// kind 80 candidate is left, the id is unknown, or rolling the attributes fails.
    /// </summary>
    Item _GetRandomItemForComposition(int kind, int grade, int id)
    {
        int iScriptSn = 0;
        ItemData infomation = null;
        List<int> vlists = null;

        // A positive id bypasses the table draw and every filter; it is still checked against
        // ItemsById below.
        if (0 < id) { iScriptSn = id; }
        else if (kind == 80)
        {
            List<int> list = null;
            if (false == GameDataTables.Instance.CompositionItemsByLevel[grade].TryGetValue(kind, out list)) { return null; }

            vlists = new List<int>();
            for (int idx = 0; idx < list.Count; idx++)
            {
                if (false == GameDataTables.Instance.ItemsById.TryGetValue(list[idx], out infomation)) { continue; }

                if (infomation.IsLocked) { continue; }
                if (infomation.IsCraftable) { continue; }
                // Entries whose MaxDurability is above RewardStage are skipped; an equal value
                // passes.
                if (GameContext.Options.RewardStage < infomation.MaxDurability) { continue; }

                vlists.Add(list[idx]);
            }

            if (vlists.Count <= 0) { return null; }
            // Each surviving id has the same chance of being picked.
            iScriptSn = vlists[UnityEngine.Random.Range(0, vlists.Count)];
        }
        else
        {
            List<int> list = null;
            if (false == GameDataTables.Instance.CompositionItemsByLevel[grade].TryGetValue(kind, out list)) { return null; }

            vlists = new List<int>();
            for (int idx = 0; idx < list.Count; idx++)
            {
                if (false == GameDataTables.Instance.ItemsById.TryGetValue(list[idx], out infomation)) { continue; }

                if (infomation.IsLocked) { continue; }
                if (infomation.IsCraftable) { continue; }
                if (false == _CheckCondition(infomation)) { continue; }

                vlists.Add(list[idx]);
            }

            iScriptSn = vlists[UnityEngine.Random.Range(0, vlists.Count)];
        }

        EquipmentItem item = new EquipmentItem();
        // Grade is stored as a byte, so the int is narrowed here.
        item.Grade = (byte)grade;

        // The lookup writes straight into item.Info, and a failed lookup drops the new item.
        if (false == GameDataTables.Instance.ItemsById.TryGetValue(iScriptSn, out item.Info)) { return null; }

        // Main, legend and sub attributes are rolled together into the item's own arrays, and a
        // failed roll discards the whole item instead of returning it half filled.
        if (false == _SetRandomAttr(item.Index, item.Grade, true, 0f,
                                    ref item.MainAttrs, ref item.LegendAttrs, ref item.SubAttrs))
        {
            return null;
        }

        return item;
    }
}
