/*
 * Draws a layered sprite character from its equipment. Each gear slot feeds one or more
 * SpriteRenderers, whose sprites come from sheets loaded by path. The item's SocketCount picks the
 * sprite within a sheet, and a body sheet supplies the fallback when a slot is empty. OnEnable
 * loads the body sheet, subscribes to the equip-state event and runs a refresh, which walks the
 * equip slots and routes each item to a per-slot setter before an active costume overwrites the
 * body parts. SetShield reads the weapon kind left by the last SetWeapon call, so its result
 * depends on call order.
 */
using UnityEngine;

public class CharacterAppearance : MonoBehaviour
{
	/// <summary>
	/// Values start at 1, so Hidden is 2 and Locked is 3. Only Locked changes behaviour here: it
	/// makes OnUpdateEquipState skip refreshes.
	/// </summary>
	public enum AppearanceMode
	{
		Ready = 1,
		Hidden,
		Locked
	}

	public Animator BodyAnimator;

	public SpriteRenderer HelmRenderer;

	public SpriteRenderer HelmBackRenderer;

	public SpriteRenderer ChestRenderer;

	public SpriteRenderer PantsRenderer;

	public SpriteRenderer ShoulderRenderer;

	public SpriteRenderer MainGloveRenderer;

	public SpriteRenderer OffGloveRenderer;

	public SpriteRenderer MainBootRenderer;

	public SpriteRenderer OffBootRenderer;

	public SpriteRenderer WeaponRenderer;

	public SpriteRenderer ShieldLeftRenderer;

	public SpriteRenderer ShieldCenterRenderer;

	public SpriteRenderer ShieldRightRenderer;

	/// <summary>
	/// Set through MoveSpeed and forwarded to the animator as VelocityX on every physics step.
	/// </summary>
	private float moveSpeed;

	/// <summary>
	/// Loaded in OnEnable. The setters index it directly for bare-body fallbacks, so they rely on
	/// OnEnable having run first.
	/// </summary>
	private Sprite[] bodySprites;

	/// <summary>
	/// Written by SetWeapon and read by SetShield to decide which off-hand items may show.
	/// </summary>
	private PlayerCharacter.WeaponKind2 weaponKind;

	public CharacterAppearance.AppearanceMode Mode = CharacterAppearance.AppearanceMode.Ready;

	private void FixedUpdate()
	{
		// IsGrounded is always sent as true; nothing is sent while the animator is disabled.
		if (this.BodyAnimator.enabled)
		{
			this.BodyAnimator.SetBool("IsGrounded", true);
			this.BodyAnimator.SetFloat("VelocityX", this.moveSpeed);
		}
	}

	private void OnEnable()
	{
		// A RewardStage of 500 or more selects the master body sheet. The choice is made only
		// here, so a change shows after the next re-enable.
		if (GameContext.Options.RewardStage >= 500)
		{
			this.bodySprites = ResourceLoader.Instance.LoadAll<Sprite>("Characters/Human_Male_Master");
		}
		else
		{
			this.bodySprites = ResourceLoader.Instance.LoadAll<Sprite>("Characters/Human_Male");
		}
		EventDispatcher.Instance.AddListener("EVENT_UpdateEquipState", new VoidCallback(this.OnUpdateEquipState));
		// Refreshing right after subscribing makes the appearance match current equipment before
		// any event arrives.
		this.OnUpdateEquipState();
	}

	private void OnDisable()
	{
		// Mirrors the AddListener in OnEnable so a disabled component stops reacting to equipment
		// changes.
		EventDispatcher.Instance.RemoveListener("EVENT_UpdateEquipState", new VoidCallback(this.OnUpdateEquipState));
	}

	public void MoveSpeed(float speed)
	{
		this.moveSpeed = speed;
	}

