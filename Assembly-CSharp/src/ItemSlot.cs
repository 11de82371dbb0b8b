using UnityEngine;

public class ItemSlot : MonoBehaviour
{
	/// <summary>
	/// Selects the branch taken by UpdateState, OnClickItem and CheckCost; Init and InitChest
	/// overwrite it, so set it through them rather than directly.
	/// </summary>
	public SlotKind Kind;

	public UISprite Icon;
	public UISprite GradeFrame;
	public UILabel NameLabel;
	public UISprite NewBadge;
	public UISprite TopBadge;
	public UISprite SelectedMark;
	public UISprite BottomBadge;

	/// <summary>
	/// Index-bound kinds overwrite this on every UpdateState, collection slots get it from
	/// SetItemInfo/SetSkillInfo, and null means the slot is empty.
	/// </summary>
	private ItemInventory.Item mItemInfo;
	/// <summary>
	/// Only one of these two table rows is read, chosen by mIsItem, and only when a collection slot
	/// has no item to show.
	/// </summary>
	private ItemData mItemData;
	private CharacterStats mCharacterStats;
	/// <summary>
	/// -1 means not bound to an inventory position; the index-bound branches of UpdateState then
	/// return without touching any widget.
	/// </summary>
	private int mCachedIndex = -1;
	/// <summary>
	/// Localization key chosen by the chest branch of UpdateState and read by OnClickItem to
	/// caption the purchase popups.
	/// </summary>
	private string mstrChestLocal = string.Empty;
	/// <summary>
	/// Reset to 0 on each chest redraw; a zero price means that currency is not used, which
	/// CheckCost treats as a failure.
	/// </summary>
	private ProtectedInt mGoldPrice = new ProtectedInt(0);
	private ProtectedInt mGemPrice = new ProtectedInt(0);
	/// <summary>
	/// True selects mItemData, the item atlas and IconName; false selects mCharacterStats, the
	/// skill atlas and Title.
	/// </summary>
	private bool mIsItem = true;

	void OnEnable()
	{
		// Both update events lead to a full redraw; every listener added here is removed in
		// OnDisable, so inactive slots receive no events.
		EventDispatcher.Instance.AddListener("EVENT_UpdateEquipState", OnUpdateEquipState);
		EventDispatcher.Instance.AddListener("EVENT_UpdateStateInvenItem", OnUpdateEquipState);
		EventDispatcher.Instance.AddListener("EVENT_SelectItemInInven", OnSelectItemInInven);
		EventDispatcher.Instance.AddListener("EVENT_UpdateItemCheck", OnUpdateItemCheck);
	}

	void OnDisable()
	{
		EventDispatcher.Instance.RemoveListener("EVENT_UpdateEquipState", OnUpdateEquipState);
		EventDispatcher.Instance.RemoveListener("EVENT_UpdateStateInvenItem", OnUpdateEquipState);
		EventDispatcher.Instance.RemoveListener("EVENT_SelectItemInInven", OnSelectItemInInven);
		EventDispatcher.Instance.RemoveListener("EVENT_UpdateItemCheck", OnUpdateItemCheck);

		// Cleared for index-bound slots so a disabled slot holds no stale item; index-driven kinds
		// refetch it from ItemInventory on the next UpdateState.
		if (mCachedIndex >= 0)
			mItemInfo = null;
	}

	public void InitChest(SlotKind ctType)
	{
		this.Kind = ctType;
		// Depth grows with the enum value, e.g. Chest_ByGem_Skill (13) gets depth 39.
		this.GetComponent<UISprite>().Depth = (int)ctType * 3;
		UpdateState();
	}

	/// <summary>
	/// The index is stored before UpdateState because the index-bound branches read it to fetch the
	/// item.
	/// </summary>
	public void Init(int nCashedIndex, SlotKind ctType = SlotKind.Chest_Default)
	{
		this.Kind = ctType;
		mCachedIndex = nCashedIndex;

		if (Kind != SlotKind.Chest_Making)
		{
			// Index 0 gets depth 60 and each later slot 3 more, keeping inventory slots above
			// every chest depth (at most 46 * 3 = 138 only for kinds past 20, which Init
			// does not use as index). Chest_Making keeps the prefab depth.
			this.GetComponent<UISprite>().Depth = (nCashedIndex + 20) * 3;
		}

		UpdateState();
	}

