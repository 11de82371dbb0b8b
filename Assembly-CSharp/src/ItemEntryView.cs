/*
 * Shows one icon for either an item or a character-stats entry and opens a detail panel when
 * clicked. An Init overload sets the sprite's atlas, name and colour and stores a kind and an id,
 * which OnClickBtn later uses to look the entry up again.
 */
using UnityEngine;

public class ItemEntryView : MonoBehaviour
{
	public enum EntryKind
	{
		Item = 1,
		Skill = 2
	}

	public UISprite widgets;

	/// <summary>
	/// The lookup key for clicks, copied from the item's Tier or the stats' Level; it stays 0 until
	/// Init runs.
	/// </summary>
	private int _inst_id;

	/// <summary>
	/// Decides which table OnClickBtn searches; it is Item until Init sets it.
	/// </summary>
	private ItemEntryView.EntryKind _type = ItemEntryView.EntryKind.Item;

	public void Init(ItemEntryView.EntryKind type, ItemData item_data)
	{
		this._type = type;
		this._inst_id = item_data.Tier;
		GameObject gameObject = null;
		gameObject = ResourceLoader.Instance.Load<GameObject>("Atlas/Atlas_Items", true);
		// The loaded prefab must carry a UIAtlas component for the sprite to get an atlas.
		this.widgets.item_atlas = gameObject.GetComponent<UIAtlas>();
		this.widgets.item_name = item_data.IconName;
		this.widgets._current_color = GameDataTables.Instance.GetIconColor(item_data);
	}

	public void Init(ItemEntryView.EntryKind type, CharacterStats skill_data)
	{
		this._type = type;
		this._inst_id = skill_data.Level;
		GameObject gameObject = null;
		gameObject = ResourceLoader.Instance.Load<GameObject>("Atlas/Atlas_Skills", true);
		this.widgets.item_atlas = gameObject.GetComponent<UIAtlas>();
		this.widgets.item_name = skill_data.Title;
		this.widgets._current_color = GameDataTables.Instance.GetIconColor(skill_data);
	}

	public void OnClickBtn()
	{
		SoundManager.Instance.PlaySND("ButtonClick", 0f);
		if (this._type == ItemEntryView.EntryKind.Item)
		{
			ItemData itemData = null;
			// An id with no entry only plays the click sound; no panel opens.
			if (GameDataTables.Instance.ItemsById.TryGetValue(this._inst_id, out itemData))
			{
				UiPanel.Show("GuideItemDetail", ItemEntryView.EntryKind.Item, itemData, null);
			}
		}
		else
		{
			CharacterStats skillData = null;
			// Skill entries are looked up in EquipmentById with the same stored id.
			if (GameDataTables.Instance.EquipmentById.TryGetValue(this._inst_id, out skillData))
			{
				UiPanel.Show("GuideItemDetail", ItemEntryView.EntryKind.Skill, skillData, null);
			}
		}
	}
}
