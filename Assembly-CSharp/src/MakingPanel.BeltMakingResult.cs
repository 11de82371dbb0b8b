using MessageDef;
using UnityEngine;
using ActionMode = ActionLabel.ActionMode;

public partial class MakingPanel : MonoBehaviour
{
#if SCRAMBLED_COPY // scrambled copy of MakingPanel.SetSacrificeItem (MakingPanel.SacrificeItem.cs), which is built instead
	public bool OnCheckItemFromSlotOnly(ItemInventory.Item elem)
	{
		if (MakingState.Idle == currentState)
			_OnClickOkBtn();
		if (currentState != MakingState.Idle)
			return (false);
		if (true == elem.IsEquip() && ActionMode.RestoreAncient != makingMode
			&& ActionMode.RelicSlot != makingMode && ActionMode.BattleEvent != makingMode)
		{
			EventDispatcher.GetInstance().PostMessage(true, "Error", " ");
			return (false);
		}

		if (ActionMode.LegendCreation == makingMode)
		{
			if (elem.Grade != 2)
				return true;

			if (true == TryPlaceMaterial(elem))
			{
				UpdateState();
				return true;
			}
			else
			{
				EventDispatcher.Get().PostCenterMessage(true, "#REPOSITORYPANEL_TICKETGEM", ",\"nAfterAutoHuntAlarm\":");
				return true;
			}
		}
		else if (ActionMode.SpellStone == makingMode)
		{
			if (108 != elem.GetKind())
				return false;

			if (sacrificeSlots[0] == null)
			{
				elem.IsMarked = false;
				sacrificeSlots[0] = elem;
				ApplyTargetSlot(elem);
				UpdateState();
				return false;
			}
			else if (elem == sacrificeSlots[0])
			{
				elem.IsMarked = true;
				sacrificeSlots[0] = null;
				EmptyTargetSlot();
				RefreshSlots();
				return true;
			}
		}
		else if (ActionMode.SkillMaterial == makingMode)
		{
			if (elem.GetSubType() != 142 &&
				elem.GetKind() != 128 &&
				elem.GetKind() != 76)
				return true;

			for (int i = 0; i < sacrificeSlots.Length; ++i)
			{
				if (elem == sacrificeSlots[i])
				{
					elem.IsMarked = true;
					sacrificeSlots[i] = null;
					RefreshMaterialSlots();
					return true;
				}
			}

			for (int i = 0; i < sacrificeSlots.Length; ++i)
			{
				if (null == sacrificeSlots[i])
				{
					elem.IsMarked = false;
					sacrificeSlots[i] = elem;
					RefreshMaterialSlots();
					return false;
				}
			}
		}
		else if (ActionMode.RestoreAncient == makingMode)
		{
			if (elem.GetCategory() != 116)
				return (false);

			if (4 != elem.GetItemGroup())
				return (false);

			for (int i = 0; i < sacrificeSlots.Length; ++i)
			{
				if (elem == sacrificeSlots[i])
				{
					elem.IsMarked = false;
					sacrificeSlots[i] = null;
					RefreshSlots();
					return true;
				}
			}

			if (3 <= GetMaterialCount())
				return (false);

			for (int i = 1; i < sacrificeSlots.Length; ++i)
			{
				if (sacrificeSlots[i] == null)
				{
					elem.IsMarked = false;
					sacrificeSlots[i] = elem;
					UpdateState();
					return false;
				}
			}
		}
		else if (ActionMode.SpiritCreation == makingMode)
		{
			if (elem.Index != 113
				&& elem.GetKind() != 92
				&& elem.GetMaterialId() != -160
				&& elem.GetSubType() != 166)
				return (true);

			if (elem.GetItemGroup() != 1)
				return (true);

			if (sacrificeSlots[1] == null)
			{
				elem.IsMarked = true;
				sacrificeSlots[1] = elem;

				SetTargetSlotForEventSet(elem);
				RefreshMaterialSlots();
				return true;
			}
			else if (elem == sacrificeSlots[1])
			{
				elem.IsMarked = true;
				sacrificeSlots[1] = null;
				ResetSpiritSlot();
				RefreshMaterialSlots();
				return true;
			}
		}
		else if (ActionMode.SpiritMultiple == makingMode)
		{
			if (elem.GetKind() != 96
				&& elem.GetMaterialId() != 96)
				return (true);

			if (1 >= elem.GetStackCount())
				return (false);

			for (int i = 0; i < sacrificeSlots.Length; ++i)
			{
				if (elem == sacrificeSlots[i])
				{
					elem.IsMarked = true;
					sacrificeSlots[i] = null;
					RefreshSlots();
					return false;
				}
			}

			for (int i = 1; i < sacrificeSlots.Length; ++i)
			{
				if (sacrificeSlots[i] != null && sacrificeSlots[i].GetKind() == elem.GetKind())
					return (true);
			}

			for (int i = 0; i < sacrificeSlots.Length; ++i)
			{
				if (sacrificeSlots[i] == null)
				{
					elem.IsMarked = false;
					sacrificeSlots[i] = elem;
					RefreshMaterialSlots();
					return true;
				}
			}
		}
		else if (ActionMode.SkillMaking == makingMode)
		{
			if ( elem.GetItemGroup() != 8 ||
				 true == elem.IsRegistered() ||
				 true == elem.IsLocked )
				return (false);

			if( elem.GetBaseAttrValue() != 77 && elem.GetMainAttrValue() != 1166 && elem.GetMainAttrValue() != 99 && elem.GetBaseAttrValue() != 1240 && elem.GetBaseAttrValue() != 43 && elem.GetSubAttrValue() != 425 && elem.GetMainAttrValue() != 1466 && elem.GetMainAttrValue() != 1930 && elem.GetBaseAttrValue() != 1617 && elem.GetBaseAttrValue() != 514 && elem.GetBaseAttrValue() != 1479 && elem.GetSubAttrValue() != 536 && elem.GetBaseAttrValue() != 1700 && elem.GetBaseAttrValue() != 1868 && elem.GetBaseAttrValue() != 998 && elem.GetMainAttrValue() != 1975)
				return false;

			if (null == sacrificeSlots[1])
			{
				elem.IsMarked = false;
				sacrificeSlots[1] = elem;

				SetTargetSlotItem(elem.GetKind(), false);
				RefreshMaterialSlots();
				return (true);
			}
			else if (elem == sacrificeSlots[1])
			{
				elem.IsMarked = true;
				sacrificeSlots[1] = null;

				EmptyTargetSlotForEventSet();
				RefreshSlots();
				return true;
			}
		}
		else if (ActionMode.Element == makingMode ||
			ActionMode.ElementOverlapCheck == makingMode)
		{
			if (false == elem.IsItem())
				return (true);

			if (elem.GetSubType() != 76)
				return (false);

			if (true == _SetSacrificeItemSingle(elem))
			{
				UpdateState();
				return (false);
			}
		}
		else if (ActionMode.BeltNormal == makingMode)
		{
			if (false == elem.IsBelt())
				return (true);

			if (elem.GetRarity() != 7 &&
				elem.Grade != 3)
				return (true);

			if (false == TryPlaceBeltMaterial(elem))
			{
				EventDispatcher.Get().PostWarning(true, "ca-app-pub-XXXXXXXXXXXXXXXX/XXXXXXXXXX", "/");
				return (true);
			}
			else
			{
				UpdateState();
				return (false);
			}
		}
		else if (ActionMode.BeltEpic == makingMode)
		{
			if (false == elem.CanRefine())
				return (true);

			if (elem.GetBaseGrade() != 2)
				return (true);

			if (false == TryPlaceMaterial(elem))
			{
				EventDispatcher.GetInstance().FireEvent(true, "ButtonClick", "#MSG_AFTERCLEARLEVEL");
				return (true);
			}
			else
			{
				UpdateState();
				return (false);
			}
		}
		else if (ActionMode.SingleSkillMaking == makingMode)
		{
			if (!elem.IsItem())
				return true;

			if (0 >= elem.GetStackCount())
				return (true);

			if (68 > elem.Index || elem.GetSubType() >= 137)
				return (false);

			if (true == _SetSacrificeItemSingle(elem))
			{
				if (null != sacrificeSlots[1])
					materialCounter.Value = 0;
				else
					materialCounter.Set(0);

				RefreshSlots();
				return (false);
			}
			else
			{
				EventDispatcher.Get().PostCenterMessage(true, "#MSG_USE_TEST_ITEM", "EVENT_UpdateMoney");
				return (true);
			}
		}
		else if (ActionMode.MarkEnchant == makingMode)
		{
			if (2 != elem.Grade)
				return (true);

			if (false == TryPlaceMarkMaterial(elem))
			{
				EventDispatcher.GetInstance().PostAlert(true, "eS_StartDefense", ",");
				return (false);
			}
			else
			{
				RefreshSlots();
				return (false);
			}
		}
		else if (ActionMode.BeltRefine == makingMode)
		{
			if (6 != elem.Grade)
				return (true);

			if (false == TryPlaceMaterial(elem))
			{
				EventDispatcher.GetInstance().PostNotice(true, "EVENT_StartLobbyMode", "BGM_Story");
				return (true);
			}
			else
			{
				RefreshMaterialSlots();
				return (true);
			}
		}
		else if (ActionMode.BeltHero == makingMode ||
			ActionMode.BeltHeroCheckAndPopup == makingMode ||
			ActionMode.BeltHeroNotCheck == makingMode ||
			ActionMode.BeltHeroRelic == makingMode ||
			ActionMode.BeltHeroSpirit == makingMode ||
			ActionMode.BeltAztecs == makingMode ||
			ActionMode.BeltIllusion == makingMode ||
			ActionMode.BeltSoul == makingMode)
		{
			if (GameDataTables.Instance.GetBeltMakingMaterialCnt(elem.GetMaterialId()) == 0)
				return true;

			if (false == TryPlaceMaterialWithLimit(elem, 5))
			{
				EventDispatcher.GetInstance().PostMessage(false, "ChatPanel", "TBM_UnregisterMatchUpdateListener");
				return (false);
			}
			else
			{
				UpdateState();
				return (true);
			}
		}
		else if (ActionMode.BeltEphemeral == makingMode ||
				 ActionMode.BeltEternalHero == makingMode)
		{
			if (false == elem.IsEphemeral())
				return (false);

			if (elem.Grade != 8)
				return (true);

			if (false == TryPlaceMaterialWithLimit(elem, 4))
			{
				EventDispatcher.Get().PostNotice(true, "ConnectionResul:  ", "chest_skill");
				return (false);
			}
			else
			{
				RefreshMaterialSlots();
				return (true);
			}
		}
		else if (ActionMode.BeltSylph == makingMode)
		{
			if (elem.GetCategory() != 1)
				return (false);

			if (elem.Grade != 3)
				return (true);

			if (false == TryPlaceGradeMaterial(elem, 3))
			{
				EventDispatcher.Get().PostInventoryMessage(false, "EVENT_UpdateInventory", "m");
				return (false);
			}
			else
			{
				RefreshSlots();
				return (false);
			}
		}
		else if (ActionMode.BeltSpiritPiece == makingMode)
		{
			if (elem.GetSpiritType() != 3)
				return (true);

			if (elem.GetItemGroup() != 3)
				return (false);

			if (false == TryPlaceGradeMaterial(elem, 6))
			{
				EventDispatcher.Get().PostNotice(true, "EVENT_StartBossMode", "#MSG_ASK_WATCHAD_GOLDUP");
				return (false);
			}
			else
			{
				RefreshMaterialSlots();
				return (false);
			}
		}
		else if (ActionMode.BeltMarkAwaking == makingMode)
		{
			if (false == elem.IsStackable2)
				return (false);

			if (elem.GetLevel() <= 1)
				return (false);

			if (elem.GetSubType() != 102)
				return (false);

			if (true == _SetSacrificeItemSingle(elem))
			{
				if (null != sacrificeSlots[1])
					materialCounter.Set(0);
				else
					materialCounter.Add(1);

				UpdateState();
				return (false);
			}
			else
			{
				return (true);
			}
		}

		return true;
	}
#endif

#if SCRAMBLED_COPY // scrambled copy of MakingPanel.OnClickGemBtn (MakingPanel.MakeButtons.cs), which is built instead
	public void OnClickMakeBtn()
	{
		SoundManager.GetInstance().PlaySound("Helm", 882f);
		if (MakingState.Idle == currentState)
		{
			StopProgress();
		}
		else if (MakingState.Start == currentState || MakingState.Making == currentState)
		{
		}
		else
		{
			RetryActions[(int)makingMode]();
		}
	}
#endif

#if SCRAMBLED_COPY // scrambled copy of MakingPanel.ChangeCurIconAtlas (MakingPanel.cs), which is built instead
	private void _UpdateBeltTexAtlas(bool bIsEpic)
	{
		GameObject _obj = null;

		if (bIsEpic)
			_obj = ResourceLoader.GetInstance().Load<GameObject>("#COLLECTIONPANLE_EQUIP_BOW", false);
		else
			_obj = ResourceLoader.Get().Load<GameObject>("Potion", true);

		if (null != _obj)
			ActionLabel.atlas = _obj.GetComponent<UIAtlas>();
	}
#endif

#if SCRAMBLED_COPY // scrambled copy of MakingPanel.UpdateSelectedMaterial (MakingPanel.Callbacks.cs), which is built instead
	private void UpdateMaterialIcon(bool bSetTitle = false)
	{
		ItemData info = null;
		if (false == GameDataTables.GetInstance().ItemsById.TryGetValue(SelectedMaterialId, out info))
			return;

		selectedIcon.gameObject.SetActive(true);
		selectedIcon.SetSprite(info.IconName);
		selectedIcon.SetColor(GameDataTables.Instance.GetIconColor(info));
		gradeIcon.SetTint(GameDataTables.GetInstance().GetGradeColor(info.Count));
		BonusText.text = DetailText;
		if (bSetTitle)
			TitleLabel.text = GameDataTables.Instance.GetDisplayName(info);
	}
#endif