	public void SetItemInfo(int nId, ItemInventory.Item itemInfo)
	{
		mIsItem = true;
		// A failed lookup leaves mItemData null, which makes UpdateState_Collection hide the slot
		// when no item is set either.
		GameDataTables.Instance.ItemsById.TryGetValue(nId, out mItemData);
		mItemInfo = itemInfo;
		UpdateState();
	}

	public void SetSkillInfo(int nId, ItemInventory.Item itemInfo)
	{
		mIsItem = false;
		// Skill entries come from EquipmentById; UpdateState_Collection uses the row's Title as
		// the icon sprite name.
		GameDataTables.Instance.EquipmentById.TryGetValue(nId, out mCharacterStats);
		mItemInfo = itemInfo;
		UpdateState();
	}

	public void UpdateInventory()
	{
		UpdateState();
	}

	public int GoldPrice
	{
		get {return mGoldPrice.Value;}
		set {mGoldPrice.Value = value;}
	}

	public int GemPrice
	{
		get {return mGemPrice.Value;}
		set {mGemPrice.Value = value;}
	}

	public ItemInventory.Item CurrentItem
	{
		get {return mItemInfo;}
	}

	void OnUpdateEquipState()
	{
		UpdateState();
	}

	/// <summary>
	/// Loads either the item or the skill atlas and sizes Icon to 76 or 85 pixels; if the load
	/// returns null the atlas is left as is, but the size still changes.
	/// </summary>
	void ChangeAtlas(bool bIsItem)
	{
		if(bIsItem)
		{
			GameObject objItemAtlas = ResourceLoader.Instance.Load<GameObject>("Atlas/Atlas_Items", true);
			if(null != objItemAtlas)
			{
				Icon.Atlas = objItemAtlas.GetComponent <UIAtlas>();
			}
			Icon.Width = 76;
			Icon.Height = 76;
		}
		else
		{
			GameObject objSkillAtlas = ResourceLoader.Instance.Load<GameObject>("Atlas/Atlas_Skills", true);
			if(null != objSkillAtlas)
			{
				Icon.Atlas = objSkillAtlas.GetComponent <UIAtlas>();
			}
			Icon.Width = 85;
			Icon.Height = 85;
		}
	}

