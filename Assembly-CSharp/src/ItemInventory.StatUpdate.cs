/*
 * Equips and unequips items into the equipSlotItems array, creates and counts items and materials,
 * filters the sorted list, and rebuilds a StatTable from everything worn. Category codes pick the
 * slot: weapons 1–3 go to slot 1, subs 20–23 to slot 2, and skills sit in slots 7–9. Each equip or
 * unequip that succeeds ends by calling UpdateStat. _UpdateStat sums the attributes of worn items,
 * with an optional candidate item swapped in, then adds set buffs, CharacteristicManager stats and
 * mode bonuses, and derives dependent stats in a fixed order.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public partial class ItemInventory {
	/// <summary>
	/// Comparator that sorts by grade from highest to lowest. For a.Grade 3 and b.Grade 1 it
	/// returns -1, so a comes first; equal grades return 0.
	/// </summary>
	private int _SortCodition_Grade(Item a, Item b) {
		if (b.Grade < a.Grade) {
			return -1;
		}
		if (a.Grade < b.Grade) {
			return 1;
		}
		return 0;
	}
	/// <summary>
	/// Sends the item to the equip method for its category. A listed category whose item is not an
	/// EquipmentItem throws on the cast. An unknown category returns false without calling
	/// CheckHack.
	/// </summary>
	public bool EquipItem(Item item) {
		if (item == null) {
			return false;
		}
		
		bool isEquipped = false;
		
		switch (item.GetCategory())
		{
		case 1:
		case 2:
		case 3:
			isEquipped = this.EquipWeapon((EquipmentItem)item);
			break;
		case 20:
			isEquipped = this.EquipShield((EquipmentItem)item);
			break;
		case 21:
			isEquipped = this.EquipBook((EquipmentItem)item);
			break;
		case 22:
			isEquipped = this.EquipGuarder((EquipmentItem)item);
			break;
		case 23:
			isEquipped = this.EquipQuiver((EquipmentItem)item);
			break;
		case 30:
			isEquipped = this.EquipHelm((EquipmentItem)item);
			break;
		case 40:
			isEquipped = this.EquipArmor((EquipmentItem)item);
			break;
		case 45:
			isEquipped = this.EquipBelt((EquipmentItem)item);
			break;
		case 50:
			isEquipped = this.EquipGlove((EquipmentItem)item);
			break;
		case 60:
			isEquipped = this.EquipBoots((EquipmentItem)item);
			break;
		case 70:
			isEquipped = this.EquipNecklace((EquipmentItem)item);
			break;
		case 80:
			isEquipped = this.EquipCostume((EquipmentItem)item);
			break;
		default:
			return false;
		}
		
		// Runs whatever the equip method returned.
		this.CheckHack(item);
		
		return isEquipped;
	}
	/// <summary>
	/// Draws a grade from the table using isRelic and targetTier, then passes it to
	/// _GetRandomAllItem with 0 as the last argument.
	/// </summary>
	public Item GetRandomItemByGem (int itemType, int isRelic, int targetTier) {
		int randomGradeByGem = GameDataTables.Instance.GetRandomGradeByGem(isRelic, targetTier);
		return this._GetRandomAllItem(itemType, randomGradeByGem, 0);
	}
	/// <summary>
	/// Clears the slot for the item's category only after _UnequipItem succeeds. A category not
	/// listed clears no slot but still recomputes stats and returns true. The null check lets the
	/// Equip* methods call this on an empty slot without effect.
	/// </summary>
	public bool UnequipItem(Item a) {
		if (a == null) {
			return false;
		}
		if (this._UnequipItem(a)) {
			switch (a.GetCategory())
			{
			case 1:
			case 2:
			case 3:
				this.equipSlotItems[1] = null;
				break;
			case 20:
			case 21:
			case 22:
			case 23:
				this.equipSlotItems[2] = null;
				break;
			case 30:
				this.equipSlotItems[3] = null;
				break;
			case 40:
				this.equipSlotItems[4] = null;
				break;
			case 45:
				this.equipSlotItems[12] = null;
				break;
			case 50:
				this.equipSlotItems[5] = null;
				break;
			case 60:
				this.equipSlotItems[6] = null;
				break;
			case 70:
				this.equipSlotItems[10] = null;
				break;
			case 80:
				this.equipSlotItems[11] = null;
				break;
			}
			this.UpdateStat();
			return true;
		}
		return false;
	}
	/// <summary>
	/// Rebuilds compareStats from zero with newItem swapped in for the worn item of its kind.
	/// </summary>
	public void UpdateCompareStat(Item newItem) {
		this._ResetStat(ref this.compareStats);
		this._UpdateStat(ref this.compareStats, newItem);
	}
	/// <summary>
	/// Returns null for an unknown id. Durability holds the stack count, and a new stack is always
	/// flagged IsNew.
	/// </summary>
	public MaterialItem CreateMeterial(int Kind, int count) {
		if (!GameDataTables.Instance.ItemsById.ContainsKey(Kind)) {
			return null;
		}
		MaterialItem material = new MaterialItem();
		GameDataTables.Instance.ItemsById.TryGetValue(Kind, out material.Definition);
		material.Durability = count;
		material.IsNew = true;
		return material;
	}
	public bool GetChangeAttrByGold(EquipmentItem a, int type, ref AttrEntry[] items) {
		float attrMinValueRateByGold = GameDataTables.Instance.GetAttrMinValueRateByGold(type);
		// Only type 4 gets the extra 0.008; every other type passes 0.
		float num = (type == 4) ? 0.008f : 0f;
		return this._SetChangeAttrByHold(a, attrMinValueRateByGold, num, ref items);
	}
	/// <summary>
	/// Scans every slot, index 0 included, and returns true on the first occupied slot whose item
	/// is IsPremium.
	/// </summary>
	public bool IsEquipTestItem() {
		for (int i=0; i<this.equipSlotItems.Length; ++i) {
			if (this.equipSlotItems[i] != null && this.equipSlotItems[i].IsPremium) {
				return true;
			}
		}
		return false;
	}
	/// <summary>
	/// Refuses null items, items that are not IsTradeable, and any case where _UnequipSkill fails.
	/// The object casts compare references, so an overloaded == on Item cannot change the match.
	/// Only the first matching skill slot is cleared.
	/// </summary>
	public bool UnequipSkill(Item a) {
		if (a == null) {
			return false;
		}
		if (!a.IsTradeable) {
			return false;
		}
		if (!this._UnequipSkill(a)) {
			return false;
		}
		if ((object)a == (object)this.equipSlotItems[7]) {
			this.equipSlotItems[7] = null;
		} else if ((object)a == (object)this.equipSlotItems[8]) {
			this.equipSlotItems[8] = null;
		} else if ((object)a == (object)this.equipSlotItems[9]) {
			this.equipSlotItems[9] = null;
		}
		this.UpdateStat();
		return true;
	}
	private void _UpdateStat(ref StatTable a, Item newItem = null) {
		Item item = null;
		EquipmentItem equip = null;
		// Int-to-int map that _SetAttrToStats fills. Entries whose value reaches 2 are looked up
		// in BuffsById further down.
		Dictionary<int, int> dictionary = new Dictionary<int, int>();
		for (int i=0; i<this.items.Count; ++i) {
			item = this.items[i];
			// CheckHack runs on every item in the list, worn or not.
			this.CheckHack(item);
			if (!item.HasEquipment)
				continue;
			// Swaps the candidate in for the worn item of its group: any weapon replaces a worn
			// weapon, any sub replaces a worn sub, and otherwise only the same category matches.
			if (newItem != null) {
				if (item.IsWeapon() && newItem.IsWeapon())
					item = newItem;
				else if (item.IsSub() && newItem.IsSub())
					item = newItem;
				else if (newItem.GetCategory() == item.GetCategory())
					item = newItem;
			}
			this._SetAttrToStats(item, ref a, ref dictionary);
		}
		// The loop can only replace a worn item. If the candidate's slot is empty it is added
		// here. For example, a category 30 helm with slot 3 empty has its attributes added once.
		if (newItem != null) {
			switch (newItem.GetCategory()) {
			case 1:
			case 2:
			case 3:
				if (this.equipSlotItems[1] == null) {
					this._SetAttrToStats(newItem, ref a, ref dictionary);
				}
				break;
			case 20:
			case 21:
			case 22:
			case 23:
				if (this.equipSlotItems[2] == null) {
					this._SetAttrToStats(newItem, ref a, ref dictionary);
				}
				break;
			case 30:
				if (this.equipSlotItems[3] == null) {
					this._SetAttrToStats(newItem, ref a, ref dictionary);
				}
				break;
			case 40:
				if (this.equipSlotItems[4] == null) {
					this._SetAttrToStats(newItem, ref a, ref dictionary);
				}
				break;
			case 45:
				if (this.equipSlotItems[12] == null) {
					this._SetAttrToStats(newItem, ref a, ref dictionary);
				}
				break;
			case 50:
				if (this.equipSlotItems[5] == null) {
					this._SetAttrToStats(newItem, ref a, ref dictionary);
				}
				break;
			case 60:
				if (this.equipSlotItems[6] == null) {
					this._SetAttrToStats(newItem, ref a, ref dictionary);
				}
				break;
			case 70:
				if (this.equipSlotItems[10] == null) {
					this._SetAttrToStats(newItem, ref a, ref dictionary);
				}
				break;
			case 80:
				if (this.equipSlotItems[11] == null) {
					this._SetAttrToStats(newItem, ref a, ref dictionary);
				}
				break;
			}
		}
		List<EffectEntry> list = null;
		// Each effect applies when its Duration is at most the entry's value, or the value plus 1
		// when a[78] is positive. Value 3 against Duration 4 is skipped unless a[78] > 0, and then
		// it adds Chance to stat index Stacks.
		foreach (KeyValuePair<int, int> current in dictionary) {
			if (current.Value < 2) {
				continue;
			}
			if (!GameDataTables.Instance.BuffsById.TryGetValue(current.Key, out list)) {
				continue;
			}
			for (int i=0; i<list.Count; ++i) {
				if (0f < a[78]) {
					if (list[i].Duration <= current.Value + 1) {
						a[list[i].Stacks] += list[i].Chance;
					}
				} else if (list[i].Duration <= current.Value) {
					a[list[i].Stacks] += list[i].Chance;
				}
			}
		}
		// Refreshes the characteristic stats first so the 236 values read below are current. Index
		// 2 overrides instead of adding, and only when positive.
		CharacteristicManager.Instance.UpdateStat();
		for (int i=0; i<236; ++i) {
			if (i == 2) {
				if (0f < CharacteristicManager.Instance.StatTable[i]) {
					a[i] = CharacteristicManager.Instance.StatTable[i];
				}
			} else {
				a[i] += CharacteristicManager.Instance.StatTable[i];
			}
		}
		// Mode bonus stats apply only in hunt, boss or legend mode.
		if (GameContext.ClientHandler.IsHuntMode() || GameContext.ClientHandler.IsBossMode() || GameContext.ClientHandler.IsLegendMode()) {
			for (int i=0; i<236; ++i) {
				a[i] += BuffManager.DropRate.BonusStats[i];
			}
		}
		// Folds a[22..25] into a[1]. a[0] keeps this value before any multiplier, and a[151] and
		// a[162] use it later.
		a[1] += a[22];
		a[1] += a[23];
		a[1] += a[24];
		a[1] += a[25];
		a[0] = a[1];
		EquipmentItem weapon = this.EquipSlotItems[1] as EquipmentItem;
		// Only a grade 4 weapon with a first legend attribute qualifies. Its Tier is both the
		// lookup key and the stat index that receives the collection bonus.
		if (weapon != null && weapon.Grade == 4 && weapon.LegendAttrs[0] != null) {
			int collectionType = GameDataTables.Instance.GetWeaponLegendAttrTypeToCollectionType(weapon.GetCategory(), weapon.LegendAttrs[0].Tier);
			if (0 < collectionType) {
				a[weapon.LegendAttrs[0].Tier] += this.collectionStats[collectionType];
			}
		}
		// For a[1]=1000, a[57]=0.2 and a[107]=0, a[1] becomes 1200. The flat additions come after
		// this multiplier, so it does not scale them.
		if (0f < a[107]) {
			a[1] += a[1] * (a[57] + a[107]);
		} else {
			a[1] += a[1] * a[57];
		}
		a[1] += a[127];
		a[1] += a[80];
		a[1] += a[148];
		a[1] += this.collectionStats[148];
		if (this.EquipSlotItems[2] != null) {
			int subCategory = this.EquipSlotItems[2].GetCategory();
			// Sub categories 21–23 get the bonus; category 20 does not.
			if (subCategory == 21 || subCategory == 22 || subCategory == 23) {
				a[1] += this.collectionStats[127];
			}
		}
		// Stores the Index of each collection-equipped item in a[189..195] as a float.
		item = this.GetCollectionEquippedItem(1);
		if (item != null) {
			a[189] = item.Index;
		}
		item = this.GetCollectionEquippedItem(2);
		if (item != null) {
			a[190] = item.Index;
		}
		item = this.GetCollectionEquippedItem(3);
		if (item != null) {
			a[191] = item.Index;
		}
		item = this.GetCollectionEquippedItem(20);
		if (item != null) {
			a[192] = item.Index;
		}
		item = this.GetCollectionEquippedItem(21);
		if (item != null) {
			a[193] = item.Index;
		}
		item = this.GetCollectionEquippedItem(22);
		if (item != null) {
			a[194] = item.Index;
		}
		item = this.GetCollectionEquippedItem(23);
		if (item != null) {
			a[195] = item.Index;
		}
		// A costume whose Rarity is 77 overwrites a[77] with its Cooldown. The chain below then
		// applies at most one bonus set; for a[77]=13 that is +100 to a[1], +0.09 to a[51] and
		// +0.05 to a[15].
		item = this.GetCollectionEquippedItem(80);
		if (item != null) {
			equip = item as EquipmentItem;
			if (equip != null && equip.Info.Rarity == 77) {
				a[77] = equip.Info.Cooldown;
			}
		}
		// This branch uses a range, so fractional values from 10 to 11 inclusive also match.
		if (10f <= a[77] && a[77] <= 11f) {
			a[16] += 0.05f;
		} else if (a[77] == 13f || a[77] == 15f || a[77] == 16f) {
			a[1] += 100f;
			a[51] += 0.09f;
			a[15] += 0.05f;
		} else if (a[77] == 17f || a[77] == 18f || a[77] == 19f) {
			a[1] += 50f;
			a[51] += 0.07f;
			a[15] += 0.05f;
		} else if (a[77] == 12f) {
			a[51] += 0.08f;
		} else if (a[77] == 14f) {
			a[51] += 0.05f;
			a[15] += 0.05f;
		} else if (a[77] == 22f) {
			a[1] += 200f;
			a[15] += 0.06f;
			a[14] += 0.05f;
		} else if (a[77] == 23f || a[77] == 24f) {
			a[16] += 0.03f;
			a[15] += 0.03f;
		} else if (a[77] == 25f) {
			a[15] += 0.1f;
		} else if (a[77] == 26f) {
			a[15] += 0.03f;
		} else if (a[77] == 27f) {
			a[166] += 250f;
			a[15] += 0.06f;
		} else if (a[77] == 28f) {
			a[178] = 4f;
		} else if (a[77] == 29f) {
			a[7] += 0.05f;
			a[15] += 0.06f;
		} else if (a[77] == 31f) {
			a[14] += 0.1f;
		} else if (a[77] == 32f) {
			a[5] += 0.01f;
			a[15] += 0.07f;
		} else if (a[77] == 33f) {
			a[188] = 0.03f;
		} else if (a[77] == 34f) {
			a[14] += 0.05f;
		}
		// a[9] and collectionStats[9] are added to each of a[18..21], and then each index gets its
		// own collection bonus.
		a[18] += a[9];
		a[19] += a[9];
		a[20] += a[9];
		a[21] += a[9];
		a[18] += this.collectionStats[9];
		a[19] += this.collectionStats[9];
		a[20] += this.collectionStats[9];
		a[21] += this.collectionStats[9];
		a[18] += this.collectionStats[18];
		a[19] += this.collectionStats[19];
		a[20] += this.collectionStats[20];
		a[21] += this.collectionStats[21];
		a[32] += a[13];
		float weaponStat = 0f;
		if (this.EquipSlotItems[1] != null) {
			int category = this.EquipSlotItems[1].GetCategory();
			if (category == 2) {
				weaponStat = a[18] * (1f + a[87]);
				a[70] += 0.3f;
				if (0f < a[85]) {
					a[17] += a[85];
				}
				a[1] += this.collectionStats[167];
			} else if (category == 3) {
				weaponStat = a[19] * (1f + a[88]);
				a[1] += this.collectionStats[168];
			} else if (category == 1) {
				weaponStat = a[20] * (1f + a[89]);
				a[67] += 0.5f;
				a[1] += a[166];
				a[1] += this.collectionStats[166];
			}
		}
		// Runs after the flat additions and weapon branches above, so they are scaled too. With no
		// weapon, weaponStat stays 0.
		a[1] += a[1] * (0.001f * weaponStat);
		// Spreads a[45] and collectionStats[45] over a[70] and a[46..49], then adds each index's
		// own collection bonus.
		a[70] += a[45];
		a[46] += a[45];
		a[47] += a[45];
		a[48] += a[45];
		a[49] += a[45];
		a[70] += this.collectionStats[45];
		a[46] += this.collectionStats[45];
		a[47] += this.collectionStats[45];
		a[48] += this.collectionStats[45];
		a[49] += this.collectionStats[45];
		a[70] += this.collectionStats[70];
		a[46] += this.collectionStats[46];
		a[47] += this.collectionStats[47];
		a[48] += this.collectionStats[48];
		a[49] += this.collectionStats[49];
		// Must come after the spreading above. The smallest of a[70] and a[46..49], times a[126],
		// is added to a[6].
		if (0f < a[126]) {
			float minResist = a[70];
			if (a[46] < minResist) {
				minResist = a[46];
			}
			if (a[47] < minResist) {
				minResist = a[47];
			}
			if (a[48] < minResist) {
				minResist = a[48];
			}
			if (a[49] < minResist) {
				minResist = a[49];
			}
			a[6] += minResist * a[126];
		}
		// a[10] gains half of a[18] and half of a[21]. a[66] gains 0.0001 per point of a[19] and
		// is capped at 0.92 once all additions are done.
		a[10] += a[18] * 0.5f + a[21] * 0.5f;
		a[66] += 0.0001f * a[19];
		a[10] += this.collectionStats[10];
		a[149] += this.collectionStats[149];
		if (this.EquipSlotItems[2] != null && this.EquipSlotItems[2].GetCategory() == 20) {
			a[10] += this.collectionStats[231];
		}
		if (0.92f < a[66]) {
			a[66] = 0.92f;
		}
		// When a[125] is positive, a[71] and a[26..29] are all raised to their highest value
		// before a[11] is added. For example, values 10, 20 and 5 all become 20.
		if (0f < a[125]) {
			float maxDefense = a[71];
			if (maxDefense < a[26]) {
				maxDefense = a[26];
			}
			if (maxDefense < a[27]) {
				maxDefense = a[27];
			}
			if (maxDefense < a[28]) {
				maxDefense = a[28];
			}
			if (maxDefense < a[29]) {
				maxDefense = a[29];
			}
			a[71] = maxDefense;
			a[26] = maxDefense;
			a[27] = maxDefense;
			a[28] = maxDefense;
			a[29] = maxDefense;
		}
		// The multiplier scales only the gear value of a[11]. The collection bonus is added after
		// it, unscaled.
		if (0f < a[124]) {
			a[11] *= a[124];
		}
		a[11] += this.collectionStats[11];
		a[71] += a[11];
		a[26] += a[11];
		a[27] += a[11];
		a[28] += a[11];
		a[29] += a[11];
		a[71] += a[20] * 0.5f;
		a[26] += a[20] * 0.5f;
		a[27] += a[20] * 0.5f;
		a[28] += a[20] * 0.5f;
		a[29] += a[20] * 0.5f;
		// Rates are taken from the final defense values, so every addition to a[10], a[71] and
		// a[26..29] must come before these calls.
		a[35] = GameDataTables.Instance.CalculateDefenseRate(a[10]);
		a[72] = GameDataTables.Instance.CalculateDefenseRate(a[71]);
		a[36] = GameDataTables.Instance.CalculateDefenseRate(a[26]);
		a[37] = GameDataTables.Instance.CalculateDefenseRate(a[27]);
		a[38] = GameDataTables.Instance.CalculateDefenseRate(a[28]);
		a[39] = GameDataTables.Instance.CalculateDefenseRate(a[29]);
		// a[97] counts only while the sub slot is occupied. a[17] is capped at 0.92 after all
		// additions.
		if (0f < a[97] && this.EquipSlotItems[2] != null) {
			a[17] += a[97];
		}
		a[17] += this.collectionStats[17];
		if (0.92f < a[17]) {
			a[17] = 0.92f;
		}
		// With a[21]=20 and a[44]=0.1, a[50] is 700 × 1.1 = 770. With a[107] positive it is cut by
		// 0.7 first, giving 539.
		if (0f < a[107]) {
			a[50] = 500f + a[21] * 10f;
			a[50] *= 0.7f;
			a[50] *= 1f + a[44];
		} else {
			a[50] = (500f + a[21] * 10f) * (1f + a[44]);
		}
		// a[79] is added only to stats in this group that are already positive.
		if (0f < a[58]) {
			a[58] += a[79];
		}
		if (0f < a[59]) {
			a[59] += a[79];
		}
		if (0f < a[60]) {
			a[60] += a[79];
		}
		if (0f < a[61]) {
			a[61] += a[79];
		}
		if (0f < a[62]) {
			a[62] += a[79];
		}
		if (0f < a[63]) {
			a[63] += a[79];
		}
		if (0f < a[68]) {
			a[68] += a[79];
		}
		if (0f < a[74]) {
			a[74] += a[79];
		}
		if (0f < a[75]) {
			a[75] += a[79];
		}
		if (0f < a[76]) {
			a[76] += a[79];
		}
		if (0f < a[150]) {
			// a[40] gains 1% of a[50], capped at 1000.
			float value = a[50] * 0.01f;
			if (1000f < value) {
				value = 1000f;
			}
			a[40] += value;
		}
		if (0f < a[151]) {
			// Replaces a[151] with 0.1% of a[0]; its positive value only acts as the switch.
			a[151] = a[0] * 0.001f;
		}
		if (0f < a[161]) {
			a[162] = a[0] * 0.001f;
		}
		if (0f < a[181]) {
			a[5] += 0.1f;
		}
		if (0f < a[184]) {
			a[165] *= a[184];
		}
		if (0f < a[185]) {
			a[182] = 0.5f;
			a[183] = a[185];
		}
		// Applies only when all three skill slots hold poison skills. An empty slot fails the
		// check.
		if (0f < a[197] && this.IsPoisonSkill(this.equipSlotItems[7] as SkillItem) && this.IsPoisonSkill(this.equipSlotItems[8] as SkillItem) && this.IsPoisonSkill(this.equipSlotItems[9] as SkillItem)) {
			a[204] += a[197];
		}
		if (0f < a[201]) {
			a[207] += 0.06f;
		}
		if (0f < a[209]) {
			a[207] += a[209];
		}
		if (0f < a[156]) {
			a[207] += 0.02f;
		}
	}
	/// <summary>
	/// Returns true only when the skill's HintKey equals the poison hint key. A null skill returns
	/// false.
	/// </summary>
	private bool IsPoisonSkill(SkillItem arg) {
		if (arg == null) {
			return false;
		}
		if (string.Compare(arg.Data.HintKey, "#SKILLDESC_THUMBNAIL_POISON") != 0) {
			return false;
		}
		return true;
	}
	public Item GetRandomWeapon(int grade, int index, bool isRelic = false) {
		List<int> list = new List<int>();
		list.Add(1);
		list.Add(2);
		list.Add(3);
		// Random.Range with ints excludes the upper bound, so categories 1, 2 and 3 are equally
		// likely.
		int itemType = list[UnityEngine.Random.Range(0, list.Count)];
		if (isRelic) {
			// Passes grade and index as GetRandomItemByGem's isRelic and targetTier arguments.
			return this.GetRandomItemByGem(itemType, grade, index);
		}
		return this.GetRandomItem(itemType, grade, index);
	}
	/// <summary>
	/// Replacing a worn helm recomputes stats twice: once in UnequipItem and once here.
	/// </summary>
	private bool EquipHelm(EquipmentItem a) {
		this.UnequipItem(this.equipSlotItems[3]);
		a.MainSlot = EquipSlot.Helm;
		this.equipSlotItems[3] = a;
		this.UpdateStat();
		return true;
	}
	/// <summary>
	/// Also removes a sub that does not fit the new weapon. Category 1 drops sub 23, category 2
	/// drops 21 or 23, and category 3 drops 20 or 21.
	/// </summary>
	private bool EquipWeapon(EquipmentItem a) {
		this.UnequipItem(this.equipSlotItems[1]);
		if (this.equipSlotItems[2] != null) {
			int category = a.GetCategory();
			int category2 = this.equipSlotItems[2].GetCategory();
			if (category == 1) {
				if (category2 == 23) {
					this.UnequipItem(this.equipSlotItems[2]);
				}
			} else if (category == 2) {
				if (category2 == 21 || category2 == 23) {
					this.UnequipItem(this.equipSlotItems[2]);
				}
			} else if (category == 3 && (category2 == 20 || category2 == 21)) {
				this.UnequipItem(this.equipSlotItems[2]);
			}
		}
		a.MainSlot = EquipSlot.Weapon;
		this.equipSlotItems[1] = a;
		this.UpdateStat();
		return true;
	}
	/// <summary>
	/// Returns null for ids not in ItemsById.
	/// </summary>
	public Item GetBeltMaking(int value) {
		if (GameDataTables.Instance.ItemsById.ContainsKey(value)) {
			return this._CreateItem(value, 4);
		}
		return null;
	}
	/// <summary>
	/// Sums Power over unlocked, unequipped inventory items that match any selected group and a
	/// selected grade; grade1 to grade5 map to Grade 0 to 4. Nothing is removed. The result is 0
	/// when no group or no grade is selected.
	/// </summary>
	public int GetSellPrice(bool weapon, bool sub_weapon, bool prot_gear, bool accessory, bool grade1, bool grade2, bool grade3, bool grade4, bool grade5) {
		if (!weapon && !sub_weapon && !prot_gear && !accessory) {
			return 0;
		}
		if (!grade1 && !grade2 && !grade3 && !grade4 && !grade5) {
			return 0;
		}
		int num = 0;
		Item item = null;
		for (int i=this.items.Count - 1; 0<=i; --i) {
			item = this.items[i];
			if (item.IsInventoryItem) {
				if (!item.IsLocked) {
					if (!item.IsEquipped) {
						if ((weapon && item.IsWeapon()) || 
						    (sub_weapon && item.IsSub()) || 
						    (prot_gear && item.IsProtectiveGear()) || 
						    (accessory && item.IsAccessory())) {
							if (grade1 && item.Grade == 0) {
								num += item.Power;
							} else if (grade2 && item.Grade == 1) {
								num += item.Power;
							} else if (grade3 && item.Grade == 2) {
								num += item.Power;
							} else if (grade4 && item.Grade == 3) {
								num += item.Power;
							} else if (grade5 && item.Grade == 4) {
								num += item.Power;
							}
						}
					}
				}
			}
		}
		return num;
	}
	/// <summary>
	/// Only the six listed attributes add 0.003 to their collection stat; any other attribute is
	/// ignored.
	/// </summary>
	private void _CollectionStatAccessoryLegendAttr(int attr) {
		switch (attr)
		{
		case 45:
		case 46:
		case 47:
		case 48:
		case 49:
		case 70:
			this.collectionStats[attr] += 0.003f;
			break;
		default:
			break;
		}
	}
	public Item GetEventHalloweenBelt() {
		return this._CreateItem(450009, 4);
	}
	/// <summary>
	/// Swapping the arguments reverses the order that _SortCodition_Index gives.
	/// </summary>
	private int SortCompareMaterial(Item a, Item b) {
		return this._SortCodition_Index(b, a);
	}
	/// <summary>
	/// Searches items, not equipSlotItems, and returns the first worn item whose MainSlot is
	/// Weapon, or null.
	/// </summary>
	public Item GetEquipWeapon() {
		for (int i=0; i<this.items.Count; ++i) {
			if (this.items[i].MainSlot == EquipSlot.Weapon && this.items[i].HasEquipment) {
				return this.items[i];
			}
		}
		return null;
	}
	/// <summary>
	/// Stacks are matched by Index. An existing stack is flagged IsNew only when its Durability was
	/// 0 before adding. needShow set to true creates the new stack with IsNew off.
	/// </summary>
	public void AddMaterial(int id, int count, bool needShow = false) {
		MaterialItem material = null;
		for (int i=0; i<this.materials.Count; ++i) {
			material = (MaterialItem)this.materials[i];
			if (material.Index == id) {
				material.IsNew = (0 == material.Durability);
				material.Durability += count;
				return;
			}
		}
		material = new MaterialItem();
		GameDataTables.Instance.ItemsById.TryGetValue(id, out material.Definition);
		material.Durability = count;
		if (needShow) {
			material.IsNew = false;
		} else {
			material.IsNew = true;
		}
		this.materials.Add(material);
	}
	/// <summary>
	/// Filters sortedItems in place, walking backward so RemoveAt does not skip entries. Category
	/// mode keeps matching categories, and under the Skill filter it also keeps IsStackable2 items.
	/// </summary>
	private void ProcessShowItem() {
		switch (this.showMode)
		{
		case ItemDisplayMode.All:
			break;
		case ItemDisplayMode.New:
			for (int i=this.sortedItems.Count - 1; 0<=i; --i) {
				if (!this.sortedItems[i].IsNew) {
					this.sortedItems.RemoveAt(i);
				}
			}
			break;
		case ItemDisplayMode.Category:
			for (int i=this.sortedItems.Count - 1; 0<=i; --i) {
				if (this.sortedItems[i].GetCategory() != this.filterCategory) {
					if (this.sortFilter != ItemFilter.Skill || !this.sortedItems[i].IsStackable2) {
						this.sortedItems.RemoveAt(i);
					}
				}
			}
			break;
		default:
			break;
		}
	}
	/// <summary>
	/// Linear search by Index; returns null when the material is absent.
	/// </summary>
	public MaterialItem GetMaterial(int id) {
		MaterialItem material = null;
		for (int i=0; i<this.materials.Count; ++i) {
			material = (MaterialItem)this.materials[i];
			if (material.Index == id) {
				return material;
			}
		}
		return null;
	}
	/// <summary>
	/// Grade is cast to byte, so values above 255 wrap. Returns null if the id is unknown or
	/// _SetRandomAttr fails.
	/// </summary>
	private Item _CreateItemEx(int Kind, int Grade, float min_Percent) {
		EquipmentItem equip = new EquipmentItem();
		equip.Grade = (byte)Grade;
		if (!GameDataTables.Instance.ItemsById.TryGetValue(Kind, out equip.Info)) {
			return null;
		}
		if (!this._SetRandomAttr(equip.Index, equip.Grade, false, min_Percent, ref equip.MainAttrs, ref equip.LegendAttrs, ref equip.SubAttrs)) {
			return null;
		}
		return equip;
	}
	/// <summary>
	/// Each entry is a JsonReader holding base64 text. Its first 4 bytes form an Int32 in machine
	/// byte order. Only a positive value leads to an EquipmentItem read from offset 4, and it is
	/// added only if HasScriptInfo holds.
	/// </summary>
	public void SetLoadBinary(ArrayList array) {
		Item item = null;
		int num = 0;
		byte[] array2 = null;
		int num2 = 0;
		byte[] array3 = new byte[4];
		JsonReader parser = null;
		for (int i=0; i<array.Count; ++i) {
			num2 = 0;
			parser = (array[i] as JsonReader);
			array2 = Convert.FromBase64String(parser.StringValue);
			Buffer.BlockCopy(array2, num2, array3, 0, array3.Length);
			num2 += array3.Length;
			num = BitConverter.ToInt32(array3, 0);
			if (0 < num) {
				item = new EquipmentItem();
				item.SetBinary(array2, num2);
				if (item.HasScriptInfo()) {
					this.AddItemByBinary(item);
				}
			}
		}
	}
	/// <summary>
	/// Stores the arguments in fields, then calls SortItem.
	/// </summary>
	public void SortItemByContents(ItemFilter sortOption, int name_len, int Grade, bool equipable, bool testMode) {
		this.sortFilter = sortOption;
		this.cursorA = name_len;
		this.cursorB = Grade;
		this.isSorted = equipable;
		this.dirtyFlag = testMode;
		this.SortItem();
	}
	/// <summary>
	/// Non-equipment items are ignored. When CheckHackAttr returns true, SendHack gets 4 and the
	/// main attribute value truncated to an int.
	/// </summary>
	public void CheckHack(Item item) {
		EquipmentItem equip = item as EquipmentItem;
		if (equip == null) {
			return;
		}
		if (this.CheckHackAttr(equip)) {
			this.SendHack(4, (int)equip.GetMainAttrValue());
		}
	}
}