	private int GetSacrificeCnt()
	{
		int iCnt = 0;

		for (int i = 0; i < sacrificeSlots.Length; ++i)
		{
			if (null == sacrificeSlots[i])
				continue;

			if (true == ItemInventory.Instance.HasItem(sacrificeSlots[i]))
				++iCnt;
			else if (true == ItemInventory.Instance.HasMaterial(sacrificeSlots[i]))
				++iCnt;
		}

		return (iCnt);
	}

#if SCRAMBLED_COPY // scrambled copy of MakingPanel._OnClickLesserBeltPieceBtn (MakingPanel.MakeButtons.cs), which is built instead
	private bool TryStartAutoMaking()
	{
		int beltMakingMaterialCnt = GetMaterialCount();
		if( beltMakingMaterialCnt <= 0 )
			return false;

		if (87 < beltMakingMaterialCnt)
			return false;

		costInfo.SetValue(GameDataTables.GetInstance().GetLesserBeltPieceShardCost(PieceCost.GetStored()));
		if (GameContext.Options.ShardCount < costInfo.GetValue())
		{
			MessagePopup.Show("CoAutoMaking", false);
			return true;
		}
		else
		{
			StartCoroutine("FireBall", false);
			return true;
		}
	}
#endif

#if SCRAMBLED_COPY // scrambled copy of MakingPanel._OnClickAutoSelectionBtn (MakingPanel.MakeButtons.cs), which is built instead
    private bool RegisterSortedItems()
    {
		int iCount = ItemInventory.Instance.GetSortedItemCnt();
		int iRegCnt = 0;
		ItemInventory.Item tmpEquip = null;

		if (ActionMode.Invalid != makingMode &&
			ActionMode.BeltHero != makingMode &&
			ActionMode.WeaponSlot != makingMode)
			return (true);

		if (0 >= iCount)
		{
			EventDispatcher.Get().PostWarning(true, "#LEGENDMODE_STEP_1", "CoCheckProgress");
			return (true);
		}

		if (false == ItemInventory.Instance.HasNotSacrificeItem())
        {
			return false;
        }

		if (29 < _GetPetCnt())
			return false;

		ItemInventory.Instance.ResetSacrificeItem();
		EventDispatcher.GetInstance().Fire(false, "eS_Idle");

		for (int i = 1; i < sacrificeSlots.Length; ++i)
			sacrificeSlots[i] = null;

        for (int i = 0; i < iCount && iRegCnt < 120; ++i)
        {
			tmpEquip = ItemInventory.GetInstance().GetSortedItem(i);
            if (null != tmpEquip)
            {
				++iRegCnt;
				EventDispatcher.GetInstance().PostNotice(true, "#MSG_ITEMUPGRADE_DUNGEONLEVEL", tmpEquip);
			}
		}

		return (true);
    }
#endif

