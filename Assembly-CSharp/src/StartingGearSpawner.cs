/// <summary>
/// Script that instantiates selected items.
/// </summary>

using UnityEngine;

/// <summary>
/// When started, equips this object with one item per known ID, each given a random quality and
/// level, adding an equipment manager if none is present, and then removes this component.
/// </summary>
[AddComponentMenu("NGUI/Examples/Equip Items")]
public class StartingGearSpawner : MonoBehaviour
{
	/// <summary>
	/// Item IDs, such as Sword, Small Shield, etc.
	/// </summary>

	public int[] ItemIds;

void Start()
	{
		if (ItemIds != null && 0 < ItemIds.Length)
		{
			EquipmentManager ucInvSlot = GetComponent<EquipmentManager>();
			if (ucInvSlot == null) ucInvSlot = gameObject.AddComponent<EquipmentManager>();

			// The integer Random.Range excludes its upper bound, so quality ranges from 0 to 11.
			int r = 12;

			for (int i = 0, imax = ItemIds.Length; i < imax; i++)
			{
				int id = ItemIds[i];
				InvBaseItem invBaseItemById = ItemDatabase.FindByID(id);

				// IDs with no database entry are skipped.
				if (invBaseItemById != null)
				{
					InvGameItem invGameItem = new InvGameItem(id, invBaseItemById);
					
					invGameItem.quality = (InvGameItem.ItemQuality)Random.Range(0, r);
					invGameItem.itemLevel = NGUITools.RandomRange(invBaseItemById.minItemLevel, invBaseItemById.maxItemLevel);

					ucInvSlot.Equip(invGameItem);
				}
			}
		}

		// Only this component is destroyed, so spawning runs once, even when no IDs are set.
		Destroy(this);
	}
}
