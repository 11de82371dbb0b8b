/*
 * Fills an equipment item from one of three server message shapes, and turns it back into bytes
 * and display text. Each Init overload reads three attribute groups (main, sub, legend) from byte
 * blobs: a count byte, then per entry an Int16 tier and a Single amount. GetBinary and
 * GetAttrBinary write the same count-then-entries layout back out. They count only the leading run
 * of non-null entries. The thumbnail, colour and legend-string helpers read the first entry of
 * these arrays, so Init must run before them.
 */
using UnityEngine;
using System.Collections;

public partial class ItemInventory
{
	public partial class EquipmentItem : Item
	{
		public override bool IsGiftable
		{
			get
			{
				// Any nonzero quality makes the item giftable, including values that are not
				// positive.
				return Info.Quality != 0;
			}
		}

		/// <summary>
		/// Serializes only the sub attributes. The count stops at the first null slot, so with
		/// SubAttrs [a, b, null, c] it writes count 2 and the bytes of a and b, and c is dropped.
		/// </summary>
		public override byte[] GetAttrBinary()
		{
			System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
			byte b = 0;
			for (int m = 0; m < SubAttrs.Length; m++)
			{
				if (SubAttrs[m] == null)
				{
					break;
				}
				b += 1;
			}
			arrayList.Add(b);
			for (int n = 0; n < (int)b; n++)
			{
				arrayList.Add(SubAttrs[n].GetBinary());
			}
			return ByteReader.ArrayListToByte(arrayList, false);
		}

		public override bool IsWeapon()
		{
			return GameDataTables.Instance.IsWeapon(Info.Tier);
		}

		/// <summary>
		/// The result-message overload marks the item new and unlocked and clears every equip slot.
		/// TryGetValue sets Info to null when the index is not in the table.
		/// </summary>
		public void Init(MessageDef.Recv_Msg_C_GameResult_3_0_37.EquipmentInfo equipment)
		{
			Key = equipment.item_id;
			GameDataTables.Instance.ItemsById.TryGetValue(equipment.index, out Info);
			IsNew = true;
			IsLocked = false;
			for (int i = 0; i < EquipSlots.Length; i++)
			{
				EquipSlots[i] = EquipSlot.None;
			}
			Grade = (byte)equipment.grade;
			// Each blob starts with a count byte. Only that many leading array slots are replaced,
			// and later slots keep their previous contents.
			ByteReader reader = new ByteReader(equipment.main_attr, 0);
			int num = (int)reader.ToByte();
			for (int j = 0; j < num; j++)
			{
				MainAttrs[j] = new AttrEntry();
				MainAttrs[j].Tier = reader.ToInt16();
				MainAttrs[j].Amount = reader.ToSingle();
			}
			reader = new ByteReader(equipment.attr, 0);
			num = (int)reader.ToByte();
			for (int k = 0; k < num; k++)
			{
				SubAttrs[k] = new AttrEntry();
				SubAttrs[k].Tier = reader.ToInt16();
				SubAttrs[k].Amount = reader.ToSingle();
			}
			reader = new ByteReader(equipment.legend_attr, 0);
			num = (int)reader.ToByte();
			for (int l = 0; l < num; l++)
			{
				LegendAttrs[l] = new AttrEntry();
				LegendAttrs[l].Tier = reader.ToInt16();
				LegendAttrs[l].Amount = reader.ToSingle();
			}
		}

		/// <summary>
		/// Uses only the first legend entry, with a fixed run of spaces between the name and the
		/// value.
		/// </summary>
		public override string GetLegendAttrString(bool showMax)
		{
			System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder(64);
			stringBuilder.Append(GameDataTables.Instance.GetAttrName(LegendAttrs[0].Tier, LegendAttrs[0].Amount));
			stringBuilder.Append("        ");
			stringBuilder.Append(GameDataTables.Instance.GetAttrValueString(LegendAttrs[0].Tier, LegendAttrs[0].Amount));
			if (showMax)
			{
				// The maximum comes from the item's category and the legend tier. It is written
				// inside bracketed tags that surround only the max part.
				float legendAttrMax = GameDataTables.Instance.GetLegendAttrMax(GetCategory(), LegendAttrs[0].Tier);
				stringBuilder.Append("[808080] / ");
				stringBuilder.Append(GameDataTables.Instance.GetAttrValueString(LegendAttrs[0].Tier, legendAttrMax));
				stringBuilder.Append("[-]");
			}
			return stringBuilder.ToString();
		}