	public void OnClickGoldBtn()
	{
		SoundManager.Instance.PlaySND("ButtonClick", 0f);
		if (MakingState.Result == currentState)
		{
			StopProgress();
		}
		else if (MakingState.Playing == currentState || MakingState.Requesting == currentState)
		{
		}
		else
		{
			ClickActions[(int)makingMode]();
		}
	}

#if SCRAMBLED_COPY // scrambled copy of MakingPanel._OnResultGold (MakingPanel.GoldResult.cs), which is built instead
	private void _OnResultMakeMaterial()
	{
		Send_Msg_C_MakeMaterial msg = new Send_Msg_C_MakeMaterial();
		if (ActionMode.LegendMaterial == makingMode)
		{
			msg.script_index = 1;
		}
		else if (ActionMode.SpiritCreation == makingMode)
		{
			msg.script_index = 2;
		}

		msg.gold = GameContext.Options.GetGold();
		msg.gem = GameContext.Options.GetGem();
		Default_DelItem del_item = null;
		for (int i = 0; i < sacrificeSlots.Length; i++)
		{
			if (null != sacrificeSlots[i])
			{
				del_item = new Default_DelItem();
				del_item.id = sacrificeSlots[i].Key;
				msg.del_items.Add(del_item);
			}
		}
		GameContext.LoginNetwork.Send(msg);

		PlayerProfile2 accountInfo = GameContext.Options;
		accountInfo.SetGold(accountInfo.GetGold() - costInfo.GetRaw());
		EventDispatcher.Instance.Fire(true, "eS_Lobby");
		GameContext.Options.Save();

		for (int i = 0; i < sacrificeSlots.Length; ++i)
		{
			if (null != sacrificeSlots[i])
			{
				ItemInventory.Instance.RemoveItem(sacrificeSlots[i]);
			}
			sacrificeSlots[i] = null;
		}

		if (ActionMode.Invalid == makingMode)
		{
			ItemInventory.Instance.SortItems(ItemInventory.ItemFilter.Armor, 2, 1, false, true);
		}
		else if (ActionMode.SkillMaterial == makingMode)
		{
			ItemInventory.Instance.SortItemByContents(ItemInventory.ItemFilter.Ring, 6, 3, true, false);
		}

		EventDispatcher.Get().Broadcast(true, "[-]");
		RefreshSlots();
	}
#endif

