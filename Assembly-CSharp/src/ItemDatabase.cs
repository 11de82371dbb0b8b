/// <summary>
/// Looks up items across all active databases by a 32-bit ID. The upper 16 bits of the ID pick the
/// database by DatabaseId, and the lower 16 bits pick the item's id16 within it. The static list of
/// active databases is cached and rebuilt only after some database is enabled or disabled.
/// </summary>
[UnityEngine.ExecuteInEditMode]
[UnityEngine.AddComponentMenu("NGUI/Examples/Item Database")]
public class ItemDatabase : UnityEngine.MonoBehaviour
{
	static ItemDatabase[] databaseList;
	static bool isDirty = true;

	public int DatabaseId;
	public System.Collections.Generic.List<InvBaseItem> Items = new System.Collections.Generic.List<InvBaseItem>();
	public UIAtlas Atlas;

	public static ItemDatabase[] Databases
	{
		get
		{
			if (isDirty)
			{
				// The flag is cleared before the search, so later accesses reuse the cached array
				// until the next enable or disable.
				isDirty = false;
				databaseList = NGUITools.FindActive<ItemDatabase>();
			}
			return databaseList;
		}
	}

	void OnEnable ()
	{
		isDirty = true;
	}

	void OnDisable ()
	{
		isDirty = true;
	}

	InvBaseItem GetItem (int id16)
	{
		for (int i = 0, imax = Items.Count; i < imax; i++)
		{
			InvBaseItem item = Items[i];
			if (item.id16 == id16) return item;
		}
		return null;
	}

	static ItemDatabase GetDatabase (int databaseId)
	{
		for (int i = 0, imax = Databases.Length; i < imax; i++)
		{
			ItemDatabase db = Databases[i];
			if (db.DatabaseId == databaseId) return db;
		}
		return null;
	}

	public static InvBaseItem FindByID (int id32)
	{
		// For example, 0x00020005 shifts to database 2 and masks to item 5.
		ItemDatabase db = GetDatabase(id32 >> 16);
		return (db != null) ? db.GetItem(id32 & 0xFFFF) : null;
	}

	public static InvBaseItem FindByName (string exact)
	{
		for (int i = 0, imax = Databases.Length; i < imax; i++)
		{
			ItemDatabase db = Databases[i];
			for (int b = 0, bmax = db.Items.Count; b < bmax; b++)
			{
				InvBaseItem item = db.Items[b];
				// The first exact name match wins, searching databases in the order FindActive
				// returned them.
				if (item.name == exact) return item;
			}
		}
		return null;
	}

	public static int FindItemID (InvBaseItem item)
	{
		for (int i = 0, imax = Databases.Length; i < imax; i++)
		{
			ItemDatabase db = Databases[i];
			// Builds the inverse of FindByID, and returns -1 when no active database holds the
			// item.
			if (db.Items.Contains(item)) return (db.DatabaseId << 16) | item.id16;
		}
		return -1;
	}
}