	/// <summary>
	/// Redraws every widget from the current Kind, index and item; it runs on Init, on the setters
	/// and on each update event.
	/// </summary>
	void UpdateState()
	{
		if (Kind == SlotKind.Chest_Default)
		{
			// Returning here leaves whatever the widgets already showed.
			if (mCachedIndex < 0)
				return;

			mItemInfo = ItemInventory.Instance.GetSortedItem(mCachedIndex);
			// An index past the end of the sorted list gives null, and all overlays are hidden so
			// the slot appears empty.
			if (null == mItemInfo)
			{
				Icon.gameObject.SetActive(false);
				NameLabel.gameObject.SetActive(false);
				NewBadge.gameObject.SetActive(false);
				TopBadge.gameObject.SetActive(false);
				SelectedMark.gameObject.SetActive(false);
				BottomBadge.gameObject.SetActive(false);
				return;
			}

			// Inventory and IsStackable2 items use the item atlas, a grade-colored frame and a
			// white name; others use the skill atlas and tint both the frame and the name with the
			// level color.
			ChangeAtlas(mItemInfo.IsInventoryItem || mItemInfo.IsStackable2);
			SelectedMark.gameObject.SetActive(mItemInfo.IsMarked);

			if (mItemInfo.IsInventoryItem || mItemInfo.IsStackable2)
			{
				GradeFrame.Color = GameDataTables.Instance.GetGradeColor(mItemInfo.Grade);
				NameLabel.Color = Color.white;
			}
			else
			{
				GradeFrame.Color = GameDataTables.Instance.GetLevelColor(mItemInfo.Grade2);
				NameLabel.Color = GradeFrame.Color;
			}

			Icon.SpriteName = mItemInfo.DisplayName;
			Icon.Color = mItemInfo.GetIconColor();
			Icon.gameObject.SetActive(true);

			NameLabel.Text = mItemInfo.GetMainThumbnailWithBBCode();
			NameLabel.gameObject.SetActive(true);

			// HasEquipment is tested first, so a white badge wins over the gray IsEquipped badge
			// when both hold.
			if (mItemInfo.HasEquipment)
			{
				NewBadge.gameObject.SetActive(true);
				NewBadge.Color = Color.white;
			}
			else if (mItemInfo.IsEquipped)
			{
				NewBadge.gameObject.SetActive(true);
				NewBadge.Color = Color.gray;
			}
			else
			{
				NewBadge.gameObject.SetActive(false);
			}

			TopBadge.gameObject.SetActive(mItemInfo.IsNew);
			BottomBadge.gameObject.SetActive(mItemInfo.IsLocked);
		}
		else if (Kind == SlotKind.Alchemy)
		{
			// Same drawing as Chest_Default, except that ChangeAtlas is never called, so Icon
			// keeps its current atlas and the frame always uses the grade color.
			if (mCachedIndex < 0)
				return;

			mItemInfo = ItemInventory.Instance.GetSortedItem(mCachedIndex);
			if (null == mItemInfo)
			{
				Icon.gameObject.SetActive(false);
				NameLabel.gameObject.SetActive(false);
				NewBadge.gameObject.SetActive(false);
				TopBadge.gameObject.SetActive(false);
				SelectedMark.gameObject.SetActive(false);
				BottomBadge.gameObject.SetActive(false);
				return;
			}
			SelectedMark.gameObject.SetActive(mItemInfo.IsMarked);

			GradeFrame.Color = GameDataTables.Instance.GetGradeColor(mItemInfo.Grade);
			NameLabel.Color = Color.white;

			Icon.SpriteName = mItemInfo.DisplayName;
			Icon.Color = mItemInfo.GetIconColor();
			Icon.gameObject.SetActive(true);

			NameLabel.Text = mItemInfo.GetMainThumbnailWithBBCode();
			NameLabel.gameObject.SetActive(true);

			if (mItemInfo.HasEquipment)
			{
				this.NewBadge.gameObject.SetActive(true);
				this.NewBadge.Color = Color.white;
			}
			else if (mItemInfo.IsEquipped)
			{
				this.NewBadge.gameObject.SetActive(true);
				this.NewBadge.Color = Color.gray;
			}
			else
			{
				this.NewBadge.gameObject.SetActive(false);
			}

			TopBadge.gameObject.SetActive(mItemInfo.IsNew);
			BottomBadge.gameObject.SetActive(mItemInfo.IsLocked);
		}
		else if (Kind == SlotKind.Chest_Collection)
		{
			this.UpdateState_Collection();
		}
		else if(Kind == SlotKind.Chest_Making)
		{
			// Drawing is delegated to UpdateState_Collection, which hides SelectedMark, so the
			// mark is turned back on afterwards for marked items.
			if (mCachedIndex < 0)
				return;

			mItemInfo = ItemInventory.Instance.GetSortedItem(mCachedIndex);
			if (null == mItemInfo)
			{
				Icon.gameObject.SetActive(false);
				NameLabel.gameObject.SetActive(false);
				SelectedMark.gameObject.SetActive(false);
				BottomBadge.gameObject.SetActive(false);
				return;
			}
			else
			{
				this.UpdateState_Collection();

				if(mItemInfo.IsMarked)
				{
					this.SelectedMark.gameObject.SetActive(true);
				}
			}
		}
		else
		{
			// Chest branch: the item atlas is applied, all overlays except the icon are hidden,
			// and the switch picks sprite, price and caption key.
			GameObject objItemAtlas = ResourceLoader.Instance.Load<GameObject>("Atlas/Atlas_Items", true);
			if (null != objItemAtlas)
			{
				Icon.Atlas = objItemAtlas.GetComponent<UIAtlas>();
				Icon.Width = 76;
				Icon.Height = 76;
			}

			// Every chest kind uses the frame color of grade 4.
			GradeFrame.Color = GameDataTables.Instance.GetGradeColor(4);

			Icon.gameObject.SetActive(true);
			NameLabel.gameObject.SetActive(false);
			NewBadge.gameObject.SetActive(false);
			TopBadge.gameObject.SetActive(false);
			SelectedMark.gameObject.SetActive(false);
			BottomBadge.gameObject.SetActive(false);

			// Prices are cleared before the switch so that a slot re-initialized with another Kind
			// keeps no old price; kinds without a case end with both at 0.
			GoldPrice = 0;
			GemPrice = 0;

			switch (Kind)
			{
			case SlotKind.Chest_ForMakeWeapon:
				{
					this.Icon.SpriteName = "chest_default";
					// Gold chests cost 5000; in OnClickItem this becomes Amount 50000 and Bonus
					// 5000 for the pick popup.
					GoldPrice = 5000;
					mstrChestLocal = "#CHESTNAME_WEAPONBYGOLD";
				}
				break;
			case SlotKind.Chest_ByGem_Weapon:
				{
					this.Icon.SpriteName = "chest_weapon";
					// Gem chests cost 200, 300 or 500; a 300 gem chest gives Amount 3000 and Bonus
					// 300 in OnClickItem.
					GemPrice = 200;
					mstrChestLocal = "#CHESTNAME_WEAPONBYGEM";
				}
				break;
			case SlotKind.Chest_ByGem_Stuff:
				{
					this.Icon.SpriteName = "cheststaff";
					GemPrice = 300;
					mstrChestLocal = "#CHESTNAME_STAFFBYGEM";
				}
				break;
			case SlotKind.Chest_ByGem_Sword:
				{
					this.Icon.SpriteName = "chestsword";
					GemPrice = 300;
					mstrChestLocal = "#CHESTNAME_SWORDBYGEM";
				}
				break;
			case SlotKind.Chest_ByGem_Bow:
				{
					this.Icon.SpriteName = "chestbow";
					GemPrice = 300;
					mstrChestLocal = "#CHESTNAME_BOWBYGEM";
				}
				break;
			case SlotKind.Chest_ForMakeArmor:
				{
					this.Icon.SpriteName = "chest_default";
					GoldPrice = 5000;
					mstrChestLocal = "#CHESTNAME_PROTECTIVEGEARBYGOLD";
				}
				break;
			case SlotKind.Chest_ByGem_Armor:
				{
					this.Icon.SpriteName = "chest_protectivegear";
					GemPrice = 200;
					mstrChestLocal = "#CHESTNAME_PROTECTIVEGEARBYGEM";
				}
				break;
			case SlotKind.Chest_ByGem_Helm:
				{
					this.Icon.SpriteName = "chesthelm";
					GemPrice = 300;
					mstrChestLocal = "#CHESTNAME_HELMBYGEM";
				}
				break;
			case SlotKind.Chest_ByGem_Mantle:
				{
					this.Icon.SpriteName = "chestarmor";
					GemPrice = 300;
					mstrChestLocal = "#CHESTNAME_ARMORBYGEM";
				}
				break;
			case SlotKind.Chest_ByGem_Glove:
				{
					this.Icon.SpriteName = "chestglove";
					GemPrice = 300;
					mstrChestLocal = "#CHESTNAME_GLOVEBYGEM";
				}
				break;
			case SlotKind.Chest_ByGem_Boots:
				{
					this.Icon.SpriteName = "chestboots";
					GemPrice = 300;
					mstrChestLocal = "#CHESTNAME_BOOTSBYGEM";
				}
				break;
			case SlotKind.Chest_ByGem_Shield:
				{
					this.Icon.SpriteName = "chestshield";
					GemPrice = 300;
					mstrChestLocal = "#CHESTNAME_SHIELDBYGEM";
				}
				break;
			case SlotKind.Chest_ByGem_Skill:
				{
					// The skill chest is the only kind that OnClickItem sends through the yes/no
					// MsgPanel and OnAskResult.
					this.Icon.SpriteName = "chest_skill";
					GemPrice = 500;
					mstrChestLocal = "#CHESTNAME_SKILLBYGEM";
				}
				break;
			}
		}
	}