		public override bool IsCostume()
		{
			return GameDataTables.Instance.IsCostume(Info.Tier);
		}

		/// <summary>
		/// Unlike the other overloads, this one takes the new and locked flags, stack count and
		/// equip slots from the message.
		/// </summary>
		public void Init(MessageDef.Recv_Msg_C_GetItems.EquipmentInfo equipment)
		{
			Key = equipment.id;
			GameDataTables.Instance.ItemsById.TryGetValue(equipment.index, out Info);
			IsNew = equipment.item_new;
			IsLocked = equipment.item_lock;
			StackCount = equipment.collection;
			// The loop stops at the shorter of EquipSlots and equip_set. When equip_set is
			// shorter, the remaining slots keep their old values.
			for (int i = 0; i < EquipSlots.Length && i < equipment.equip_set.Count; i++)
			{
				if (i < equipment.equip_set.Count)
				{
					EquipSlots[i] = (EquipSlot)equipment.equip_set[i];
				}
				else
				{
					EquipSlots[i] = EquipSlot.None;
				}
			}
			Grade = (byte)equipment.grade;
			ByteReader reader = new ByteReader(equipment.main_attr, 0);
			int num = (int)reader.ToByte();
			for (int j = 0; j < num; j++)
			{
				MainAttrs[j] = new AttrEntry();
				MainAttrs[j].Tier = reader.ToInt16();
				MainAttrs[j].Amount = reader.ToSingle();
			}
			reader = new ByteReader(equipment.attr, 0);
			num = (int)reader.ToByte();
			for (int k = 0; k < num; k++)
			{
				SubAttrs[k] = new AttrEntry();
				SubAttrs[k].Tier = reader.ToInt16();
				SubAttrs[k].Amount = reader.ToSingle();
			}
			reader = new ByteReader(equipment.legend_attr, 0);
			num = (int)reader.ToByte();
			for (int l = 0; l < num; l++)
			{
				LegendAttrs[l] = new AttrEntry();
				LegendAttrs[l].Tier = reader.ToInt16();
				LegendAttrs[l].Amount = reader.ToSingle();
			}
		}

		/// <summary>
		/// The checks run in order: weapon, sub, protective gear, accessory, costume. The first
		/// match picks the letter prefix.
		/// </summary>
		public override string GetMainThumbnail()
		{
			if (IsWeapon())
			{
				// Weapons add UpgradedValue to the first main amount. For example, 100 plus an
				// UpgradedValue of 4.5 formats 104.5.
				float d = MainAttrs[0].Amount + UpgradedValue;
				return "A " + GameDataTables.Instance.GetDamageString(d);
			}
			if (IsSub())
			{
				// Among sub items, category 20 uses the D prefix and all other categories use A.
				if (GetCategory() == 20)
				{
					return "D " + GameDataTables.Instance.GetDamageString(MainAttrs[0].Amount);
				}
				return "A " + GameDataTables.Instance.GetDamageString(MainAttrs[0].Amount);
			}
			else
			{
				if (IsProtectiveGear())
				{
					return "D " + GameDataTables.Instance.GetDamageString(MainAttrs[0].Amount);
				}
				if (IsAccessory())
				{
					return "E " + GameDataTables.Instance.GetDamageString(MainAttrs[0].Amount);
				}
				if (IsCostume())
				{
					return "A " + GameDataTables.Instance.GetDamageString(MainAttrs[0].Amount);
				}
				// Items matching none of the checks get no thumbnail text.
				return string.Empty;
			}
		}

