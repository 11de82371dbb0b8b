/*
 * Item supplies default virtual members for inventory items and reads the shared item fields from
 * JSON, while EquipmentItem overrides them to hold main, sub and legend attribute entries.
 * Equipment attributes come from three sources: a server equipment message (Init), a byte buffer
 * (SetBinary) and JSON (SetJson). The same attributes are written back out as JSON (GetJson) and
 * as count-prefixed byte blobs. Every writer stops at the first null entry in each attribute
 * array, so the arrays are expected to be filled contiguously from index 0. GetAttrString turns
 * one sub attribute into display text with bracketed color tags.
 */
using System.Collections;
using System.Text;
using UnityEngine;

public partial class ItemInventory
{
	public partial class Item
	{
		/// <summary>
		/// One slot per equip set, selected through MainSlot; Init resets all six to None, but
		/// SetJson only ever writes entry 0.
		/// </summary>
		protected EquipSlot[] EquipSlots = new EquipSlot[6];

		public string Tag = string.Empty;

		public virtual byte[] GetAttrBinary()
		{
			return null;
		}

		/// <summary>
		/// Options.EquipSetIndex must be in 0..5 to index the six-entry array.
		/// </summary>
		public virtual EquipSlot MainSlot
		{
			get
			{
				return EquipSlots[GameContext.Options.EquipSetIndex];
			}
			set
			{
				EquipSlots[GameContext.Options.EquipSetIndex] = value;
			}
		}

		public virtual bool IsStackable2
		{
			get
			{
				return false;
			}
		}

		public virtual int GetCategory()
		{
			return 0;
		}

		public virtual int Index
		{
			get
			{
				return 0;
			}
		}

		public virtual bool IsBelt()
		{
			return false;
		}

		public virtual string GetMainAttrString()
		{
			return string.Empty;
		}

		public virtual byte Grade2
		{
			get
			{
				return 0;
			}
			set
			{
			}
		}

		public virtual Color GetIconColor()
		{
			return Color.white;
		}

		public virtual string GetMainAttrValueString()
		{
			return string.Empty;
		}

		public virtual void SetJson(string json)
		{
			JsonReader jSONObject = new JsonReader(json);
			// Only the first equip set's slot is restored here. The other keys default to the
			// current value, so a missing key keeps existing state, while a missing "eEquip"
			// becomes slot value 0.
			EquipSlots[0] = (EquipSlot)jSONObject.GetInt32("eEquip", 0);
			IsNew = jSONObject.GetBool("bNew", IsNew);
			IsLocked = jSONObject.GetBool("bLock", IsLocked);
			Key = jSONObject.GetInt64("nKey", Key);
		}

		public virtual bool HasStack
		{
			get
			{
				// Zero or negative counts both report no stack.
				return 0 < StackCount;
			}
		}

		public virtual bool IsAccessory()
		{
			return false;
		}

		public virtual string DisplayName
		{
			get
			{
				// EquipmentItem overrides this; other items report null unless they override it
				// too.
				return null;
			}
		}
	}

	public partial class EquipmentItem : Item
	{
		private byte extraFlag;

		public ItemData Info;

		public override string GetAttrString(int index, bool bOrg)
		{
			ItemModifier attrInfo = null;
			StringBuilder stringBuilder = new StringBuilder(64);
			// Entries that GetMaxAttr accepts are wrapped in a color tag closed by "[-]", with the
			// color picked by IsStackable; all others get plain name and value text.
			// SubAttrs[index] must be non-null here.
			if (GameDataTables.Instance.GetMaxAttr(Info, SubAttrs[index].Tier, SubAttrs[index].Amount))
			{
				if (IsStackable)
				{
					stringBuilder.Append("[FF80FF]");
					stringBuilder.Append(GameDataTables.Instance.GetAttrName(SubAttrs[index].Tier, SubAttrs[index].Amount));
					stringBuilder.Append("        ");
					stringBuilder.Append(GameDataTables.Instance.GetAttrValueString(SubAttrs[index].Tier, SubAttrs[index].Amount));
					stringBuilder.Append("[-]");
				}
				else
				{
					stringBuilder.Append("[FFEB04]");
					stringBuilder.Append(GameDataTables.Instance.GetAttrName(SubAttrs[index].Tier, SubAttrs[index].Amount));
					stringBuilder.Append("        ");
					stringBuilder.Append(GameDataTables.Instance.GetAttrValueString(SubAttrs[index].Tier, SubAttrs[index].Amount));
					stringBuilder.Append("[-]");
				}
			}
			else
			{
				stringBuilder.Append(GameDataTables.Instance.GetAttrName(SubAttrs[index].Tier, SubAttrs[index].Amount));
				stringBuilder.Append("        ");
				stringBuilder.Append(GameDataTables.Instance.GetAttrValueString(SubAttrs[index].Tier, SubAttrs[index].Amount));
			}
			// With bOrg set, a grey " / max" suffix is appended. Stackable items look the entry up
			// by Info.SlotIndex and others by GetCategory(); a null lookup leaves out the suffix.
			if (bOrg)
			{
				if (IsStackable)
				{
					attrInfo = GameDataTables.Instance.GetAttrInfo(Info.SlotIndex, SubAttrs[index].Tier, 1);
				}
				else
				{
					attrInfo = GameDataTables.Instance.GetAttrInfo(GetCategory(), SubAttrs[index].Tier, 1);
				}
				if (attrInfo != null)
				{
					float baseAttrMax = GameDataTables.Instance.GetBaseAttrMax(attrInfo, SubAttrs[index].Tier, 4);
					stringBuilder.Append("[808080] / ");
					stringBuilder.Append(GameDataTables.Instance.GetAttrValueString(SubAttrs[index].Tier, baseAttrMax));
					stringBuilder.Append("[-]");
				}
			}
			return stringBuilder.ToString();
		}

