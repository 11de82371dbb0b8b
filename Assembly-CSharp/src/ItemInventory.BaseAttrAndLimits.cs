/*
 * Builds, stores, equips, checks and serializes inventory items. New items enter through AddItem
 * or AddItemByBinary and are routed into skillItems, collectionItems or items. Equip methods put
 * an item in a fixed index of equipSlotItems, set its MainSlot and then call UpdateStat. Random
 * item creation draws attribute rows from the game data tables; SetBaseAttr removes each rolled
 * kind from the shared list so later picks cannot repeat it. CheckHackAttr later compares the
 * stored amounts with the same table maxima. The skill serializers write JSON arrays, and
 * SetLoadBinaryForSkill reads the base64 form back in.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

public partial class ItemInventory
{
	/// <summary>
	/// Matches by reference, so only the exact instance held in skillItems is released. Returns
	/// false when the item is not in the list, which includes a null argument.
	/// </summary>
	private bool _UnequipSkill(Item a)
	{
		for (int i = 0; i < skillItems.Count; i++)
		{
			if (a == skillItems[i])
			{
				skillItems[i].MainSlot = EquipSlot.None;
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Fills up to b sub-attribute slots in i. The value b is also the scale term of each range. g
	/// must be non-empty because g[0] is read first, and i must have at least b entries. Every kind
	/// that is picked is removed from g, so g is consumed by this call and no kind repeats. A slot
	/// whose Tier is already set is skipped but still counts toward b. A positive e allows one
	/// TryMaxValue check, spent on the first rolled slot. The method always returns true.
	/// </summary>
	private bool SetBaseAttr(int a, int b, float c, float e, List<ItemModifier> g, ref AttrEntry[] i)
	{
		int num = b;
		int index = 0;
		float num2 = 0f;
		float num3 = 0f;
		bool num4 = 0f < e;
		int itemIndexToCategory = GameDataTables.Instance.GetItemIndexToCategory(a);
		// If the first row's Kind is one of these five values, it is dropped before any random
		// pick.
		if (g[0].Kind == 1 || g[0].Kind == 10 || g[0].Kind == 11 || g[0].Kind == 80 || g[0].Kind == 127)
		{
			g.RemoveAt(0);
		}
		for (int j = 0; j < num && 0 < g.Count; j++)
		{
			index = UnityEngine.Random.Range(0, g.Count);
			if (i[j] == null)
			{
				i[j] = new AttrEntry();
			}
			else if (i[j].Tier != 0)
			{
				continue;
			}
			if (g[index].Kind == 128)
			{
				// The range is max = b*Weight + MaxValue and min = MinValue + c*max, with min
				// clamped to max. For example, b=4, Weight=2, MaxValue=10 give max=18; with c=0.5
				// and MinValue=1, min=1+9=10, so the roll falls within 10..18.
				num2 = (float)b * g[index].Weight + g[index].MaxValue;
				num3 = g[index].MinValue + c * num2;
				if (num2 < num3)
				{
					num3 = num2;
				}
				float num5 = 0f;
				int num6 = 0;
				// Picks an id from the list for this category. The index starts at 1, so element 0
				// is never chosen. For any other category num5 stays 0.
				if (itemIndexToCategory == 20)
				{
					num6 = GameDataTables.Instance.IdListA.Count;
					num5 = GameDataTables.Instance.IdListA[UnityEngine.Random.Range(1, num6)];
				}
				else if (itemIndexToCategory == 21)
				{
					num6 = GameDataTables.Instance.IdListB.Count;
					num5 = GameDataTables.Instance.IdListB[UnityEngine.Random.Range(1, num6)];
				}
				else if (itemIndexToCategory == 22)
				{
					num6 = GameDataTables.Instance.ActiveSkillIds.Count;
					num5 = GameDataTables.Instance.ActiveSkillIds[UnityEngine.Random.Range(1, num6)];
				}
				else if (itemIndexToCategory == 23)
				{
					num6 = GameDataTables.Instance.IdListD.Count;
					num5 = GameDataTables.Instance.IdListD[UnityEngine.Random.Range(1, num6)];
				}
				// The integer overload excludes its upper bound, so the +1 makes max itself
				// reachable. With min=10 and max=18, values 10 to 18 can occur.
				float num7 = UnityEngine.Random.Range((int)num3, (int)(num2 + 1f));
				if (num4)
				{
					num4 = false;
					if (GameDataTables.Instance.TryMaxValue(e))
					{
						num7 = num2;
					}
				}
				// Kind 128 packs two numbers into one amount, id*1000 + value. For example, id 37
				// and value 15 give 37015. AddSelectedAttr and CheckHackAttr split it again with
				// /1000 and %1000.
				num5 *= 1000f;
				num5 += num7;
				i[j].Tier = g[index].Kind;
				i[j].Amount = num5;
			}
			else
			{
				i[j].Tier = g[index].Kind;
				num2 = (float)b * g[index].Weight + g[index].MaxValue;
				num3 = g[index].MinValue + c * num2;
				if (num2 < num3)
				{
					num3 = num2;
				}
				i[j].Amount = UnityEngine.Random.Range(num3, num2);
				if (num4)
				{
					num4 = false;
					if (GameDataTables.Instance.TryMaxValue(e))
					{
						i[j].Amount = num2;
					}
				}
			}
			// Picking any member of a group removes the whole group from g, so one item cannot
			// roll two kinds from the same group. All other picks remove only the chosen row.
			if (GameDataTables.Instance.IsGroupAttr(11, g[index].Kind))
			{
				RemoveAttrSample(11, ref g);
				RemoveAttrSample(71, ref g);
				RemoveAttrSample(26, ref g);
				RemoveAttrSample(27, ref g);
				RemoveAttrSample(28, ref g);
				RemoveAttrSample(29, ref g);
			}
			else if (GameDataTables.Instance.IsGroupAttr(9, g[index].Kind))
			{
				RemoveAttrSample(9, ref g);
				RemoveAttrSample(18, ref g);
				RemoveAttrSample(19, ref g);
				RemoveAttrSample(20, ref g);
				RemoveAttrSample(21, ref g);
			}
			else if (GameDataTables.Instance.IsGroupAttr(45, g[index].Kind))
			{
				RemoveAttrSample(45, ref g);
				RemoveAttrSample(70, ref g);
				RemoveAttrSample(46, ref g);
				RemoveAttrSample(47, ref g);
				RemoveAttrSample(48, ref g);
				RemoveAttrSample(49, ref g);
			}
			else
			{
				g.RemoveAt(index);
			}
			// The amount is rounded before percentage kinds are scaled. For example, 12.3456
			// becomes 12.35, then 0.1235.
			i[j].Amount = (float)Math.Round(i[j].Amount, 2);
			if (GameDataTables.Instance.IsPercentageValue(i[j].Tier))
			{
				i[j].Amount *= 0.01f;
			}
		}
		return true;
	}

	/// <summary>
	/// Returns true as soon as any stored attribute is above its table maximum. The main attribute
	/// gets a tolerance of +500, normal sub-attributes +0.01, and the kind-128 value part and the
	/// legend attribute get none. Attributes with no table row are not checked.
	/// </summary>
	private bool CheckHackAttr(EquipmentItem a)
	{
		int category = a.GetCategory();
		float num = 0f;
		float num2 = 0f;
		ItemModifier mainAttrInfo = null;
		if (a.MainAttrs[0] != null)
		{
			mainAttrInfo = GameDataTables.Instance.GetMainAttrInfo(category);
			if (mainAttrInfo != null)
			{
				num = GameDataTables.Instance.GetMainAttrMax(mainAttrInfo, a.MainAttrs[0].Tier, a.Grade, 102);
				num += 500f;
				if (num < a.MainAttrs[0].Amount)
				{
					return true;
				}
			}
		}
		// Sub-attributes are filled from the front, so the first null slot ends the scan.
		for (int i = 0; i < a.SubAttrs.Length; i++)
		{
			if (a.SubAttrs[i] == null)
			{
				break;
			}
			if (a.IsStackable)
			{
				// Stackable items look up their row by Info.SlotIndex instead of by category.
				mainAttrInfo = GameDataTables.Instance.GetAttrInfo(a.Info.SlotIndex, a.SubAttrs[i].Tier, 1);
				if (mainAttrInfo == null)
				{
					continue;
				}
			}
			else
			{
				mainAttrInfo = GameDataTables.Instance.GetAttrInfo(category, a.SubAttrs[i].Tier, 1);
				if (mainAttrInfo == null)
				{
					continue;
				}
			}
			num = GameDataTables.Instance.GetBaseAttrMax(mainAttrInfo, a.SubAttrs[i].Tier, 4);
			if (a.SubAttrs[i].Tier == 128)
			{
				// Only the value part of the packed kind-128 amount is compared; the id part is
				// dropped by %1000.
				num2 = a.SubAttrs[i].Amount % 1000f;
				if (num < num2)
				{
					return true;
				}
			}
			else
			{
				num += 0.01f;
				if (num < a.SubAttrs[i].Amount)
				{
					return true;
				}
			}
		}
		if (a.LegendAttrs[0] != null)
		{
			num = GameDataTables.Instance.GetLegendAttrMax(category, a.LegendAttrs[0].Tier);
			if (num < a.LegendAttrs[0].Amount)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// a selects the slot: 1 gives Skill2, 2 gives Skill3, and 0 or any other value gives Skill1.
	/// The call is refused when the item is null, when IsTradeable is false, or when an item with
	/// the same Index already sits in equipSlotItems 7 to 9.
	/// </summary>
	public bool EquipSkill(int a, Item b)
	{
		if (b == null)
		{
			return false;
		}
		if (!b.IsTradeable)
		{
			return false;
		}
		EquipSlot slot = EquipSlot.Skill1;
		if (a == 1)
		{
			slot = EquipSlot.Skill2;
		}
		else if (a == 2)
		{
			slot = EquipSlot.Skill3;
		}
		for (int i = 7; i <= 9; i++)
		{
			if (equipSlotItems[i] != null && b.Index == equipSlotItems[i].Index)
			{
				return false;
			}
		}
		// The old occupant is cleared only if it is found in skillItems. Otherwise its reference
		// is simply overwritten on the next line.
		if (_UnequipSkill(equipSlotItems[(int)slot]))
		{
			equipSlotItems[(int)slot] = null;
		}
		b.MainSlot = slot;
		equipSlotItems[(int)slot] = b;
		UpdateStat();
		return true;
	}

	public float BaseRate
	{
		set
		{
			baseRate = value;
		}
		get
		{
			return baseRate;
		}
	}

	/// <summary>
	/// Routing is by flag: tradeable items go to skillItems, items with HasStack go to
	/// collectionItems keyed by Index, and all others go to items. A second stack item with the
	/// same Index is dropped, so the first one is kept. The method always returns true.
	/// </summary>
	public bool AddItemByBinary(Item a)
	{
		if (a.IsTradeable)
		{
			skillItems.Add(a);
		}
		else if (a.HasStack)
		{
			if (!collectionItems.ContainsKey(a.Index))
			{
				collectionItems.Add(a.Index, a);
			}
		}
		else
		{
			items.Add(a);
		}
		return true;
	}

	/// <summary>
	/// Whatever was in slot 11 is unequipped first, so the slot holds one costume.
	/// </summary>
	private bool EquipCostume(EquipmentItem a)
	{
		UnequipItem(equipSlotItems[11]);
		a.MainSlot = EquipSlot.Costume;
		equipSlotItems[11] = a;
		UpdateStat();
		return true;
	}

	/// <summary>
	/// Matches by reference and only counts a material with positive Durability. The first match
	/// decides the result, even when its Durability is zero.
	/// </summary>
	public bool HasMaterial(Item a)
	{
		for (int i = 0; i < materials.Count; i++)
		{
			if (a == materials[i])
			{
				if (0 < materials[i].Durability)
				{
					return true;
				}
				break;
			}
		}
		return false;
	}

	/// <summary>
	/// Uses the shield slot 2 like EquipShield but without the category-3 check on slot 1.
	/// </summary>
	private bool EquipGuarder(EquipmentItem a)
	{
		UnequipItem(equipSlotItems[2]);
		a.MainSlot = EquipSlot.Shield;
		equipSlotItems[2] = a;
		UpdateStat();
		return true;
	}

	/// <summary>
	/// Stackable2 items come first. After that, ties are broken in order by lock, equip state,
	/// grade, level, index and main attribute value. A negative result places a before b.
	/// </summary>
	private int SortCompare(Item a, Item b)
	{
		int result = 0;
		if (a.IsStackable2 && !b.IsStackable2)
		{
			return -1;
		}
		if (!a.IsStackable2 && b.IsStackable2)
		{
			return 1;
		}
		result = _SortCodition_LockToTop(a, b);
		if (result != 0)
		{
			return result;
		}
		result = _SortCodition_Equip(a, b);
		if (result != 0)
		{
			return result;
		}
		result = _SortCodition_Grade(a, b);
		if (result != 0)
		{
			return result;
		}
		result = _SortCodition_Level(a, b);
		if (result != 0)
		{
			return result;
		}
		result = _SortCodition_Index(a, b);
		if (result != 0)
		{
			return result;
		}
		result = _SortCodition_MainAttrValue(a, b);
		if (result != 0)
		{
			return result;
		}
		return 0;
	}

	/// <summary>
	/// Returns the index of the first selectedAttrs entry with this Tier, or -1.
	/// </summary>
	private int ContaionsAttrType(int a)
	{
		AttrEntry2 entry = null;
		for (int i = 0; i < selectedAttrs.Count; i++)
		{
			entry = selectedAttrs[i];
			if (entry.Tier == a)
			{
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// Clamps each listed collection stat to a ceiling. Values at or below the ceiling are left as
	/// they are. Stats 210 to 230 cap at 0.01, except 225 to 227 at 0.03 and 228 to 230 at 0.04.
	/// Stats 9 and 18 to 21 cap at 40, and 45 to 49 and 70 cap at 0.03. These are the same kind
	/// groups that SetBaseAttr removes together.
	/// </summary>
	private void _LimitCollectionStat()
	{
		if (0.01f < collectionStats[210])
		{
			collectionStats[210] = 0.01f;
		}
		if (0.01f < collectionStats[213])
		{
			collectionStats[213] = 0.01f;
		}
		if (0.01f < collectionStats[216])
		{
			collectionStats[216] = 0.01f;
		}
		if (0.01f < collectionStats[219])
		{
			collectionStats[219] = 0.01f;
		}
		if (0.01f < collectionStats[222])
		{
			collectionStats[222] = 0.01f;
		}
		if (0.03f < collectionStats[225])
		{
			collectionStats[225] = 0.03f;
		}
		if (0.04f < collectionStats[228])
		{
			collectionStats[228] = 0.04f;
		}
		if (0.01f < collectionStats[211])
		{
			collectionStats[211] = 0.01f;
		}
		if (0.01f < collectionStats[214])
		{
			collectionStats[214] = 0.01f;
		}
		if (0.01f < collectionStats[217])
		{
			collectionStats[217] = 0.01f;
		}
		if (0.01f < collectionStats[220])
		{
			collectionStats[220] = 0.01f;
		}
		if (0.01f < collectionStats[223])
		{
			collectionStats[223] = 0.01f;
		}
		if (0.03f < collectionStats[226])
		{
			collectionStats[226] = 0.03f;
		}
		if (0.04f < collectionStats[229])
		{
			collectionStats[229] = 0.04f;
		}
		if (0.01f < collectionStats[212])
		{
			collectionStats[212] = 0.01f;
		}
		if (0.01f < collectionStats[215])
		{
			collectionStats[215] = 0.01f;
		}
		if (0.01f < collectionStats[218])
		{
			collectionStats[218] = 0.01f;
		}
		if (0.01f < collectionStats[221])
		{
			collectionStats[221] = 0.01f;
		}
		if (0.01f < collectionStats[224])
		{
			collectionStats[224] = 0.01f;
		}
		if (0.03f < collectionStats[227])
		{
			collectionStats[227] = 0.03f;
		}
		if (0.04f < collectionStats[230])
		{
			collectionStats[230] = 0.04f;
		}
		if (0.04f < collectionStats[17])
		{
			collectionStats[17] = 0.04f;
		}
		if (40f < collectionStats[9])
		{
			collectionStats[9] = 40f;
		}
		if (40f < collectionStats[18])
		{
			collectionStats[18] = 40f;
		}
		if (40f < collectionStats[19])
		{
			collectionStats[19] = 40f;
		}
		if (40f < collectionStats[20])
		{
			collectionStats[20] = 40f;
		}
		if (40f < collectionStats[21])
		{
			collectionStats[21] = 40f;
		}
		if (0.03f < collectionStats[45])
		{
			collectionStats[45] = 0.03f;
		}
		if (0.03f < collectionStats[70])
		{
			collectionStats[70] = 0.03f;
		}
		if (0.03f < collectionStats[46])
		{
			collectionStats[46] = 0.03f;
		}
		if (0.03f < collectionStats[47])
		{
			collectionStats[47] = 0.03f;
		}
		if (0.03f < collectionStats[48])
		{
			collectionStats[48] = 0.03f;
		}
		if (0.03f < collectionStats[49])
		{
			collectionStats[49] = 0.03f;
		}
	}

	/// <summary>
	/// Delay chooses the item type: 1 is currency, 2 is a generated item and 3 is a material. Any
	/// other value returns null. Group and Flags are passed on as the id and the amount or second
	/// argument.
	/// </summary>
	private Item _CreateBoxItem(WaveEntry a)
	{
		if (a.Delay == 1)
		{
			return new CurrencyItem
			{
				BaseLevel = a.Group,
				Durability = a.Flags
			};
		}
		if (a.Delay == 2)
		{
			return _CreateItem(a.Group, a.Flags);
		}
		if (a.Delay == 3)
		{
			MaterialItem material = new MaterialItem();
			// If the id is unknown, TryGetValue leaves Definition at its default, and the material
			// is still returned.
			GameDataTables.Instance.ItemsById.TryGetValue(a.Group, out material.Definition);
			material.Durability = a.Flags;
			return material;
		}
		return null;
	}

	/// <summary>
	/// Same reference search as _UnequipSkill, but over items.
	/// </summary>
	private bool _UnequipItem(Item a)
	{
		for (int i = 0; i < items.Count; i++)
		{
			if (a == items[i])
			{
				items[i].MainSlot = EquipSlot.None;
				return true;
			}
		}
		return false;
	}

	private bool EquipBoots(EquipmentItem a)
	{
		UnequipItem(equipSlotItems[6]);
		a.MainSlot = EquipSlot.Boots;
		equipSlotItems[6] = a;
		UpdateStat();
		return true;
	}

	/// <summary>
	/// Items with Index 0 are refused. When b is true, keys are generated until HasUniqueKey
	/// reports the key is not already in use. When b is false, the incoming Key is kept. Only
	/// non-tradeable items go through CheckHack.
	/// </summary>
	public bool AddItem(Item a, bool b = true)
	{
		if (a.Index == 0)
		{
			return false;
		}
		HasNewItem = true;
		a.IsNew = true;
		while (b)
		{
			a.Key = GenerateUniqueKey();
			if (!HasUniqueKey(a.Key))
			{
				break;
			}
		}
		if (a.IsTradeable)
		{
			skillItems.Add(a);
		}
		else
		{
			items.Add(a);
			CheckHack(a);
		}
		return true;
	}

	/// <summary>
	/// Adds each attribute of one item into the running totals in selectedAttrs. The scan stops at
	/// the first null entry or Tier 0 entry.
	/// </summary>
	private void AddSelectedAttr(AttrEntry[] a)
	{
		AttrEntry2 entry = null;
		int num = -1;
		for (int i = 0; i < a.Length; i++)
		{
			if (a[i] == null)
			{
				break;
			}
			if (a[i].Tier == 0)
			{
				break;
			}
			if (a[i].Tier == 128)
			{
				num = ContaionsAttrType(a[i].Tier);
				// A kind-128 amount merges only when the first kind-128 entry has the same id
				// part. For example, 37015 plus 37010 gives 37025. A different id starts a new
				// entry.
				if (0 <= num && (int)(selectedAttrs[num].Magnitude / 1000f) == (int)(a[i].Amount / 1000f))
				{
					selectedAttrs[num].Magnitude += a[i].Amount % 1000f;
					continue;
				}
				entry = new AttrEntry2();
				entry.Tier = a[i].Tier;
				entry.Magnitude = a[i].Amount;
				selectedAttrs.Add(entry);
			}
			else
			{
				num = ContaionsAttrType(a[i].Tier);
				if (0 <= num)
				{
					selectedAttrs[num].Magnitude += a[i].Amount;
					continue;
				}
				entry = new AttrEntry2();
				entry.Tier = a[i].Tier;
				entry.Magnitude = a[i].Amount;
				selectedAttrs.Add(entry);
			}
		}
	}

	/// <summary>
	/// Locked items sort ahead of unlocked ones; two items with the same lock state tie.
	/// </summary>
	private int _SortCodition_LockToTop(Item a, Item b)
	{
		if (!b.IsLocked && a.IsLocked)
		{
			return -1;
		}
		if (b.IsLocked && !a.IsLocked)
		{
			return 1;
		}
		return 0;
	}

	public Item GetRandomItemByIndex(int a, int b)
	{
		return _CreateItem(a, b);
	}

	/// <summary>
	/// Stores the material id to exclude, then calls the five-argument overload with fixed values.
	/// </summary>
	public void SortItemByContents(ItemFilter a, int b = 0)
	{
		excludedMaterialId = b;
		SortItemByContents(a, 4, 4, false, false);
	}

	/// <summary>
	/// Works as a toggle. A selected item is removed and the method returns false; otherwise the
	/// item is added and it returns true. The object cast makes the comparison by reference.
	/// </summary>
	public bool AddCollectionSelectedItem(Item a)
	{
		for (int i = 0; i < attrSourceItems.Count; i++)
		{
			if ((object)attrSourceItems[i] == a)
			{
				attrSourceItems.RemoveAt(i);
				return false;
			}
		}
		attrSourceItems.Add(a);
		return true;
	}

	/// <summary>
	/// Clears IsNew in items, materials and skillItems, and reports whether any of them was set.
	/// collectionItems is not visited.
	/// </summary>
	public bool ResetNewItem()
	{
		bool result = false;
		for (int i = 0; i < items.Count; i++)
		{
			if (items[i].IsNew)
			{
				result = true;
			}
			items[i].IsNew = false;
		}
		for (int j = 0; j < materials.Count; j++)
		{
			if (materials[j].IsNew)
			{
				result = true;
			}
			materials[j].IsNew = false;
		}
		for (int k = 0; k < skillItems.Count; k++)
		{
			if (skillItems[k].IsNew)
			{
				result = true;
			}
			skillItems[k].IsNew = false;
		}
		HasNewItem = false;
		return result;
	}

	/// <summary>
	/// Builds a JSON array of base64 strings. For two items it returns ["A","B"], and for an empty
	/// list it returns [].
	/// </summary>
	public string GetSaveBinaryForSkill()
	{
		string text = "[";
		for (int i = 0; i < skillItems.Count; i++)
		{
			if (i < skillItems.Count - 1)
			{
				text = text + "\"" + Convert.ToBase64String(skillItems[i].GetBinary()) + "\",";
			}
			else
			{
				text = text + "\"" + Convert.ToBase64String(skillItems[i].GetBinary()) + "\"]";
			}
		}
		return (skillItems.Count == 0) ? "[]" : text;
	}

	/// <summary>
	/// The grade is fixed at 4, so the legend branch below always runs. The modifier list is copied
	/// because SetBaseAttr removes rows from it, and the table's own list must stay intact. Null is
	/// returned when the id or its category has no rows.
	/// </summary>
	private Item _CreateItemHero(int a)
	{
		EquipmentItem equipment = new EquipmentItem();
		equipment.Grade = 4;
		if (!GameDataTables.Instance.ItemsById.TryGetValue(a, out equipment.Info))
		{
			return null;
		}
		List<ItemModifier> effectAttrs = null;
		if (!GameDataTables.Instance.AttrInfosById.TryGetValue(equipment.GetCategory(), out effectAttrs))
		{
			return null;
		}
		effectAttrs = new List<ItemModifier>(effectAttrs);
		if (effectAttrs.Count <= 0)
		{
			return null;
		}
		SetMainAttr(a, 2, 4, GameContext.Options.RewardStage, equipment.Grade, 0f, effectAttrs, ref equipment.MainAttrs);
		if (4 <= equipment.Grade)
		{
			SetLegendAttr(equipment.GetCategory(), 0.2f, ref equipment.LegendAttrs);
		}
		if (!SetBaseAttr(equipment.Index, equipment.Grade, 0.5f, 1f, effectAttrs, ref equipment.SubAttrs))
		{
			return null;
		}
		return equipment;
	}

	/// <summary>
	/// Unknown ids return null; known ids are built with 4 as the second argument of _CreateItem.
	/// </summary>
	public Item GetRandomCostumeForEventCostume(int a)
	{
		if (GameDataTables.Instance.ItemsById.ContainsKey(a))
		{
			return _CreateItem(a, 4);
		}
		return null;
	}

	public float RateBonus
	{
		set
		{
			bonusC = value;
		}
		get
		{
			return bonusC;
		}
	}

	/// <summary>
	/// Returns false and skips the re-sort when neither the mode nor the category changed.
	/// </summary>
	public bool SortItemByShowEx(ItemDisplayMode a, int b = 0)
	{
		if (a == showMode && b == filterCategory)
		{
			return false;
		}
		showMode = a;
		filterCategory = b;
		SortItem();
		return true;
	}

	public bool HasSkill(int a)
	{
		for (int i = 0; i < skillItems.Count; i++)
		{
			if (skillItems[i].Index == a)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Returns green when the buffered attribute's kind belongs to the given tab, and white
	/// otherwise or when the index is past the end of attrBuffer.
	/// </summary>
	public Color GetCollectionItemsAttrsColor(int a, TabLabelView.TabIndex b)
	{
		if (attrBuffer.Count <= a)
		{
			return Color.white;
		}
		int tier = attrBuffer[a].Tier;
		if (b == TabLabelView.TabIndex.WeaponA)
		{
			switch (tier)
			{
			case 210:
			case 213:
			case 216:
			case 219:
			case 222:
			case 225:
			case 166:
			case 228:
				return Color.green;
			}
		}
		else if (b == TabLabelView.TabIndex.WeaponB)
		{
			switch (tier)
			{
			case 211:
			case 214:
			case 217:
			case 220:
			case 223:
			case 226:
			case 167:
			case 229:
				return Color.green;
			}
		}
		else if (b == TabLabelView.TabIndex.WeaponC)
		{
			switch (tier)
			{
			case 212:
			case 215:
			case 218:
			case 221:
			case 224:
			case 227:
			case 168:
			case 230:
				return Color.green;
			}
		}
		else if (b == TabLabelView.TabIndex.SubWeapon)
		{
			switch (tier)
			{
			case 127:
			case 231:
				return Color.green;
			}
		}
		else if (b == TabLabelView.TabIndex.ElementA || b == TabLabelView.TabIndex.ElementB || b == TabLabelView.TabIndex.ElementD || b == TabLabelView.TabIndex.ElementE || b == TabLabelView.TabIndex.ElementC)
		{
			switch (tier)
			{
			case 17:
			case 18:
			case 19:
			case 20:
			case 21:
			case 9:
			case 10:
				return Color.green;
			}
		}
		else if (b == TabLabelView.TabIndex.Resistance)
		{
			switch (tier)
			{
			case 45:
			case 46:
			case 47:
			case 48:
			case 49:
			case 11:
			case 70:
				return Color.green;
			}
		}
		else if (b == TabLabelView.TabIndex.Special)
		{
			switch (tier)
			{
			case 148:
			case 149:
				return Color.green;
			}
		}
		return Color.white;
	}

	/// <summary>
	/// The list holds only 20, so the index is always 20. The grade comes from the composition
	/// table.
	/// </summary>
	public Item GetRandomSub(int[] a, int b)
	{
		List<int> list = new List<int>();
		list.Add(20);
		int index = list[UnityEngine.Random.Range(0, list.Count)];
		int randomGradeByComposition = GameDataTables.Instance.GetRandomGradeByComposition(a);
		return _GetRandomItemForComposition(index, randomGradeByComposition, b);
	}

	/// <summary>
	/// A b of 0 or less is replaced by one of 30, 40, 50 or 60, each with equal chance.
	/// </summary>
	public Item GetRandomProtectiveGear(int[] a, int b, int c)
	{
		if (b <= 0)
		{
			List<int> list = new List<int>();
			list.Add(30);
			list.Add(40);
			list.Add(50);
			list.Add(60);
			b = list[UnityEngine.Random.Range(0, list.Count)];
		}
		int randomGradeByComposition = GameDataTables.Instance.GetRandomGradeByComposition(a);
		return _GetRandomItemForComposition(b, randomGradeByComposition, c);
	}

	/// <summary>
	/// Same array layout as GetSaveBinaryForSkill, but each element is the item's own JSON.
	/// </summary>
	public string GetSaveForSkill()
	{
		string text = "[";
		for (int i = 0; i < skillItems.Count; i++)
		{
			if (i < skillItems.Count - 1)
			{
				text = text + skillItems[i].GetJson() + ",";
			}
			else
			{
				text = text + skillItems[i].GetJson() + "]";
			}
		}
		return (skillItems.Count == 0) ? "[]" : text;
	}

	public Item HasCollectionItem(int a)
	{
		if (collectionItems.ContainsKey(a))
		{
			return collectionItems[a];
		}
		return null;
	}

	/// <summary>
	/// Returns one display line for a buffered attribute. The line starts with a "▶ " marker when
	/// the matching equipment is worn, and kinds not listed always get the marker. When b is set
	/// and GetCAM is positive, the cap is appended inside a colour tag that is closed by [-].
	/// </summary>
	public string GetCollectionItemsAttrs(int a, bool b)
	{
		if (attrBuffer.Count <= a)
		{
			return string.Empty;
		}
		if (attrBuffer[a] == null)
		{
			return string.Empty;
		}
		int tier = attrBuffer[a].Tier;
		StringBuilder stringBuilder = new StringBuilder();
		switch (tier)
		{
		case 166:
			if (_IsEquippedItem(1))
			{
				stringBuilder.Append("▶ ");
			}
			break;
		case 167:
			if (_IsEquippedItem(2))
			{
				stringBuilder.Append("▶ ");
			}
			break;
		case 168:
			if (_IsEquippedItem(3))
			{
				stringBuilder.Append("▶ ");
			}
			break;
		case 210:
		case 213:
		case 216:
		case 219:
		case 222:
		case 225:
		case 228:
			if (_IsLegendAttrOfEquippedWeapon(1, tier))
			{
				stringBuilder.Append("▶ ");
			}
			break;
		case 211:
		case 214:
		case 217:
		case 220:
		case 223:
		case 226:
		case 229:
			if (_IsLegendAttrOfEquippedWeapon(2, tier))
			{
				stringBuilder.Append("▶ ");
			}
			break;
		case 212:
		case 215:
		case 218:
		case 221:
		case 224:
		case 227:
		case 230:
			if (_IsLegendAttrOfEquippedWeapon(3, tier))
			{
				stringBuilder.Append("▶ ");
			}
			break;
		case 127:
			if (_IsEquippedItem(21) || _IsEquippedItem(22) || _IsEquippedItem(23))
			{
				stringBuilder.Append("▶ ");
			}
			break;
		case 231:
			if (_IsEquippedItem(20))
			{
				stringBuilder.Append("▶ ");
			}
			break;
		default:
			stringBuilder.Append("▶ ");
			break;
		}
		stringBuilder.Append(GameDataTables.Instance.GetCollectionAttrName(attrBuffer[a].Tier, attrBuffer[a].Magnitude));
		stringBuilder.Append("     ");
		stringBuilder.Append(GameDataTables.Instance.GetAttrValueString(attrBuffer[a].Tier, attrBuffer[a].Magnitude));
		if (b && 0f < GetCAM(attrBuffer[a].Tier))
		{
			stringBuilder.Append("[808080] / ");
			stringBuilder.Append(GameDataTables.Instance.GetAttrValueString(attrBuffer[a].Tier, GetCAM(attrBuffer[a].Tier)));
			stringBuilder.Append("[-]");
		}
		return stringBuilder.ToString();
	}

	public Item GetRandomWeaponForMakingWeapon(int a)
	{
		if (GameDataTables.Instance.ItemsById.ContainsKey(a))
		{
			return _CreateItem(a, 4);
		}
		return null;
	}

	/// <summary>
	/// Sets the display mode without sorting, unlike SortItemByShowEx.
	/// </summary>
	public void SetShowItem(ItemDisplayMode a, int b = 0)
	{
		showMode = a;
		filterCategory = b;
	}

	/// <summary>
	/// Counts the distinct Index values among the skill items.
	/// </summary>
	public int GetSkillTypeCnt()
	{
		HashSet<int> hashSet = new HashSet<int>();
		for (int i = 0; i < skillItems.Count; i++)
		{
			if (hashSet.Contains(skillItems[i].Index))
			{
				continue;
			}
			hashSet.Add(skillItems[i].Index);
		}
		return hashSet.Count;
	}

	/// <summary>
	/// The shield is refused while the slot-1 item has category 3.
	/// </summary>
	private bool EquipShield(EquipmentItem a)
	{
		if (equipSlotItems[1] != null)
		{
			int category = equipSlotItems[1].GetCategory();
			if (category == 3)
			{
				return false;
			}
		}
		UnequipItem(equipSlotItems[2]);
		a.MainSlot = EquipSlot.Shield;
		equipSlotItems[2] = a;
		UpdateStat();
		return true;
	}

	public bool HasNotSacrificeItem()
	{
		for (int i = 0; i < sortedItems.Count; i++)
		{
			if (!sortedItems[i].IsMarked)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Appends to b without clearing it, then sorts all of b, including any entries that were
	/// already there. Premium, stackable and equipped items are skipped.
	/// </summary>
	public void GetItemsByCategory(int a, ref List<Item> b)
	{
		for (int i = 0; i < items.Count; i++)
		{
			if (items[i].IsPremium || items[i].IsStackable)
			{
				continue;
			}
			if (!items[i].IsEquipped && items[i].GetCategory() == a)
			{
				b.Add(items[i]);
			}
		}
		b.Sort(SortCompareForCollection);
	}

	public bool HasItem(Item a)
	{
		for (int i = 0; i < items.Count; i++)
		{
			if (a == items[i])
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Each entry is base64 text. Its first 4 bytes are read as an Int32, and the item is parsed
	/// only when that value is positive, starting at offset 4. Items without script info are
	/// discarded. AddItemByBinary then routes each one by its flags.
	/// </summary>
	public void SetLoadBinaryForSkill(ArrayList a)
	{
		Item item = null;
		int num = 0;
		byte[] array = null;
		int num2 = 0;
		byte[] array2 = new byte[4];
		foreach (JsonReader entry in a)
		{
			num2 = 0;
			array = Convert.FromBase64String(entry.StringValue);
			Buffer.BlockCopy(array, num2, array2, 0, array2.Length);
			num2 += array2.Length;
			num = BitConverter.ToInt32(array2, 0);
			if (0 < num)
			{
				item = new SkillItem();
				item.SetBinary(array, num2);
				if (item.HasScriptInfo())
				{
					AddItemByBinary(item);
				}
			}
		}
	}

	public Item GetRandomBelt(int a, int b)
	{
		return GetRandomItemByGem(45, a, b);
	}

	/// <summary>
	/// Stores the filter, the level and the item to exclude, then re-sorts.
	/// </summary>
	public void SortItemByGrade(ItemFilter a, int b, Item c = null)
	{
		sortFilter = a;
		playerLevel = b;
		excludedItem = c;
		SortItem();
	}

	/// <summary>
	/// The integer Range excludes c, so b=2 and c=5 give a grade of 2, 3 or 4. The grade is rolled
	/// before the id is checked.
	/// </summary>
	public Item GetRandomItemForEvent(int a, int b, int c)
	{
		int num = UnityEngine.Random.Range(b, c);
		if (GameDataTables.Instance.ItemsById.ContainsKey(a))
		{
			return _CreateItem(a, num);
		}
		return null;
	}

	public int GetCollectionItemCnt()
	{
		return collectionItems.Count();
	}

	/// <summary>
	/// Maps the item index to its category and rolls legend attributes with a rate of 0.
	/// </summary>
	public bool GetRandomLegendAttr(int a, ref AttrEntry[] b)
	{
		int itemIndexToCategory = GameDataTables.Instance.GetItemIndexToCategory(a);
		return SetLegendAttr(itemIndexToCategory, 0f, ref b);
	}
}