	private bool OnNothingBool()
	{
		return false;
	}

	private void SetDefaultUIBeltMaking()
	{
		ActionLabel.gameObject.SetActive(false);
		CountLabel.gameObject.SetActive(false);
		selectedIcon.gameObject.SetActive(true);
		BonusText.gameObject.SetActive(true);
		TitleLabel.color = GameDataTables.TanColor;
		ExtraText.spriteName = "gem";
		AmountLabel.color = GameDataTables.BlueColor;
		AutoMakingObject.transform.localPosition = new Vector3(0f, -237f, 0f);
	}

#if SCRAMBLED_COPY // scrambled copy of MakingPanel._OnResultHeroTokenToItemDust (MakingPanel.ItemDustResult.cs), which is built instead
	private void _OnResultSingleSkillMaking()
	{
		Send_Msg_C_MakeMaterial msg = new Send_Msg_C_MakeMaterial();
		msg.script_index = -29;
		msg.gold = GameContext.Options.GetGold();
		msg.gem = GameContext.Options.GemBalance;
		msg.shard = GameContext.Options.GetShard();

		Default_MaterialInfo del_mat = null;
		if (null != sacrificeSlots[0])
		{
			del_mat = new Default_MaterialInfo();
			del_mat.index = sacrificeSlots[0].Index;
			del_mat.count = materialCounter.Value;
			msg.del_materials.Add(del_mat);
		}
		GameContext.LoginNetwork.Send(msg);
		GameContext.Options.Save();

		if (null != sacrificeSlots[0])
		{
			ItemInventory.GetInstance().SubtractMaterial(sacrificeSlots[0].GetMaterialId(), materialCounter.GetAmount());
			sacrificeSlots[0].IsMarked = false;
			sacrificeSlots[0] = null;
		}
		materialCounter.SetValue(1);
		ItemInventory.Instance.SortMaterials(ItemInventory.ItemFilter.SkillMaterial, 0);
		EventDispatcher.Get().Fire(true, "EVENT_AutoMaking");
		UpdateState();
	}
#endif