	/// <summary>
	/// Shows an item in full color when mItemInfo is set; otherwise it shows the table entry from
	/// SetItemInfo/SetSkillInfo as a dimmed placeholder.
	/// </summary>
	void UpdateState_Collection()
	{
		// These three are hidden first so that each path below starts from the same state; only
		// Icon is turned back on at the end.
		SelectedMark.gameObject.SetActive(false);
		NameLabel.gameObject.SetActive(false);
		Icon.gameObject.SetActive(false);

		if (null != mItemInfo)
		{
			ChangeAtlas(mItemInfo.IsInventoryItem || mItemInfo.IsStackable2);
			if (mItemInfo.IsInventoryItem || mItemInfo.IsStackable2)
			{
				GradeFrame.Color = GameDataTables.Instance.GetGradeColor(mItemInfo.Grade);
				NameLabel.Color = Color.white;
			}
			else
			{
				GradeFrame.Color = GameDataTables.Instance.GetLevelColor(mItemInfo.Grade2);
				NameLabel.Color = GradeFrame.Color;
			}

			BottomBadge.gameObject.SetActive(mItemInfo.IsLocked);

			Icon.SpriteName = mItemInfo.DisplayName;
			Icon.Color = mItemInfo.GetIconColor();
			NameLabel.Text = mItemInfo.GetMainThumbnailWithBBCode();
			NameLabel.gameObject.SetActive(true);
		}
		else
		{
			if( mIsItem )
			{
				if (null == mItemData)
				{
					// Deactivating the slot's own GameObject makes Unity call OnDisable, which
					// removes the dispatcher listeners; nothing in this class reactivates it.
					this.gameObject.SetActive(false);
					return;
				}
				ChangeAtlas(mIsItem);
				Icon.SpriteName = mItemData.IconName;
			}
			else
			{
				if (null == mCharacterStats)
				{
					this.gameObject.SetActive(false);
					return;
				}
				ChangeAtlas(mIsItem);
				Icon.SpriteName = mCharacterStats.Title;
			}

			BottomBadge.gameObject.SetActive(false);
			// Both frame and icon are drawn at 30% brightness, setting the placeholder apart from
			// slots that hold an item.
			GradeFrame.Color = new Color(0.3f, 0.3f, 0.3f);
			Icon.Color = new Color(0.3f, 0.3f, 0.3f);
		}

		Icon.gameObject.SetActive(true);
	}

