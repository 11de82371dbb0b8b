public partial class ItemInventory
{
	public enum EquipSlot
	{
		None = 0, Weapon = 1, Shield = 2, Helm = 3, Armor = 4, Glove = 5, Boots = 6,
		Skill1 = 7, Skill2 = 8, Skill3 = 9, Necklace = 10, Costume = 11, Belt = 12,
		/// <summary>
		/// Book and Quiver share Shield's value 2, so they use the same equipment slot and compare
		/// equal to Shield.
		/// </summary>
		Book = Shield, Quiver = Shield
	}

	public enum ItemFilter
	{
		/// <summary>
		/// Values are implicit and count from 0 in declared order, so inserting a member renumbers
		/// every member after it.
		/// </summary>
		Skill, Weapon, Sub, ProtectiveGear, Equipment, NEW_ITEM, CONSUMABLE_ITEM, Accessory, Costume,
		All, MIX_WEAPON, MIX_SUBTOOL, MIX_ARMOR, MIX_ACCESSORY, MIX_COSTUME, Material, MIX_GIFTABLE,
		TOTAL_STAT, SPECIAL_WEAPON, COSTUME_MATERIAL, SET_ITEM, EVENT_TICKET, LUCKY_NUMBER,
		EVENT_ONLY_MATERIAL, EVENT_ONLY_MATERIAL_2, MIX_CATEGORY, GEM_MATERIAL, BELT_MAKING, COLLECTION_GEM,
		WEAPON_GATHER_ITEM
	}

	public enum SortOrder { SetItem, Grade, Descending, Ascending }

	public enum ItemDisplayMode { All, New, Category }
}

public partial class ItemInventory
{
	public partial class AttrEntry2
	{
		/// <summary>
		/// Reads and writes the value held by gauge.
		/// </summary>
		public float Magnitude { get { return gauge.Value; } set { gauge.Value = value; } }
	}
}
