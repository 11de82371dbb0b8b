using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Example script showing how an inventory item can be randomized.
/// </summary>
[AddComponentMenu("NGUI/Examples/Equip Random Item")]
public class EquipRandomItem : MonoBehaviour
{
	public EquipmentManager Inventory;

	void OnClick ()
	{
		if (Inventory == null) return;

		List<InvBaseItem> list = ItemDatabase.Databases[0].Items;
		if (list.Count == 0) return;

		// Unity's integer Random.Range excludes the upper bound, so c is always a valid index;
		// with three items it yields 0, 1 or 2.
		int c = Random.Range(0, list.Count);
		InvBaseItem b = list[c];
		InvGameItem item = new InvGameItem(c, b);
		// The same exclusive bound gives a value from 0 to 11, cast to the quality enum.
		item.quality = (InvGameItem.ItemQuality)Random.Range(0, 12);
		item.itemLevel = NGUITools.RandomRange(b.minItemLevel, b.maxItemLevel);
		Inventory.Equip(item);
	}
}
