using UnityEngine;

public class ItemDetailPanel2 : MonoBehaviour
{
	public BoxCollider2D hitArea;
	public UISprite nameLabel;
	public UISprite gradeTint;
	public UILabel descLabel;
	public GameObject normalPanel;
	public GameObject contentRoot;
	[HideInInspector]
	public ItemInventory.Item item;
	private bool loaded = false;
	private GameObject coItemObj;

	/// <summary>
	/// Reports true once OnOpen has run for the current item; every Init sets it back to false.
	/// </summary>
	public bool Busy
	{
		get { return loaded; }
	}

	/// <summary>
	/// A null item returns at once and keeps the previous item and display. Otherwise it resets the
	/// panel to its closed state and picks a chest sprite by category: 20 to 23 all share the
	/// shield chest, and any unlisted category keeps the previous sprite name.
	/// </summary>
	public void Init(ItemInventory.Item compenstionItem)
	{
		if(compenstionItem == null)
			return;

		// The spot effect is built only once, under contentRoot at unit scale, then reused and
		// kept hidden until a grade 4 item is opened.
		if (null == coItemObj) {
			GameObject coItemPrefab = ResourceLoader.Instance.Load<GameObject> ("Effects/Prefabs/UI/Effect_Spot", true);
			coItemObj = (GameObject)GameObject.Instantiate (coItemPrefab);
			coItemObj.transform.parent = contentRoot.transform;
			coItemObj.transform.localScale = Vector3.one;
			coItemObj.transform.localPosition = Vector3.zero;
		}

		item = compenstionItem;
		loaded = false;
		this.hitArea.enabled = true;
		descLabel.text = string.Empty;
		gradeTint.color = Color.white;
		normalPanel.SetActive(false);
		coItemObj.SetActive(false);
		switch(compenstionItem.GetCategory())
		{
		case 1:
			nameLabel.spriteName = "cheststaff";
			break;
		
		case 2:
			nameLabel.spriteName = "chestsword";
			break;
		
		case 3:
			nameLabel.spriteName = "chestbow";
			break;
		
		case 20:
		case 21:
		case 22:
		case 23:
			nameLabel.spriteName = "chestshield";
			break;
		
		case 30:
			nameLabel.spriteName = "chesthelm";
			break;
		
		case 40:
			nameLabel.spriteName = "chestarmor";
			break;
		
		case 45:
			nameLabel.spriteName = "chestbelt";
			break;
		
		case 50:
			nameLabel.spriteName = "chestglove";
			break;
		
		case 60:
			nameLabel.spriteName = "chestboots";
			break;
		
		case 70:
			nameLabel.spriteName = "chestnecklace";
			break;
		}
	}

	/// <summary>
	/// Item must already be set by Init, since it is read without a null check; grade 1 or lower
	/// adds nothing.
	/// </summary>
	public void Apply()
	{
		if(item.Grade <= 1)
			return;

		ItemInventory.Instance.AddItem(item, false);
	}

	public bool IsLegend()
	{
		if(item == null)
			return false;
		return 4 == item.Grade;
	}

	public bool IsBomb()
	{
		// A missing item counts as a bomb, while IsLegend returns false for it.
		if(item == null)
			return true;
		return item.Grade <= 1;
	}

	public void OnOpen()
	{
		if(loaded)
			return;

		// Set before the item checks, so a null or non-inventory item still counts as opened but
		// leaves the visuals unchanged.
		loaded = true;
		if(item == null || !item.IsInventoryItem)
			return;
		
		if (item.Grade == 4) {
			SoundManager.Instance.PlaySND("PickLegend", 0f);
			normalPanel.SetActive(true);
			coItemObj.SetActive(true);
		}

		// The atlas is swapped before spriteName is set; if loading fails, names resolve in the
		// current atlas.
		GameObject compItemPref = ResourceLoader.Instance.Load<GameObject>("Atlas/Atlas_Items", true);
		if(null!=compItemPref)
		{
			nameLabel.atlas = compItemPref.GetComponent<UIAtlas>();
		}

		// For example, grade 0 or 1 shows a red bomb, while grade 3 takes its tint from the grade
		// color table.
		if(item.Grade <= 1)
		{
			gradeTint.color = Color.red;
			nameLabel.spriteName = "bomb";
			descLabel.color = Color.white;
			descLabel.text = GameContext.GetLocalizeString("#BOMB");
		}
		else
		{
			gradeTint.color = GameDataTables.Instance.GetGradeColor(item.Grade);
			nameLabel.spriteName = item.DisplayName;
			nameLabel.color = item.GetIconColor();
			descLabel.color = gradeTint.color;
			descLabel.text = item.GetDisplayName();
		}
	}
}
