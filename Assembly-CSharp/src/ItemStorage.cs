using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Storage container that creates a grid of item slots and keeps the item held in each of them.
/// </summary>

[AddComponentMenu("NGUI/Examples/UI Item Storage")]
public class ItemStorage : MonoBehaviour {
	public int slotCount = 8;
	public int rowCount = 4;
	public int columnCount = 4;
	public int cellSize = 128;
	public int origin = 10;
	public GameObject itemPrefab;
	public UIWidget background;

	List<InvGameItem> items = new List<InvGameItem>();

	/// <summary>
	/// Inventory item list.
	/// </summary>

	public List<InvGameItem> Items { get { while (items.Count < slotCount) items.Add(null); return items; } }

	/// <summary>
	/// Fill initial slots.
	/// </summary>

	void Start () {
		if (itemPrefab != null) {
			int itemIndex = 0;
			Bounds b = new Bounds();

			for (int y = 0; y < rowCount; ++y) {
				for (int x = 0; x < columnCount; ++x) {
					GameObject go = NGUITools.AddChild(base.gameObject, itemPrefab);
					Transform t = go.transform;
					t.localPosition = new Vector3(origin + (x + 0.5f) * cellSize,
					-origin - (y + 0.5f) * cellSize, 0f);
					StorageSlot slot = go.GetComponent<StorageSlot>();

					if (slot != null) {
						slot.Storage = this;
						slot.SlotIndex = itemIndex;
					}
					
					// Default Bounds start at zero size around (0,0), so the size also covers the
					// origin margin. With origin 10 and cellSize 128, four columns give 20 + 4*128
					// = 532.
					b.Encapsulate(new Vector3(origin * 2f + (x + 1) * cellSize, -origin * 2f - (y + 1) * cellSize, 0f));

					// Stops once slotCount slots exist, even mid-row, so the background is scaled
					// here.
					if (++itemIndex >= slotCount)
					{if (background != null) background.transform.localScale = b.size;

						return;}
				}
			}
			if (background != null) background.transform.localScale = b.size;
		}
	}

	/// <summary>
	/// Replace the item at the specified position in the grid.
	/// </summary>

	public InvGameItem Replace (int slot, InvGameItem item) {
		if (slot < slotCount) {
			// Reading through Items pads the list with nulls up to slotCount, making the direct
			// write below valid.
			InvGameItem retVal = Items[slot];
			items[slot] = item;
			return retVal;
		}
		// Out-of-range slots store nothing and hand the item back.
		return item;
	}

	/// <summary>
	/// Retrieve the item at the specified position in the grid.
	/// </summary>

	public InvGameItem GetItem (int slot) { return (slot < Items.Count) ? items[slot] : null; }
}
