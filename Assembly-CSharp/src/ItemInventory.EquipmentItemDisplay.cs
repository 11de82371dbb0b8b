/*
 * Equipment items fill three fixed-size attribute arrays (main, sub and legend) from either of two
 * server message types or from a binary buffer, then answer display queries from the first main
 * attribute and from item-table lookups keyed on Info.Tier. Both Init overloads read each array's
 * payload as a count byte followed by that many entries, each an Int16 tier and a Single amount.
 * SetBinarySafe reads the same three count-prefixed groups from one shared buffer, hands each
 * entry to AttrEntry.SetBinarySafe, and returns false at the first failed read. Weapons add
 * UpgradedValue to the main amount wherever that amount is shown or returned. Most queries
 * dereference Info, so it must already have been resolved from ItemsById.
 */
using UnityEngine;

public partial class ItemInventory
{
	public partial class EquipmentItem : ItemInventory.Item
	{
		/// <summary>
		/// Capacity is two. Slots past the count that was read keep their previous value, which is
		/// null on a fresh item.
		/// </summary>
		public AttrEntry[] MainAttrs = new AttrEntry[2];
		public AttrEntry[] SubAttrs = new AttrEntry[6];
		public AttrEntry[] LegendAttrs = new AttrEntry[2];

		public override bool IsAccessory()
		{
			return GameDataTables.Instance.IsAccessory(Info.Tier);
		}

		public void Init( MessageDef.Default_EquipmentInfo info )
		{
			Key = info.item_id;
			// An unknown index leaves Info null, which HasScriptInfo reports, but Init carries on
			// and still reads the attributes.
			GameDataTables.Instance.ItemsById.TryGetValue(info.index, out Info);
			IsNew = true;
			IsLocked = false;
			for (int i = 0; i < EquipSlots.Length; ++i)
				EquipSlots[i] = EquipSlot.None;
			
			// Grade has no field of its own and is stored in extraFlag, the same byte that
			// SetBinarySafe reads directly.
			Grade = (byte)info.grade;
			// Each entry is an Int16 tier and a Single amount, so a count of 2 consumes 1 + 2 × 6
			// = 13 bytes.
			ByteReader temp = new ByteReader(info.main_attr, 0);
			int main_attr_index = temp.ToByte();
			for( int i= 0; i<main_attr_index; ++i )
			{
				MainAttrs[i] = new AttrEntry();
				MainAttrs[i].Tier = temp.ToInt16();
				MainAttrs[i].Amount = temp.ToSingle();
			}		

			temp = new ByteReader(info.attr, 0);
			int attr_index = temp.ToByte();
			for (int i=0; i<attr_index; ++i)
			{
				SubAttrs[i] = new AttrEntry();
				SubAttrs[i].Tier = temp.ToInt16();
				SubAttrs[i].Amount = temp.ToSingle();
			}

			temp = new ByteReader(info.legend_attr, 0);
			int legend_index = temp.ToByte();
			for( int i=0; i<legend_index; ++i )
			{
				LegendAttrs[i] = new AttrEntry();
				LegendAttrs[i].Tier = temp.ToInt16();
				LegendAttrs[i].Amount = temp.ToSingle();
			}
		}

		public override string GetMainThumbnailWithBBCode()
		{
			if (IsWeapon())
			{
				// The text opens with the BBCode returned by GetDamageElementBBCode for the tier
				// and is closed by "[-]".
				float value = MainAttrs[0].Amount + UpgradedValue;
				return GameDataTables.Instance.GetDamageElementBBCode(MainAttrs[0].Tier) + "A " + GameDataTables.Instance.GetDamageString(value) + "[-]";
			}

			if (IsSub())
			{
				// Sub items in category 20 use the "D" prefix; all other sub items use "A".
				if (GetCategory() == 20)
					return "D " + GameDataTables.Instance.GetDamageString(MainAttrs[0].Amount);

				return "A " + GameDataTables.Instance.GetDamageString(MainAttrs[0].Amount);
			}

			if (IsProtectiveGear())
				return "D " + GameDataTables.Instance.GetDamageString(MainAttrs[0].Amount);

			if (IsAccessory())
				return "E " + GameDataTables.Instance.GetDamageString(MainAttrs[0].Amount);

			if (IsCostume())
				return "A " + GameDataTables.Instance.GetDamageString(MainAttrs[0].Amount);

			return string.Empty;
		}

		public override byte Grade
		{
			get { return extraFlag; }
			set { extraFlag = value; }
		}

		public override string GetMainAttrName()
		{
			if (MainAttrs[0] != null)
				return GameDataTables.Instance.GetAttrName(MainAttrs[0].Tier, MainAttrs[0].Amount);

			return string.Empty;
		}

		public override bool IsInventoryItem
		{
			get { return true; }
		}

		public override string GetMainAttrValueString()
		{
			// The weapon branch reads MainAttrs[0] before the null check below. The "#0" format
			// rounds to a whole number, so 12.6 becomes "13".
			if (IsWeapon())
				return (MainAttrs[0].Amount + UpgradedValue).ToString("#0");

			if (MainAttrs[0] != null)
				return MainAttrs[0].Amount.ToString("#0");

			return string.Empty;
		}

