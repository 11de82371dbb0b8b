public partial class ItemInventory {
	public partial class MaterialItem : ItemInventory.Item {
		public override string IconPath {
			get {
				return this.Definition.NameKey;
			}
		}
		/// <summary>
		/// Resets the item to a new, unlocked, unequipped state with key 0, then looks up its
		/// definition by a.index and stores a.count in Durability, so a material's stack count
		/// lives in Durability.
		/// </summary>
		public void Init(MessageDef.Default_MaterialInfo a) {
			this.Key = 0L;
			this.IsNew = true;
			this.IsLocked = false;
			for (int i = 0; i < this.EquipSlots.Length; i++) {
				this.EquipSlots[i] = default(ItemInventory.EquipSlot);
			}
			GameDataTables.Instance.ItemsById.TryGetValue(a.index, out this.Definition);
			this.Durability = a.count;
		}
		/// <summary>
		/// Serializes fields in a fixed order: category, the base item's bytes, Index, then
		/// Durability; whatever reads this data must take the fields in the same order.
		/// </summary>
		public override byte[] GetBinary() {
			System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
			arrayList.Add(System.BitConverter.GetBytes(this.GetCategory()));
			arrayList.Add(base.GetBinary());
			arrayList.Add(System.BitConverter.GetBytes(this.Index));
			arrayList.Add(System.BitConverter.GetBytes(this.Durability));
			return ByteReader.ArrayListToByte(arrayList, true);
		}
		public override bool IsStackable {
			get {
				return this.Definition.IsEquipped;
			}
		}
		/// <summary>
		/// The category comes from the definition's Tier.
		/// </summary>
		public override int GetCategory() {
			return GameDataTables.Instance.GetItemIndexToCategory(this.Definition.Tier);
		}
	}
	public partial class CurrencyItem : ItemInventory.Item {
		public ItemData Reference;
		private ProtectedInt baseCounter = new ProtectedInt(0);
		private ProtectedInt cachedCounter = new ProtectedInt(0);

		/// <summary>
		/// Durability reads and writes cachedCounter, so for a currency item it holds the amount.
		/// </summary>
		public override int Durability {
			get {
				return this.cachedCounter.Value;
			}
			set {
				this.cachedCounter.Value = value;
			}
		}
	}
}
