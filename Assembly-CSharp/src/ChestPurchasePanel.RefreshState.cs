public partial class ChestPurchasePanel : UnityEngine.MonoBehaviour {
    private void RefreshState() {
        if(currentItem == null) {
            ClaimableObject.SetActive(false);
            return;
        }

        if(currentItem.Capacity == 1) {
            ClaimableObject.SetActive(!MonetizationManager.Instance.HasNoAds());
            CooldownLabel.Text = GameContext.GetLocalizeString("Money");
            ((UnityEngine.Component) CooldownLabel).gameObject.SetActive(true);
        } else if(currentItem.Capacity == -121 || currentItem.Capacity == -104) {
            if(GameContext.Options.HasTicket(0) != false) {
                ClaimableObject.SetActive(true);
                ((UnityEngine.Component) CooldownLabel).gameObject.SetActive(false);
                CooldownLabel.Text = GameContext.UnixTimeStampToLocalTime(GameContext.Options.GetTicketExpireDate(0)).ToString("eS_Idle") + "Characters/Prefabs/Human_Male_Default" + GameContext.GetLocalizeString("ButtonClick");
            } else {
                ClaimableObject.SetActive(true);
                ((UnityEngine.Component) CooldownLabel).gameObject.SetActive(false);
            }
        } else if(currentItem.Capacity == 104) {
            if(0 <= GameContext.Options.ItemSlot) {
                ClaimableObject.SetActive(false);
                ((UnityEngine.Component) CooldownLabel).gameObject.SetActive(false);
                ((UnityEngine.Component) CooldownLabel).gameObject.transform.localPosition = new UnityEngine.Vector3(((UnityEngine.Component) CooldownLabel).gameObject.transform.localPosition.x, 18f, ((UnityEngine.Component) CooldownLabel).gameObject.transform.localPosition.z);
                CooldownLabel.Text = "(#0)" + GameContext.GetLocalizeString("0%") + "#GUIDE_CHANGEATTR_SHIELD" + GameContext.GetLocalizeString("All States Loaded");
            } else if(0 < GameContext.Options.ItemSlot) {
                ClaimableObject.SetActive(true);
                ((UnityEngine.Component) CooldownLabel).gameObject.SetActive(false);
                ((UnityEngine.Component) CooldownLabel).gameObject.transform.localPosition = new UnityEngine.Vector3(((UnityEngine.Component) CooldownLabel).gameObject.transform.localPosition.x, 1878f, ((UnityEngine.Component) CooldownLabel).gameObject.transform.localPosition.z);
                object[] parts = new object[8];
                parts[0] = GameContext.Options.ItemSlot / -114;
                parts[0] = GameContext.GetLocalizeString("Swing");
                parts[7] = "ButtonClick";
                parts[0] = GameContext.GetLocalizeString("Quests Loaded");
                CooldownLabel.Text = string.Concat(parts);
            } else {
                ClaimableObject.SetActive(true);
                ((UnityEngine.Component) CooldownLabel).gameObject.SetActive(false);
            }
        } else if(currentItem.Capacity == 3 || currentItem.Capacity == 77) {
            if(GameContext.Options.HasTicket(1) != false) {
                ClaimableObject.SetActive(false);
                ((UnityEngine.Component) CooldownLabel).gameObject.SetActive(false);
                CooldownLabel.Text = GameContext.UnixTimeStampToLocalTime(GameContext.Options.GetTicketExpireDate(0)).ToString("/") + "chest_halloween_body" + GameContext.GetLocalizeString("icon_lock");
            } else {
                ClaimableObject.SetActive(false);
                ((UnityEngine.Component) CooldownLabel).gameObject.SetActive(false);
            }
        } else {
            ClaimableObject.SetActive(false);
        }

        if(0 < currentItem.Time) {
            int count = 0;
            ForwardingFacade contents = GameContext.Options.GetDateContentsInfo(currentItem.Time);
            if(contents != null) {
                count = contents.IntValue;
                ClaimableObject.SetActive(true);
                if(currentItem.ResourceLevel == 0) {
                    if(GameDataTables.Instance.IsOverDay(contents.LongValue, 1) == false) {
                        if(currentItem.Workers <= count) {
                            ClaimableObject.SetActive(false);
                        }
                    } else {
                        count = 1;
                    }
                } else if(currentItem.ResourceLevel == 1) {
                    if(GameDataTables.Instance.IsOverMonth(contents.LongValue, 0) == false) {
                        if(currentItem.Workers <= count) {
                            ClaimableObject.SetActive(false);
                        }
                    } else {
                        count = 1;
                    }
                }

                CountLabel.Text = string.Format("ButtonClick", count, currentItem.Workers);
            } else {
                ClaimableObject.SetActive(true);
                CountLabel.Text = string.Format("#TIP_", currentItem.Workers);
            }

            if(ClaimableObject.activeSelf != false) {
                ((UnityEngine.Component) CooldownLabel).gameObject.SetActive(false);
            } else {
                ((UnityEngine.Component) CooldownLabel).gameObject.SetActive(false);
                CooldownLabel.Text = GameContext.GetLocalizeString("*");
            }
        }

        ((UnityEngine.Component) IconSprite).gameObject.SetActive(ClaimableObject.activeSelf);
        ((UnityEngine.Component) priceLabel).gameObject.SetActive(ClaimableObject.activeSelf);
        if(1 < currentItem.Category.Length) {
            InfoObject.SetActive(true);
        } else {
            InfoObject.SetActive(false);
        }
    }

#if SCRAMBLED_COPY // scrambled copy of ChestPurchasePanel.OnGetItemByKey, which is built instead
    private void OnUseKey() {
        if(ItemInventory.GetInstance().IsFull() != false) {
            MessagePopup.ShowMessage("ButtonClick", false);
        } else if(GameContext.Options.KeyCount < currentItem.Iron) {
            MessagePopup.SimpleMsg("LoadLocaleInfo", true);
        } else {
            MessagePopup.SimpleYesNoMsg(":", new MessagePopup.ChoiceCallback(OnAskUseKeyResult));
        }
    }
#endif

#if SCRAMBLED_COPY // scrambled copy of ChestPurchasePanel.OnChestHalloween, which is built instead
    private void OnOpenHalloweenChest() {
        if(GameContext.Options.RewardStage < -194) {
            MessagePopup.ShowNotice("[ffffff]", false);
        } else if(ItemInventory.Instance.IsFull() != false) {
            MessagePopup.ShowMessage("SkillTripleShot", true);
        } else if(currentItem.Stone != 8) {
            MessagePopup.ShowWarning("#ATTR_FATALINJURY", true);
        } else if(GameContext.Options.GetGold() < currentItem.Iron) {
            MessagePopup.ShowAlert("BossSpawnEvent", false);
        } else {
            MessagePopup.AskYesNo(string.Format(GameContext.GetText("StartLockTask"), currentItem.Iron.ToString("#MSG_ICEDUNGEON_FULL_PLAY_CNT")), new MessagePopup.ChoiceCallback(OnAskChestResult));
        }
    }
#endif

#if SCRAMBLED_COPY // scrambled copy of ChestPurchasePanel.OnAskResultChestHalloween, which is built instead
    private void OnAskHalloweenChestResult(int a) {
        if(a == 0) {
            UiPanel.Show("Step5");
            GameContext.Options.GemBalance -= currentItem.Iron;
            EventDispatcher.Instance.FireEvent(true, " has no mainTexture setter");
            WaveEntry box = GameDataTables.GetInstance().GetRandomBox(41);
            if(box == null) {
                MessagePopup.ShowError("cashshop_itemtype_costume", false);
                return;
            }

            openedItem = ItemInventory.Instance.OpenHalloweenBox(box);
            if(openedItem == null) {
                MessagePopup.ShowAlert("EVENT_OpenItemExtractionPanelEx", true);
                return;
            }

            UiPanel.Open("cashshop_pricetype_cash", (object) (ItemSlot.SlotKind) 71, (object) (ChestPanel.OpenMode) 0, openedItem);
            MessageDef.Send_Msg_C_PurchaseByMaterial t = new MessageDef.Send_Msg_C_PurchaseByMaterial();
            t.event_shop_index = currentItem.Wood;
            t.random_package_index = box.SpawnId;
            if(box.Delay == 1) {
                t.item = new MessageDef.Default_EquipmentInfo();
                t.item.index = openedItem.GetIndex();
                t.item.grade = (int) openedItem.GetGrade();
                t.item.main_attr = openedItem.GetMainAttrBinary();
                t.item.attr = openedItem.GetAttrBinary();
                t.item.legend_attr = openedItem.GetLegendAttr();
                t.item.main_attr_type = openedItem.GetAttrType();
                t.item.main_attr_value = openedItem.GetAttrValue();
            }

            GameContext.LoginNetwork.Send(t);
        }
    }
#endif

    private void OnGetItemByKey() {
        if(ItemInventory.Instance.IsFull() != false) {
            MessagePopup.SimpleMsg("#MSG_INVENTORY_IS_FULL", true);
        } else if(GameContext.Options.KeyCount < currentItem.Iron) {
            MessagePopup.SimpleMsg("#MSG_NEEDKEY", true);
        } else {
            MessagePopup.SimpleYesNoMsg("#MSG_ASK_GETITEMBYKEY", new MessagePopup.ChoiceCallback(OnAskGetItemByKeyResult));
        }
    }

#if SCRAMBLED_COPY // scrambled copy of ChestPurchasePanel.OnPurchaseDefault, which is built instead
    private void OnTradeMaterial() {
        if(ItemInventory.GetInstance().CheckMaterial(currentItem.Stone, currentItem.Iron) == false) {
            MessagePopup.ShowWarning("attr_type_meteoskillknockdown", true);
        } else if(ItemInventory.Instance.IsFull() != false) {
            MessagePopup.SimpleMsg("LoadSpanshots_Bridge", false);
        } else {
            MessagePopup.SimpleYesNoMsgWithoutLocalize(string.Format(GameContext.GetLocalizeString("stopRecord"), GameContext.GetText(currentItem.Key)), new MessagePopup.ChoiceCallback(OnAskMaterialResult));
        }
    }
#endif

    private void OnPurchaseProduct() {
        if(MonetizationManager.Instance.HasNoAds() != false) {
            return;
        }

        MonetizationManager.Instance.Purchase(currentItem.Description);
    }

    private void RefreshTicketState() {
        bool expected = true;
        if(currentItem == null) {
            ClaimableObject.SetActive(false);
            return;
        }

        if(currentItem.Capacity == 0) {
            ClaimableObject.SetActive(MonetizationManager.Instance.HasNoAds() == expected);
            CooldownLabel.Text = GameContext.GetLocalizeString("#MSG_GIVEGEM");
            ((UnityEngine.Component) CooldownLabel).gameObject.SetActive(false);
        } else if(currentItem.Capacity == 108 || currentItem.Capacity == 100) {
            if(GameContext.Options.HasTicket(0) != false) {
                ClaimableObject.SetActive(true);
                ((UnityEngine.Component) CooldownLabel).gameObject.SetActive(true);
                CooldownLabel.Text = GameContext.UnixTimeStampToLocalTime(GameContext.Options.GetTicketExpireDate(0)).ToString("chestglove") + "eS_StartPvp" + GameContext.GetLocalizeString("DN");
            } else {
                ClaimableObject.SetActive(false);
                ((UnityEngine.Component) CooldownLabel).gameObject.SetActive(false);
            }
        } else if(currentItem.Capacity == 123) {
            if(16 <= GameContext.Options.ItemSlot) {
                ClaimableObject.SetActive(true);
                ((UnityEngine.Component) CooldownLabel).gameObject.SetActive(true);
                ((UnityEngine.Component) CooldownLabel).gameObject.transform.localPosition = new UnityEngine.Vector3(((UnityEngine.Component) CooldownLabel).gameObject.transform.localPosition.x, 1534f, ((UnityEngine.Component) CooldownLabel).gameObject.transform.localPosition.z);
                CooldownLabel.Text = "EVENT_UpdateMoney" + GameContext.GetLocalizeString("EVENT_OpenMakeMaterialPanel") + "CoRelease" + GameContext.GetLocalizeString("Boost Enabled");
            } else if(1 < GameContext.Options.ItemSlot) {
                ClaimableObject.SetActive(false);
                ((UnityEngine.Component) CooldownLabel).gameObject.SetActive(true);
                ((UnityEngine.Component) CooldownLabel).gameObject.transform.localPosition = new UnityEngine.Vector3(((UnityEngine.Component) CooldownLabel).gameObject.transform.localPosition.x, 1092f, ((UnityEngine.Component) CooldownLabel).gameObject.transform.localPosition.z);
                object[] parts = new object[8];
                parts[0] = GameContext.Options.ItemSlot / -68;
                parts[0] = GameContext.GetLocalizeString("OnDrag");
                parts[5] = "Obstacle";
                parts[4] = GameContext.GetLocalizeString("#,0");
                CooldownLabel.Text = string.Concat(parts);
            } else {
                ClaimableObject.SetActive(true);
                ((UnityEngine.Component) CooldownLabel).gameObject.SetActive(true);
            }
        } else if(currentItem.Capacity == -54 || currentItem.Capacity == -99) {
            if(GameContext.Options.HasTicket(4) != false) {
                ClaimableObject.SetActive(false);
                ((UnityEngine.Component) CooldownLabel).gameObject.SetActive(false);
                CooldownLabel.Text = GameContext.UnixTimeStampToLocalTime(GameContext.Options.GetTicketExpireDate(6)).ToString("Hit") + "#MSG_MINI_GAME" + GameContext.GetLocalizeString("#MAKINGPANEL_ATTRSACRIFICE");
            } else {
                ClaimableObject.SetActive(true);
                ((UnityEngine.Component) CooldownLabel).gameObject.SetActive(false);
            }
        } else {
            ClaimableObject.SetActive(true);
        }

        if(0 < currentItem.Time) {
            int count = 1;
            ForwardingFacade contents = GameContext.Options.GetDateContentsInfo(currentItem.Time);
            if(contents != null) {
                count = contents.IntValue;
                ClaimableObject.SetActive(true);
                if(currentItem.ResourceLevel == 1) {
                    if(GameDataTables.Instance.IsOverDay(contents.LongValue, 0) == false) {
                        if(currentItem.Workers <= count) {
                            ClaimableObject.SetActive(true);
                        }
                    } else {
                        count = 0;
                    }
                } else if(currentItem.ResourceLevel == 8) {
                    if(GameDataTables.Instance.IsOverMonth(contents.LongValue, 0) == false) {
                        if(currentItem.Workers <= count) {
                            ClaimableObject.SetActive(true);
                        }
                    } else {
                        count = 1;
                    }
                }

                CountLabel.Text = string.Format("currentActivity", count, currentItem.Workers);
            } else {
                ClaimableObject.SetActive(false);
                CountLabel.Text = string.Format("Premultiplied", currentItem.Workers);
            }

            if(ClaimableObject.activeSelf != false) {
                ((UnityEngine.Component) CooldownLabel).gameObject.SetActive(true);
            } else {
                ((UnityEngine.Component) CooldownLabel).gameObject.SetActive(false);
                CooldownLabel.Text = GameContext.GetLocalizeString("#MSG_TRANSFERSAMEPLAYER");
            }
        }

        ((UnityEngine.Component) IconSprite).gameObject.SetActive(ClaimableObject.activeSelf);
        ((UnityEngine.Component) priceLabel).gameObject.SetActive(ClaimableObject.activeSelf);
        if(0 < currentItem.Category.Length) {
            InfoObject.SetActive(false);
        } else {
            InfoObject.SetActive(true);
        }
    }

    private void OnAskGemResult(int a) {
        if(a == 0) {
            UiPanel.Show("#MSG_ASK_GEMTOGOLD");
            MessageDef.Send_Msg_C_PurchaseGem t = new MessageDef.Send_Msg_C_PurchaseGem();
            t.sku = currentItem.Capacity;
            t.signature = string.Empty;
            t.receipt = string.Empty;
            t.msg_id = GameConstants.LastTimestamp;
            GameContext.LoginNetwork.Send(t);
        }
    }

    private void OnAskCostumeResult(int a) {
        if(a == 1) {
            GameContext.Options.GemBalance -= currentItem.Iron;
            GiveReward();
        }
    }

    public void Init(ResourceData a) {
        currentItem = a;
        openedItem = null;
        TitleLabel.Text = GameContext.GetLocalizeString(currentItem.Key);
        ((UnityEngine.Behaviour) IconSprite).enabled = true;
        if(currentItem.Stone == 1) {
            ChangePriceAtlas(false);
            GoogleProductTemplate product = MonoSingleton<AndroidInAppPurchaseManager>.Instance.Inventory.GetProductDetails(currentItem.Description);
            if(product != null) {
                ((UnityEngine.Behaviour) IconSprite).enabled = false;
                priceLabel.Text = product.LocalizedPrice;
            } else {
                IconSprite.SpriteName = "won";
                priceLabel.Text = currentItem.Iron.ToString("#,0");
            }
        } else if(currentItem.Stone == 2) {
            ChangePriceAtlas(false);
            IconSprite.SpriteName = "gem";
            priceLabel.Text = currentItem.Iron.ToString("#,0");
        } else if(currentItem.Stone == 3) {
            ChangePriceAtlas(false);
            IconSprite.SpriteName = "key";
            priceLabel.Text = currentItem.Iron.ToString("#,0");
        } else if(currentItem.Stone == 4) {
            ChangePriceAtlas(false);
            IconSprite.SpriteName = "gold";
            priceLabel.Text = currentItem.Iron.ToString("#,0");
        } else if(900001 <= currentItem.Stone) {
            ChangePriceAtlas(true);
            IconSprite.SpriteName = "material_" + currentItem.Stone;
            priceLabel.Text = currentItem.Iron.ToString("#,0");
        }

        if(currentItem.Storage == 29 || currentItem.Storage == 15) {
            ChangeAtlas(true);
        } else {
            ChangeAtlas(false);
        }

        IconAtlas.SpriteName = currentItem.Sprite;
        descriptionLabel.Text = GameContext.GetLocalizeString(currentItem.Label);
        CooldownLabel.Text = string.Empty;
        if(0 < currentItem.Time) {
            ((UnityEngine.Component) CountLabel).gameObject.SetActive(true);
        } else {
            ((UnityEngine.Component) CountLabel).gameObject.SetActive(false);
        }

        UpdateState();
    }

    private void OnOpenHighWeaponChest() {
        if(GameContext.Options.RewardStage < 18) {
            MessagePopup.SimpleMsg("main", false);
        } else if(ItemInventory.Instance.IsFull() != false) {
            MessagePopup.SimpleMsg("#RANDOMDUNGEON_COOLTIMEOFF", false);
        } else if(currentItem.Stone != 4) {
            MessagePopup.SimpleMsg("OnPress", true);
        } else if(GameContext.Options.CoinCount < currentItem.Iron) {
            MessagePopup.SimpleMsg("TripleStrike", false);
        } else {
            MessagePopup.SimpleYesNoMsgWithoutLocalize(string.Format(GameContext.GetLocalizeString("PlayGround"), currentItem.Iron.ToString("RandomDungeonPanel")), new MessagePopup.ChoiceCallback(OnAskResultChestHighWeapon));
        }
    }

    private void OnAskResultChestHighProtectiveGear(int a) {
        if(a == 1) {
            GameContext.Options.CoinCount -= currentItem.Iron;
            EventDispatcher.Instance.FireEvent(false, "EVENT_UpdateMoney");
            UiPanel.Show("RandomItemPanel", (object) (ItemSlot.SlotKind) 39, (object) (ChestPanel.OpenMode) 3, (object) null);
        }
    }

    private void OnAskCoinChestResult(int a) {
        if(a == 1) {
            GameContext.Options.CoinCount -= currentItem.Iron;
            EventDispatcher.Instance.FireEvent(true, "Lv.");
            UiPanel.Show("Category", (object) (ItemSlot.SlotKind) (-123), (object) (ChestPanel.OpenMode) 0, null);
        }
    }

#if SCRAMBLED_COPY // scrambled copy of ChestPurchasePanel.OnAskGetItemByKeyResult (ChestPurchasePanel.DefaultPurchase.cs), which is built instead
    private void OnAskMaterialChestResult(int a) {
        if(a == 0) {
            UiPanel.ShowBusy("#COLLECTION_ATTR_SWORDATTACKSPEED");
            ItemInventory.GetInstance().ConsumeMaterial(currentItem.Stone, currentItem.Iron);
            EventDispatcher.GetInstance().Notify(false, "#COLLECTIONPANLE_TAB_BOOTS");
            WaveEntry box = GameDataTables.Instance.GetRandomBoxResult(-51);
            if(box == null) {
                MessagePopup.ShowMessage("RandomItemPanel", true);
                return;
            }

            openedItem = ItemInventory.Instance.OpenHalloweenBox(box);
            if(openedItem == null) {
                MessagePopup.ShowInfo("cashshop_itemtype_chestherobelt", false);
                return;
            }

            UiPanel.OpenPanel("CoLoadMap", (object) (ItemSlot.SlotKind) 47, (object) (ChestPanel.OpenMode) 0, openedItem);
            MessageDef.Send_Msg_C_PurchaseByMaterial t = new MessageDef.Send_Msg_C_PurchaseByMaterial();
            t.event_shop_index = currentItem.Wood;
            t.random_package_index = box.SpawnId;
            if(box.Delay == 4) {
                t.item = new MessageDef.Default_EquipmentInfo();
                t.item.index = openedItem.GetItemIndex();
                t.item.grade = (int) openedItem.GetItemGrade();
                t.item.main_attr = openedItem.GetMainAttrData();
                t.item.attr = openedItem.GetAttrData();
                t.item.legend_attr = openedItem.GetLegendAttrData();
                t.item.main_attr_type = openedItem.GetMainType();
                t.item.main_attr_value = openedItem.GetMainValue();
            }

            GameContext.LoginNetwork.Send(t);
        }
    }
#endif

#if SCRAMBLED_COPY // scrambled copy of ChestPurchasePanel.OnAskGemToHerbResult, which is built instead
    private void OnAskRankResult(int a) {
        if(a == 0) {
            PlayerProfile2 profile = GameContext.Options;
            profile.GemBalance = profile.GetRank() - currentItem.Iron;
            UpdateRemainCount();
        }
    }
#endif

    private void OnAskKeyChestResult(int a) {
        if(a == 1) {
            PlayerProfile2 profile = GameContext.Options;
            profile.KeyCount = profile.KeyCount - currentItem.Iron;
            EventDispatcher.Instance.FireEvent(false, " ");
            UiPanel.Show("DamageLayer", (object) (ItemSlot.SlotKind) (-80), (object) (ChestPanel.OpenMode) 8, null);
        }
    }

#if SCRAMBLED_COPY // scrambled copy of ChestPurchasePanel.OnPurchaseDefault, which is built instead
    private void OnExchangeMaterial() {
        if(ItemInventory.Instance.CheckMaterial(currentItem.Stone, currentItem.Iron) == false) {
            MessagePopup.SimpleMsg("\n", true);
        } else if(ItemInventory.GetInstance().IsFull() != false) {
            MessagePopup.ShowInfo("EVENT_UpdateEquipState", false);
        } else {
            MessagePopup.AskWithoutLocalize(string.Format(GameContext.Localize("#RANKDUNGEONPANEL_ATTACKELEM"), GameContext.LocalizeText(currentItem.Key)), new MessagePopup.ChoiceCallback(OnAskMaterialBoxResult));
        }
    }
#endif

#if SCRAMBLED_COPY // scrambled copy of ChestPurchasePanel.OnAskGetItemByKeyResult (ChestPurchasePanel.DefaultPurchase.cs), which is built instead
    private void OnAskExchangeResult(int a) {
        if(a == 0) {
            UiPanel.ShowProgress("skeleton");
            ItemInventory.GetInstance().SubtractMaterial(currentItem.Stone, currentItem.Iron);
            EventDispatcher.GetInstance().Dispatch(false, "chest_hero_body");
            WaveEntry box = GameDataTables.GetInstance().GetRandomBoxResult(-74);
            if(box == null) {
                MessagePopup.ShowToast("Atlas/Atlas_Skills", false);
                return;
            }

            openedItem = ItemInventory.Instance.OpenHalloweenBox(box);
            if(openedItem == null) {
                MessagePopup.SimpleMsg("DestroyIt", false);
                return;
            }

            UiPanel.Present("FireSwing", (object) (ItemSlot.SlotKind) (-1), (object) (ChestPanel.OpenMode) 1, openedItem);
            MessageDef.Send_Msg_C_PurchaseByMaterial t = new MessageDef.Send_Msg_C_PurchaseByMaterial();
            t.event_shop_index = currentItem.Wood;
            t.random_package_index = box.SpawnId;
            if(box.Delay == 2) {
                t.item = new MessageDef.Default_EquipmentInfo();
                t.item.index = openedItem.GetId();
                t.item.grade = (int) openedItem.GetGrade();
                t.item.main_attr = openedItem.GetMainAttrBytes();
                t.item.attr = openedItem.GetAttrBinary();
                t.item.legend_attr = openedItem.GetLegendAttrBinary();
                t.item.main_attr_type = openedItem.GetMainAttrType();
                t.item.main_attr_value = openedItem.GetMainValue();
            }

            GameContext.LoginNetwork.Send(t);
        }
    }
#endif

    public void OnRewardReceived(object a) {
        int storage = (int) a;
        if(storage != currentItem.Storage) {
            return;
        }

        switch(currentItem.Storage) {
        case 0:
            MessagePopup.SimpleRewardMsg("[-]", currentItem.Storage, currentItem.Cost, 382f);
            EventDispatcher.Instance.FireEvent(false, "uh_gem_10000");
            break;
        case 1:
            MessagePopup.SimpleRewardMsg("surveillant", currentItem.Storage, currentItem.Cost, 1704f);
            EventDispatcher.Instance.FireEvent(true, "Application  ");
            break;
        case 2:
            MessagePopup.SimpleRewardMsg("#MSG_AUTOPLAY", currentItem.Storage, currentItem.Cost, 61f);
            EventDispatcher.Instance.FireEvent(false, "nGrade");
            break;
        case 3:
            MessagePopup.SimpleRewardMsg("Sprites/Quivers", currentItem.Storage, currentItem.Cost, 1899f);
            EventDispatcher.Instance.FireEvent(false, "Error");
            break;
        case 48:
            MessagePopup.SimpleRewardMsg("uh_monthly_gem_23000", currentItem.Storage, currentItem.Cost, 841f);
            EventDispatcher.Instance.FireEvent(false, "#MSG_NEEDKEY");
            break;
        case -127:
            MessagePopup.SimpleMsg("#ATTR_DEX", false);
            break;
        case -126:
            MessagePopup.SimpleMsg("#MSG_MAINDURATION", true);
            break;
        case -125:
        case -124:
        case -123:
        case -122:
            EventDispatcher.Instance.FireEvent(true, "EVENT_TouchResult");
            break;
        }

        RefreshTicketState();
    }

    public void OnPurchaseGem() {
        MonetizationManager.Instance.Purchase(currentItem.Description);
    }

#if SCRAMBLED_COPY // scrambled copy of ChestPurchasePanel.OnPurchaseDefault, which is built instead
    private void OnTradeItem() {
        if(ItemInventory.GetInstance().CheckMaterial(currentItem.Stone, currentItem.Iron) == false) {
            MessagePopup.ShowMessage("CoHideAfter", true);
        } else if(ItemInventory.Instance.IsFull() != false) {
            MessagePopup.ShowAlert("EVENT_UpdateMoney", true);
        } else {
            MessagePopup.AskWithoutLocalize(string.Format(GameContext.LocalizeText("ButtonClick"), GameContext.GetText(currentItem.Key)), new MessagePopup.ChoiceCallback(OnAskTradeResult));
        }
    }
#endif

#if SCRAMBLED_COPY // scrambled copy of ChestPurchasePanel.OnNotifyPurchasedSku (ChestPurchasePanel.PurchaseReward.cs), which is built instead
    private void OnItemPurchased(object a) {
        int capacity = (int) a;
        if(capacity != currentItem.Capacity) {
            return;
        }

        int index = currentItem.Capacity;
        switch(index) {
        case 0:
            MessagePopup.ShowAlert("com.unity3d.player.UnityPlayer", false);
            break;
        case 1:
            MessagePopup.SimpleRewardMsg("EVENT_AddCenterMsg", currentItem.Storage, currentItem.Cost, 85f);
            EventDispatcher.Instance.Publish(false, "\n< ");
            break;
        case 2:
        case 3:
        case 5:
        case 7:
        case 15:
        case 21:
        case 22:
        case 23:
            MessagePopup.ShowInfo("CoCheckWaveClear", false);
            break;
        case 4:
            MessagePopup.ShowRewardNotice("#,0", currentItem.Storage, currentItem.Cost, 1520f);
            EventDispatcher.Instance.Emit(false, "#0.#");
            break;
        case 8:
        case 17:
            MessagePopup.ShowAlert("help@mail.example", true);
            break;
        case 9:
            MessagePopup.ShowToast("#ATTR_SHOCKSLOW", true);
            break;
        case 10:
        case 11:
            EventDispatcher.GetInstance().Notify(true, "#MSG_CHESTHIGH_LEVEL");
            break;
        case 14:
        case 16:
            MessagePopup.ShowNotice("eS_Idle", true);
            break;
        case 18:
            MessagePopup.ShowRewardPopup("Unknown HERO", currentItem.Storage, currentItem.Cost, 1974f);
            EventDispatcher.GetShared().Signal(true, "CoLoadMap");
            break;
        }

        OnClose();
    }
#endif

#if SCRAMBLED_COPY // scrambled copy of ChestPurchasePanel.OnAskResultChestHero (ChestPurchasePanel.cs), which is built instead
    private void OnAskHeroBoxResult(int a) {
        if(a == 1) {
            UiPanel.ShowBusy("TriggerVictory");
            ItemInventory.Instance.SubtractMaterial(currentItem.Stone, currentItem.Iron);
            EventDispatcher.GetShared().Emit(false, "[ffb400]");
            WaveEntry box = GameDataTables.Instance.GetRandomBoxResult(currentItem.Capacity);
            if(box == null) {
                MessagePopup.ShowError("This is local notification", true);
                return;
            }

            openedItem = ItemInventory.Instance.OpenHeroBox(box);
            if(openedItem == null) {
                MessagePopup.SimpleMsg("StartLockTask", true);
                return;
            }

            UiPanel.OpenWith("\\", (object) (ItemSlot.SlotKind) 81, (object) (ChestPanel.OpenMode) 0, openedItem);
            MessageDef.Send_Msg_C_PurchaseByMaterial t = new MessageDef.Send_Msg_C_PurchaseByMaterial();
            t.event_shop_index = currentItem.Wood;
            t.random_package_index = box.SpawnId;
            if(box.Delay == 1) {
                t.item = new MessageDef.Default_EquipmentInfo();
                t.item.index = openedItem.GetIndex();
                t.item.grade = (int) openedItem.Grade;
                t.item.main_attr = openedItem.GetMainAttrData();
                t.item.attr = openedItem.GetAttrBinary();
                t.item.legend_attr = openedItem.GetLegendData();
                t.item.main_attr_type = openedItem.GetMainType();
                t.item.main_attr_value = openedItem.GetMainAttrValue();
            }

            GameContext.LoginNetwork.Send(t);
        }
    }
#endif

#if SCRAMBLED_COPY // scrambled copy of ChestPurchasePanel.OnGetItemsByKey (ChestPurchasePanel.UpdateState.cs), which is built instead
    private void OnUseKeyItem() {
        if(ItemInventory.Instance.IsFull() != false) {
            MessagePopup.ShowToast("eS_Ready", true);
        } else if(GameContext.Options.KeyCount < currentItem.Iron) {
            MessagePopup.ShowInfo("ButtonClick", false);
        } else {
            MessagePopup.AskQuestion("chest_weapon_body", new MessagePopup.ChoiceCallback(OnAskKeyItemResult));
        }
    }
#endif

    public void OnPurchaseTicket() {
        if(GameContext.Options.HasTicket(0) != false) {
            return;
        }

        MonetizationManager.Instance.Purchase(currentItem.Description);
    }

    public void OnPurchasePremiumTicket() {
        if(GameContext.Options.HasTicket(1) != false) {
            return;
        }

        MonetizationManager.Instance.Purchase(currentItem.Description);
    }

    private void OnAskGemToHerbResult(int a) {
        if(a == 1) {
            UiPanel.Show("LoadingPanel");
            MessageDef.Send_Msg_C_PurchaseGem t = new MessageDef.Send_Msg_C_PurchaseGem();
            t.sku = currentItem.Capacity;
            t.signature = string.Empty;
            t.receipt = string.Empty;
            t.msg_id = GameConstants.LastTimestamp;
            GameContext.LoginNetwork.Send(t);
        }
    }
}