		public override int Index
		{
			get { return Info.Tier; }
		}

		public override bool SetBinarySafe(byte[] buf, ref int offset)
		{
			// The base class reads its own fields first and advances offset, and this reader
			// starts where the base stopped.
			if(base.SetBinarySafe(buf, ref offset) == false)
				return false;

			ByteReader reader = new ByteReader(buf, offset);

			int item_index = 0;
			if (reader.ToInt32(ref item_index) == false)
				return false;
			if (GameDataTables.Instance.ItemsById.TryGetValue(item_index, out Info) == false)
				return false;

			if (reader.ToByte(ref extraFlag) == false)
				return false;

			byte main_attr_index = 0;
			if (reader.ToByte(ref main_attr_index) == false)
				return false;

			// AttrEntry.SetBinarySafe advances its own int offset. The reader's Position is synced
			// after each loop so the next count byte is read from the right place.
			int temp_offset = reader.Position;
			for (int i=0; i<main_attr_index; ++i)
			{
				MainAttrs[i] = new AttrEntry();
				if (MainAttrs[i].SetBinarySafe(buf, ref temp_offset) == false)
					return false;
			}
			reader.Position = temp_offset;

			// main_attr_index is reused here as the sub-attribute count, and again below as the
			// legend count.
			if (reader.ToByte(ref main_attr_index) == false)
				return false;

			temp_offset = reader.Position;
			for (int i = 0; i < main_attr_index; ++i)
			{
				SubAttrs[i] = new AttrEntry();
				if (SubAttrs[i].SetBinarySafe(buf, ref temp_offset) == false)
					return false;
			}
			reader.Position = temp_offset;

			if (reader.ToByte(ref main_attr_index) == false)
				return false;

			temp_offset = reader.Position;
			for (int i = 0; i < main_attr_index; ++i)
			{
				LegendAttrs[i] = new AttrEntry();
				if (LegendAttrs[i].SetBinarySafe(buf, ref temp_offset) == false)
					return false;
			}
			reader.Position = temp_offset;
			// The caller's offset moves past the equipment data only on full success. On any false
			// return it stays where the base call left it.
			offset = reader.Position;
			return true;
		}

		public override bool IsPremium
		{
			get { return Info.IsStackable; }
		}

		public override bool HasScriptInfo()
		{
			return null != Info;
		}

		public override bool IsSub()
		{
			return GameDataTables.Instance.IsSub(Info.Tier);
		}

		public override float GetMainAttrValue()
		{
			// Returns 0 when no main attribute has been loaded.
			if (MainAttrs[0] == null)
				return 0f;

			if (IsWeapon())
			{
				float value = MainAttrs[0].Amount + UpgradedValue;
				return value;
			}

			return MainAttrs[0].Amount;
		}

		public override string GetPartsName()
		{
			return GameDataTables.Instance.GetPartsNameByItemIndex(Info.Tier);
		}

		public override string IconPath
		{
			get { return Info.NameKey; }
		}

		public override string GetMainAttrSubValueString()
		{
			return string.Empty;
		}

		public override int GetCategory()
		{
			return GameDataTables.Instance.GetItemIndexToCategory(Info.Tier);
		}

		/// <summary>
		/// Decodes exactly as the other Init, but takes the key from the alchemy message's id
		/// field.
		/// </summary>
		public void Init(MessageDef.Recv_Msg_C_ItemAlchemy.EquipmentInfo info)
		{
			Key = info.id;
			GameDataTables.Instance.ItemsById.TryGetValue(info.index, out Info);
			IsNew = true;
			IsLocked = false;
			for (int i = 0; i < EquipSlots.Length; ++i)
				EquipSlots[i] = EquipSlot.None;

			Grade = (byte)info.grade;
			ByteReader temp = new ByteReader(info.main_attr, 0);
			int main_attr_index = temp.ToByte();
			for (int i = 0; i < main_attr_index; ++i)
			{
				MainAttrs[i] = new AttrEntry();
				MainAttrs[i].Tier = temp.ToInt16();
				MainAttrs[i].Amount = temp.ToSingle();
			}

			temp = new ByteReader(info.attr, 0);
			int attr_index = temp.ToByte();
			for (int i = 0; i < attr_index; ++i)
			{
				SubAttrs[i] = new AttrEntry();
				SubAttrs[i].Tier = temp.ToInt16();
				SubAttrs[i].Amount = temp.ToSingle();
			}

			temp = new ByteReader(info.legend_attr, 0);
			int legend_index = temp.ToByte();
			for (int i = 0; i < legend_index; ++i)
			{
				LegendAttrs[i] = new AttrEntry();
				LegendAttrs[i].Tier = temp.ToInt16();
				LegendAttrs[i].Amount = temp.ToSingle();
			}
		}

		public override bool IsBelt()
		{
			return GameDataTables.Instance.IsBelt(Info.Tier);
		}
	}
}