		public override bool IsProtectiveGear()
		{
			return GameDataTables.Instance.IsProtectiveGear(Info.Tier);
		}

		public override string GetJson()
		{
			// The opening brace is added here and the base text follows it directly; each field
			// below then starts with its own comma.
			string text = "{" + base.GetJson();
			text = text + ",\"nCategory\":" + GetCategory();
			text = text + ",\"nIndex\":" + Index;
			text = text + ",\"nGrade\":" + Grade;
			text += ",\"mainAttr\":[";
			// Output stops at the first null, so MainAttrs [A, null, C] writes "[a]" and drops C.
			// The comma goes only before later entries, so [A, B] gives "[a,b]".
			for (int i = 0; i < MainAttrs.Length; i++)
			{
				if (MainAttrs[i] == null)
				{
					break;
				}
				if (0 < i)
				{
					text += ",";
				}
				text += MainAttrs[i].GetJson();
			}
			text += "]";
			text += ",\"attr\":[";
			for (int j = 0; j < SubAttrs.Length; j++)
			{
				if (SubAttrs[j] == null)
				{
					break;
				}
				if (0 < j)
				{
					text += ",";
				}
				text += SubAttrs[j].GetJson();
			}
			text += "]";
			text += ",\"legendAttr\":[";
			for (int k = 0; k < LegendAttrs.Length; k++)
			{
				if (LegendAttrs[k] == null)
				{
					break;
				}
				if (0 < k)
				{
					text += ",";
				}
				text += LegendAttrs[k].GetJson();
			}
			text += "]";
			return text + "}";
		}

		public override string GetMainAttrString()
		{
			StringBuilder stringBuilder = new StringBuilder(64);
			stringBuilder.Append(GetMainAttrName());
			stringBuilder.Append("        ");
			stringBuilder.Append(GetMainAttrValueString());
			return stringBuilder.ToString();
		}

		public override int SellPrice
		{
			get
			{
				return Info.MaxDurability;
			}
		}

