using UnityEngine;

[AddComponentMenu("NGUI/Examples/UI Storage Slot")]
public class StorageSlot : UIItemSlot
{
	// Reference to the storage from which the item is received
	public ItemStorage Storage;

	// Slot on the storage where the item comes from
	public int SlotIndex = 0;

	// Gets an item from the slot
	override protected InvGameItem CurrentItem
	{
		get
		{
			// No storage reads as an empty slot.
			return (Storage != null) ? Storage.GetItem(SlotIndex) : null;
		}
	}

	// Replaces an item
	override protected InvGameItem Replace (InvGameItem item)
	{
		// Without storage, the placed item comes straight back, so nothing is lost.
		return (Storage != null) ? Storage.Replace(SlotIndex, item) : item;
	}
}