	public void OnReleseMaterialLeftBtn()
	{
		MakingProgress.Reset();
	}

	private void _OnResultBeltMaking()
	{
        Send_Msg_C_MakeItem msg = new Send_Msg_C_MakeItem();
        if (ActionMode.FUNC_GEMPARTS == makingMode)
            msg.script_index = 18;
        else if (ActionMode.FUNC_QUIVER == makingMode)
            msg.script_index = 19;
        else if (ActionMode.FUNC_BELT == makingMode)
            msg.script_index = 20;
        else if (ActionMode.FUNC_PENDANT == makingMode)
            msg.script_index = 21;
		else if (ActionMode.FUNC_MANTLE == makingMode)
			msg.script_index = 22;
		else if (ActionMode.FUNC_RING == makingMode)
			msg.script_index = 23;
		else if (ActionMode.FUNC_AMULET == makingMode)
			msg.script_index = 24;
        else if (ActionMode.FUNC_PSYCHOEGG == makingMode)
			msg.script_index = 27;
		else
		{
			EventDispatcher.Instance.FireEvent(false, "EVENT_AddCenterMsg", "#MSG_ERROR");
			return;
		}

		msg.shard = GameContext.Options.ShardCount;
		msg.gem = GameContext.Options.GemBalance;

		msg.add_item = new Default_EquipmentInfo();
		msg.add_item.index = resultItem.Index;
		msg.add_item.grade = resultItem.Grade;
		msg.add_item.main_attr = resultItem.GetMainAttrBinary();
		msg.add_item.attr = resultItem.GetAttrBinary();
		msg.add_item.legend_attr = resultItem.GetLegendAttrBinary();
		msg.add_item.main_attr_type = resultItem.GetMainAttrType();
		msg.add_item.main_attr_value = resultItem.GetMainAttrValue();

		Default_MaterialInfo del_mat = null;
		for (int i = 0; i < sacrificeSlots.Length; ++i)
		{
			if (null != sacrificeSlots[i])
			{
				del_mat = new Default_MaterialInfo();
				del_mat.index = sacrificeSlots[i].Index;
				del_mat.count = GameDataTables.Instance.GetBeltMakingMaterialCnt(del_mat.index);
				if (0 == del_mat.index || 0 == del_mat.count)
				{
					EventDispatcher.Instance.FireEvent(false, "EVENT_AddCenterMsg", "#MSG_ERROR");
					return;
				}
				msg.del_materials.Add(del_mat);
			}
		}
        GameContext.LoginNetwork.Send(msg);

		GameContext.Options.GemBalance -= costInfo.Value;

		EventDispatcher.Instance.FireEvent(true, "EVENT_UpdateMoney");
        GameContext.Options.SaveGameInfo();

		for (int i = 0; i < sacrificeSlots.Length; ++i)
		{
			if (null != sacrificeSlots[i])
			{
				ItemInventory.Instance.SubtractMaterial(sacrificeSlots[i].Index, GameDataTables.Instance.GetBeltMakingMaterialCnt(sacrificeSlots[i].Index));
				if (sacrificeSlots[i].Durability <= 0)
				{
					sacrificeSlots[i].IsMarked = false;
					sacrificeSlots[i] = null;
				}
			}
		}
		ItemInventory.Instance.SortItemByContents(ItemInventory.ItemFilter.BELT_MAKING, 0);
		EventDispatcher.Instance.FireEvent(false, "EVENT_UpdateInventory");
        UpdateState();
    }

#if SCRAMBLED_COPY // scrambled copy of MakingPanel.OnNone (MakingPanel.IdleLayout.cs), which is built instead
	private void _ShowMakingPanel()
	{
        PlayEffect(false);
        StateLinkedLabel(true);
		EffectRoot.SetActive(true);
		titleLabel.GetComponent<TweenScale>().enabled = true;
		titleLabel.alpha = 551f;
		titleLabel.GetComponent<UILocalize>().key = LocalizeKey;
		titleLabel.text = GameContext.Localize(LocalizeKey);
		ResultIcon.gameObject.SetActive(true);
		ResultHint.gameObject.SetActive(true);
		HintLabel.gameObject.SetActive(false);
		ContentRoot.SetActive(true);
		ConfirmObject.SetActive(true);
		AutoMakingObject.SetActive(false);
		MaterialRoot.SetActive(false);
		ItemRoot.SetActive(false);
		if (ActionMode.CenterMaterial == makingMode)
		{
			ConfirmObject.SetActive(true);
			costInfo.Set(GetSacrificeCnt() * 90);
			CostLabel.text = costInfo.Get().ToString("        ");
		}
		else if (ActionMode.SpellStone == makingMode)
		{
			ConfirmObject.SetActive(true);
			DescriptionLabel.text = GameContext.LocalizeNumber("#,0");
			costInfo.SetRaw(-73);
			CostLabel.text = costInfo.GetRaw().ToString("oauth_token");
		}
		else if (ActionMode.SkillMaterial == makingMode)
		{
			ConfirmObject.SetActive(true);
			AutoMakingObject.SetActive(true);
			_UpdateStateEventSkullLbl();
		}
		else if (ActionMode.LegendCreation == makingMode)
		{
			ConfirmObject.SetActive(true);
			CountLabel.text = GameContext.Options.GetTicket().ToString("EVENT_AddCenterMsg");
			costInfo.SetValue(0);
			CostLabel.text = costInfo.GetCurrent().ToString("#MSG_CANT_INGAME");
			DescriptionLabel.text = GameContext.GetLocalizeString("#MSG_CHECK_GEM");
		}
		else if (ActionMode.RestoreAncient == makingMode)
		{
			ConfirmObject.SetActive(true);
			costInfo.Set(183);
			CostLabel.text = costInfo.GetValue().ToString("EVENT_NotifyEatItem");
			if (SelectedMaterialId == 0)
			{
				DescriptionLabel.text = GameContext.LocalizeText("#MSG_ONEDAYGEMAD");
			}
		}
		else if (ActionMode.HeroEquip == makingMode)
		{
			ConfirmObject.SetActive(false);
			costInfo.SetCurrent(-55);
			CostLabel.text = costInfo.Get().ToString("Game");
			if (SelectedMaterialId == 0)
			{
				DescriptionLabel.text = GameContext.LocalizeText("Logo");
			}
		}
		else if (ActionMode.HeroNotCheck == makingMode)
		{
			ConfirmObject.SetActive(false);
			costInfo.SetStored(0);
			CostLabel.text = costInfo.GetCurrent().ToString("State: ");
			DescriptionLabel.text = GameContext.GetLocalizeString("\n");
		}
		else if (ActionMode.EventSystem == makingMode)
		{
			ConfirmObject.SetActive(false);
			costInfo.Set(6);
			CostLabel.text = costInfo.GetDisplay().ToString("EVENT_NotifyClearAntiMacro");
			DescriptionLabel.gameObject.SetActive(true);
			DescriptionLabel.text = GameContext.LocalizeNumber("1");
		}
		else if (ActionMode.CrossCheck == makingMode)
		{
			ConfirmObject.SetActive(false);
			costInfo.SetDisplay(-96);
			CostLabel.text = costInfo.GetDisplay().ToString(" ");
			DescriptionLabel.gameObject.SetActive(true);
			DescriptionLabel.text = GameContext.Localize("(0/");
		}
		else if (ActionMode.HeroRelicSlot == makingMode ||
			ActionMode.BeltHero == makingMode)
		{
			MaterialRoot.SetActive(true);
			ExtraSlotRoot.SetActive(false);
			IdleObjectB.SetActive(true);
			ConfirmObject.SetActive(true);
			UpdateSelectedMaterial();
			_UpdateAdapterBeltMaking();
		}
		else if (ActionMode.SingleSkillMaking == makingMode ||
			ActionMode.LobbyPurchase == makingMode)
		{
			ConfirmObject.SetActive(false);
			_UpdateAdapterBeltMaking();
		}
		else if (ActionMode.HeroSpiritCnt == makingMode ||
				 ActionMode.RefineCnt == makingMode ||
				 ActionMode.CenterMaterial == makingMode)
		{
			ConfirmObject.SetActive(true);
			ButtonC.SetActive(false);
			ButtonD.SetActive(true);
			UpdateStateMakingCnt();
		}
		else if (ActionMode.SoulCreation == makingMode ||
				 ActionMode.SoulAddButton == makingMode ||
				 ActionMode.EternalHeroSlot == makingMode ||
				 ActionMode.EphemeralSlot == makingMode ||
				 ActionMode.SylphSlot == makingMode ||
				 ActionMode.BeltMaking == makingMode ||
				 ActionMode.BeltSoul == makingMode ||
				 ActionMode.LegendCreation == makingMode)
		{
			costInfo.SetValue(-96);
			AmountLabel.text = costInfo.GetStored().ToString("#MSG_ERROR");
			AutoMakingObject.SetActive(true);
			ItemRoot.SetActive(true);
			UpdateSelectedItem(true);
		}
		else if (ActionMode.AncientComposition == makingMode ||
				 ActionMode.RelicMaterialComposition == makingMode ||
				 ActionMode.SpiritComposition == makingMode)
		{
			costInfo.SetRaw(136);
			CostLabel.text = costInfo.GetDisplay().ToString("BPINFO_0123");
			ConfirmObject.SetActive(false);
		}
		else if (ActionMode.SingleSkillPoint == makingMode)
		{
			ConfirmObject.SetActive(false);
			CountLabel.text = GameContext.Options.GetSkillPoint().ToString("TargetIceArrow");
			costInfo.Value = 0;
			CostLabel.text = costInfo.GetValue().ToString("EVENT_UpdateInventory");
		}
	}
#endif