	private void SetWeapon(ItemData item)
	{
		if (item != null)
		{
			Sprite[] sprites = null;
			// The item's Tier is mapped to a category through the data table, and that category is
			// cast straight to the weapon kind.
			int category = GameDataTables.Instance.GetItemIndexToCategory(item.Tier);
			int index = item.SocketCount;
			this.weaponKind = (PlayerCharacter.WeaponKind2)category;
			if (this.weaponKind == PlayerCharacter.WeaponKind2.Staff)
			{
				sprites = ResourceLoader.Instance.LoadAll<Sprite>("Sprites/Staffs");
			}
			else if (this.weaponKind == PlayerCharacter.WeaponKind2.Sword)
			{
				sprites = ResourceLoader.Instance.LoadAll<Sprite>("Sprites/Swords");
			}
			else if (this.weaponKind == PlayerCharacter.WeaponKind2.Bow)
			{
				sprites = ResourceLoader.Instance.LoadAll<Sprite>("Sprites/Bows");
			}
			// An unknown kind or an out-of-range index clears the sprite instead of throwing; for
			// example, index 4 on a 4-sprite sheet shows no weapon.
			if (sprites == null || index < 0 || sprites.Length <= index)
			{
				this.WeaponRenderer.sprite = null;
			}
			else
			{
				this.WeaponRenderer.sprite = sprites[index];
			}
		}
		else
		{
			// Resetting to None lifts every weapon-based restriction in SetShield.
			this.weaponKind = PlayerCharacter.WeaponKind2.None;
			this.WeaponRenderer.sprite = null;
		}
	}

	private void SetShield(ItemData item)
	{
		// All three shield renderers start hidden, so each early return below leaves no off-hand
		// item visible.
		this.ShieldLeftRenderer.enabled = false;
		this.ShieldCenterRenderer.enabled = false;
		this.ShieldRightRenderer.enabled = false;
		if (item != null)
		{
			Sprite[] sprites = null;
			int index = item.SocketCount;
			int category = GameDataTables.Instance.GetItemIndexToCategory(item.Tier);
			this.ShieldLeftRenderer.enabled = false;
			this.ShieldCenterRenderer.enabled = false;
			this.ShieldRightRenderer.enabled = false;
			// Category 21 puts books in the centre unless a sword or bow is held. Category 22 puts
			// guarders on the left with no weapon check. Category 23 puts quivers on the right
			// unless a staff or sword is held. Anything else shows a shield on the left unless a
			// bow is held.
			switch (category)
			{
			case 21:
				sprites = ResourceLoader.Instance.LoadAll<Sprite>("Sprites/Books");
				if (this.weaponKind == PlayerCharacter.WeaponKind2.Sword || this.weaponKind == PlayerCharacter.WeaponKind2.Bow || index < 0 || sprites.Length <= index)
				{
					return;
				}
				this.ShieldCenterRenderer.enabled = true;
				this.ShieldCenterRenderer.sprite = sprites[index];
				break;
			case 22:
				sprites = ResourceLoader.Instance.LoadAll<Sprite>("Sprites/Guarders");
				if (index < 0 || sprites.Length <= index)
				{
					return;
				}
				this.ShieldLeftRenderer.enabled = true;
				this.ShieldLeftRenderer.sprite = sprites[index];
				break;
			case 23:
				sprites = ResourceLoader.Instance.LoadAll<Sprite>("Sprites/Quivers");
				if (this.weaponKind == PlayerCharacter.WeaponKind2.Staff || this.weaponKind == PlayerCharacter.WeaponKind2.Sword || index < 0 || sprites.Length <= index)
				{
					return;
				}
				this.ShieldRightRenderer.enabled = true;
				this.ShieldRightRenderer.sprite = sprites[index];
				break;
			default:
				sprites = ResourceLoader.Instance.LoadAll<Sprite>("Sprites/Shields");
				if (this.weaponKind == PlayerCharacter.WeaponKind2.Bow || index < 0 || sprites.Length <= index)
				{
					return;
				}
				this.ShieldLeftRenderer.enabled = true;
				this.ShieldLeftRenderer.sprite = sprites[index];
				break;
			}
		}
	}

