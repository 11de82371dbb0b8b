/*
 * Runs one item detail popup that can show an owned equipment item, a material, a skill, a
 * guide-book item or a guide-book skill, and routes its buttons to inventory changes, server
 * messages and other panels. Content comes in through one of the SetInfo overloads,
 * SetInfoForCollection, or OnParam in the GuideBook and Chat modes. Each of these fills the labels
 * and then calls UpdateState, which dispatches on Mode to a per-mode method that shows or hides
 * roots and buttons and then applies an extra rule for play outside the lobby. The fields item,
 * itemData, skillData, attrViewMode, hasExtraAttr and noImprove carry state between the fill step
 * and these refreshes. In Inventory mode the panel listens for inventory events while enabled and
 * redraws through UpdateState; disabling it drops the shown item. Action handlers check game mode,
 * progress and item flags, change the local inventory, send a request and then hide the panel.
 */
using MessageDef;
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class ItemDetailPanel : UiPanel
{
	public enum DetailMode
	{
		Inventory = 1,
		Chest,
		GuideBook,
		Chat,
		ItemMaker,
		ItemInInventory,
		ItemInCollection
	}

	public enum AttrViewMode
	{
		Base = 1,
		SetEffect,
		SetItems
	}

	/// <summary>
	/// Chooses which Update method UpdateState runs. It also decides whether Awake and OnDestroy
	/// call the base class, whether event listeners are registered, and which close path
	/// OnClickCloseBtn takes. SetInfoForCollection overwrites it at run time.
	/// </summary>
	public ItemDetailPanel.DetailMode Mode = ItemDetailPanel.DetailMode.Inventory;

	public UISprite IconSprite;

	public UISprite GradeSprite;

	public UILabel NameLabel;

	public UILabel GradeLabel;

	public UILabel PartsLabel;

	public UILabel MainAttrLabel;

	public UILabel MainAttrValueLabel;

	/// <summary>
	/// UpdateBaseAttr writes indexes 0 to 4 (four sub attributes plus one legend attribute), so the
	/// array needs at least five entries. SetInfo(ItemData) puts its whole drop-source text into
	/// index 0 only.
	/// </summary>
	public UILabel[] AttrLabels;

	public UILabel ExtraLabel;

	public UILabel ActionLabel;

	public GameObject ActionButton;

	public GameObject EquipButton;

	public GameObject UpgradeButton;

	public GameObject SellButton;

	public GameObject LinkButton;

	public UILabel SkillDescLabel;

	public GameObject PanelRoot;

	public GameObject ReinforceButton;

	public GameObject ChangeAttrButton;

	public GameObject ReviveButton;

	public UISprite HeaderIcon;

	public UILabel ValueLabel;

	public UISprite LockIcon;

	public UILabel ExtraAttrLabel;

	public GameObject SetListRoot;

	public UILabel SetTitleLabel;

	/// <summary>
	/// ShowSetItems fills these in order, one per set effect or set component. Labels past the data
	/// count get an empty string rather than being hidden.
	/// </summary>
	public UILabel[] SetItemLabels;

	public GameObject SetLabelRoot;

	public GameObject EquipRoot;

	public GameObject SkillRoot;

	public UISprite LinkMarker;

	public GameObject ExtractButton;

	public GameObject UnequipButton;

	public GameObject CompositionButton;

	public GameObject CraftButton;

	public GameObject QuenchButton;

	public GameObject TouchButton;

	public UILabel HintLabelA;

	public GameObject SkillInfoRoot;

	public UILabel RequireLabelA;

	public UILabel RequireLabelB;

	public GameObject ChatRoot;

	public GameObject ReviveOptionButton;

	public GameObject ExtraButton;

	public GameObject TouchExtraButton;

	public GameObject SideRoot;

	/// <summary>
	/// Reset to null by OnDisable. Most Update methods and UpdateBaseAttr return early on null, but
	/// several click handlers read it without checking.
	/// </summary>
	private ItemInventory.Item item;

	/// <summary>
	/// Only one of itemData and skillData is non-null at a time, because each guide-book SetInfo
	/// overload clears the other. UpdateGuideBook tests itemData first.
	/// </summary>
	private ItemData itemData;

	private CharacterStats skillData;

	/// <summary>
	/// Cycles Base, SetEffect, SetItems and back to Base in OnClickSetBtn. Every SetInfo variant
	/// resets it to Base so a new item opens on its own attributes.
	/// </summary>
	private ItemDetailPanel.AttrViewMode attrViewMode = ItemDetailPanel.AttrViewMode.Base;

	/// <summary>
	/// True only when the shown item data has a positive Rarity (for belts, only at grade 4).
	/// UpdateAttr and UpdateChest use it to decide whether ExtraAttrLabel is visible.
	/// </summary>
	private bool hasExtraAttr;

	/// <summary>
	/// Set from the noImp argument, and always forced true for materials. In UpdateInventory it
	/// hides every action button; in the lobby it also hides CompositionButton.
	/// </summary>
	private bool noImprove;

	/// <summary>
	/// Only OnParam in Chat mode changes this. It is false when the chat caller passes no second
	/// parameter, which shows ChatRoot instead of the action button and makes OnClickItemLinkBtn do
	/// nothing.
	/// </summary>
	private bool isInteractive = true;

	/// <summary>
	/// Holds the last value received through EVENT_NotifyCompareStats, so closing the panel can
	/// send false to end the comparison.
	/// </summary>
	private bool isComparingStats;

	/// <summary>
	/// Set by a lock toggle and cleared in OnEnable. In Inventory mode, closing with it set fires
	/// EVENT_NotifyCloseItemDetail.
	/// </summary>
	private bool isChanged;

	/// <summary>
	/// Toggled by the tip button and passed to the attribute string builders to choose the longer
	/// or shorter form.
	/// </summary>
	private bool showTip;

	/// <summary>
	/// Equips into skill slot index 2. This needs the lobby or the training ground and a
	/// RewardStage of at least 80; a lower stage shows the slot message instead.
	/// </summary>
	public void OnClickSkill3()
	{
		if (!GameContext.ClientHandler.IsLobbyMode() && !GameContext.ClientHandler.IsTrainingGround())
		{
			MessagePopup.SimpleMsg("#MSG_CANT_INGAME", true);
			return;
		}
		if (GameContext.Options.RewardStage >= 80)
		{
			SoundManager.Instance.PlaySND("Weapon", 0f);
			this.OnClickSkillEquip(2);
			return;
		}
		MessagePopup.SimpleMsg("#MSG_SKILLSLOT3", true);
	}

	/// <summary>
	/// Only allowed in the lobby. The current item goes to the skill upgrade panel by event, and
	/// this panel hides itself so the two do not overlap.
	/// </summary>
	public void OnClickSkillUpBtn()
	{
		SoundManager.Instance.PlaySND("ButtonClick", 0f);
		if (!GameContext.ClientHandler.IsLobbyMode())
		{
			MessagePopup.SimpleMsg("#MSG_CANT_INGAME", true);
			return;
		}
		EventDispatcher.Instance.FireEvent(false, "EVENT_OpenSkillUpPanel", this.item);
		base.gameObject.SetActive(false);
	}

	/// <summary>
	/// Shared guard for upgrade-style actions. For a premium item it shows both a center message
	/// and a popup and returns true, and callers then abort. A null item returns false, so callers
	/// still need their own null check.
	/// </summary>
	private bool IsTestItem()
	{
		if (this.item != null && this.item.IsPremium)
		{
			EventDispatcher.Instance.FireEvent(false, "EVENT_AddCenterMsg", "#MSG_TEST_ITEM");
			MessagePopup.SimpleMsg("#MSG_TEST_ITEM", true);
			return true;
		}
		return false;
	}

	public void OnClickSkill2()
	{
		SoundManager.Instance.PlaySND("Weapon", 0f);
		if (!GameContext.ClientHandler.IsLobbyMode() && !GameContext.ClientHandler.IsTrainingGround())
		{
			MessagePopup.SimpleMsg("#MSG_CANT_INGAME", true);
			return;
		}
		this.OnClickSkillEquip(1);
	}

	/// <summary>
	/// Only the attribute labels depend on showTip, so just UpdateBaseAttr is re-run, not the whole
	/// UpdateState.
	/// </summary>
	public void OnClickTipBtn()
	{
		SoundManager.Instance.PlaySND("ButtonClick", 0f);
		this.showTip = !this.showTip;
		this.UpdateBaseAttr();
	}

	/// <summary>
	/// Builds the owned skill's text from its definition. GetSkillParam can adjust four values by
	/// ref, keyed on Tooltip. Each value that is still positive gets the item's own bonus added,
	/// and zero or negative values are left alone. For example Attack 0.5 plus BaseCoefficient 0.1
	/// gives 0.6, which "#0%" renders as "60%".
	/// </summary>
	private void SetSkillDesc(ItemInventory.SkillItem skill)
	{
		float num = skill.Data.Attack;
		float num2 = skill.Data.Armor;
		float num3 = 0f;
		float num4 = 0f;
		GameDataTables.Instance.GetSkillParam(skill.Data.Tooltip, ref num, ref num2, ref num3, ref num4);
		if (0f < num)
		{
			num += skill.BaseCoefficient;
		}
		if (0f < num2)
		{
			num2 += skill.CalcCurrentBonus;
		}
		if (0f < num3)
		{
			num3 += skill.BaseCoefficient;
		}
		if (0f < num4)
		{
			num4 += skill.CalcLevelRate;
		}
		// The localized template holds the four bracket placeholders. Percent values use "#0%",
		// which multiplies by 100, while durations keep at most one decimal.
		string text = GameContext.GetLocalizeString(skill.Data.Animation);
		text = text.Replace("[damage]", num.ToString("#0%"));
		text = text.Replace("[duration]", num2.ToString("#0.#"));
		text = text.Replace("[buffdamage]", num3.ToString("#0%"));
		text = text.Replace("[buffduration]", num4.ToString("#0.#"));
		this.SkillDescLabel.Text = text;
		string text2 = string.Empty;
		// Rank works as a bit mask of weapon parts: 1 staff, 2 sword, 4 bow. The names are joined
		// with commas, so Rank 5 yields the staff and bow names, and Rank 0 adds no advantage line
		// at all.
		if (0 < skill.Data.Rank)
		{
			if (0 < (1 & skill.Data.Rank))
			{
				text2 = text2 + ((0 < text2.Length) ? ", " : string.Empty) + GameContext.GetLocalizeString("#ITEM_PARTS_STAFF");
			}
			if (0 < (2 & skill.Data.Rank))
			{
				text2 = text2 + ((0 < text2.Length) ? ", " : string.Empty) + GameContext.GetLocalizeString("#ITEM_PARTS_SWORD");
			}
			if (0 < (4 & skill.Data.Rank))
			{
				text2 = text2 + ((0 < text2.Length) ? ", " : string.Empty) + GameContext.GetLocalizeString("#ITEM_PARTS_BOW");
			}
			// Heal-type and skeleton skills use their own advantage templates and all other names
			// use the generic one. Each variant appends a green-tinted block on a new paragraph,
			// with Height formatted as a percent.
			if (skill.Data.Name.CompareTo("heal") == 0 || skill.Data.Name.CompareTo("dotheal") == 0)
			{
				UILabel descLabel = this.SkillDescLabel;
				string current = descLabel.Text;
				descLabel.Text = string.Concat(new string[]
				{
					current,
					"\n\n[00FF00FF]",
					text2,
					" ",
					string.Format(GameContext.GetLocalizeString("#SKILLDESC_ADVANTAGEHEAL"), skill.Data.Height.ToString("#0%")),
					"[-]"
				});
			}
			else if (skill.Data.Name.CompareTo("skeleton") == 0)
			{
				UILabel descLabel = this.SkillDescLabel;
				string current = descLabel.Text;
				descLabel.Text = string.Concat(new string[]
				{
					current,
					"\n\n[00FF00FF]",
					text2,
					" ",
					string.Format(GameContext.GetLocalizeString("#SKILLDESC_ADVANTAGESKELETON"), skill.Data.Height.ToString("#0%")),
					"[-]"
				});
			}
			else
			{
				UILabel descLabel = this.SkillDescLabel;
				string current = descLabel.Text;
				descLabel.Text = string.Concat(new string[]
				{
					current,
					"\n\n[00FF00FF]",
					text2,
					" ",
					string.Format(GameContext.GetLocalizeString("#SKILLDESC_ADVANTAGE"), skill.Data.Height.ToString("#0%")),
					"[-]"
				});
			}
		}
	}

	/// <summary>
	/// Runs only after the sell confirmation. Nothing is sent unless the local removal succeeds.
	/// The request carries the coin balance from before the credit, and the balance then grows by
	/// the item's Power, which is the same value SetForm shows.
	/// </summary>
	private void _SellItem()
	{
		SoundManager.Instance.PlaySND("Money", 0f);
		if (ItemInventory.Instance.RemoveItem(this.item))
		{
			GameContext.Options.SaveGameInfo();
			Send_Msg_C_SellItems_3_0_39 sellRequest = new Send_Msg_C_SellItems_3_0_39();
			sellRequest.gold = GameContext.Options.CoinCount;
			// One sell entry with a count of 1 at the item's grade. The boolean category flags are
			// all false, so only this item is sold rather than a whole class.
			Send_Msg_C_SellItems_3_0_39.SellInfo sellInfo = new Send_Msg_C_SellItems_3_0_39.SellInfo();
			sellInfo.grade = (int)this.item.Grade;
			sellInfo.cnt = 1;
			sellRequest.sell_list.Add(sellInfo);
			sellRequest.item_id = this.item.Key;
			sellRequest.weapon = false;
			sellRequest.sub = false;
			sellRequest.protectivegear = false;
			sellRequest.weapon = false;
			sellRequest.magic = false;
			sellRequest.rare = false;
			sellRequest.ancient = false;
			sellRequest.legend = false;
			GameContext.LoginNetwork.Send(sellRequest);
			ItemInventory.Instance.SortItem();
			GameContext.Options.CoinCount += this.item.Power;
			// Money and inventory listeners refresh, then the panel closes because the item it
			// showed is gone.
			EventDispatcher.Instance.FireEvent(false, "EVENT_UpdateMoney");
			EventDispatcher.Instance.FireEvent(true, "EVENT_UpdateInventory");
			base.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// The popup callback passes 1 for the confirming choice; any other value leaves the item
	/// unsold.
	/// </summary>
	private void OnResultAskSell(int result)
	{
		if (result == 1)
		{
			this._SellItem();
		}
	}

	/// <summary>
	/// Exits silently for a null item, grade 0, accessories, costumes and belts. Event items show
	/// their own message. An equipped item that is not premium is also refused outside the lobby,
	/// which matches when UpdateInventory shows ChangeAttrButton.
	/// </summary>
	public void OnClickChangeAttrBtn()
	{
		SoundManager.Instance.PlaySND("ButtonClick", 0f);
		if (this.item == null)
		{
			return;
		}
		if (this.IsEventItem())
		{
			return;
		}
		if (!this.item.IsPremium && !GameContext.ClientHandler.IsLobbyMode() && this.item.HasEquipment)
		{
			return;
		}
		if (this.item.Grade == 0 || this.item.IsAccessory() || this.item.IsCostume() || this.item.IsBelt())
		{
			return;
		}
		EventDispatcher.Instance.FireEvent(false, "EVENT_OpenChangeAttrPanel", this.item);
		base.gameObject.SetActive(false);
	}

	/// <summary>
	/// Picks the icon atlas by item kind: the item atlas for equipment and materials, the skill
	/// atlas for skills. It shows the header value (Power for equipment, a fixed 50000 for skills,
	/// which is also what _SellSkill credits). Chat mode only shows the value. Modes other than
	/// ItemInInventory, ItemInCollection and Chest also preset the upgrade, sell and link buttons.
	/// </summary>
	private void SetForm()
	{
		if (this.item.IsInventoryItem)
		{
			GameObject gameObject = ResourceLoader.Instance.Load<GameObject>("Atlas/Atlas_Items", true);
			if (null != gameObject)
			{
				this.IconSprite.Atlas = gameObject.GetComponent<UIAtlas>();
			}
			this.MainAttrValueLabel.gameObject.SetActive(true);
			if (this.Mode == ItemDetailPanel.DetailMode.Chat)
			{
				this.HeaderIcon.gameObject.SetActive(true);
				this.ValueLabel.gameObject.SetActive(true);
				this.ValueLabel.Text = this.item.Power.ToString("#,0");
			}
			else if (this.Mode != ItemDetailPanel.DetailMode.ItemInInventory && this.Mode != ItemDetailPanel.DetailMode.ItemInCollection && this.Mode != ItemDetailPanel.DetailMode.Chest)
			{
				this.UpgradeButton.SetActive(false);
				this.SellButton.SetActive(false);
				this.LinkButton.SetActive(false);
				this.HeaderIcon.gameObject.SetActive(true);
				this.ValueLabel.gameObject.SetActive(true);
				this.ValueLabel.Text = this.item.Power.ToString("#,0");
			}
		}
		else if (this.item.IsStackable2)
		{
			// Materials never show the header value in any mode.
			GameObject gameObject2 = ResourceLoader.Instance.Load<GameObject>("Atlas/Atlas_Items", true);
			if (null != gameObject2)
			{
				this.IconSprite.Atlas = gameObject2.GetComponent<UIAtlas>();
			}
			this.MainAttrValueLabel.gameObject.SetActive(true);
			this.HeaderIcon.gameObject.SetActive(false);
			this.ValueLabel.gameObject.SetActive(false);
		}
		else
		{
			GameObject gameObject3 = ResourceLoader.Instance.Load<GameObject>("Atlas/Atlas_Skills", true);
			if (null != gameObject3)
			{
				this.IconSprite.Atlas = gameObject3.GetComponent<UIAtlas>();
			}
			this.MainAttrValueLabel.gameObject.SetActive(false);
			if (this.Mode == ItemDetailPanel.DetailMode.Chat)
			{
				this.HeaderIcon.gameObject.SetActive(true);
				this.ValueLabel.gameObject.SetActive(true);
				this.ValueLabel.Text = 50000.ToString("#,0");
			}
			else if (this.Mode != ItemDetailPanel.DetailMode.ItemInInventory && this.Mode != ItemDetailPanel.DetailMode.ItemInCollection && this.Mode != ItemDetailPanel.DetailMode.Chest)
			{
				this.EquipButton.SetActive(false);
				this.UpgradeButton.SetActive(true);
				this.SellButton.SetActive(true);
				this.LinkButton.SetActive(true);
				this.HeaderIcon.gameObject.SetActive(true);
				this.ValueLabel.gameObject.SetActive(true);
				this.ValueLabel.Text = 50000.ToString("#,0");
			}
		}
	}

	/// <summary>
	/// Turning an item into material needs an unequipped, unlocked grade-4 weapon, at least 100000
	/// coins, and fewer than 200 of the matching material. The confirmation shows the 100000 cost,
	/// and the work is done in _OnClickToMaterialBtn.
	/// </summary>
	public void OnClickToMaterialBtn()
	{
		SoundManager.Instance.PlaySND("ButtonClick", 0f);
		if (this.IsTestItem())
		{
			return;
		}
		if (this.IsEventItem())
		{
			return;
		}
		if (this.item.IsEquipped || this.item.IsLocked || this.item.Grade != 4 || !this.item.IsWeapon())
		{
			MessagePopup.SimpleMsg("#MSG_ERROR", true);
			return;
		}
		if (GameContext.Options.CoinCount < 100000L)
		{
			MessagePopup.SimpleMsg("#MSG_CHECK_GOLD", true);
			return;
		}
		// The material counted is keyed by the item's Index plus 900000, so an item with Index 123
		// checks material 900123 against the 200 cap.
		int materialCnt = ItemInventory.Instance.GetMaterialCnt(this.item.Index + 900000);
		if (200 <= materialCnt)
		{
			EventDispatcher.Instance.FireEvent(true, "EVENT_AddCenterMsg", "#MSG_MATERIAL_LIMIT");
			return;
		}
		if (this.item.IsEquipped || this.item.IsLocked || this.item.Grade != 4 || !this.item.IsWeapon())
		{
			MessagePopup.SimpleMsg("#MSG_ERROR", true);
			return;
		}
		MessagePopup.SimpleYesNoMsgWithoutLocalize(string.Format(GameContext.GetLocalizeString("#MSG_ASK_TOMATERIAL"), 100000.ToString("#,0")), new MessagePopup.ChoiceCallback(this._OnClickToMaterialBtn));
	}

	/// <summary>
	/// Needs the lobby, RewardStage of at least 140 and ChatLevel of at least 51, and an
	/// unequipped, unlocked grade-3 item. The item then goes to the alchemy panel.
	/// </summary>
	public void OnClickAlchemyBtn()
	{
		SoundManager.Instance.PlaySND("ButtonClick", 0f);
		if (this.IsTestItem())
		{
			return;
		}
		if (this.IsEventItem())
		{
			return;
		}
		if (!GameContext.ClientHandler.IsLobbyMode())
		{
			MessagePopup.SimpleMsg("#MSG_CANT_INGAME", true);
			return;
		}
		if (GameContext.Options.RewardStage < 140 || GameContext.Options.ChatLevel < 51)
		{
			MessagePopup.SimpleMsg("#MSG_ITEMUPGRADE_DUNGEONLEVEL", true);
			return;
		}
		if (this.item == null || this.item.IsEquipped || this.item.IsLocked || this.item.Grade != 3)
		{
			return;
		}
		EventDispatcher.Instance.FireEvent(false, "EVENT_OpenAlchemyPanel", this.item);
		base.gameObject.SetActive(false);
	}

	/// <summary>
	/// Does nothing unless SetLabelRoot is visible, which the Update methods allow only when the
	/// item has set effects. Incrementing past SetItems (3) wraps to Base (1). UpdateState runs
	/// before UpdateAttr so the buttons that a non-Base view hides are already hidden.
	/// </summary>
	public void OnClickSetBtn()
	{
		if (!this.SetLabelRoot.activeSelf)
		{
			return;
		}
		this.attrViewMode++;
		if (this.attrViewMode > ItemDetailPanel.AttrViewMode.SetItems)
		{
			this.attrViewMode = ItemDetailPanel.AttrViewMode.Base;
		}
		this.UpdateState();
		this.UpdateAttr();
	}

	/// <summary>
	/// Listeners are registered only in Inventory mode, and OnDisable removes the same handlers
	/// under the same condition. Changing Mode while enabled would leave the two out of step.
	/// </summary>
	private void OnEnable()
	{
		if (this.Mode == ItemDetailPanel.DetailMode.Inventory)
		{
			EventDispatcher.Instance.AddListener("EVENT_UpdateEquipState", new VoidCallback(this.OnUpdateEquipState));
			EventDispatcher.Instance.AddListener("EVENT_UpdateInventory", new VoidCallback(this.OnUpdateInventory));
			EventDispatcher.Instance.AddListener("EVENT_UpdateItemDetail", new VoidCallback(this.OnUpdateItemDetail));
			EventDispatcher.Instance.AddListener("EVENT_NotifyCopyItemInfo", new VoidCallback(this.OnNotifyCopyItemInfo));
			EventDispatcher.Instance.AddListener("EVENT_NotifyCompareStats", new ValueCallback<object>(this.OnNotifyCompareStats));
		}
		this.isChanged = false;
		this.UpdateState();
	}

	/// <summary>
	/// Swaps the item shown in a collection slot. It needs HasStack and grade 4 or higher. It looks
	/// up the key already equipped in the matching slot, sends a release for it, and then sends the
	/// new item unless it is that same key.
	/// </summary>
	public void OnClickCollectionEquipBtn()
	{
		SoundManager.Instance.PlaySND("ButtonClick", 0f);
		if (this.IsTestItem())
		{
			return;
		}
		if (this.IsEventItem())
		{
			return;
		}
		if (!this.item.HasStack)
		{
			return;
		}
		if (this.item.Grade < 4)
		{
			EventDispatcher.Instance.FireEvent(false, "EVENT_AddCenterMsg", "#MSG_COLLECTIONEQUIP_GRADE");
			this.Hide();
			return;
		}
		long num = 0L;
		// Weapons look up their own category. Sub items try slots 20, 21, 22 and 23 in order and
		// stop at the first non-zero key, and costumes use slot 80 once the level check passes.
		if (this.item.IsWeapon())
		{
			num = ItemInventory.Instance.GetCollectionEquippedItemKey(this.item.GetCategory());
		}
		else if (this.item.IsSub())
		{
			num = ItemInventory.Instance.GetCollectionEquippedItemKey(20);
			if (num == 0L)
			{
				num = ItemInventory.Instance.GetCollectionEquippedItemKey(21);
			}
			if (num == 0L)
			{
				num = ItemInventory.Instance.GetCollectionEquippedItemKey(22);
			}
			if (num == 0L)
			{
				num = ItemInventory.Instance.GetCollectionEquippedItemKey(23);
			}
		}
		else if (this.item.IsCostume())
		{
			// For costumes SellPrice works as the required RewardStage, and its value is inserted
			// into the error message.
			if (GameContext.Options.RewardStage < this.item.SellPrice)
			{
				EventDispatcher.Instance.FireEvent(false, "EVENT_AddCenterErrorMsg", string.Format(GameContext.GetLocalizeString("#MSG_COLLECTIONEQUIP_LEVEL"), this.item.SellPrice));
				this.Hide();
				return;
			}
			num = ItemInventory.Instance.GetCollectionEquippedItemKey(80);
		}
		else
		{
			this.Hide();
			return;
		}
		// A key of 0 means the slot is empty, so no release is sent. Pressing on the item already
		// in the slot sends only the first message.
		if (num != 0L)
		{
			Send_Msg_C_SetCollectionItem send_Msg_C_SetCollectionItem = new Send_Msg_C_SetCollectionItem();
			send_Msg_C_SetCollectionItem.item_id = num;
			send_Msg_C_SetCollectionItem.collection = 1;
			GameContext.LoginNetwork.Send(send_Msg_C_SetCollectionItem);
		}
		if (num != this.item.Key)
		{
			Send_Msg_C_SetCollectionItem send_Msg_C_SetCollectionItem2 = new Send_Msg_C_SetCollectionItem();
			send_Msg_C_SetCollectionItem2.item_id = this.item.Key;
			// The item goes out with 1 when it is already a collection item and 2 otherwise, so
			// the same button toggles it.
			send_Msg_C_SetCollectionItem2.collection = (this.item.IsCollectionItem ? 1 : 2);
			GameContext.LoginNetwork.Send(send_Msg_C_SetCollectionItem2);
		}
		this.Hide();
	}

	/// <summary>
	/// Fills the panel from a guide-book item definition instead of an owned item. It clears
	/// skillData, resets the attribute view and builds name, grade range, main attribute range and
	/// drop sources before calling UpdateState.
	/// </summary>
	public void SetInfo(ItemData data)
	{
		this.itemData = data;
		this.skillData = null;
		GameObject gameObject = ResourceLoader.Instance.Load<GameObject>("Atlas/Atlas_Items", true);
		if (null != gameObject)
		{
			this.IconSprite.Atlas = gameObject.GetComponent<UIAtlas>();
		}
		this.attrViewMode = ItemDetailPanel.AttrViewMode.Base;
		this.MainAttrValueLabel.gameObject.SetActive(true);
		this.IconSprite.SpriteName = data.IconName;
		this.IconSprite.TintColor = GameDataTables.Instance.GetIconColor(data);
		this.NameLabel.Text = GameDataTables.Instance.GetDisplayName(data);
		// Non-costumes get a level suffix from Durability, where 0 is shown as level 1.
		if (!GameDataTables.Instance.IsCostume(data.Tier))
		{
			if (data.Durability == 0)
			{
				UILabel nameLabel = this.NameLabel;
				nameLabel.Text = nameLabel.Text + " (" + GameContext.GetLocalizeString("#SKILLDESC_THUMBNAIL_LEVEL") + " 1)";
			}
			else
			{
				UILabel nameLabel = this.NameLabel;
				string current = nameLabel.Text;
				nameLabel.Text = string.Concat(new string[]
				{
					current,
					" (",
					GameContext.GetLocalizeString("#SKILLDESC_THUMBNAIL_LEVEL"),
					" ",
					data.Durability.ToString("#0"),
					")"
				});
			}
		}
		this.PartsLabel.Text = GameDataTables.Instance.GetPartsNameByItemIndex(data.Tier);
		// When RequiredLevel equals Count a single grade name is shown; otherwise a range "low ~
		// high", each part with its own grade color.
		if (data.RequiredLevel == data.Count)
		{
			this.GradeLabel.Text = GameDataTables.Instance.GetGradeNameWithColor((int)data.Count);
		}
		else
		{
			this.GradeLabel.Text = GameDataTables.Instance.GetGradeNameWithColor((int)data.RequiredLevel) + " ~ " + GameDataTables.Instance.GetGradeNameWithColor((int)data.Count);
		}
		this.GradeLabel.TintColor = Color.white;
		// Guide entries always use the grade-4 color for the sprite and the name.
		this.GradeSprite.TintColor = GameDataTables.Instance.GetGradeColor(4);
		this.NameLabel.TintColor = this.GradeSprite.TintColor;
		// Main attribute caption by item family. Two specific weapon tiers get their own damage
		// captions, and sub items in category 20 show defense while other subs show damage.
		if (GameDataTables.Instance.IsWeapon(data.Tier))
		{
			if (data.Tier == 10013)
			{
				this.MainAttrLabel.Text = GameContext.GetLocalizeString("#GUIDEPANEL_ICEDAMAGE");
			}
			else if (data.Tier == 20017)
			{
				this.MainAttrLabel.Text = GameContext.GetLocalizeString("#GUIDEPANEL_PHYSICALDAMAGE");
			}
			else
			{
				this.MainAttrLabel.Text = GameContext.GetLocalizeString("#GUIDEPANEL_DAMAGE");
			}
		}
		else if (GameDataTables.Instance.IsSub(data.Tier))
		{
			if (GameDataTables.Instance.GetItemIndexToCategory(data.Tier) == 20)
			{
				this.MainAttrLabel.Text = GameContext.GetLocalizeString("#ATTR_DEFENSE");
			}
			else
			{
				this.MainAttrLabel.Text = GameContext.GetLocalizeString("#ATTR_DAMAGE");
			}
		}
		else if (GameDataTables.Instance.IsProtectiveGear(data.Tier))
		{
			this.MainAttrLabel.Text = GameContext.GetLocalizeString("#ATTR_DEFENSE");
		}
		else if (GameDataTables.Instance.IsAccessory(data.Tier))
		{
			this.MainAttrLabel.Text = GameContext.GetLocalizeString("#ATTR_ELEMENTDEFENSE");
		}
		else if (GameDataTables.Instance.IsCostume(data.Tier))
		{
			this.MainAttrLabel.Text = GameContext.GetLocalizeString("#ATTR_DAMAGE");
		}
		List<ItemModifier> list = null;
		GameDataTables.Instance.AttrInfosById.TryGetValue(GameDataTables.Instance.GetItemIndexToCategory(data.Tier), out list);
		// Upper bound is Weight times 5 plus the first modifier's MaxValue plus 4 times its
		// Weight. For example Weight 10, MaxValue 20 and modifier Weight 3 give 50 + 20 + 12,
		// shown as "1 ~82".
		this.MainAttrValueLabel.Text = "1 ~" + ((float)data.Weight * 5f + list[0].MaxValue + 4f * list[0].Weight);
		if (!GameDataTables.Instance.IsCostume(data.Tier))
		{
			UILabel valueLabel = this.MainAttrValueLabel;
			valueLabel.Text = valueLabel.Text + " + " + GameContext.GetLocalizeString("#GUIDEPANEL_DUNGEONBONUS");
		}
		this.MainAttrValueLabel.TintColor = Color.white;
		// Builds a "drop sources" list. Costumes get exactly one source (crafting, event shop or
		// shop). Other items append each flagged source followed by ", ".
		StringBuilder stringBuilder = new StringBuilder();
		stringBuilder.Append(GameContext.GetLocalizeString("#GUIDEPANEL_DROPPOS"));
		stringBuilder.Append("\n  - ");
		if (GameDataTables.Instance.IsCostume(data.Tier))
		{
			if (data.IsCraftable)
			{
				stringBuilder.Append(GameContext.GetLocalizeString("#GUIDEPANEL_MAKING"));
			}
			else if (data.IsLocked)
			{
				stringBuilder.Append(GameContext.GetLocalizeString("#GUIDEPANEL_EVENTSHOP"));
			}
			else
			{
				stringBuilder.Append(GameContext.GetLocalizeString("#GUIDEPANEL_SHOP"));
			}
		}
		else
		{
			if (data.IsUsable)
			{
				stringBuilder.Append(GameContext.GetLocalizeString("#GUIDEPANEL_NORMALDUNGEON"));
				stringBuilder.Append(" ");
				if (data.Durability == 0)
				{
					stringBuilder.Append("1");
				}
				else
				{
					stringBuilder.Append(data.Durability.ToString("#0"));
				}
				stringBuilder.Append(GameContext.GetLocalizeString("#GUIDEPANEL_LEVEL"));
				stringBuilder.Append(", ");
			}
			if (data.IsQuest)
			{
				stringBuilder.Append(GameContext.GetLocalizeString("#GUIDEPANEL_BOSSDUNGEON"));
				stringBuilder.Append(" ");
				if (data.Durability == 0)
				{
					stringBuilder.Append("1");
				}
				else
				{
					stringBuilder.Append(data.Durability.ToString("#0"));
				}
				stringBuilder.Append(GameContext.GetLocalizeString("#GUIDEPANEL_LEVEL"));
				stringBuilder.Append(", ");
			}
			if (data.IsSellable)
			{
				stringBuilder.Append(GameContext.GetLocalizeString("#GUIDEPANEL_LEGENDDUNGEON"));
				stringBuilder.Append(" ");
				// Legend dungeon step is banded by Durability in steps of 10 from 35: up to 35 is
				// step 1, up to 45 is 2, and so on to 85 for step 6. Durability 50 gives step 3,
				// and above 85 no number is written.
				if (data.Durability <= 35)
				{
					stringBuilder.Append("1");
				}
				else if (data.Durability <= 45)
				{
					stringBuilder.Append("2");
				}
				else if (data.Durability <= 55)
				{
					stringBuilder.Append("3");
				}
				else if (data.Durability <= 65)
				{
					stringBuilder.Append("4");
				}
				else if (data.Durability <= 75)
				{
					stringBuilder.Append("5");
				}
				else if (data.Durability <= 85)
				{
					stringBuilder.Append("6");
				}
				stringBuilder.Append(GameContext.GetLocalizeString("#GUIDEPANEL_STEP"));
				stringBuilder.Append(", ");
			}
			if (data.IsHidden)
			{
				stringBuilder.Append(GameContext.GetLocalizeString("#GUIDEPANEL_ICEDUNGEON"));
				stringBuilder.Append(" ");
				// Ice dungeon level is Durability minus 75 with a floor of 1, so 80 shows 5 and 70
				// shows 1.
				if (data.Durability - 75 <= 0)
				{
					stringBuilder.Append("1");
				}
				else
				{
					stringBuilder.Append((data.Durability - 75).ToString("#0"));
				}
				stringBuilder.Append(GameContext.GetLocalizeString("#GUIDEPANEL_LEVEL"));
				stringBuilder.Append(", ");
			}
			if (data.IsTradable)
			{
				stringBuilder.Append(GameContext.GetLocalizeString("#GUIDEPANEL_COMPOSITION"));
				stringBuilder.Append(", ");
			}
			if (data.IsBound)
			{
				stringBuilder.Append(GameContext.GetLocalizeString("#GUIDEPANEL_CHEST"));
				stringBuilder.Append(", ");
			}
			if (data.IsFavorite)
			{
				stringBuilder.Append(GameContext.GetLocalizeString("#GUIDEPANEL_REWARDSHOP"));
				stringBuilder.Append(", ");
			}
			if (data.IsCraftable)
			{
				stringBuilder.Append(GameContext.GetLocalizeString("#GUIDEPANEL_MAKING"));
				stringBuilder.Append(", ");
			}
			if (data.IsEnchanted)
			{
				stringBuilder.Append(GameContext.GetLocalizeString("#LEGENDMODE_STEP_SECRETROOM"));
				stringBuilder.Append(", ");
			}
			// The event shop source is written last without a separator. Otherwise the final ", "
			// left by the previous source is trimmed.
			if (data.IsLocked)
			{
				stringBuilder.Append(GameContext.GetLocalizeString("#GUIDEPANEL_EVENTSHOP"));
			}
			else
			{
				stringBuilder.Remove(stringBuilder.Length - 2, 2);
			}
		}
		stringBuilder.Append("\n\n");
		if (GameDataTables.Instance.IsCostume(data.Tier))
		{
			stringBuilder.Append(GameContext.GetLocalizeString("#GUIDEPANEL_COSTUMEATTR"));
		}
		else
		{
			stringBuilder.Append(GameContext.GetLocalizeString("#GUIDEPANEL_ATTRCNT"));
		}
		this.AttrLabels[0].Text = stringBuilder.ToString();
		// The builder is cleared after its text is copied, and hasExtraAttr is recalculated for
		// this entry so a previous item's extra attribute does not carry over.
		stringBuilder.Remove(0, stringBuilder.Length);
		this.hasExtraAttr = false;
		if (0 < data.Rarity)
		{
			this.hasExtraAttr = true;
			this.ExtraAttrLabel.Text = GameContext.GetLocalizeString(data.Description);
		}
		this.ExtraLabel.Text = GameContext.GetLocalizeString(data.ModelPath);
		// Same tint rule as in _SetInfo: white when flagged, otherwise the shared tan color.
		if (data.IsStackable || data.IsEquipped)
		{
			this.ExtraLabel.TintColor = Color.white;
		}
		else
		{
			this.ExtraLabel.TintColor = GameDataTables.TanColor;
		}
		this.UpdateState();
	}

	/// <summary>
	/// Quenching uses the same lobby and progress checks as alchemy but needs an unequipped,
	/// unlocked grade-4 weapon.
	/// </summary>
	public void OnClickItemQuenchingBtn()
	{
		SoundManager.Instance.PlaySND("ButtonClick", 0f);
		if (this.IsTestItem())
		{
			return;
		}
		if (this.IsEventItem())
		{
			return;
		}
		if (!GameContext.ClientHandler.IsLobbyMode())
		{
			MessagePopup.SimpleMsg("#MSG_CANT_INGAME", true);
			return;
		}
		if (GameContext.Options.RewardStage < 140 || GameContext.Options.ChatLevel < 51)
		{
			MessagePopup.SimpleMsg("#MSG_ITEMUPGRADE_DUNGEONLEVEL", true);
			return;
		}
		if (this.item == null || this.item.IsEquipped || this.item.IsLocked || this.item.Grade != 4 || !this.item.IsWeapon())
		{
			return;
		}
		EventDispatcher.Instance.FireEvent(false, "EVENT_OpenQuenchingPanel", this.item);
		base.gameObject.SetActive(false);
	}

	/// <summary>
	/// Fired after any panel changes the linked item, so every open detail panel updates its link
	/// marker.
	/// </summary>
	private void OnNotifyCopyItemInfo()
	{
		this.UpdateState();
	}

	/// <summary>
	/// Chat layout. A null item hides the chat root and the action button. Otherwise the roots are
	/// chosen by kind, the cast at the set check relies on inventory items being EquipmentItem, and
	/// the link marker shows when this item is the one stored in GameContext.Loader.
	/// </summary>
	private void UpdateChat()
	{
		if (this.item == null)
		{
			this.ChatRoot.SetActive(false);
			this.ActionButton.SetActive(false);
			return;
		}
		if (this.item.IsInventoryItem)
		{
			this.EquipRoot.SetActive(true);
			this.SkillRoot.SetActive(false);
			this.SkillInfoRoot.SetActive(false);
			this.SideRoot.SetActive(true);
			this.SetLabelRoot.SetActive(false);
			if ((this.item as ItemInventory.EquipmentItem).Info.Effects != null)
			{
				this.SetLabelRoot.SetActive(true);
			}
			this.UpdateAttr();
		}
		else if (this.item.IsStackable2)
		{
			this.EquipRoot.SetActive(false);
			this.SkillInfoRoot.SetActive(true);
			this.SkillRoot.SetActive(false);
			this.SideRoot.SetActive(false);
		}
		else
		{
			this.EquipRoot.SetActive(false);
			this.SkillRoot.SetActive(true);
			this.SkillInfoRoot.SetActive(false);
			this.SideRoot.SetActive(false);
		}
		if (this.item == GameContext.Loader)
		{
			this.LinkMarker.gameObject.SetActive(true);
		}
		else
		{
			this.LinkMarker.gameObject.SetActive(false);
		}
		// Interactive chat views offer one action for weapons, subs and costumes, labelled unequip
		// when the item is already a collection item. Non-interactive views show ChatRoot instead.
		if (this.isInteractive)
		{
			this.ChatRoot.SetActive(false);
			if (this.item.IsWeapon() || this.item.IsSub() || this.item.IsCostume())
			{
				if (this.item.IsCollectionItem)
				{
					this.ActionLabel.Text = GameContext.GetLocalizeString("#BTNNAME_UNEQUIP");
				}
				else
				{
					this.ActionLabel.Text = GameContext.GetLocalizeString("#BTNNAME_OPTIONAPPLY");
				}
				this.ActionButton.SetActive(true);
			}
			else
			{
				this.ActionButton.SetActive(false);
			}
		}
		else
		{
			this.ChatRoot.SetActive(true);
			this.ActionButton.SetActive(false);
		}
	}

	/// <summary>
	/// Toggles GameContext.Loader between this item and null by reference, then fires an event so
	/// other panels redraw their markers. It is ignored when the chat view is not interactive.
	/// </summary>
	public void OnClickItemLinkBtn()
	{
		if (!this.isInteractive)
		{
			return;
		}
		if (this.item == GameContext.Loader)
		{
			GameContext.Loader = null;
		}
		else
		{
			GameContext.Loader = this.item;
		}
		EventDispatcher.Instance.FireEvent(false, "EVENT_NotifyCopyItemInfo");
		this.UpdateState();
	}

	/// <summary>
	/// Default placement puts PanelRoot on the right (x 564) and SideRoot on the left (x 26).
	/// SetInfoForLeftPos swaps the two positions.
	/// </summary>
	public void SetInfo(ItemInventory.Item newItem, bool noImp = false)
	{
		this.PanelRoot.transform.localPosition = new Vector3(564f, -25f, 0f);
		if (null != this.SideRoot)
		{
			this.SideRoot.transform.localPosition = new Vector3(26f, -25f, 0f);
		}
		this._SetInfo(newItem, noImp);
	}

	private void OnUpdateEquipState()
	{
		this.UpdateState();
	}

	/// <summary>
	/// Only GuideBook and Chat instances run the base panel teardown, matching Awake. The other
	/// modes are embedded panels that skip the base lifecycle.
	/// </summary>
	public override void OnDestroy()
	{
		if (this.Mode == ItemDetailPanel.DetailMode.GuideBook || this.Mode == ItemDetailPanel.DetailMode.Chat)
		{
			base.OnDestroy();
		}
	}

	/// <summary>
	/// Event items are the ones flagged IsStackable. Like IsTestItem, this shows both a center
	/// message and a popup and returns true so the caller aborts.
	/// </summary>
	private bool IsEventItem()
	{
		if (this.item != null && this.item.IsStackable)
		{
			EventDispatcher.Instance.FireEvent(false, "EVENT_AddCenterMsg", "#MSG_EVENT_ITEM");
			MessagePopup.SimpleMsg("#MSG_EVENT_ITEM", true);
			return true;
		}
		return false;
	}

	/// <summary>
	/// The payload is unboxed to bool, so any other payload type throws InvalidCastException.
	/// </summary>
	private void OnNotifyCompareStats(object value)
	{
		this.isComparingStats = (bool)value;
	}

	/// <summary>
	/// Skill composition needs the lobby, a non-null item and no lock. The panel opens only for
	/// tradeable skills, but this panel hides itself either way once those checks pass.
	/// </summary>
	public void OnClickSkillCompositionBtn()
	{
		SoundManager.Instance.PlaySND("ButtonClick", 0f);
		if (!GameContext.ClientHandler.IsLobbyMode())
		{
			MessagePopup.SimpleMsg("#MSG_CANT_INGAME", true);
			return;
		}
		if (this.item == null)
		{
			return;
		}
		if (this.item.IsLocked)
		{
			MessagePopup.SimpleMsg("#MSG_ITS_LOCK", true);
			return;
		}
		if (this.item.IsTradeable)
		{
			EventDispatcher.Instance.FireEvent(false, "EVENT_OpenSkillCompositionPanel", this.item);
		}
		base.gameObject.SetActive(false);
	}

	/// <summary>
	/// Guide-book skill view. It clears itemData and always shows the level range "0 ~ 10" in the
	/// grade-4 color. The main caption is the skill's model text plus a cooldown line taken from
	/// Defense.
	/// </summary>
	public void SetInfo(CharacterStats skill)
	{
		this.skillData = skill;
		this.itemData = null;
		GameObject gameObject = ResourceLoader.Instance.Load<GameObject>("Atlas/Atlas_Skills", true);
		if (null != gameObject)
		{
			this.IconSprite.Atlas = gameObject.GetComponent<UIAtlas>();
		}
		this.attrViewMode = ItemDetailPanel.AttrViewMode.Base;
		this.MainAttrValueLabel.gameObject.SetActive(false);
		this.NameLabel.Text = GameDataTables.Instance.GetDisplayName(skill);
		this.PartsLabel.Text = GameContext.GetLocalizeString("#ITEM_PARTS_SKILL");
		this.IconSprite.SpriteName = skill.Title;
		this.IconSprite.TintColor = GameDataTables.Instance.GetIconColor(skill);
		this.GradeLabel.Text = GameContext.GetLocalizeString("#SKILLDESC_THUMBNAIL_LEVEL") + " 0 ~ 10";
		this.GradeSprite.TintColor = GameDataTables.Instance.GetGradeColor(4);
		this.NameLabel.TintColor = this.GradeSprite.TintColor;
		this.GradeLabel.TintColor = this.GradeSprite.TintColor;
		StringBuilder stringBuilder = new StringBuilder();
		stringBuilder.Append(GameContext.GetLocalizeString(skill.Model));
		stringBuilder.Append("\n");
		stringBuilder.Append(string.Format(GameContext.GetLocalizeString("#SKILLDESC_THUMBNAIL_COOLTIME"), skill.Defense));
		this.MainAttrLabel.Text = stringBuilder.ToString();
		stringBuilder.Remove(0, stringBuilder.Length);
		this.hasExtraAttr = false;
		this.SetSkillDesc(skill);
		this.UpdateState();
	}

	/// <summary>
	/// Chest mode only chooses between the equipment and skill roots and the extra-attribute label;
	/// it changes no buttons.
	/// </summary>
	private void UpdateChest()
	{
		if (this.item == null)
		{
			return;
		}
		if (this.item.IsInventoryItem)
		{
			this.EquipRoot.SetActive(true);
			this.SkillRoot.SetActive(false);
			this.SetLabelRoot.SetActive(false);
			if ((this.item as ItemInventory.EquipmentItem).Info.Effects != null)
			{
				this.SetLabelRoot.SetActive(true);
			}
			this.ExtraAttrLabel.gameObject.SetActive(this.hasExtraAttr);
		}
		else
		{
			this.EquipRoot.SetActive(false);
			this.SkillRoot.SetActive(true);
			this.ExtraAttrLabel.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Flips the lock locally and clears the new mark, then fires EVENT_UpdateEquipState. In
	/// Inventory mode that event re-runs UpdateState and redraws the lock icon before the new state
	/// is sent. isChanged makes closing the panel notify listeners.
	/// </summary>
	public void OnClickLockBtn()
	{
		SoundManager.Instance.PlaySND("ButtonClick", 0f);
		this.isChanged = true;
		this.item.IsNew = false;
		this.item.IsLocked = !this.item.IsLocked;
		EventDispatcher.Instance.FireEvent(true, "EVENT_UpdateEquipState");
		Send_Msg_C_SetLock send_Msg_C_SetLock = new Send_Msg_C_SetLock();
		send_Msg_C_SetLock.item_id = this.item.Key;
		send_Msg_C_SetLock.item_lock = this.item.IsLocked;
		GameContext.LoginNetwork.Send(send_Msg_C_SetLock);
	}

	/// <summary>
	/// Inventory-mode layout. It first closes the panel if the item has left the inventory (for
	/// example sold elsewhere), using HasItem, HasMaterial or HasSkill by kind.
	/// </summary>
	private void UpdateInventory()
	{
		if (this.item == null)
		{
			return;
		}
		if (this.item.IsInventoryItem)
		{
			if (!ItemInventory.Instance.HasItem(this.item))
			{
				base.gameObject.SetActive(false);
				return;
			}
			this.EquipRoot.SetActive(true);
			this.SkillRoot.SetActive(false);
			this.SideRoot.SetActive(true);
			// Equipped equipment offers only unequip through ActionButton. Unequipped items show
			// the equip and reinforce buttons only while the item is also not IsEquipped.
			if (this.item.HasEquipment)
			{
				this.ActionLabel.Text = GameContext.GetLocalizeString("#BTNNAME_UNEQUIP");
				this.EquipButton.SetActive(false);
				this.ReinforceButton.SetActive(false);
			}
			else
			{
				this.ActionLabel.Text = GameContext.GetLocalizeString("#BTNNAME_EQUIP");
				this.EquipButton.SetActive(!this.item.IsEquipped);
				this.ReinforceButton.SetActive(!this.item.IsEquipped);
			}
			this.ActionButton.SetActive(true);
			this.SkillInfoRoot.SetActive(false);
			this.ReviveButton.SetActive(false);
			this.UnequipButton.SetActive(false);
			this.TouchButton.SetActive(false);
			// Change-attribute visibility: never for grade 0, accessories, costumes or belts, and
			// always in the lobby. In hunt, ice dungeon or training ground it shows for unequipped
			// items and for premium items that are equipped.
			if (this.item.Grade == 0 || this.item.IsAccessory() || this.item.IsCostume() || this.item.IsBelt())
			{
				this.ChangeAttrButton.SetActive(false);
			}
			else if (GameContext.ClientHandler.IsLobbyMode())
			{
				this.ChangeAttrButton.SetActive(true);
			}
			else
			{
				this.ChangeAttrButton.SetActive(false);
				if (GameContext.ClientHandler.IsHuntMode() || GameContext.ClientHandler.IsIceDungeon() || GameContext.ClientHandler.IsTrainingGround())
				{
					if (this.item.HasEquipment)
					{
						if (this.item.IsPremium)
						{
							this.ChangeAttrButton.SetActive(true);
						}
					}
					else
					{
						this.ChangeAttrButton.SetActive(true);
					}
				}
			}
			this.ExtractButton.SetActive(false);
			this.ReviveOptionButton.SetActive(false);
			this.SetLabelRoot.SetActive(false);
			if ((this.item as ItemInventory.EquipmentItem).Info.Effects != null)
			{
				this.SetLabelRoot.SetActive(true);
			}
			this.UpdateAttr();
		}
		else if (this.item.IsStackable2)
		{
			if (!ItemInventory.Instance.HasMaterial(this.item))
			{
				base.gameObject.SetActive(false);
				return;
			}
			this.EquipRoot.SetActive(false);
			this.SkillInfoRoot.SetActive(true);
			this.SkillRoot.SetActive(false);
		}
		else
		{
			if (!ItemInventory.Instance.HasSkill(this.item))
			{
				base.gameObject.SetActive(false);
				return;
			}
			this.EquipRoot.SetActive(false);
			this.SkillInfoRoot.SetActive(false);
			this.SkillRoot.SetActive(true);
			// An equipped skill shows ActionButton labelled unequip. An unequipped skill shows
			// UnequipButton plus the upgrade, sell and link buttons.
			if (this.item.HasEquipment)
			{
				this.ActionLabel.Text = GameContext.GetLocalizeString("#BTNNAME_UNEQUIP");
				this.UnequipButton.SetActive(false);
				this.ActionButton.SetActive(true);
				this.UpgradeButton.SetActive(false);
				this.SellButton.SetActive(false);
				this.LinkButton.SetActive(false);
			}
			else
			{
				this.UnequipButton.SetActive(true);
				this.ActionButton.SetActive(false);
				this.UpgradeButton.SetActive(true);
				this.SellButton.SetActive(true);
				this.LinkButton.SetActive(true);
			}
			this.ChangeAttrButton.SetActive(false);
			this.ExtractButton.SetActive(false);
			// Revive shows for skills below level 10, and the touch button only for skills that
			// are neither locked nor equipped.
			this.ReviveButton.SetActive(this.item.Grade2 < 10);
			this.ReinforceButton.SetActive(false);
			this.TouchButton.SetActive(!this.item.IsLocked && !this.item.IsEquipped);
			if (null != this.ReviveOptionButton)
			{
				this.ReviveOptionButton.SetActive(false);
			}
		}
		if (this.item.IsLocked)
		{
			this.LockIcon.SpriteName = "icon_lock";
			this.LockIcon.TintColor = Color.cyan;
		}
		else
		{
			this.LockIcon.SpriteName = "icon_unlock";
			this.LockIcon.TintColor = Color.white;
		}
		if (this.item == GameContext.Loader)
		{
			this.LinkMarker.gameObject.SetActive(true);
		}
		else
		{
			this.LinkMarker.gameObject.SetActive(false);
		}
		// These buttons belong to item-maker mode, so they are hidden here whenever they are
		// active.
		if (null != this.CraftButton && this.CraftButton.activeSelf)
		{
			this.CraftButton.SetActive(false);
		}
		if (null != this.QuenchButton && this.QuenchButton.activeSelf)
		{
			this.QuenchButton.SetActive(false);
		}
		if (null != this.ExtraButton && this.ExtraButton.activeSelf)
		{
			this.ExtraButton.SetActive(false);
		}
		if (null != this.TouchExtraButton && this.TouchExtraButton.activeSelf)
		{
			this.TouchExtraButton.SetActive(false);
		}
		// noImprove hides every action. Otherwise, any set view other than Base hides the buttons
		// that act on the base attributes.
		if (this.noImprove)
		{
			this.EquipButton.SetActive(false);
			this.ReinforceButton.SetActive(false);
			this.ActionButton.SetActive(false);
			this.ReviveButton.SetActive(false);
			this.UnequipButton.SetActive(false);
			this.UpgradeButton.SetActive(false);
			this.SellButton.SetActive(false);
			this.LinkButton.SetActive(false);
			this.CompositionButton.SetActive(false);
			this.ChangeAttrButton.SetActive(false);
			this.ExtractButton.SetActive(false);
			this.TouchButton.SetActive(false);
			if (null != this.ReviveOptionButton)
			{
				this.ReviveOptionButton.SetActive(false);
			}
		}
		else if (this.attrViewMode != ItemDetailPanel.AttrViewMode.Base)
		{
			this.ChangeAttrButton.SetActive(false);
			this.ExtractButton.SetActive(false);
			this.ReinforceButton.SetActive(false);
		}
	}

	/// <summary>
	/// Runs after confirmation. The request is built only if the local removal succeeds, and it
	/// carries the balance from before the 100000 coins are taken. A loading panel is then shown,
	/// presumably until the server replies.
	/// </summary>
	private void _OnClickToMaterialBtn(int result)
	{
		if (result == 1 && ItemInventory.Instance.RemoveItem(this.item))
		{
			Send_Msg_C_ChangeItemToToMaterial request = new Send_Msg_C_ChangeItemToToMaterial();
			request.gold = GameContext.Options.CoinCount;
			Send_Msg_C_ChangeItemToToMaterial.ItemInfo itemInfo = new Send_Msg_C_ChangeItemToToMaterial.ItemInfo();
			itemInfo.item_id = this.item.Key;
			itemInfo.index = this.item.Index;
			request.items.Add(itemInfo);
			GameContext.LoginNetwork.Send(request);
			ItemInventory.Instance.SortItem();
			GameContext.Options.CoinCount -= 100000L;
			EventDispatcher.Instance.FireEvent(false, "EVENT_UpdateMoney");
			this.Hide();
			UiPanel.Show("LoadingPanel");
		}
	}

	/// <summary>
	/// Selling a skill needs the lobby and Inventory mode. A locked skill shows a message, an
	/// equipped one is refused silently, and otherwise a confirmation routes to
	/// OnAskSkillSellResult.
	/// </summary>
	public void OnClickSkillSellBtn()
	{
		SoundManager.Instance.PlaySND("ButtonClick", 0f);
		if (!GameContext.ClientHandler.IsLobbyMode())
		{
			MessagePopup.SimpleMsg("#MSG_CANT_INGAME", true);
			return;
		}
		if (this.Mode != ItemDetailPanel.DetailMode.Inventory)
		{
			return;
		}
		if (this.item.IsLocked)
		{
			MessagePopup.SimpleMsg("#MSG_ITS_LOCK", true);
			return;
		}
		if (this.item.IsEquipped)
		{
			return;
		}
		MessagePopup.SimpleYesNoMsg("#MSG_ASK_SELL", new MessagePopup.ChoiceCallback(this.OnAskSkillSellResult));
	}

	private void OnUpdateInventory()
	{
		this.UpdateState();
	}

	/// <summary>
	/// Escape closes the panel only in the standalone GuideBook and Chat modes; embedded modes
	/// close through their parent.
	/// </summary>
	private void Update()
	{
		if ((this.Mode == ItemDetailPanel.DetailMode.GuideBook || this.Mode == ItemDetailPanel.DetailMode.Chat) && base.IsEscape())
		{
			this.OnClickCloseBtn();
		}
	}

	/// <summary>
	/// Collection view offers no action; equipment still redraws the attribute area.
	/// </summary>
	private void UpdateItemInCollection()
	{
		if (this.item == null)
		{
			return;
		}
		if (this.item.IsInventoryItem)
		{
			this.ActionButton.SetActive(false);
			this.UpdateAttr();
		}
		else
		{
			this.ActionButton.SetActive(false);
		}
	}

	/// <summary>
	/// Equip and unequip entry point for Inventory mode. Equipment toggles between unequip (sent
	/// with position 0) and equip (sent with the item's MainSlot), and skills go to slot 0 through
	/// OnClickSkillEquip.
	/// </summary>
	public void OnClickEquipBtn()
	{
		SoundManager.Instance.PlaySND("Weapon", 0f);
		if (!GameContext.ClientHandler.IsLobbyMode() && !GameContext.ClientHandler.IsTrainingGround())
		{
			MessagePopup.SimpleMsg("#MSG_CANT_INGAME", true);
			return;
		}
		if (this.Mode != ItemDetailPanel.DetailMode.Inventory)
		{
			return;
		}
		if (this.item.IsInventoryItem)
		{
			if (this.item.HasEquipment)
			{
				if (ItemInventory.Instance.UnequipItem(this.item))
				{
					Send_Msg_C_SetEquip send_Msg_C_SetEquip = new Send_Msg_C_SetEquip();
					send_Msg_C_SetEquip.item_id = this.item.Key;
					send_Msg_C_SetEquip.pos = 0;
					send_Msg_C_SetEquip.main_attr_type = this.item.GetMainAttrType();
					send_Msg_C_SetEquip.main_attr_value = this.item.GetMainAttrValue();
					GameContext.LoginNetwork.Send(send_Msg_C_SetEquip);
					ItemInventory.Instance.SortItem();
					EventDispatcher.Instance.FireEvent(true, "EVENT_UpdateEquipState");
					base.gameObject.SetActive(false);
				}
			}
			else
			{
				// SellPrice serves as the required RewardStage here too, and the item's value is
				// inserted into the localized level message.
				if (GameContext.Options.RewardStage < this.item.SellPrice)
				{
					MessagePopup.SimpleMsgWithoutLocalize(string.Format(GameContext.GetLocalizeString("#MSG_EQUIP_LEVEL"), this.item.SellPrice), true);
					return;
				}
				if (ItemInventory.Instance.EquipItem(this.item))
				{
					Send_Msg_C_SetEquip send_Msg_C_SetEquip2 = new Send_Msg_C_SetEquip();
					send_Msg_C_SetEquip2.item_id = this.item.Key;
					send_Msg_C_SetEquip2.pos = (int)this.item.MainSlot;
					send_Msg_C_SetEquip2.main_attr_type = this.item.GetMainAttrType();
					send_Msg_C_SetEquip2.main_attr_value = this.item.GetMainAttrValue();
					GameContext.LoginNetwork.Send(send_Msg_C_SetEquip2);
					ItemInventory.Instance.SortItem();
					EventDispatcher.Instance.FireEvent(true, "EVENT_UpdateEquipState");
					base.gameObject.SetActive(false);
				}
				else if (this.item.GetCategory() == 20 || this.item.GetCategory() == 21 || this.item.GetCategory() == 22 || this.item.GetCategory() == 23)
				{
					MessagePopup.SimpleMsg("#MSG_NOEQUIPSHIELD", true);
				}
			}
			// Game info is saved after any equip attempt that got past the level check, even one
			// that failed.
			GameContext.Options.SaveGameInfo();
		}
		else
		{
			this.OnClickSkillEquip(0);
		}
	}

	/// <summary>
	/// Skills always sell for a fixed 50000 coins. The request carries the balance from before the
	/// credit, and nothing happens unless RemoveSkill succeeds.
	/// </summary>
	private void _SellSkill()
	{
		SoundManager.Instance.PlaySND("Money", 0f);
		if (ItemInventory.Instance.RemoveSkill(this.item))
		{
			GameContext.Options.SaveGameInfo();
			Send_Msg_C_SellSkills send_Msg_C_SellSkills = new Send_Msg_C_SellSkills();
			send_Msg_C_SellSkills.gold = GameContext.Options.CoinCount;
			send_Msg_C_SellSkills.skills.Add(this.item.Key);
			GameContext.LoginNetwork.Send(send_Msg_C_SellSkills);
			ItemInventory.Instance.SortItem();
			GameContext.Options.CoinCount += 50000L;
			EventDispatcher.Instance.FireEvent(false, "EVENT_UpdateMoney");
			EventDispatcher.Instance.FireEvent(true, "EVENT_UpdateInventory");
			base.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Touch needs an unequipped, unlocked grade-4 weapon, sub or protective item that is not a
	/// belt. These are the same conditions that show TouchExtraButton in UpdateItemMaker.
	/// </summary>
	public void OnClickItemTouchBtn()
	{
		SoundManager.Instance.PlaySND("ButtonClick", 0f);
		if (this.IsTestItem())
		{
			return;
		}
		if (this.IsEventItem())
		{
			return;
		}
		if (!GameContext.ClientHandler.IsLobbyMode())
		{
			MessagePopup.SimpleMsg("#MSG_CANT_INGAME", true);
			return;
		}
		if (GameContext.Options.RewardStage < 140 || GameContext.Options.ChatLevel < 51)
		{
			MessagePopup.SimpleMsg("#MSG_ITEMUPGRADE_DUNGEONLEVEL", true);
			return;
		}
		if (this.item == null || this.item.IsEquipped || this.item.IsLocked || this.item.Grade != 4)
		{
			return;
		}
		if (!this.item.IsBelt() && (this.item.IsWeapon() || this.item.IsSub() || this.item.IsProtectiveGear()))
		{
			EventDispatcher.Instance.FireEvent(false, "EVENT_OpenTouchPanel", this.item);
			base.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Guide-book layout. An item definition shows the equipment root, plus the set toggle when it
	/// has effects; a skill definition shows the skill root.
	/// </summary>
	private void UpdateGuideBook()
	{
		if (this.itemData != null)
		{
			this.EquipRoot.SetActive(true);
			this.SkillRoot.SetActive(false);
			this.SetLabelRoot.SetActive(false);
			if (this.itemData.Effects != null)
			{
				this.SetLabelRoot.SetActive(true);
			}
			this.UpdateAttr();
		}
		else if (this.skillData != null)
		{
			this.EquipRoot.SetActive(false);
			this.SkillRoot.SetActive(true);
		}
	}

	/// <summary>
	/// Extraction needs the lobby and an unequipped, unlocked, grade-4 item that is neither a
	/// costume nor tradeable.
	/// </summary>
	public void OnClickExtractionBtn()
	{
		SoundManager.Instance.PlaySND("ButtonClick", 0f);
		if (!GameContext.ClientHandler.IsLobbyMode())
		{
			MessagePopup.SimpleMsg("#MSG_CANT_INGAME", true);
			return;
		}
		if (this.item == null || this.item.IsEquipped || this.item.IsLocked || this.item.IsCostume() || this.item.IsTradeable || this.item.Grade != 4)
		{
			return;
		}
		EventDispatcher.Instance.FireEvent(false, "EVENT_OpenItemExtractionPanel", this.item);
		base.gameObject.SetActive(false);
	}

	/// <summary>
	/// Item-maker layout. It offers only craft (grade 4), quench (grade 3) and the touch shortcut,
	/// each for unequipped, unlocked items, then hides every inventory action button regardless of
	/// item kind.
	/// </summary>
	private void UpdateItemMaker()
	{
		if (this.item == null)
		{
			return;
		}
		if (this.item.IsInventoryItem)
		{
			if (!ItemInventory.Instance.HasItem(this.item))
			{
				base.gameObject.SetActive(false);
				return;
			}
			this.EquipRoot.SetActive(true);
			this.SkillRoot.SetActive(false);
			if (this.item.HasEquipment)
			{
				this.ActionLabel.Text = GameContext.GetLocalizeString("#BTNNAME_UNEQUIP");
			}
			else
			{
				this.ActionLabel.Text = GameContext.GetLocalizeString("#BTNNAME_EQUIP");
			}
			this.SetLabelRoot.SetActive(false);
			if ((this.item as ItemInventory.EquipmentItem).Info.Effects != null)
			{
				this.SetLabelRoot.SetActive(true);
			}
			if (this.item.IsEquipped || this.item.IsLocked || this.item.Grade != 4)
			{
				this.CraftButton.SetActive(false);
			}
			else
			{
				this.CraftButton.SetActive(true);
			}
			if (this.item.IsEquipped || this.item.IsLocked || this.item.Grade != 3)
			{
				this.QuenchButton.SetActive(false);
			}
			else
			{
				this.QuenchButton.SetActive(true);
			}
			if (null != this.ExtraButton)
			{
				this.ExtraButton.SetActive(false);
			}
			if (null != this.TouchExtraButton)
			{
				if (!this.item.IsEquipped && !this.item.IsLocked && this.item.Grade == 4 && !this.item.IsBelt())
				{
					if (this.item.IsWeapon() || this.item.IsSub() || this.item.IsProtectiveGear())
					{
						this.TouchExtraButton.SetActive(true);
					}
					else
					{
						this.TouchExtraButton.SetActive(false);
					}
				}
				else
				{
					this.TouchExtraButton.SetActive(false);
				}
			}
			this.UpdateAttr();
		}
		else
		{
			if (!ItemInventory.Instance.HasSkill(this.item))
			{
				base.gameObject.SetActive(false);
				return;
			}
			this.EquipRoot.SetActive(false);
			this.SkillRoot.SetActive(true);
			if (this.item.HasEquipment)
			{
				this.ActionLabel.Text = GameContext.GetLocalizeString("#BTNNAME_UNEQUIP");
			}
		}
		if (this.item == GameContext.Loader)
		{
			this.LinkMarker.gameObject.SetActive(true);
		}
		else
		{
			this.LinkMarker.gameObject.SetActive(false);
		}
		this.EquipButton.SetActive(false);
		this.ReinforceButton.SetActive(false);
		this.ActionButton.SetActive(false);
		this.ReviveButton.SetActive(false);
		this.UnequipButton.SetActive(false);
		this.UpgradeButton.SetActive(false);
		this.SellButton.SetActive(false);
		this.LinkButton.SetActive(false);
		this.CompositionButton.SetActive(false);
		this.ChangeAttrButton.SetActive(false);
		this.ExtractButton.SetActive(false);
		this.TouchButton.SetActive(false);
		if (null != this.ReviveOptionButton)
		{
			this.ReviveOptionButton.SetActive(false);
		}
	}

	/// <summary>
	/// In a set view the attribute labels and the extra label are hidden and the set list is drawn.
	/// GuideBook reads itemData and the other modes cast item to EquipmentItem. Base view restores
	/// the labels and hides the set list.
	/// </summary>
	private void UpdateAttr()
	{
		ItemDetailPanel.AttrViewMode viewMode = this.attrViewMode;
		if (viewMode != ItemDetailPanel.AttrViewMode.Base)
		{
			if (viewMode == ItemDetailPanel.AttrViewMode.SetEffect || viewMode == ItemDetailPanel.AttrViewMode.SetItems)
			{
				for (int i = 0; i < this.AttrLabels.Length; i++)
				{
					this.AttrLabels[i].gameObject.SetActive(false);
				}
				this.ExtraAttrLabel.gameObject.SetActive(false);
				if (this.Mode == ItemDetailPanel.DetailMode.GuideBook)
				{
					this.ShowSetItems(this.itemData);
				}
				else
				{
					this.ShowSetItems((this.item as ItemInventory.EquipmentItem).Info);
				}
			}
		}
		else
		{
			for (int i = 0; i < this.AttrLabels.Length; i++)
			{
				this.AttrLabels[i].gameObject.SetActive(true);
			}
			if (null != this.ExtraAttrLabel)
			{
				this.ExtraAttrLabel.gameObject.SetActive(this.hasExtraAttr);
			}
			if (null != this.SetListRoot)
			{
				this.SetListRoot.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Equipment sell entry: lobby and Inventory mode only, and locked items are refused with a
	/// message. The confirmation leads to OnResultAskSell and then _SellItem.
	/// </summary>
	public void OnClickSellBtn()
	{
		if (!GameContext.ClientHandler.IsLobbyMode())
		{
			MessagePopup.SimpleMsg("#MSG_CANT_INGAME", true);
			return;
		}
		if (this.Mode != ItemDetailPanel.DetailMode.Inventory)
		{
			return;
		}
		if (this.item.IsLocked)
		{
			MessagePopup.SimpleMsg("#MSG_ITS_LOCK", true);
			return;
		}
		MessagePopup.SimpleYesNoMsg("#MSG_ASK_SELL", new MessagePopup.ChoiceCallback(this.OnResultAskSell));
	}

	/// <summary>
	/// Draws either the set bonuses or the set pieces. A definition without effects hides the list.
	/// </summary>
	private void ShowSetItems(ItemData data)
	{
		if (data.Effects == null)
		{
			this.SetListRoot.SetActive(false);
			return;
		}
		this.SetListRoot.SetActive(true);
		this.SetLabelRoot.SetActive(true);
		if (this.attrViewMode == ItemDetailPanel.AttrViewMode.SetEffect)
		{
			StringBuilder stringBuilder = new StringBuilder();
			int num = 0;
			// Only Inventory mode counts how many set pieces are equipped; other modes keep 0 and
			// title the list for previews.
			if (this.Mode == ItemDetailPanel.DetailMode.Inventory)
			{
				this.SetTitleLabel.Text = GameContext.GetLocalizeString("#MSG_SETEFFECT");
				for (int i = 0; i < data.Components.Count; i++)
				{
					if (ItemInventory.Instance.IsEquip(data.Components[i].Tier))
					{
						num++;
					}
				}
			}
			else
			{
				this.SetTitleLabel.Text = GameContext.GetLocalizeString("#MSG_SETEFFECTCHEST");
			}
			// With at least two pieces equipped and stat 78 positive, the count gains one. So 3
			// equipped pieces count as 4, lighting a 4-piece bonus but not a 5-piece one.
			if (2 <= num && 0f < ItemInventory.Instance.Stats[78])
			{
				num++;
			}
			for (int i = 0; i < this.SetItemLabels.Length; i++)
			{
				if (i < data.Effects.Count)
				{
					stringBuilder.Append(data.Effects[i].Duration.ToString());
					stringBuilder.Append(GameContext.GetLocalizeString("#MSG_SET"));
					stringBuilder.Append(": ");
					stringBuilder.Append(GameDataTables.Instance.GetAttrName(data.Effects[i].Stacks, data.Effects[i].Chance));
					stringBuilder.Append("        ");
					stringBuilder.Append(GameDataTables.Instance.GetAttrValueString(data.Effects[i].Stacks, data.Effects[i].Chance));
					this.SetItemLabels[i].Text = stringBuilder.ToString();
					stringBuilder.Remove(0, stringBuilder.Length);
					if (this.Mode == ItemDetailPanel.DetailMode.Inventory)
					{
						// Each effect's Duration is the piece count it needs. It turns green when
						// the count reaches it and stays gray otherwise, and is always gray
						// outside Inventory mode.
						if (data.Effects[i].Duration <= num)
						{
							this.SetItemLabels[i].TintColor = Color.green;
						}
						else
						{
							this.SetItemLabels[i].TintColor = Color.gray;
						}
					}
					else
					{
						this.SetItemLabels[i].TintColor = Color.gray;
					}
				}
				else
				{
					this.SetItemLabels[i].Text = string.Empty;
				}
			}
		}
		else
		{
			this.SetTitleLabel.Text = GameContext.GetLocalizeString("#MSG_SETITEMS");
			// Piece view lists component names, white when equipped in Inventory mode and gray
			// otherwise.
			for (int i = 0; i < this.SetItemLabels.Length; i++)
			{
				if (i < data.Components.Count)
				{
					this.SetItemLabels[i].Text = GameContext.GetLocalizeString(data.Components[i].NameKey);
					if (this.Mode == ItemDetailPanel.DetailMode.Inventory)
					{
						if (ItemInventory.Instance.IsEquip(data.Components[i].Tier))
						{
							this.SetItemLabels[i].TintColor = Color.white;
						}
						else
						{
							this.SetItemLabels[i].TintColor = Color.gray;
						}
					}
					else
					{
						this.SetItemLabels[i].TintColor = Color.gray;
					}
				}
				else
				{
					this.SetItemLabels[i].Text = string.Empty;
				}
			}
		}
	}

	/// <summary>
	/// idx is the target skill slot. An already equipped skill is unequipped whatever idx is. An
	/// equip that EquipSkill refuses is reported as a duplicate skill.
	/// </summary>
	public void OnClickSkillEquip(int idx)
	{
		if (!GameContext.ClientHandler.IsLobbyMode() && !GameContext.ClientHandler.IsTrainingGround())
		{
			MessagePopup.SimpleMsg("#MSG_CANT_INGAME", true);
			return;
		}
		if (this.Mode != ItemDetailPanel.DetailMode.Inventory)
		{
			return;
		}
		if (this.item.HasEquipment)
		{
			if (ItemInventory.Instance.UnequipSkill(this.item))
			{
				Send_Msg_C_SetEquip send_Msg_C_SetEquip = new Send_Msg_C_SetEquip();
				send_Msg_C_SetEquip.item_id = this.item.Key;
				send_Msg_C_SetEquip.pos = 0;
				send_Msg_C_SetEquip.main_attr_type = this.item.GetMainAttrType();
				send_Msg_C_SetEquip.main_attr_value = this.item.GetMainAttrValue();
				GameContext.LoginNetwork.Send(send_Msg_C_SetEquip);
				ItemInventory.Instance.SortItem();
				EventDispatcher.Instance.FireEvent(true, "EVENT_UpdateEquipState");
				base.gameObject.SetActive(false);
				GameContext.Options.SaveGameInfo();
			}
		}
		else if (ItemInventory.Instance.EquipSkill(idx, this.item))
		{
			Send_Msg_C_SetEquip send_Msg_C_SetEquip2 = new Send_Msg_C_SetEquip();
			send_Msg_C_SetEquip2.item_id = this.item.Key;
			send_Msg_C_SetEquip2.pos = (int)this.item.MainSlot;
			send_Msg_C_SetEquip2.main_attr_type = this.item.GetMainAttrType();
			send_Msg_C_SetEquip2.main_attr_value = this.item.GetMainAttrValue();
			GameContext.LoginNetwork.Send(send_Msg_C_SetEquip2);
			ItemInventory.Instance.SortItem();
			EventDispatcher.Instance.FireEvent(true, "EVENT_UpdateEquipState");
			base.gameObject.SetActive(false);
			GameContext.Options.SaveGameInfo();
		}
		else
		{
			MessagePopup.SimpleMsg("#MSG_EQUIPSAMESKILL", true);
		}
	}

	/// <summary>
	/// Item composition skips the event-item guard. It opens the composition panel only for
	/// inventory items, and closes this panel in either case once the lock check passes.
	/// </summary>
	public void OnClickItemCompositionBtn()
	{
		SoundManager.Instance.PlaySND("ButtonClick", 0f);
		if (this.IsTestItem())
		{
			return;
		}
		if (!GameContext.ClientHandler.IsLobbyMode())
		{
			MessagePopup.SimpleMsg("#MSG_CANT_INGAME", true);
			return;
		}
		if (this.item == null)
		{
			return;
		}
		if (this.item.IsLocked)
		{
			MessagePopup.SimpleMsg("#MSG_ITS_LOCK", true);
			return;
		}
		if (this.item.IsInventoryItem)
		{
			EventDispatcher.Instance.FireEvent(false, "EVENT_OpenItemCompositionPanel", this.item);
		}
		base.gameObject.SetActive(false);
	}

	/// <summary>
	/// Revive needs the lobby, RewardStage of at least 140 and ChatLevel of at least 51, and an
	/// unequipped, unlocked grade-4 item.
	/// </summary>
	public void OnClickItemReviveBtn()
	{
		SoundManager.Instance.PlaySND("ButtonClick", 0f);
		if (this.IsTestItem())
		{
			return;
		}
		if (this.IsEventItem())
		{
			return;
		}
		if (!GameContext.ClientHandler.IsLobbyMode())
		{
			MessagePopup.SimpleMsg("#MSG_CANT_INGAME", true);
			return;
		}
		if (GameContext.Options.RewardStage < 140 || GameContext.Options.ChatLevel < 51)
		{
			MessagePopup.SimpleMsg("#MSG_ITEMUPGRADE_DUNGEONLEVEL", true);
			return;
		}
		if (this.item == null || this.item.IsEquipped || this.item.IsLocked || this.item.Grade != 4)
		{
			return;
		}
		EventDispatcher.Instance.FireEvent(false, "EVENT_OpenItemRevivePanel", this.item);
		base.gameObject.SetActive(false);
	}

	/// <summary>
	/// Removes the same handlers OnEnable added. Clearing item stops a later refresh or click from
	/// acting on an item shown earlier.
	/// </summary>
	private void OnDisable()
	{
		if (this.Mode == ItemDetailPanel.DetailMode.Inventory)
		{
			EventDispatcher.Instance.RemoveListener("EVENT_UpdateEquipState", new VoidCallback(this.OnUpdateEquipState));
			EventDispatcher.Instance.RemoveListener("EVENT_UpdateInventory", new VoidCallback(this.OnUpdateInventory));
			EventDispatcher.Instance.RemoveListener("EVENT_UpdateItemDetail", new VoidCallback(this.OnUpdateItemDetail));
			EventDispatcher.Instance.RemoveListener("EVENT_NotifyCopyItemInfo", new VoidCallback(this.OnNotifyCopyItemInfo));
			EventDispatcher.Instance.RemoveListener("EVENT_NotifyCompareStats", new ValueCallback<object>(this.OnNotifyCompareStats));
		}
		this.item = null;
	}

	/// <summary>
	/// Used by the standalone modes. GuideBook receives an entry kind and the matching definition,
	/// and Chat receives the item plus an optional second value that makes the view interactive.
	/// Other modes ignore it.
	/// </summary>
	public override void OnParam(object param1, object param2, object param3)
	{
		if (this.Mode == ItemDetailPanel.DetailMode.GuideBook)
		{
			ItemEntryView.EntryKind entryKind = (ItemEntryView.EntryKind)((int)param1);
			if (entryKind == ItemEntryView.EntryKind.Item)
			{
				ItemData data = (ItemData)param2;
				this.SetInfo(data);
			}
			else
			{
				CharacterStats skill = (CharacterStats)param2;
				this.SetInfo(skill);
			}
		}
		else if (this.Mode == ItemDetailPanel.DetailMode.Chat)
		{
			this.isInteractive = (param2 != null);
			ItemInventory.Item chatItem = (ItemInventory.Item)param1;
			this.SetInfo(chatItem, false);
		}
	}

	/// <summary>
	/// Guide-book version of the skill text. It uses the definition's values after GetSkillParam
	/// with no per-item bonus added, but the part list and advantage line follow the same rules as
	/// the owned-skill version.
	/// </summary>
	private void SetSkillDesc(CharacterStats skill)
	{
		float num = skill.Attack;
		float num2 = skill.Armor;
		float num3 = 0f;
		float num4 = 0f;
		GameDataTables.Instance.GetSkillParam(skill.Tooltip, ref num, ref num2, ref num3, ref num4);
		string text = GameContext.GetLocalizeString(skill.Animation);
		text = text.Replace("[damage]", num.ToString("#0%"));
		text = text.Replace("[duration]", num2.ToString("#0.#"));
		text = text.Replace("[buffdamage]", num3.ToString("#0%"));
		text = text.Replace("[buffduration]", num4.ToString("#0.#"));
		this.SkillDescLabel.Text = text;
		string text2 = string.Empty;
		if (0 < skill.Rank)
		{
			if (0 < (1 & skill.Rank))
			{
				text2 = text2 + ((0 < text2.Length) ? ", " : string.Empty) + GameContext.GetLocalizeString("#ITEM_PARTS_STAFF");
			}
			if (0 < (2 & skill.Rank))
			{
				text2 = text2 + ((0 < text2.Length) ? ", " : string.Empty) + GameContext.GetLocalizeString("#ITEM_PARTS_SWORD");
			}
			if (0 < (4 & skill.Rank))
			{
				text2 = text2 + ((0 < text2.Length) ? ", " : string.Empty) + GameContext.GetLocalizeString("#ITEM_PARTS_BOW");
			}
			if (skill.Name.CompareTo("heal") == 0 || skill.Name.CompareTo("dotheal") == 0)
			{
				UILabel descLabel = this.SkillDescLabel;
				string current = descLabel.Text;
				descLabel.Text = string.Concat(new string[]
				{
					current,
					"\n\n[00FF00FF]",
					text2,
					" ",
					string.Format(GameContext.GetLocalizeString("#SKILLDESC_ADVANTAGEHEAL"), skill.Height.ToString("#0%")),
					"[-]"
				});
			}
			else if (skill.Name.CompareTo("skeleton") == 0)
			{
				UILabel descLabel = this.SkillDescLabel;
				string current = descLabel.Text;
				descLabel.Text = string.Concat(new string[]
				{
					current,
					"\n\n[00FF00FF]",
					text2,
					" ",
					string.Format(GameContext.GetLocalizeString("#SKILLDESC_ADVANTAGESKELETON"), skill.Height.ToString("#0%")),
					"[-]"
				});
			}
			else
			{
				UILabel descLabel = this.SkillDescLabel;
				string current = descLabel.Text;
				descLabel.Text = string.Concat(new string[]
				{
					current,
					"\n\n[00FF00FF]",
					text2,
					" ",
					string.Format(GameContext.GetLocalizeString("#SKILLDESC_ADVANTAGE"), skill.Height.ToString("#0%")),
					"[-]"
				});
			}
		}
	}

	/// <summary>
	/// Writes the four sub-attribute labels and, from grade 4 up, the legend attribute into index
	/// 4. Missing attributes or a non-positive Amount leave the label empty.
	/// </summary>
	private void UpdateBaseAttr()
	{
		if (this.item == null)
		{
			return;
		}
		if (this.item.IsInventoryItem)
		{
			ItemInventory.EquipmentItem equipmentItem = this.item as ItemInventory.EquipmentItem;
			if (equipmentItem == null)
			{
				return;
			}
			for (int i = 0; i < 4; i++)
			{
				if (equipmentItem.SubAttrs[i] == null || equipmentItem.SubAttrs[i].Amount <= 0)
				{
					this.AttrLabels[i].Text = string.Empty;
				}
				else
				{
					this.AttrLabels[i].Text = equipmentItem.GetAttrString(i, this.showTip);
				}
			}
			if (4 <= equipmentItem.Grade)
			{
				if (equipmentItem.LegendAttrs[0] == null || equipmentItem.LegendAttrs[0].Amount <= 0)
				{
					this.AttrLabels[4].Text = string.Empty;
				}
				else
				{
					this.AttrLabels[4].Text = equipmentItem.GetLegendAttrString(this.showTip);
				}
			}
			else
			{
				this.AttrLabels[4].Text = string.Empty;
			}
		}
	}

	/// <summary>
	/// Equips into skill slot index 0, with the same lobby or training-ground check as the other
	/// slot buttons.
	/// </summary>
	public void OnClickSkill1()
	{
		SoundManager.Instance.PlaySND("Weapon", 0f);
		if (!GameContext.ClientHandler.IsLobbyMode() && !GameContext.ClientHandler.IsTrainingGround())
		{
			MessagePopup.SimpleMsg("#MSG_CANT_INGAME", true);
			return;
		}
		this.OnClickSkillEquip(0);
	}

	private void OnUpdateItemDetail()
	{
		this.UpdateState();
	}

	/// <summary>
	/// Common fill path for owned items. item and noImprove must be set before SetForm because it
	/// reads them, and UpdateState runs last so layout follows the new content.
	/// </summary>
	private void _SetInfo(ItemInventory.Item newItem, bool noImp)
	{
		this.item = newItem;
		this.noImprove = noImp;
		this.SetForm();
		this.IconSprite.SpriteName = newItem.DisplayName;
		this.IconSprite.TintColor = newItem.GetIconColor();
		this.NameLabel.Text = newItem.GetDisplayName();
		this.PartsLabel.Text = newItem.GetPartsName();
		this.attrViewMode = ItemDetailPanel.AttrViewMode.Base;
		if (newItem.IsInventoryItem)
		{
			ItemInventory.EquipmentItem equipmentItem = (ItemInventory.EquipmentItem)newItem;
			this.GradeLabel.Text = GameDataTables.Instance.GetGradeName((int)newItem.Grade);
			this.GradeSprite.TintColor = GameDataTables.Instance.GetGradeColor((int)newItem.Grade);
			this.NameLabel.TintColor = this.GradeSprite.TintColor;
			this.GradeLabel.TintColor = this.GradeSprite.TintColor;
			this.MainAttrLabel.Text = newItem.GetMainAttrName();
			this.MainAttrValueLabel.Text = newItem.GetMainAttrValueString();
			this.MainAttrValueLabel.TintColor = newItem.GetMainAttrValueColor();
			this.UpdateBaseAttr();
			this.hasExtraAttr = false;
			// Belts show their extra attribute only at grade 4; other items show it whenever
			// Rarity is positive.
			if (!equipmentItem.IsBelt() || (equipmentItem.IsBelt() && equipmentItem.Grade == 4))
			{
				if (0 < equipmentItem.Info.Rarity)
				{
					this.hasExtraAttr = true;
					this.ExtraAttrLabel.Text = GameContext.GetLocalizeString(equipmentItem.Info.Description);
				}
			}
			// With noImp the extra text is cleared, and its tint is left as it was.
			if (noImp)
			{
				this.ExtraLabel.Text = string.Empty;
			}
			else
			{
				this.ExtraLabel.Text = GameContext.GetLocalizeString(equipmentItem.Info.ModelPath);
				if (equipmentItem.IsPremium || equipmentItem.Info.IsEquipped)
				{
					this.ExtraLabel.TintColor = Color.white;
				}
				else
				{
					this.ExtraLabel.TintColor = GameDataTables.TanColor;
				}
			}
		}
		else if (newItem.IsStackable2)
		{
			ItemInventory.MaterialItem materialItem = (ItemInventory.MaterialItem)newItem;
			this.GradeLabel.Text = GameDataTables.Instance.GetGradeName((int)newItem.Grade);
			this.GradeSprite.TintColor = GameDataTables.Instance.GetGradeColor((int)newItem.Grade);
			this.NameLabel.TintColor = this.GradeSprite.TintColor;
			this.GradeLabel.TintColor = this.GradeSprite.TintColor;
			this.MainAttrLabel.Text = GameContext.GetLocalizeString("#MATERIALDESC_THUMBNAIL_NORMAL");
			this.MainAttrValueLabel.Text = materialItem.Durability.ToString("#,0");
			this.MainAttrValueLabel.TintColor = Color.white;
			this.RequireLabelA.Text = GameContext.GetLocalizeString(materialItem.Definition.Description);
			this.RequireLabelB.Text = GameContext.GetLocalizeString(materialItem.Definition.ModelPath);
			this.hasExtraAttr = false;
			// Materials cannot be improved, so every action button will be hidden whatever noImp
			// was.
			this.noImprove = true;
		}
		else
		{
			ItemInventory.SkillItem skillItem = (ItemInventory.SkillItem)newItem;
			this.GradeLabel.Text = GameContext.GetLocalizeString("#SKILLDESC_THUMBNAIL_LEVEL") + " " + skillItem.Grade2.ToString("#0");
			this.GradeSprite.TintColor = GameDataTables.Instance.GetLevelColor((int)skillItem.Grade2);
			this.NameLabel.TintColor = this.GradeSprite.TintColor;
			this.GradeLabel.TintColor = this.GradeSprite.TintColor;
			this.MainAttrLabel.Text = GameContext.GetLocalizeString(skillItem.Data.Model);
			UILabel attrLabel = this.MainAttrLabel;
			// Owned skills take their cooldown from CalcUnitRemainder, while guide entries use the
			// definition's Defense.
			attrLabel.Text = attrLabel.Text + "\n" + string.Format(GameContext.GetLocalizeString("#SKILLDESC_THUMBNAIL_COOLTIME"), skillItem.CalcUnitRemainder);
			this.hasExtraAttr = false;
			this.SetSkillDesc(skillItem);
		}
		this.UpdateState();
	}

	/// <summary>
	/// Standalone modes use Hide. Embedded ones deactivate, end any stat comparison, and in
	/// Inventory mode report a lock change to listeners.
	/// </summary>
	public void OnClickCloseBtn()
	{
		SoundManager.Instance.PlaySND("ButtonClick", 0f);
		if (this.Mode == ItemDetailPanel.DetailMode.GuideBook || this.Mode == ItemDetailPanel.DetailMode.Chat)
		{
			this.Hide();
		}
		else
		{
			base.gameObject.SetActive(false);
			if (this.isComparingStats)
			{
				EventDispatcher.Instance.FireEvent(false, "EVENT_NotifyCompareStats", false);
			}
			if (this.Mode == ItemDetailPanel.DetailMode.Inventory && this.isChanged)
			{
				EventDispatcher.Instance.FireEvent(true, "EVENT_NotifyCloseItemDetail");
			}
		}
	}

	private void OnAskSkillSellResult(int result)
	{
		if (result == 1)
		{
			this._SellSkill();
		}
	}

	/// <summary>
	/// Reuses the panel for collection comparison and also switches Mode, so UpdateState takes the
	/// collection branches. The name gains a suffix telling which side the item comes from, and
	/// noImprove is left unchanged.
	/// </summary>
	public void SetInfoForCollection(ItemInventory.Item newItem, ItemDetailPanel.DetailMode mode)
	{
		this.item = newItem;
		this.Mode = mode;
		this.SetForm();
		this.IconSprite.SpriteName = newItem.DisplayName;
		this.IconSprite.TintColor = newItem.GetIconColor();
		this.NameLabel.Text = newItem.GetDisplayName();
		if (mode == ItemDetailPanel.DetailMode.ItemInInventory)
		{
			this.NameLabel.Text = this.NameLabel.Text + " (" + GameContext.GetLocalizeString("#BTNNAME_INVENTORY") + ")";
		}
		else if (mode == ItemDetailPanel.DetailMode.ItemInCollection)
		{
			this.NameLabel.Text = this.NameLabel.Text + " (" + GameContext.GetLocalizeString("#BTNNAME_COLLECTION") + ")";
		}
		this.attrViewMode = ItemDetailPanel.AttrViewMode.Base;
		if (newItem.IsInventoryItem)
		{
			ItemInventory.EquipmentItem equipmentItem = (ItemInventory.EquipmentItem)newItem;
			this.GradeLabel.Text = GameDataTables.Instance.GetGradeName((int)newItem.Grade);
			this.GradeSprite.TintColor = GameDataTables.Instance.GetGradeColor((int)newItem.Grade);
			this.NameLabel.TintColor = this.GradeSprite.TintColor;
			this.GradeLabel.TintColor = this.GradeSprite.TintColor;
			this.MainAttrLabel.Text = newItem.GetMainAttrName();
			this.MainAttrValueLabel.Text = newItem.GetMainAttrValueString();
			this.MainAttrValueLabel.TintColor = newItem.GetMainAttrValueColor();
			this.UpdateBaseAttr();
		}
		else
		{
			ItemInventory.SkillItem skillItem = (ItemInventory.SkillItem)newItem;
			this.GradeLabel.Text = GameContext.GetLocalizeString("#SKILLDESC_THUMBNAIL_LEVEL") + " " + skillItem.Grade2.ToString("#0");
			this.GradeSprite.TintColor = GameDataTables.Instance.GetLevelColor((int)skillItem.Grade2);
			this.NameLabel.TintColor = this.GradeSprite.TintColor;
			this.GradeLabel.TintColor = this.GradeSprite.TintColor;
			this.MainAttrLabel.Text = GameContext.GetLocalizeString(skillItem.Data.Model);
			UILabel attrLabel = this.MainAttrLabel;
			attrLabel.Text = attrLabel.Text + "\n" + string.Format(GameContext.GetLocalizeString("#SKILLDESC_THUMBNAIL_COOLTIME"), skillItem.CalcUnitRemainder);
		}
		this.UpdateState();
	}

	/// <summary>
	/// Per-mode layout first, then a rule for play outside the lobby. GuideBook forces its action
	/// button on and Chat hides it. Inventory, Chest and ItemMaker lose every action button, and in
	/// the training ground equipment gets ActionButton back while tradeable non-equipment gets
	/// upgrade, sell and link back.
	/// </summary>
	public void UpdateState()
	{
		switch (this.Mode)
		{
		case ItemDetailPanel.DetailMode.Inventory:
			this.UpdateInventory();
			break;
		case ItemDetailPanel.DetailMode.Chest:
			this.UpdateChest();
			break;
		case ItemDetailPanel.DetailMode.GuideBook:
			this.UpdateGuideBook();
			break;
		case ItemDetailPanel.DetailMode.Chat:
			this.UpdateChat();
			break;
		case ItemDetailPanel.DetailMode.ItemMaker:
			this.UpdateItemMaker();
			break;
		case ItemDetailPanel.DetailMode.ItemInInventory:
			this.UpdateItemInInven();
			break;
		case ItemDetailPanel.DetailMode.ItemInCollection:
			this.UpdateItemInCollection();
			break;
		}
		if (!GameContext.ClientHandler.IsLobbyMode())
		{
			if (this.Mode == ItemDetailPanel.DetailMode.GuideBook)
			{
				this.ActionButton.SetActive(true);
			}
			else if (this.Mode != ItemDetailPanel.DetailMode.ItemInInventory && this.Mode != ItemDetailPanel.DetailMode.ItemInCollection)
			{
				if (this.Mode == ItemDetailPanel.DetailMode.Chat)
				{
					this.ActionButton.SetActive(false);
				}
				else if (null != this.ActionButton)
				{
					this.ActionButton.SetActive(false);
					this.UpgradeButton.SetActive(false);
					this.SellButton.SetActive(false);
					this.LinkButton.SetActive(false);
					this.EquipButton.SetActive(false);
					this.ReinforceButton.SetActive(false);
					this.ReviveButton.SetActive(false);
					this.ExtractButton.SetActive(false);
					this.UnequipButton.SetActive(false);
					this.CraftButton.SetActive(false);
					this.QuenchButton.SetActive(false);
					this.TouchButton.SetActive(false);
					if (null != this.ReviveOptionButton)
					{
						this.ReviveOptionButton.SetActive(false);
					}
					if (null != this.ExtraButton)
					{
						this.ExtraButton.SetActive(false);
					}
					if (null != this.TouchExtraButton)
					{
						this.TouchExtraButton.SetActive(false);
					}
					if (this.item != null)
					{
						if (GameContext.ClientHandler.IsTrainingGround())
						{
							if (this.item.IsInventoryItem)
							{
								this.ActionButton.SetActive(true);
							}
							else if (this.item.IsTradeable)
							{
								this.UpgradeButton.SetActive(true);
								this.SellButton.SetActive(true);
								this.LinkButton.SetActive(true);
							}
						}
					}
				}
			}
		}
		else if (null != this.CompositionButton)
		{
			this.CompositionButton.SetActive(!this.noImprove);
		}
	}

	/// <summary>
	/// Inventory comparison view closes itself if the item or skill is no longer owned, and
	/// otherwise offers no action.
	/// </summary>
	private void UpdateItemInInven()
	{
		if (this.item == null)
		{
			return;
		}
		if (this.item.IsInventoryItem)
		{
			if (!ItemInventory.Instance.HasItem(this.item))
			{
				base.gameObject.SetActive(false);
				return;
			}
			this.ActionButton.SetActive(false);
			this.UpdateAttr();
		}
		else
		{
			if (!ItemInventory.Instance.HasSkill(this.item))
			{
				base.gameObject.SetActive(false);
				return;
			}
			this.ActionButton.SetActive(false);
		}
	}

	/// <summary>
	/// Base panel registration runs only for standalone modes, matching OnDestroy.
	/// </summary>
	public override void Awake()
	{
		if (this.Mode == ItemDetailPanel.DetailMode.GuideBook || this.Mode == ItemDetailPanel.DetailMode.Chat)
		{
			base.Awake();
		}
	}

	/// <summary>
	/// Mirror of SetInfo(Item): the panel goes on the left and the side root on the right. SideRoot
	/// is used here without the null check that SetInfo has.
	/// </summary>
	public void SetInfoForLeftPos(ItemInventory.Item newItem, bool noImp = false)
	{
		this.PanelRoot.transform.localPosition = new Vector3(26f, -25f, 0f);
		this.SideRoot.transform.localPosition = new Vector3(564f, -25f, 0f);
		this._SetInfo(newItem, noImp);
	}
}