		/// <summary>
		/// The layout is category bytes, the base item's bytes, Index bytes, one Grade byte, then
		/// the main, sub and legend groups. Each group is a count byte followed by the entries'
		/// bytes, the same shape the Init overloads read.
		/// </summary>
		public override byte[] GetBinary()
		{
			System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
			arrayList.Add(System.BitConverter.GetBytes(GetCategory()));
			arrayList.Add(base.GetBinary());
			arrayList.Add(System.BitConverter.GetBytes(Index));
			arrayList.Add(Grade);
			byte b = 0;
			for (int i = 0; i < MainAttrs.Length; i++)
			{
				if (MainAttrs[i] == null)
				{
					break;
				}
				b += 1;
			}
			arrayList.Add(b);
			for (int j = 0; j < (int)b; j++)
			{
				arrayList.Add(MainAttrs[j].GetBinary());
			}
			b = 0;
			for (int k = 0; k < SubAttrs.Length; k++)
			{
				if (SubAttrs[k] == null)
				{
					break;
				}
				b += 1;
			}
			arrayList.Add(b);
			for (int l = 0; l < (int)b; l++)
			{
				arrayList.Add(SubAttrs[l].GetBinary());
			}
			b = 0;
			for (int m = 0; m < LegendAttrs.Length; m++)
			{
				if (LegendAttrs[m] == null)
				{
					break;
				}
				b += 1;
			}
			arrayList.Add(b);
			for (int n = 0; n < (int)b; n++)
			{
				arrayList.Add(LegendAttrs[n].GetBinary());
			}
			return ByteReader.ArrayListToByte(arrayList, false);
		}

		public override bool IsStackable
		{
			get
			{
				// Stackability comes straight from the item table's IsEquipped flag.
				return Info.IsEquipped;
			}
		}

		public override string GetDisplayName()
		{
			return GameDataTables.Instance.GetDisplayName(Info);
		}

		public float UpgradedValue
		{
			get
			{
				// With Weight 1.5 and extraFlag 2, the value is 1.5 × 3 = 4.5. An extraFlag of 0
				// still yields one full Weight.
				return Info.Weight * (extraFlag + 1);
			}
		}

		public override int Power
		{
			get
			{
				// Grows threefold per grade. Category 10 at grade 2 gives 10 × 9 = 90, and the
				// float result is truncated to int.
				return (int)((float)Info.Category * Mathf.Pow(3f, (float)Grade));
			}
		}

		public override Color GetMainAttrValueColor()
		{
			int itemIndexToCategory = GameDataTables.Instance.GetItemIndexToCategory(Info.Tier);
			// Only categories below 20 get a tinted value. Main tiers 22 to 25 map to text colour
			// ids 1, 2, 4 and 3, and everything else falls through to white.
			if (itemIndexToCategory < 20)
			{
				switch (MainAttrs[0].Tier)
				{
				case 22:
					return GameDataTables.Instance.GetDamageTextColor(1, false);
				case 23:
					return GameDataTables.Instance.GetDamageTextColor(2, false);
				case 24:
					return GameDataTables.Instance.GetDamageTextColor(4, false);
				case 25:
					return GameDataTables.Instance.GetDamageTextColor(3, false);
				}
			}
			return Color.white;
		}

		public override int GetMainAttrType()
		{
			// Returns 0 when no main attribute was loaded.
			if (MainAttrs[0] != null)
			{
				return MainAttrs[0].Tier;
			}
			return 0;
		}

		/// <summary>
		/// The trophy overload reads the same fields as the result-message overload and applies the
		/// same new, unlocked and empty-slot defaults.
		/// </summary>
		public void Init(MessageDef.Recv_Msg_C_TrophyItems.EquipmentInfo equipment)
		{
			Key = equipment.item_id;
			GameDataTables.Instance.ItemsById.TryGetValue(equipment.index, out Info);
			IsNew = true;
			IsLocked = false;
			for (int i = 0; i < EquipSlots.Length; i++)
			{
				EquipSlots[i] = EquipSlot.None;
			}
			Grade = (byte)equipment.grade;
			ByteReader reader = new ByteReader(equipment.main_attr, 0);
			int num = (int)reader.ToByte();
			for (int j = 0; j < num; j++)
			{
				MainAttrs[j] = new AttrEntry();
				MainAttrs[j].Tier = reader.ToInt16();
				MainAttrs[j].Amount = reader.ToSingle();
			}
			reader = new ByteReader(equipment.attr, 0);
			num = (int)reader.ToByte();
			for (int k = 0; k < num; k++)
			{
				SubAttrs[k] = new AttrEntry();
				SubAttrs[k].Tier = reader.ToInt16();
				SubAttrs[k].Amount = reader.ToSingle();
			}
			reader = new ByteReader(equipment.legend_attr, 0);
			num = (int)reader.ToByte();
			for (int l = 0; l < num; l++)
			{
				LegendAttrs[l] = new AttrEntry();
				LegendAttrs[l].Tier = reader.ToInt16();
				LegendAttrs[l].Amount = reader.ToSingle();
			}
		}

		public override Color GetIconColor()
		{
			return GameDataTables.Instance.GetIconColor(Info);
		}
	}
}