	private void SetHelm(ItemData item)
	{
		int num = 0;
		// The back layer always comes from body index 6, with or without a helm.
		this.HelmBackRenderer.sprite = this.bodySprites[6];
		if (item == null)
		{
			this.HelmRenderer.enabled = true;
			this.HelmRenderer.sprite = this.bodySprites[8];
		}
		else
		{
			num = item.SocketCount;
			Sprite[] array = ResourceLoader.Instance.LoadAll<Sprite>("Sprites/Helms");
			// Unlike the weapon, an out-of-range index falls back to the sheet's first sprite;
			// SocketCount 7 on a 5-sprite sheet shows sprite 0.
			if (num < 0 || array.Length <= num)
			{
				num = 0;
			}
			this.HelmRenderer.enabled = true;
			this.HelmRenderer.sprite = array[num];
		}
	}

	private void SetArmor(ItemData item)
	{
		if (item == null)
		{
			this.ChestRenderer.enabled = true;
			this.ChestRenderer.sprite = this.bodySprites[1];
			this.PantsRenderer.enabled = true;
			this.PantsRenderer.sprite = this.bodySprites[0];
			this.ShoulderRenderer.enabled = true;
			this.ShoulderRenderer.sprite = this.bodySprites[9];
		}
		else
		{
			// One index is shared by the Armors, Pants and Shoulders sheets, and once clamped to 0
			// it stays 0 for the later sheets. Index 3 with 5 armors but 3 pants gives chest 3,
			// pants 0 and shoulders 0.
			int num = item.SocketCount;
			Sprite[] array = ResourceLoader.Instance.LoadAll<Sprite>("Sprites/Armors");
			if (num < 0 || array.Length <= num)
			{
				num = 0;
			}
			this.ChestRenderer.enabled = true;
			this.ChestRenderer.sprite = array[num];
			array = ResourceLoader.Instance.LoadAll<Sprite>("Sprites/Pants");
			if (num < 0 || array.Length <= num)
			{
				num = 0;
			}
			this.PantsRenderer.enabled = true;
			this.PantsRenderer.sprite = array[num];
			array = ResourceLoader.Instance.LoadAll<Sprite>("Sprites/Shoulders");
			if (num < 0 || array.Length <= num)
			{
				num = 0;
			}
			this.ShoulderRenderer.enabled = true;
			this.ShoulderRenderer.sprite = array[num];
		}
	}

	private void SetGlove(ItemData item)
	{
		if (item == null)
		{
			this.MainGloveRenderer.enabled = true;
			this.MainGloveRenderer.sprite = this.bodySprites[2];
			this.OffGloveRenderer.enabled = true;
			this.OffGloveRenderer.sprite = this.bodySprites[10];
		}
		else
		{
			// Main and off gloves share one index, clamped the same way as in SetArmor.
			int num = item.SocketCount;
			Sprite[] array = ResourceLoader.Instance.LoadAll<Sprite>("Sprites/Gloves_main");
			if (num < 0 || array.Length <= num)
			{
				num = 0;
			}
			this.MainGloveRenderer.enabled = true;
			this.MainGloveRenderer.sprite = array[num];
			array = ResourceLoader.Instance.LoadAll<Sprite>("Sprites/Gloves_off");
			if (num < 0 || array.Length <= num)
			{
				num = 0;
			}
			this.OffGloveRenderer.enabled = true;
			this.OffGloveRenderer.sprite = array[num];
		}
	}

	private void SetBoots(ItemData item)
	{
		// Boots follow the same shared, clamped index; with no item, body indices 5 and 4 are
		// used.
		int num = 0;
		if (item != null)
		{
			num = item.SocketCount;
			Sprite[] array = ResourceLoader.Instance.LoadAll<Sprite>("Sprites/Boots_main");
			if (num < 0 || array.Length <= num)
			{
				num = 0;
			}
			this.MainBootRenderer.enabled = true;
			this.MainBootRenderer.sprite = array[num];
			array = ResourceLoader.Instance.LoadAll<Sprite>("Sprites/Boots_off");
			if (num < 0 || array.Length <= num)
			{
				num = 0;
			}
			this.OffBootRenderer.enabled = true;
			this.OffBootRenderer.sprite = array[num];
		}
		else
		{
			this.MainBootRenderer.enabled = true;
			this.MainBootRenderer.sprite = this.bodySprites[5];
			this.OffBootRenderer.enabled = true;
			this.OffBootRenderer.sprite = this.bodySprites[4];
		}
	}

