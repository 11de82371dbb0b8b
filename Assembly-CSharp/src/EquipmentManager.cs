/// <summary>
/// Keeps an array of equipped items, indexed by slot value minus one, and mirrors each change onto
/// child attachment points. Equip and both Unequip overloads all go through Replace. Replace checks
/// the slot and swaps the stored item. On first use it creates the array with eight entries and
/// caches the child attachment points. It then attaches the item's model to every point with a
/// matching slot and tints that model's renderer. The lookup methods read the same array and report
/// nothing equipped before the first Replace.
/// </summary>
[UnityEngine.AddComponentMenu("NGUI/Examples/Equipment")]
public class EquipmentManager : UnityEngine.MonoBehaviour
{
	InvGameItem[] equippedItems;
	InvAttachmentPoint[] attachments;

	public InvGameItem[] EquippedItems
	{
		get
		{
			return equippedItems;
		}
	}

	public InvGameItem Equip (InvGameItem item)
	{
		if (item != null)
		{
			InvBaseItem baseItem = item.baseItem;
			// Replace returns the slot's previous occupant, so the caller gets back the item that
			// was displaced.
			if (baseItem != null) return Replace(baseItem.slot, item);
		}
		return item;
	}

	public InvGameItem Unequip (InvGameItem item)
	{
		if (item != null)
		{
			InvBaseItem baseItem = item.baseItem;
			// Empties the item's slot no matter which item currently sits there, and returns the
			// previous occupant.
			if (baseItem != null) return Replace(baseItem.slot, null);
		}
		return item;
	}

	public InvGameItem Unequip (InvBaseItem.EquipSlot slot)
	{
		return Replace(slot, null);
	}

	public InvGameItem Replace (InvBaseItem.EquipSlot slot, InvGameItem item)
	{
		InvBaseItem baseItem = (item != null) ? item.baseItem : null;

		// Slot 0 is refused and the item is handed back unchanged; any other slot maps to index
		// slot-1, so slot 3 uses index 2.
		if ((int)slot != 0)
		{
			// An item whose own slot differs from the requested one is refused and returned to the
			// caller.
			if (baseItem != null && baseItem.slot != slot) return item;

			if (equippedItems == null)
			{
				int count = 8;
				equippedItems = new InvGameItem[count];
			}

			InvGameItem prev = equippedItems[(int)slot - 1];
			equippedItems[(int)slot - 1] = item;

			// Attachment points are looked up once and then cached, so children added later are
			// not seen.
			if (attachments == null) attachments = GetComponentsInChildren<InvAttachmentPoint>();

			for (int i = 0, imax = attachments.Length; i < imax; i++)
			{
				InvAttachmentPoint ip = attachments[i];

				if (ip.slot == slot)
				{
					// When clearing a slot, null is passed so the attachment point gets no model
					// for it.
					UnityEngine.GameObject go = ip.Attach(baseItem != null ? baseItem.attachment : null);

					if (baseItem != null && go != null)
					{
						UnityEngine.Renderer ren = go.GetComponent<UnityEngine.Renderer>();
						if (ren != null) ren.material.color = baseItem.color;
					}
				}
			}
			return prev;
		}
		return item;
	}

	public bool HasEquipped (InvGameItem item)
	{
		if (equippedItems != null)
		{
			for (int i = 0, imax = equippedItems.Length; i < imax; i++)
			{
				if (equippedItems[i] == item) return true;
			}
		}
		return false;
	}

	public bool HasEquipped (InvBaseItem.EquipSlot slot)
	{
		if (equippedItems != null)
		{
			for (int i = 0, imax = equippedItems.Length; i < imax; i++)
			{
				// Matches on the item's declared slot, not on its position in the array.
				InvBaseItem baseItem = equippedItems[i] != null ? equippedItems[i].baseItem : null;
				if (baseItem != null && baseItem.slot == slot) return true;
			}
		}
		return false;
	}

	public InvGameItem GetItem (InvBaseItem.EquipSlot slot)
	{
		if ((int)slot != 0)
		{
			int index = (int)slot - 1;

			// Slots past the array length return null instead of indexing out of range.
			if (equippedItems != null && index < equippedItems.Length)
			{
				return equippedItems[index];
			}
		}
		return null;
	}
}