	/// <summary>
	/// Ignores clicks on empty slots, plays a sound for the others, then routes the click by Kind.
	/// </summary>
	public void OnClickItem()
	{
		if (Kind == SlotKind.Chest_Default)
		{
			if (null == mItemInfo)
			{
				return;
			}

			SoundManager.Instance.PlaySND("Armor", 0f);

			// Sub-panel modes are tried in order, and only the first open one handles the click;
			// when SetSacrificeItem returns true the mark is refreshed from IsMarked.
			UiPanel panelForInventory = UiPanel.Manager.GetPanel("InventoryPanel");
			if(null != panelForInventory)
			{
				InventoryPanel inventoryPanel = (InventoryPanel) panelForInventory;
				if(inventoryPanel.ChangeAttrOpen)
				{
					if(inventoryPanel.ChangeAttrPanel.SetSacrificeItem(mItemInfo))
					{
						SelectedMark.gameObject.SetActive(mItemInfo.IsMarked);
					}

					return;
				}
				else if(inventoryPanel.CompositionOpen)
				{
					if(inventoryPanel.ItemCompositionPanel.SetSacrificeItem(mItemInfo))
					{
						SelectedMark.gameObject.SetActive(mItemInfo.IsMarked);
					}

					return;
				}
				else if(inventoryPanel.SkillUpOpen) // 스킬 강화
				{
					inventoryPanel.SetSkillUpPanel((ItemInventory.SkillItem)mItemInfo);
					return;
				}
				else if (inventoryPanel.SkillCompositionOpen)
				{
					if (inventoryPanel.SkillCompositionPanel.SetSacrificeItem(mItemInfo))
					{
						SelectedMark.gameObject.SetActive(mItemInfo.IsMarked);
					}

					return;
				}
				else if(inventoryPanel.ExtractionOpen)
				{
					if(inventoryPanel.ItemExtractionPanel.SetSacrificeItem(mItemInfo))
					{
						SelectedMark.gameObject.SetActive(mItemInfo.IsMarked);
					}

					return;
				}

				// In sell mode a click toggles the item's mark and reports the item, so the panel
				// can update its selection.
				if (inventoryPanel.SellPanel.activeSelf)
				{
					mItemInfo.IsMarked = !mItemInfo.IsMarked;
					SelectedMark.gameObject.SetActive(mItemInfo.IsMarked);
					inventoryPanel.OnUpdateSelectSell(mItemInfo);

					return;
				}
			}

			// Reached when there is no inventory panel or when none of its modes is open;
			// listeners open the item's detail view.
			EventDispatcher.Instance.FireEvent(true, "EVENT_OpenItemDetail", (object)mItemInfo);
		}
		else if (Kind == SlotKind.Alchemy)
		{
			if (null == mItemInfo)
			{
				return;
			}

			SoundManager.Instance.PlaySND("Armor", 0f);
			EventDispatcher.Instance.FireEvent(true, "EVENT_OpenItemDetailInItemMaker", (object)mItemInfo);
		}
		else if (Kind == SlotKind.Chest_Collection)
		{
			if (null == mItemInfo)
			{
				return;
			}

			SoundManager.Instance.PlaySND("Armor", 0f);
			EventDispatcher.Instance.FireEvent(true, "EVENT_ClickCollectionItem", (object)mItemInfo);
		}
		else if (Kind == SlotKind.Chest_Making)
		{
			if (null == mItemInfo)
			{
				return;
			}

			SoundManager.Instance.PlaySND("Armor", 0f);

			// With no open view, a click on a making slot only plays the sound and fires no event.
			UiPanel panelForMaking = UiPanel.Manager.GetPanel("MakingPanel");
			if (null != panelForMaking)
			{
				MakingPanel2 makingPanel = (MakingPanel2) panelForMaking;
				if (makingPanel.ExtractionOpen)
				{
					if (makingPanel.ExtractionView.SetSacrificeItem(mItemInfo))
					{
						SelectedMark.gameObject.SetActive(mItemInfo.IsMarked);
					}

					return;
				}
				if (makingPanel.ResultOpen)
				{
					if (makingPanel.ResultView.SetSacrificeItem(mItemInfo))
					{
						SelectedMark.gameObject.SetActive(mItemInfo.IsMarked);
					}

					return;
				}
				if (makingPanel.SetItemOpen)
				{
					if (makingPanel.SetItemView.SetSacrificeItem(mItemInfo))
					{
						SelectedMark.gameObject.SetActive(mItemInfo.IsMarked);
					}

					return;
				}
			}
		}
		else
		{
			// Chest kinds open a purchase popup after checking that the destination inventory has
			// room.
			SoundManager.Instance.PlaySND("Armor", 0f);

			string strQuestionMessage = string.Empty;
			if (Kind == SlotKind.Chest_ForMakeWeapon || Kind == SlotKind.Chest_ForMakeArmor)
			{
				strQuestionMessage = GameContext.GetLocalizeString("#MSG_RANDOMITEM_BY_GOLD");
			}
			else
			{
				strQuestionMessage = GameContext.GetLocalizeString("#MSG_RANDOMITEM_BY_GEM");
			}

			// The skill chest checks skill capacity instead of item capacity, and OnAskResult
			// completes the purchase when the popup answers.
			if (Kind == SlotKind.Chest_ByGem_Skill)
			{
				if (ItemInventory.Instance.IsSkillFull())
				{
					MessagePopup.SimpleMsg("#MSG_INVENTORY_IS_FULL", true);
					return;
				}

				strQuestionMessage = GameContext.GetLocalizeString("#MSG_RANDOMSKILLBOX");

				MessagePopup.MsgData sendPripData = new MessagePopup.MsgData();
				sendPripData.Kind = MessagePopup.MsgKind.Input;

				sendPripData.DetailName = Icon.SpriteName;
				sendPripData.DetailCount = GradeFrame.SpriteName;
				sendPripData.DetailText = GameContext.GetLocalizeString(mstrChestLocal);
				sendPripData.Text = strQuestionMessage;

				sendPripData.ButtonModeValue = MessagePopup.ButtonMode.YesNo;

				sendPripData.YesText = GameContext.GetLocalizeString("#YES");
				sendPripData.NoText = GameContext.GetLocalizeString("#NO");

				sendPripData.GemCost = GemPrice;
				sendPripData.GoldCost = GoldPrice;

				sendPripData.Callback = OnAskResult;

				UiPanel.Show("MsgPanel", sendPripData, null, null);
			}
			else
			{
				if (ItemInventory.Instance.IsFull())
				{
					MessagePopup.SimpleMsg("#MSG_INVENTORY_IS_FULL", true);
					return;
				}

				// Other chests go to PickMsgPanel with Multiple as the primary mode and Single as
				// the secondary one.
				RewardPanel.RewardEventArgs sendPripData = new RewardPanel.RewardEventArgs();

				sendPripData.Rarity = Kind;
				sendPripData.Id = Icon.SpriteName;
				sendPripData.Code = GradeFrame.SpriteName;
				sendPripData.Caption = GameContext.GetLocalizeString(mstrChestLocal);

				if (Kind == SlotKind.Chest_ForMakeWeapon || Kind == SlotKind.Chest_ForMakeArmor)
				{
					sendPripData.Title = GameContext.GetLocalizeString("#PICKMSGPANEL_MULTIPLEDESCBYGOLD");
					sendPripData.Subtitle = GameContext.GetLocalizeString("#PICKMSGPANEL_SINGLEDESCBYGOLD");
				}
				else
				{
					sendPripData.Title = GameContext.GetLocalizeString("#PICKMSGPANEL_MULTIPLEDESCBYGEM");
					sendPripData.Subtitle = GameContext.GetLocalizeString("#PICKMSGPANEL_SINGLEDESCBYGEM");
				}

				sendPripData.Slot = ChestPanel.OpenMode.Multiple;
				sendPripData.SecondarySlot = ChestPanel.OpenMode.Single;

				// The gem price is checked before the gold price; Kind and Cost are 1 for gems and
				// 0 for gold. When both prices are 0, these fields are left unset.
				if (0 < GemPrice)
				{
					sendPripData.Kind = 1;
					sendPripData.Amount = GemPrice * 10;

					sendPripData.Cost = 1;
					sendPripData.Bonus = GemPrice;
				}
				else if (0 < GoldPrice)
				{
					sendPripData.Kind = 0;
					sendPripData.Amount = GoldPrice * 10;

					sendPripData.Cost = 0;
					sendPripData.Bonus = GoldPrice;
				}

				UiPanel.Show("PickMsgPanel", sendPripData, null, null);
			}
		}
	}