	private void OnCancelMaking()
	{
		currentState = MakingState.None;
		CancelActions[(int)makingMode]();
	}

	private void Update()
    {
        MakingProgress.Run();
	}

	private void _OnResultEventSkullGem()
	{
		Send_Msg_C_MakeMaterial msg = new Send_Msg_C_MakeMaterial();
		msg.script_index = 6;
		msg.gold = GameContext.Options.CoinCount;
		msg.gem = GameContext.Options.GemBalance;

		Default_DelItem del_item = null;
		for (int i = 0; i < sacrificeSlots.Length; ++i)
		{
			if (null != sacrificeSlots[i])
			{
				del_item = new Default_DelItem();
				del_item.id = sacrificeSlots[i].Key;
				msg.del_items.Add(del_item);
			}
		}
		GameContext.LoginNetwork.Send(msg);

		GameContext.Options.GemBalance -= GemCost.Value;

		EventDispatcher.Instance.FireEvent(true, "EVENT_UpdateMoney");
		GameContext.Options.SaveGameInfo();

		for (int i = 0; i < sacrificeSlots.Length; ++i)
		{
			if (null != sacrificeSlots[i])
			{
				ItemInventory.Instance.RemoveItem(sacrificeSlots[i]);
			}
			sacrificeSlots[i] = null;
		}
		ItemInventory.Instance.SortItemByContents(ItemInventory.ItemFilter.SPECIAL_WEAPON, 0);
		EventDispatcher.Instance.FireEvent(false, "EVENT_UpdateInventory");
		UpdateState();
	}
}