	private void SetBelt(ItemData item)
	{
	}

	public void SetCostume(int costumeId)
	{
		// An empty sheet leaves the current gear untouched. Otherwise parts take the same indices
		// the body sheet uses for their fallbacks, and weapon and shield renderers are not
		// touched.
		Sprite[] array = ResourceLoader.Instance.LoadAll<Sprite>("Sprites/Costume_" + costumeId);
		if (array.Length <= 0)
		{
			return;
		}
		this.HelmRenderer.enabled = true;
		this.HelmRenderer.sprite = array[8];
		this.ChestRenderer.enabled = true;
		this.ChestRenderer.sprite = array[1];
		this.PantsRenderer.enabled = true;
		this.PantsRenderer.sprite = array[0];
		this.ShoulderRenderer.enabled = true;
		this.ShoulderRenderer.sprite = array[9];
		this.MainGloveRenderer.enabled = true;
		this.MainGloveRenderer.sprite = array[2];
		this.OffGloveRenderer.enabled = true;
		this.OffGloveRenderer.sprite = array[10];
		this.MainBootRenderer.enabled = true;
		this.MainBootRenderer.sprite = array[5];
		this.OffBootRenderer.enabled = true;
		this.OffBootRenderer.sprite = array[4];
	}

	public void BuildBoss(int bossId)
	{
		MonsterData monster = null;
		// An unknown id returns before any renderer changes.
		if (!GameDataTables.Instance.ItemInfos.TryGetValue(bossId, out monster))
		{
			return;
		}
		string path = "Characters/" + monster.Animator;
		Sprite[] array = ResourceLoader.Instance.LoadAll<Sprite>(path);
		if (array == null)
		{
			return;
		}
		int num = 0;
		// Passing true includes inactive children, so parts on hidden objects are reskinned too.
		SpriteRenderer[] componentsInChildren = this.gameObject.GetComponentsInChildren<SpriteRenderer>(true);
		for (int i = 0; i < componentsInChildren.Length; i++)
		{
			SpriteRenderer part = componentsInChildren[i];
			// Each recognised part name owns one bit of XpReward and one sheet index, and in every
			// case the bit equals 1 shifted left by the index. XpReward 3, for example, shows Legs
			// (sprite 0) and Body (sprite 1) and hides the rest. Renderers with other names are
			// skipped.
			if (part.name.CompareTo("Legs") == 0)
			{
				part.enabled = (1 & monster.XpReward) > 0;
				num = 0;
			}
			else if (part.name.CompareTo("MainFoot") == 0)
			{
				part.enabled = (32 & monster.XpReward) > 0;
				num = 5;
			}
			else if (part.name.CompareTo("OffFoot") == 0)
			{
				part.enabled = (16 & monster.XpReward) > 0;
				num = 4;
			}
			else if (part.name.CompareTo("Body") == 0)
			{
				part.enabled = (2 & monster.XpReward) > 0;
				num = 1;
			}
			else if (part.name.CompareTo("Head") == 0)
			{
				part.enabled = (64 & monster.XpReward) > 0;
				num = 6;
			}
			else if (part.name.CompareTo("HurtFace") == 0)
			{
				part.enabled = (128 & monster.XpReward) > 0;
				num = 7;
			}
			else if (part.name.CompareTo("MainHand") == 0)
			{
				part.enabled = (4 & monster.XpReward) > 0;
				num = 2;
			}
			else if (part.name.CompareTo("OffHand") == 0)
			{
				part.enabled = (1024 & monster.XpReward) > 0;
				num = 10;
			}
			else if (part.name.CompareTo("Helm") == 0)
			{
				part.enabled = (256 & monster.XpReward) > 0;
				num = 8;
			}
			else if (part.name.CompareTo("MainItem") == 0)
			{
				part.enabled = (8 & monster.XpReward) > 0;
				num = 3;
			}
			else if (part.name.CompareTo("OffItem") == 0)
			{
				part.enabled = (2048 & monster.XpReward) > 0;
				num = 11;
			}
			else if (part.name.CompareTo("Shoulder") == 0)
			{
				part.enabled = (512 & monster.XpReward) > 0;
				num = 9;
			}
			else
			{
				continue;
			}
			// Hidden parts also lose their sprite, so re-enabling a renderer elsewhere shows
			// nothing stale.
			if (part.enabled)
			{
				part.sprite = array[num];
			}
			else
			{
				part.sprite = null;
			}
		}
	}