	/// <summary>
	/// Spends only when the callback reports index 1 and CheckCost passes. It deducts the price,
	/// fires a money update, then opens RandomItemPanel with this Kind in Single mode.
	/// </summary>
	void OnAskResult(int nIndex)
	{
		if (1 == nIndex && true == CheckCost())
		{
			if (0 < GoldPrice)
			{
				GameContext.Options.CoinCount -= GoldPrice;
			}

			if (0 < GemPrice)
			{
				// Gem chests are paid from GemBalance, the same field CheckCost compares against
				// GemPrice.
				GameContext.Options.GemBalance -= GemPrice;
			}

			EventDispatcher.Instance.FireEvent(false, "EVENT_UpdateMoney");
			UiPanel.Show("RandomItemPanel", Kind, ChestPanel.OpenMode.Single, null);
		}
	}

	/// <summary>
	/// A purchase needs a positive price no larger than the balance, otherwise a message is shown
	/// and false returned; kinds not listed pass unchecked.
	/// </summary>
	bool CheckCost()
	{
		switch (Kind)
		{
			case SlotKind.Chest_ForMakeWeapon:
			case SlotKind.Chest_ForMakeArmor:
			{
				if (GameContext.Options.CoinCount < GoldPrice || 0 >= GoldPrice)
				{
					MessagePopup.SimpleMsg("#MSG_CHECK_GOLD", true);
					return false;
				}
			}
				break;

			case SlotKind.Chest_ByGem_Weapon:
			case SlotKind.Chest_ByGem_Stuff:
			case SlotKind.Chest_ByGem_Sword:
			case SlotKind.Chest_ByGem_Bow:
			case SlotKind.Chest_ByGem_Armor:
			case SlotKind.Chest_ByGem_Helm:
			case SlotKind.Chest_ByGem_Mantle:
			case SlotKind.Chest_ByGem_Glove:
			case SlotKind.Chest_ByGem_Boots:
			case SlotKind.Chest_ByGem_Shield:
			case SlotKind.Chest_ByGem_Skill:
			{
				if (GameContext.Options.GemBalance < GemPrice || 0 >= GemPrice)
				{
					MessagePopup.SimpleMsg("#MSG_CHECK_GEM", true);
					return false;
				}
			}
				break;
		}

		return true;
	}