		/// <summary>
		/// Returns false for a null message, an unknown item index or any exception while reading.
		/// IsNew and IsLocked are cleared even when the lookup fails.
		/// </summary>
		public bool Init(MessageDef.Recv_Msg_S_ItemNews.EquipmentInfo equipInfo)
		{
			if (equipInfo == null)
			{
				return false;
			}
			try
			{
				GameDataTables.Instance.ItemsById.TryGetValue(equipInfo.index, out Info);
				IsNew = false;
				IsLocked = false;
				if (Info == null)
				{
					return false;
				}
				for (int i = 0; i < EquipSlots.Length; i++)
				{
					EquipSlots[i] = EquipSlot.None;
				}
				Grade = (byte)equipInfo.grade;
				// Each blob is one count byte followed by an Int16 tier and a Single amount per
				// entry, so a count of 2 reads 1 + 2 × 6 = 13 bytes. A count above the array
				// length throws and is caught as false, and entries read before that stay set.
				// Arrays are not cleared first, so entries beyond the new count keep old values.
				ByteReader reader = new ByteReader(equipInfo.main_attr, 0);
				int num = reader.ToByte();
				for (int j = 0; j < num; j++)
				{
					MainAttrs[j] = new AttrEntry();
					MainAttrs[j].Tier = reader.ToInt16();
					MainAttrs[j].Amount = reader.ToSingle();
				}
				reader = new ByteReader(equipInfo.attr, 0);
				num = reader.ToByte();
				for (int k = 0; k < num; k++)
				{
					SubAttrs[k] = new AttrEntry();
					SubAttrs[k].Tier = reader.ToInt16();
					SubAttrs[k].Amount = reader.ToSingle();
				}
				reader = new ByteReader(equipInfo.legend_attr, 0);
				num = reader.ToByte();
				for (int l = 0; l < num; l++)
				{
					LegendAttrs[l] = new AttrEntry();
					LegendAttrs[l].Tier = reader.ToInt16();
					LegendAttrs[l].Amount = reader.ToSingle();
				}
				return true;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Continues after the base fields. The layout is an Int32 item id, a grade byte, then
		/// three groups, each a count byte followed by its entries. Each AttrEntry.SetBinary
		/// returns the offset after its bytes, and the final offset is returned so the caller can
		/// keep reading.
		/// </summary>
		public override int SetBinary(byte[] Data, int Index)
		{
			Index = base.SetBinary(Data, Index);
			ByteReader reader = new ByteReader(Data, Index);
			int key = reader.ToInt32();
			// An unknown id leaves Info null, because TryGetValue sets the out value to its
			// default when the key is absent.
			GameDataTables.Instance.ItemsById.TryGetValue(key, out Info);
			Grade = reader.ToByte();
			byte b = reader.ToByte();
			for (int i = 0; i < b; i++)
			{
				MainAttrs[i] = new AttrEntry();
				reader.Position = MainAttrs[i].SetBinary(Data, reader.Position);
			}
			b = reader.ToByte();
			for (int j = 0; j < b; j++)
			{
				SubAttrs[j] = new AttrEntry();
				reader.Position = SubAttrs[j].SetBinary(Data, reader.Position);
			}
			b = reader.ToByte();
			for (int k = 0; k < b; k++)
			{
				LegendAttrs[k] = new AttrEntry();
				reader.Position = LegendAttrs[k].SetBinary(Data, reader.Position);
			}
			return reader.Position;
		}

		/// <summary>
		/// Base fields are loaded first. A missing array leaves its existing entries untouched.
		/// Info is looked up last from "nIndex", and a missing or unknown index leaves it null.
		/// </summary>
		public override void SetJson(string json)
		{
			base.SetJson(json);
			JsonReader jSONObject = new JsonReader(json);
			Grade = (byte)jSONObject.GetInt32("nGrade", Grade);
			ArrayList array = jSONObject.GetArray("mainAttr", null);
			if (array != null)
			{
				for (int i = 0; i < array.Count; i++)
				{
					MainAttrs[i] = new AttrEntry();
					MainAttrs[i].SetJson(array[i].ToString());
				}
			}
			array = jSONObject.GetArray("attr", null);
			if (array != null)
			{
				for (int j = 0; j < array.Count; j++)
				{
					SubAttrs[j] = new AttrEntry();
					SubAttrs[j].SetJson(array[j].ToString());
				}
			}
			array = jSONObject.GetArray("legendAttr", null);
			if (array != null)
			{
				for (int k = 0; k < array.Count; k++)
				{
					LegendAttrs[k] = new AttrEntry();
					LegendAttrs[k].SetJson(array[k].ToString());
				}
			}
			GameDataTables.Instance.ItemsById.TryGetValue(jSONObject.GetInt32("nIndex", 0), out Info);
		}

		public override byte[] GetLegendAttrBinary()
		{
			// Counts the leading non-null entries and writes that count as one byte, then each
			// entry's bytes. This is the count-then-entries order SetBinary reads back.
			ArrayList arrayList = new ArrayList();
			byte b = 0;
			for (int i = 0; i < LegendAttrs.Length; i++)
			{
				if (LegendAttrs[i] == null)
				{
					break;
				}
				b = (byte)(b + 1);
			}
			arrayList.Add(b);
			for (int j = 0; j < b; j++)
			{
				arrayList.Add(LegendAttrs[j].GetBinary());
			}
			return ByteReader.ArrayListToByte(arrayList, false);
		}

		public override byte[] GetMainAttrBinary()
		{
			// Same layout as the legend blob: a count byte followed by each leading non-null main
			// entry's binary form.
			ArrayList arrayList = new ArrayList();
			byte b = 0;
			for (int i = 0; i < MainAttrs.Length; i++)
			{
				if (MainAttrs[i] == null)
				{
					break;
				}
				b = (byte)(b + 1);
			}
			arrayList.Add(b);
			for (int j = 0; j < b; j++)
			{
				arrayList.Add(MainAttrs[j].GetBinary());
			}
			return ByteReader.ArrayListToByte(arrayList, false);
		}

		public override string DisplayName
		{
			get
			{
				// Info must be set by Init, SetBinary or SetJson before this is read.
				return Info.IconName;
			}
		}
	}
}