	public void SetItem(int category, ItemData item)
	{
		// Category codes 1–3 go to the weapon, 20–23 to the off-hand, 30 to helm, 40 to armor, 45
		// to belt, 50 to gloves and 60 to boots; any other code is ignored.
		switch (category)
		{
		case 1:
		case 2:
		case 3:
			this.SetWeapon(item);
			break;
		case 20:
		case 21:
		case 22:
		case 23:
			this.SetShield(item);
			break;
		case 30:
			this.SetHelm(item);
			break;
		case 40:
			this.SetArmor(item);
			break;
		case 45:
			this.SetBelt(item);
			break;
		case 50:
			this.SetGlove(item);
			break;
		case 60:
			this.SetBoots(item);
			break;
		}
	}

	public void SetItemByParts(ItemInventory.EquipSlot slot, ItemData item)
	{
		// Used for empty slots, where there is no item to derive a category from.
		switch (slot)
		{
		case ItemInventory.EquipSlot.Weapon:
			this.SetWeapon(item);
			break;
		case ItemInventory.EquipSlot.Shield:
			this.SetShield(item);
			break;
		case ItemInventory.EquipSlot.Helm:
			this.SetHelm(item);
			break;
		case ItemInventory.EquipSlot.Armor:
			this.SetArmor(item);
			break;
		case ItemInventory.EquipSlot.Belt:
			this.SetBelt(item);
			break;
		case ItemInventory.EquipSlot.Glove:
			this.SetGlove(item);
			break;
		case ItemInventory.EquipSlot.Boots:
			this.SetBoots(item);
			break;
		}
	}

	public void SetItem(ItemData item)
	{
		// Uses the same Tier-to-category lookup as SetWeapon and SetShield.
		int itemIndexToCategory = GameDataTables.Instance.GetItemIndexToCategory(item.Tier);
		this.SetItem(itemIndexToCategory, item);
	}

	private void OnUpdateEquipState()
	{
		// Locked freezes the current look against equipment events.
		if (this.Mode == CharacterAppearance.AppearanceMode.Locked)
		{
			return;
		}
		ItemInventory.EquipmentItem equipItem = null;
		// Empty slots reset through SetItemByParts by casting the array position to EquipSlot.
		// Filled slots route by the item's own category instead. Items whose IsInventoryItem is
		// false are skipped and keep their previous sprite.
		for (int i = 0; i < ItemInventory.Instance.EquipSlotItems.Length; i++)
		{
			if (ItemInventory.Instance.EquipSlotItems[i] == null)
			{
				this.SetItemByParts((ItemInventory.EquipSlot)i, null);
			}
			else if (ItemInventory.Instance.EquipSlotItems[i].IsInventoryItem)
			{
				equipItem = (ItemInventory.EquipmentItem)ItemInventory.Instance.EquipSlotItems[i];
				if (equipItem != null)
				{
					this.SetItem(equipItem.Info);
				}
			}
		}
		// Stat entry 171 is truncated to an int and passed as the costume id. It runs after all
		// slots, so the costume overrides gear on the parts it covers.
		if (GameContext.Options.CostumeEnabled && ItemInventory.Instance.Stats[171] > 0f)
		{
			this.SetCostume((int)ItemInventory.Instance.Stats[171]);
		}
	}
}