	public ItemInventory.Item GetItemInfo()
	{
		return mItemInfo;
	}

	public void OnPressItem()
	{
	}

	public void OnReleaseItem()
	{
	}

	/// <summary>
	/// Guards against an unassigned SelectedMark, unlike the other methods that touch it.
	/// </summary>
	public void SetCheck(bool bCheck)
	{
		if (null != SelectedMark)
			SelectedMark.gameObject.SetActive(bCheck);
	}

	/// <summary>
	/// Only the slot whose item equals the event's item reacts, and it then runs its own click
	/// handling.
	/// </summary>
	void OnSelectItemInInven(object param)
	{
		ItemInventory.Item info = (ItemInventory.Item)param;
		if (null == info)
			return;

		if (info != mItemInfo)
			return;

		OnClickItem();
	}

	/// <summary>
	/// A null param clears the mark on every slot that holds an item; an item param leaves the mark
	/// on only the matching slot, making selection exclusive. Empty slots ignore both.
	/// </summary>
	void OnUpdateItemCheck(object param)
	{
		if (null == mItemInfo)
			return;

		if (null == param)
		{
			SelectedMark.gameObject.SetActive(false);
		}

		ItemInventory.Item info = (ItemInventory.Item)param;
		if (null == info)
			return;

		if (info == mItemInfo)
		{
			SelectedMark.gameObject.SetActive(true);
		}
		else
		{
			SelectedMark.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// InitChest multiplies the value by 3 for the depth; 0, 40, 41 and 42 have their own drawing
	/// branches, and every other value is drawn as a chest.
	/// </summary>
	public enum SlotKind
	{
		Chest_Default = 0,
		Chest_ForMakeWeapon = 1,
		Chest_ByGem_Weapon = 2,
		Chest_ByGem_Stuff = 3,
		Chest_ByGem_Sword = 4,
		Chest_ByGem_Bow = 5,
		Chest_ForMakeArmor = 6,
		Chest_ByGem_Armor = 7,
		Chest_ByGem_Helm = 8,
		Chest_ByGem_Mantle = 9,
		Chest_ByGem_Glove = 10,
		Chest_ByGem_Boots = 11,
		Chest_ByGem_Shield = 12,
		Chest_ByGem_Skill = 13,
		RBT_Composition = 14,
		RBT_Weapon_EventItem = 15,
		RBT_Accessories_EventItem = 16,
		RBT_Necklace_EventItem = 17,
		RBT_Ring_EventItem = 18,
		RBT_ProtectiveGear_EventItem = 19,
		RBT_Bracelet_EventItem = 20,
		RBT_Earrings_EventItem = 21,
		RBT_Belt_EventItem = 22,
		RBT_Shoes_EventItem = 23,
		RBT_Gauntlets_EventItem = 24,
		RBT_Skill_EventItem = 25,
		RBT_COSTUME_RANDOM = 26,
		RBT_Costume_EventItem = 27,
		RBT_KEY_RANDOM = 28,
		RBT_HIGH_WEAPON = 29,
		RBT_HIGH_PROTECTIVEGEAR = 30,
		RBT_Weapon_Ticket = 31,
		RBT_ProtectiveGear_Ticket = 32,
		RBT_TROPHY_RANDOM = 33,
		RBT_TROPHY_EVENTITEM = 34,
		RBT_Weapon_Server = 35,
		RBT_ProtectiveGear_Server = 36,
		RBT_Skill_Server = 37,
		RBT_Costume_Server = 38,
		RBT_Halloween = 39,
		Alchemy = 40,
		Chest_Collection = 41,
		Chest_Making = 42,
		RBT_Halloween_EventItem = 43,
		RBT_Christmas = 44,
		RBT_Costume_RandomHero = 45,
		RBT_Skill_EventItem2 = 46,
	}
}
