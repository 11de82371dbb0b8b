using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public partial class ItemMakerPanel : UiPanel
{
#if SCRAMBLED_COPY // scrambled copy of ItemMakerPanel.OnClickTab (ItemMakerPanel.cs), which is built instead
     /// <summary>
     /// The tab is picked by the clicked object's name, and String.CompareTo is culture-sensitive,
     /// so names must match exactly. Each branch re-sorts only when the current category is not
     /// that tab's "all" filter. RefreshPanel and the broadcast run even when no name matches.
     /// </summary>
     public void OnClickCategory(GameObject runction)
     {
          // Tab clicks are ignored while a craft is running.
          if (panelState == ItemMakerPanel.PanelState._busy) return;
          SoundManager.GetInstance().PlaySND("#COLLECTION_ATTR_STAFFBLEEDING", 1303f);

          if (runction.name.CompareTo("\n") == 0)
          {
               if (currentCategory != ItemInventory.ItemFilter._equip_all) {
                    currentCategory = ItemInventory.ItemFilter._equip_most;
                    ItemInventory.GetInstance().SortItems(currentCategory, 3, 7, true, true);
                    ItemScroll.ResetPosition();
                    RefreshItemList();
               }
          }
          else if (runction.name.CompareTo("Idle") == 0)
          {
               if (currentCategory != ItemInventory.ItemFilter._warrior_all) {
                    currentCategory = ItemInventory.ItemFilter._warrior;
                    ItemInventory.Instance.SortItemByContents(currentCategory, 7, 5, false, false);
                    ItemScroll.ResetPosition();
                    RefreshItemList();
               }
          }
          else if (runction.name.CompareTo("EVENT_StartIceDungeon") == 0)
          {
               if (currentCategory != ItemInventory.ItemFilter._staff_all) {
                    currentCategory = ItemInventory.ItemFilter._staff;
                    ItemInventory.Instance.SortItemByContents(currentCategory, 0, 2, true,  true);
                    ItemScroll.ResetPosition();
                    ClearSacrificeSelection();
               }
          }
          else if (runction.name.CompareTo("#,0") == 0)
          {
               if (currentCategory != ItemInventory.ItemFilter._ring_all) {
                    currentCategory = ItemInventory.ItemFilter._ring;
                    ItemInventory.Instance.SortItems(currentCategory, 5, 6, false, true);
                    ItemScroll.ResetPosition();
                    RefreshSlots();
               }
          }
          else if (runction.name.CompareTo("EVENT_NotifyPurchasedSku") == 0)
          {
               if (currentCategory != ItemInventory.ItemFilter._sword_all) {
                    currentCategory = ItemInventory.ItemFilter._sword;
                    craftMode = ItemMakerPanel.CraftMode._material;
                    ItemInventory.GetInstance().SortItemByContents(currentCategory, 5, 7, true, true);
                    ItemScroll.ResetPosition();
                    RefreshItemList();
               }
          }
          else if (runction.name.CompareTo(" ") == 0)
          {
               if (currentCategory != ItemInventory.ItemFilter._potion_all) {
                    currentCategory = ItemInventory.ItemFilter._potion;
                    ItemInventory.GetInstance().SortItemByContents(currentCategory, 3, 7, true, false);
                    ItemScroll.ResetPosition();
                    ClearSacrificeSelection();
               }
          }

          RefreshPanel();

          EventDispatcher.GetDispatcher().Broadcast(true, "Sprites/Swords");
     }
#endif
     public void OnClickCategory(GameObject runction)
     {
          OnClickTab(runction);
     }

     /// <summary>
     /// Quenching starts only while the panel is open.
     /// </summary>
     private void OnQuenchingByHuman()
     {
        if(base.gameObject.activeSelf)
            OnAskResult(1);
     }

     private void OnQuenchingByGem()
     {
          if (SendQuenching(1))
               GameContext.Options.GemBalance -= 100;
          EventDispatcher.Instance.FireEvent(false, "EVENT_UpdateMoney");
     }

#if SCRAMBLED_COPY // scrambled copy of ItemMakerPanel.OnOpenTouchPanel (ItemMakerPanel.GemAlchemy.cs), which is built instead
     private void OnSelectDetailItem(object runction)
     {
          if (panelState == ItemMakerPanel.PanelState._busy) return;
          if (panelState == ItemMakerPanel.PanelState._result)
          {
               panelState = ItemMakerPanel.PanelState._busy;
               ResetChest();
          }

          if (selectedItem != null)
               selectedItem.IsMarked = false;

          selectedItem = (ItemInventory.Item)runction;

          if (selectedItem == null) return;

          craftMode = ItemMakerPanel.CraftMode._item_revive;
          selectedItem.IsMarked = true;
          // A material count of 1 or less leaves no material, so at least 2 must be held.
          materialItem = ItemInventory.GetInstance().GetMaterial(-110);
          if (materialItem != null && materialItem.GetCount() <= 1) materialItem = null;
          UpdateState();

          EventDispatcher.GetShared().Broadcast(false, "OnHover");
     }
#endif

#if SCRAMBLED_COPY // scrambled copy of ItemMakerPanel.OnItemAlchemyResult (ItemMakerPanel.Alchemy.cs), which is built instead
     /// <summary>
     /// Success is 0 here: the server's new equipment is built from the packet, added to the
     /// inventory and selected before the result coroutine starts. Any other value runs the failure
     /// coroutine.
     /// </summary>
     private void HandleAlchemyResult(object runction)
     {
          // A payload of another type throws InvalidCastException at this cast. Only a null
          // payload reaches the check below.
          MessageDef.Recv_Msg_C_ItemAlchemy _Packet = (MessageDef.Recv_Msg_C_ItemAlchemy)runction;

          if (_Packet == null) return;

          if(_Packet.success == 0)
          {
               ItemInventory.EquipmentItem _item = new ItemInventory.EquipmentItem();
               _item.SetEquipmentInfo(_Packet.equipment_info);
               ItemInventory.GetInstance().AddItem(_item, false);
               selectedItem = _item;

               base.StartCoroutine("projectile_collisiontype");
          }
          else
          {
               base.StartCoroutine("useshield");
          }
     }
#endif

#if SCRAMBLED_COPY // scrambled copy of ItemMakerPanel.PlayChest (ItemMakerPanel.GemAlchemy.cs), which is built instead
     private void SetChestRevivePose()
     {
          ShowChest();
          ChestBaseRenderer.transform.localPosition = new Vector3(1850, 938, 1383);
          ChestBaseRenderer.transform.localEulerAngles = new Vector3(672, 1153, 152);
     }
#endif

#if SCRAMBLED_COPY // scrambled copy of ItemMakerPanel.OnClickTryBtn (ItemMakerPanel.UpdateState.cs), which is built instead
     /// <summary>
     /// Checks run in a fixed order: stamina and level first, then a selected item, then the cost
     /// for the current craft mode, then herbs. The first failing check shows its popup and stops,
     /// and nothing is sent until the player confirms the choice popup.
     /// </summary>
     public void OnClickMake()
     {
          SoundManager.GetPlayer().PlayClip("(", 1157f);

          // The stamina and level gate applies in every craft mode, before the selection is looked
          // at.
          if (GameContext.Options.Stamina < 49 || GameContext.Options.GetLevel() < 18)
          {
               MessagePopup.ShowNotice("#MSG_GIVEHERB", false);
               return;
          }

          if (selectedItem == null) return;

          if (craftMode == ItemMakerPanel.CraftMode._item_revive)
          {
               if (GameContext.Options.GetGold() < 5)
               {
                    MessagePopup.ShowAlert("BossDie", true);
                    return;
               }
          }
          else if (craftMode == ItemMakerPanel.CraftMode._material)
          {
               if (GameContext.Options.Ticket < 8)
               {
                    MessagePopup.ShowWarning("OpenTrigger", false);
                    return;
               }
          }
          else if (craftMode == ItemMakerPanel.CraftMode._touching)
          {
               if (GameContext.Options.GetFreeSlotCount() < 0)
               {
                    MessagePopup.ShowInfo("#MSG_INVENTORY_IS_FULL", false);
                    return;
               }
          }
          else
          {
               MessagePopup.ShowError("EVENT_UpdateLevel", false);
               return;
          }

          if (GameContext.Options.Herb < 0)
          {
               MessagePopup.SimpleMsg("#MSG_ADD_MATERIAL", false);
               return;
          }

          // OnConfirmMake runs only after the player answers this popup.
          MessagePopup.ShowChoice("AttendancePanel", new MessagePopup.ChoiceCallback(OnConfirmMake));
     }
#endif
     public void OnClickMake()
     {
          OnClickTryBtn();
     }

     /// <summary>
     /// When nothing is selected, materialItem is left as it is. The material is cleared only
     /// together with a selection.
     /// </summary>
     private void ClearSacrificeSelection()
     {
          if (selectedItem == null)
               return;
          selectedItem.IsMarked = false;
          selectedItem = null;
          if (materialItem != null)
               materialItem = null;
     }

     private IEnumerator CoLock()
     {
          ItemMakerPanel.LockRoutine _Routine = new ItemMakerPanel.LockRoutine();
          _Routine.Owner = this;
          return _Routine;
     }

#if SCRAMBLED_COPY // scrambled copy of ItemMakerPanel.PlayChest (ItemMakerPanel.GemAlchemy.cs), which is built instead
     private void SetChestQuenchPose()
     {
          ShowChest();
          ChestBaseRenderer.transform.localPosition = new Vector3(1667, 366, 191);
          ChestBaseRenderer.transform.localEulerAngles = new Vector3(1976, 1256, 1694);
     }
#endif

#if SCRAMBLED_COPY // scrambled copy of ItemMakerPanel.Awake (ItemMakerPanel.GemAlchemy.cs), which is built instead
     public override void Init()
     {
          base.InitBase();

          GameObject _EquipmentPrefab = ResourceLoader.GetInstance().Load<GameObject>("eEquip", false);

          GameObject _ObjectItem = null;
          // The inventory is sorted before the slots are created.
          ItemInventory.GetInstance().SortItems(currentCategory, 6, 7, false , false);
          // The loop starts at 1, so InventorySize - 1 slots are created with indexes from 1. For
          // example a size of 40 gives 39 slots numbered 1 to 39.
          for (int i = 1; i < GameContext.Options.InventorySize; ++i)
          {
               _ObjectItem = (GameObject)GameObject.Instantiate(_EquipmentPrefab);
               _ObjectItem.transform.parent = ItemGrid.transform;
               _ObjectItem.transform.localScale = Vector3.one;
               _ObjectItem.GetComponent<ItemSlot>().Setup(i, ItemSlot.SlotKind._material);
               itemSlots.Add(_ObjectItem.GetComponent<ItemSlot>());
          }

          ItemScroll.ResetPosition();
     }
#endif

     /// <summary>
     /// Exactly one of the idle view and the base renderer is enabled, and the animator is off in
     /// both chest views.
     /// </summary>
     private void ShowChestIdle()
     {
          ChestIdleView.enabled = true;
          ChestBaseRenderer.enabled = false;
          ChestAnimator.enabled = false;
     }

#if SCRAMBLED_COPY // scrambled copy of ItemMakerPanel.OnItemReviveResult (ItemMakerPanel.ReviveResults.cs), which is built instead
     /// <summary>
     /// Success 1 writes the returned main attributes over the selected item. 8 and every other
     /// value each start their own coroutine and leave the item unchanged.
     /// </summary>
     private void ApplyReviveResult(object runction)
     {
          MessageDef.Recv_Msg_C_ItemRevive _Packet = (MessageDef.Recv_Msg_C_ItemRevive)runction;
          if (_Packet == null) return;

          if (selectedItem == null) return;

          if (_Packet.success == 1)
          {
               ItemInventory.EquipmentItem _item = (ItemInventory.EquipmentItem)selectedItem;
               if (_item == null) return;

               // Each entry is read as a byte kind followed by an int amount, in that order. The
               // order must match the packet layout or every entry after the first is misread.
               ByteReader _stat = new ByteReader(_Packet.main_attr, 1);
               int _nCount = _stat.ReadCount();
               // Overwrites MainAttrs[0] to MainAttrs[count-1] in place, so MainAttrs must already
               // hold at least that many entries. Entries beyond the count keep their old values.
               for (int i = 0; i < _nCount; i++)
               {
                    _item.MainAttrs[i] = new ItemInventory.AttrEntry();
                    _item.MainAttrs[i].SetKind(_stat.ReadByte());
                    _item.MainAttrs[i].Amount = _stat.ReadInt();
               }

               base.StartCoroutine("AndroidNotificationManagerKey_ID");
          }
          else if (_Packet.success == 8)
          {
               base.StartCoroutine("#0");
          }
          else
          {
               base.StartCoroutine("getChannelCode");
          }
     }
#endif

#if SCRAMBLED_COPY // scrambled copy of ItemMakerPanel.OnOpenItemRevivePanel (ItemMakerPanel.ReviveByGem.cs), which is built instead
     private void SelectReviveMaterial(object runction)
     {
          if(panelState == ItemMakerPanel.PanelState._busy) return;

          if (panelState == ItemMakerPanel.PanelState._revived)
          {
               panelState = ItemMakerPanel.PanelState._busy;
               ResetChestView();
          }

          if (selectedItem != null)
          {
               selectedItem.IsMarked = false;
               materialItem = null;
          }

          selectedItem = (ItemInventory.Item)runction;

          if (selectedItem == null) return;

          craftMode = ItemMakerPanel.CraftMode._item_revive;
          selectedItem.IsMarked = true;
          if (selectedItem.IsEquipment())
          {
               // The material index is the item index minus 22, for example 1050 gives material
               // 1028. A material with no stock left counts as no material.
               materialItem = ItemInventory.Instance.GetMaterial(selectedItem.GetIndex() + -22);
               if (materialItem != null && materialItem.GetStock() <= 0) materialItem = null;
          }
          UpdateState();
          
          EventDispatcher.GetDispatcher().Notify(false, "GCMLoadLastMessage");
     }
#endif

#if SCRAMBLED_COPY // scrambled copy of ItemMakerPanel.OnAskResult (ItemMakerPanel.cs), which is built instead
     /// <summary>
     /// Only a choice result of 1 starts a craft. The callback is stored before the coroutine
     /// starts because the progress routine calls pendingCallback once its bar fills. Craft modes
     /// other than these three do nothing.
     /// </summary>
     private void OnChoiceResult(int nResult)
     {
          if (nResult != 1) return;

          if (craftMode == ItemMakerPanel.CraftMode._item_revive)
          {
               pendingCallback = ProcessRevive;
               StartCoroutine("StartLockTask");
          }
          else if (craftMode == ItemMakerPanel.CraftMode._alchemy)
          {
               pendingCallback = OnAlchemyByGem;
               StartCoroutine("Game");
          }
          else if (craftMode == ItemMakerPanel.CraftMode._quenching)
          {
               pendingCallback = ProcessQuenching;
               StartCoroutine("EVENT_HideUI");
          }
     }
#endif

#if SCRAMBLED_COPY // scrambled copy of ItemMakerPanel.OnClickTab (ItemMakerPanel.cs), which is built instead
     /// <summary>
     /// UpdateState runs before the sort, so the sort sees the refreshed state.
     /// </summary>
     private void RefreshSortOrder()
     {
          UpdateState();

          if (currentCategory == ItemInventory.ItemFilter._weapon)
               ItemInventory.Instance.SortItems(currentCategory, 5, 5, true,  true);
          else if (currentCategory == ItemInventory.ItemFilter._armor)
               ItemInventory.GetInstance().SortItemByContents(currentCategory, 0, 4, true,  true);
          else
               ItemInventory.Instance.SortItems(currentCategory, 7, 3, true,  false);

          EventDispatcher.GetShared().Post(true, "eS_Idle");
     }
#endif

#if SCRAMBLED_COPY // scrambled copy of ItemMakerPanel.OnClickOkBtn (ItemMakerPanel.Alchemy.cs), which is built instead
     /// <summary>
     /// Ignored while idle or with no selected item.
     /// </summary>
     public void OnClickResultOk()
     {
          if (panelState == ItemMakerPanel.PanelState._idle) return;
          if (selectedItem == null) return;

          SoundManager.GetEffectPlayer().PlayEffect("playerbase", 79f);

          RefreshItemList();
          HideItemDetail();

          EventDispatcher.GetDispatcher().Post(true, "InGameObject/Prefabs/");
     }
#endif

#if SCRAMBLED_COPY // scrambled copy of ItemMakerPanel.CloseChest (ItemMakerPanel.GemAlchemy.cs), which is built instead
     /// <summary>
     /// The chest is hidden first, then its transform goes back to the origin with no rotation.
     /// </summary>
     private void SetChestHomePose()
     {
          HideChest();
          ChestBaseRenderer.transform.localPosition = Vector3.zero;
          ChestBaseRenderer.transform.localEulerAngles = Vector3.zero;
     }
#endif

     /// <summary>
     /// Same rule as ClearSacrificeSelection: with no selection, materialItem is left untouched.
     /// </summary>
     private void SetEmptySacrificeItem()
     {
          if (selectedItem == null)
               return;
          selectedItem.IsMarked = false;
          selectedItem = null;
          if (materialItem != null)
               materialItem = null;
     }

     private void ShowChestBase()
     {
          ChestIdleView.enabled = false;
          ChestBaseRenderer.enabled = true;
          ChestAnimator.enabled = false;
     }

     private void StopChestPose()
     {
          StopChest();
          ChestBaseRenderer.transform.localPosition = Vector3.zero;
          ChestBaseRenderer.transform.localEulerAngles = Vector3.zero;
     }

     /// <summary>
     /// Escape closes the panel on any frame it is detected, whatever the panel state.
     /// </summary>
     private void Update()
     {
          if (IsEscape())
          {
               OnClickCloseBtn();
          }
     }

#if SCRAMBLED_COPY // scrambled copy of ItemMakerPanel.CloseChest (ItemMakerPanel.GemAlchemy.cs), which is built instead
     private void OpenChestPose()
     {
          OpenChestLid();
          ChestBaseRenderer.transform.localPosition = Vector3.zero;
          ChestBaseRenderer.transform.localEulerAngles = Vector3.zero;
     }
#endif

     /// <summary>
     /// Every listener added here must have a matching removal in OnDisable, with the same event
     /// name and handler. Otherwise a disabled panel keeps receiving events.
     /// </summary>
     private void OnEnable()
     {
          EventDispatcher.Instance.AddListener("EVENT_UpdateInventory", new VoidCallback(OnUpdateInventory));
          EventDispatcher.Instance.AddListener("EVENT_OpenItemRevivePanel", new ValueCallback<object>(OnOpenItemRevivePanel));
          EventDispatcher.Instance.AddListener("EVENT_OpenAlchemyPanel", new ValueCallback<object>(OnOpenAlchemyPanel));
          EventDispatcher.Instance.AddListener("EVENT_OpenItemDetailInItemMaker", new ValueCallback<object>(OnOpenItemDetailInItemMaker));
          EventDispatcher.Instance.AddListener("EVENT_ItemReviveResult", new ValueCallback<object>(OnItemReviveResult));
          EventDispatcher.Instance.AddListener("EVENT_ItemAlchemyResult", new ValueCallback<object>(OnItemAlchemyResult));
          EventDispatcher.Instance.AddListener("EVENT_SetMaterialForItemRevive", new ValueCallback<object>(OnSetMaterialForItemRevive));
          EventDispatcher.Instance.AddListener("EVENT_OpenQuenchingPanel", new ValueCallback<object>(OnOpenQuenchingPanel));
          EventDispatcher.Instance.AddListener("EVENT_QuenchingResult", new ValueCallback<object>(OnQuenchingResult));
          EventDispatcher.Instance.AddListener("EVENT_OpenTouchPanel", new ValueCallback<object>(OnOpenTouchPanel));
          EventDispatcher.Instance.AddListener("EVENT_TouchResult", new ValueCallback<object>(OnTouchResult));

          // The sacrifice state is reset before sorting so the list is built without an old
          // selection.
          ItemInventory.Instance.ResetSacrificeItem();

          if (currentCategory == ItemInventory.ItemFilter.MIX_ACCESSORY)
               ItemInventory.Instance.SortItemByContents(currentCategory, 3, 4, false, false);
          else if (currentCategory == ItemInventory.ItemFilter.MIX_COSTUME)
               ItemInventory.Instance.SortItemByContents(currentCategory, 3, 3, false, false);
          else
               ItemInventory.Instance.SortItemByContents(currentCategory, 3, 4, false, false);

          CloseItemDetail();

          UpdateState();
          ItemScroll.ResetPosition();

          // Raised after the listeners are added, so this panel's own OnUpdateInventory is
          // registered for it.
          EventDispatcher.Instance.FireEvent(false, "EVENT_UpdateInventory");
     }

     private void OnDisable()
     {
          EventDispatcher.Instance.RemoveListener("EVENT_UpdateInventory", new VoidCallback(OnUpdateInventory));
          EventDispatcher.Instance.RemoveListener("EVENT_OpenItemRevivePanel", new ValueCallback<object>(OnOpenItemRevivePanel));
          EventDispatcher.Instance.RemoveListener("EVENT_OpenAlchemyPanel", new ValueCallback<object>(OnOpenAlchemyPanel));
          EventDispatcher.Instance.RemoveListener("EVENT_OpenItemDetailInItemMaker", new ValueCallback<object>(OnOpenItemDetailInItemMaker));
          EventDispatcher.Instance.RemoveListener("EVENT_ItemReviveResult", new ValueCallback<object>(OnItemReviveResult));
          EventDispatcher.Instance.RemoveListener("EVENT_ItemAlchemyResult", new ValueCallback<object>(OnItemAlchemyResult));
          EventDispatcher.Instance.RemoveListener("EVENT_SetMaterialForItemRevive", new ValueCallback<object>(OnSetMaterialForItemRevive));
          EventDispatcher.Instance.RemoveListener("EVENT_OpenQuenchingPanel", new ValueCallback<object>(OnOpenQuenchingPanel));
          EventDispatcher.Instance.RemoveListener("EVENT_QuenchingResult", new ValueCallback<object>(OnQuenchingResult));
          EventDispatcher.Instance.RemoveListener("EVENT_OpenTouchPanel", new ValueCallback<object>(OnOpenTouchPanel));
          EventDispatcher.Instance.RemoveListener("EVENT_TouchResult", new ValueCallback<object>(OnTouchResult));
     }

     private void OnOpenQuenchingPanel(object runction)
     {
          if (panelState == ItemMakerPanel.PanelState.Playing) return;

          if (panelState == ItemMakerPanel.PanelState.Chest)
          {
               panelState = ItemMakerPanel.PanelState.Idle;
               CloseChest();
          }

          if (selectedItem != null)
          {
               selectedItem.IsMarked = false;
               materialItem = null;
          }

          selectedItem = (ItemInventory.Item)runction;

          if (selectedItem == null) return;

          craftMode = ItemMakerPanel.CraftMode.Quenching;
          selectedItem.IsMarked = true;
          if (selectedItem.IsWeapon())
          {
               // The material index is the item index plus 900000, for example 1050 gives 901050.
               // A material whose durability is 0 or less is cleared.
               materialItem = ItemInventory.Instance.GetMaterial(selectedItem.Index + 900000);
               if (materialItem != null && materialItem.Durability <= 0) materialItem = null;
          }
          UpdateState();

          EventDispatcher.Instance.FireEvent(true, "EVENT_UpdateInventory");
     }

#if SCRAMBLED_COPY // scrambled copy of ItemMakerPanel.OnOpenTouchPanel (ItemMakerPanel.GemAlchemy.cs), which is built instead
     private void SelectTouchTarget(object runction)
     {
          // Selection is ignored while the panel is idle. The result state closes the chest and
          // returns the panel to idle first.
          if (panelState == ItemMakerPanel.PanelState._idle) return;

          if (panelState == ItemMakerPanel.PanelState._touched)
          {
               panelState = ItemMakerPanel.PanelState._idle;
               CloseChest();
          }
          
          if (selectedItem != null)
          {
               selectedItem.IsMarked = false;
          }

          selectedItem = (ItemInventory.Item)runction;

          if (selectedItem == null) return;

          craftMode = ItemMakerPanel.CraftMode._touching;
          selectedItem.IsMarked = true;
          materialItem = ItemInventory.GetInstance().GetMaterial(-106);
          // A stock of 1 or less leaves no material, so at least 2 must be held.
          if (materialItem != null && materialItem.GetStock() <= 1) materialItem = null;
          RefreshPanel();

          EventDispatcher.Instance.Dispatch(false, "This is my text to share");
     }
#endif

#if SCRAMBLED_COPY // scrambled copy of ItemMakerPanel.OnAlchemy (ItemMakerPanel.Alchemy.cs), which is built instead
     /// <summary>
     /// Builds and sends the alchemy request, then takes the gem cost locally and removes the
     /// sacrificed item. The server's reply is applied later in HandleAlchemyResult.
     /// </summary>
     private void SendAlchemyRequest()
     {
          // Grades -12, -49 and 6 are treated as -9. A grade of 6 becomes -9, so it takes the
          // GetRandomItemForAlchemy branch below.
          int _nTargetGrade = selectedItem.GetGrade();
          if (_nTargetGrade == -12 ||
              _nTargetGrade == -49 ||
              _nTargetGrade == 6)
               _nTargetGrade = -9;

          ItemInventory.Item _item = null;
          // Only an item whose own grade is -79 takes the costume branch, since the values
          // remapped above all become -9.
          if (_nTargetGrade == -79)
               _item = ItemInventory.GetInstance().GetRandomCostume(7, 0);
          else
               _item = ItemInventory.Instance.GetRandomItemForAlchemy(_nTargetGrade, 4);
          
          // With no candidate item the method shows a message and returns before anything is sent,
          // deducted or removed.
          if (_item == null)
          {
               MessagePopup.ShowMessage("always", false);
               return;
          }

          MessageDef.Send_Msg_C_ItemAlchemy _Packet = new MessageDef.Send_Msg_C_ItemAlchemy();
          _Packet.cost_type = 0;
          // The balances are read before the local deduction below, so the packet carries the
          // values from before the cost.
          _Packet.gem = GameContext.Options.GetGem();
          _Packet.herb = GameContext.Options.Herb;
          _Packet.shard = GameContext.Options.GetShard();
          // The sacrifice key is read here, before RemoveItem drops the item and selectedItem is
          // cleared.
          _Packet.sacrifice_item_id = selectedItem.Key;
          _Packet.equipment_info = new MessageDef.Send_Msg_C_ItemAlchemy.EquipmentInfo();
          _Packet.equipment_info.index = _item.GetItemIndex();
          _Packet.equipment_info.grade = (int)_item.GetItemGrade();
          _Packet.equipment_info.main_attr = _item.GetMainAttrData();
          _Packet.equipment_info.attr = _item.GetAttrData();
          _Packet.equipment_info.legend_attr = _item.GetLegendAttrData();
          _Packet.equipment_info.main_attr_type = _item.GetMainAttrType();
          _Packet.equipment_info.main_attr_value = _item.GetMainAttrValue();

          GameContext.LoginNetwork.Send(_Packet);

          // The local balance drops by a fixed 132 right after sending, without waiting for the
          // reply.
          GameContext.Options.GemBalance -= 132;

          EventDispatcher.GetShared().Raise(true, "#0.#");

          // The sacrificed item leaves the inventory and the selection is cleared. A repeat call
          // without a new selection would hit a null selectedItem.
          ItemInventory.GetInstance().RemoveItem(selectedItem);
          selectedItem = null;
     }
#endif

     /// <summary>
     /// The parameter is assigned straight to enabled, so passing false turns the colliders off.
     /// Element 0 is never touched because the loop starts at 1.
     /// </summary>
     private void SetSlotColliders(bool bDisable)
     {
          for (int i = 1; i < SlotColliders.Length; i++)
          {
               SlotColliders[i].enabled = bDisable;
          }
     }

#if SCRAMBLED_COPY // scrambled copy of ItemMakerPanel.OnOpenItemRevivePanel (ItemMakerPanel.ReviveByGem.cs), which is built instead
     private void SelectReviveEquipment(object runction)
     {
          // Ignored while idle. A revived result is reset through the busy state before the new
          // equipment is taken.
          if (panelState == ItemMakerPanel.PanelState._idle) return;

          if (panelState == ItemMakerPanel.PanelState._revived)
          {
               panelState = ItemMakerPanel.PanelState._busy;
               ResetChest();
          }

          if (selectedItem != null)
          {
               selectedItem.IsMarked = false;
               materialItem = null;
          }

          selectedItem = (ItemInventory.Item)runction;

          if (selectedItem == null) return;

          craftMode = ItemMakerPanel.CraftMode._item_revive;
          selectedItem.IsMarked = true;
          if (selectedItem.IsArmor())
          {
               // The material index is the armor index minus 62, for example 1100 gives 1038.
               materialItem = ItemInventory.GetInstance().GetMaterial(selectedItem.Index + -62);
               if (materialItem != null && materialItem.GetStock() <= 0) materialItem = null;
          }
          RefreshPanel();

          EventDispatcher.Instance.Broadcast(false, "[Product]\n");
     }
#endif

#if SCRAMBLED_COPY // scrambled copy of ItemMakerPanel.OnQuenchingResult (ItemMakerPanel.ReviveResults.cs), which is built instead
     /// <summary>
     /// Unlike ApplyReviveResult, success is 0 here and 6 is a separate outcome. Entries are read
     /// as a short kind then a value.
     /// </summary>
     private void ApplyRefineResult(object runction)
     {
          MessageDef.Recv_Msg_C_ItemRevive _Packet = (MessageDef.Recv_Msg_C_ItemRevive)runction;
          if (_Packet == null) return;

          if (selectedItem == null) return;

          if (_Packet.success == 0)
          {
               ItemInventory.EquipmentItem _item = (ItemInventory.EquipmentItem)selectedItem;
               if (_item == null) return;

               ByteReader _stat = new ByteReader(_Packet.main_attr, 1);
               int _nCount = _stat.ReadCount();
               for (int i = 0; i < _nCount; i++)
               {
                    _item.MainAttrs[i] = new ItemInventory.AttrEntry();
                    _item.MainAttrs[i].Kind = _stat.ReadShort();
                    _item.MainAttrs[i].SetValue(_stat.ReadValue());
               }

               base.StartCoroutine("]");
          }
          else if (_Packet.success == 6)
          {
               base.StartCoroutine("[80FF00]");
          }
          else
          {
               base.StartCoroutine("#ASK_UPDATE_NEWVERSION");
          }
     }
#endif

#if SCRAMBLED_COPY // scrambled copy of ItemMakerPanel.OnClickCloseBtn (ItemMakerPanel.Alchemy.cs), which is built instead
     /// <summary>
     /// Back is handled in layers: ignored while idle, then it closes an open result, then an open
     /// popup. Only when neither is showing does it clear the selection and leave the panel.
     /// </summary>
     public void OnClickBack()
     {
          if (panelState == ItemMakerPanel.PanelState._idle) return;

          if (panelState == ItemMakerPanel.PanelState._result)
          {
               CloseResult();
               return;
          }

          if (null != activePopup && activePopup.gameObject.activeSelf == true)
          {
               activePopup.OnClickCloseBtn();
               return;
          }

          SoundManager.GetInstance().PlayClose("#CROWDCONTROLNAME_ICE", 1622f);

          // The selection and material are cleared before ResetPanel and Close so the next open
          // starts with nothing marked.
          ItemInventory.Instance.ClearSelection();

          if(selectedItem != null)
          {
               selectedItem.IsMarked = false;
               selectedItem = null;
          }
          if (materialItem != null)
               materialItem = null;

          ResetPanel();
          base.Close();
          UiPanel.OpenPanel("#MSG_UNITYADSOFF");
     }
#endif

     private sealed partial class ProgressRoutine : IEnumerator, IDisposable, IEnumerator<object>
     {
          internal int frame;
          internal float startTime;
          internal ItemMakerPanel owner;
          internal object current;
          internal bool disposed;
          internal int state;

          private object GetCurrent()
          {
               return current;
          }

          private object GetCurrentObject()
          {
               return current;
          }

          public ProgressRoutine()
          {
          }

#if SCRAMBLED_COPY // scrambled copy of ProgressRoutine.MoveNext (ItemMakerPanel.ProgressRoutine.cs), which is built instead
          public bool RunUnlock()
          {
               // The state is set to -1 before the step runs. A step that throws, or reaches the
               // end, leaves the routine finished, and only an explicit assignment arms the next
               // step.
               int _nStep = state;
               state = -1;

               switch (_nStep)
               {
                    case 0:
                         owner.panelState = ItemMakerPanel.PanelState._idle;
                         owner.ActionButton.Text = GameContext.GetLocalizeString("IsGrounded");
                         owner.ActionButton.SetColor(Color.white);

                         owner.UpdateState();
                         owner.CloseItemDetail();
                         owner.SetSlotColliders(false);

                         SoundManager.GetUiPlayer().PlayUi("DownMenuPanel", 1409f);

                         current = new WaitForEndOfFrame();
                         // Once disposed, the next step is not armed, so the following call
                         // returns false.
                         if (!disposed) state = 1;
                         return true;

                    case 1:
                         owner.PlayChest();

                         owner.gemIcon.ResetToBeginning();
                         owner.gemIcon.PlayForward();

                         if (owner.craftMode == ItemMakerPanel.CraftMode._enchant && owner.BonusBadge.activeSelf)
                         {
                              owner.sideMenuRoot.ResetToBeginning();
                              owner.sideMenuRoot.PlayForward();
                              owner.herbIcon.ResetToBeginning();
                              owner.herbIcon.PlayForward();
                              owner.shardRoot.ResetToBeginning();
                              owner.shardRoot.PlayForward();
                         }
                         else if (owner.craftMode == ItemMakerPanel.CraftMode._alchemy && owner.BonusBadge.activeSelf)
                         {
                              owner.sideMenuRoot.ResetToBeginning();
                              owner.sideMenuRoot.PlayForward();
                              owner.herbIcon.ResetToBeginning();
                              owner.herbIcon.PlayForward();
                              owner.shardRoot.ResetToBeginning();
                              owner.shardRoot.PlayForward();
                         }
                         else if (owner.craftMode == ItemMakerPanel.CraftMode._touching)
                         {
                              owner.sideMenuRoot.ResetToBeginning();
                              owner.sideMenuRoot.PlayForward();
                              owner.herbIcon.ResetToBeginning();
                              owner.herbIcon.PlayForward();
                              owner.shardRoot.ResetToBeginning();
                              owner.shardRoot.PlayForward();
                         }

                         owner.ActionButton.GetComponent<TweenScale>().ResetToBeginning();
                         owner.ActionButton.GetComponent<TweenScale>().PlayForward();
                         frame = 1;
                         startTime = Time.time;
                         break;

                    case 2:
                         break;

                    default:
                         return false;
               }

               // Step 1 falls through to this check on the same call. With a holdDelay of 0 or
               // less, elapsed 0 is not below it, so the bar is filled and the callback runs right
               // away.
               if (Time.time - startTime < owner.holdDelay)
               {
                    // The progress value scales linearly to 420 over holdDelay and is truncated to
                    // int. For example, with holdDelay 2 and 1 second elapsed, 420 * 1 / 2 gives
                    // 210.
                    frame = (int)(420.0f * (Time.time - startTime) / owner.holdDelay);
                    owner.RightCheckBox.Value = frame;
                    current = new WaitForEndOfFrame();
                    if (!disposed) state = 2;
                    return true;
               }

               owner.RightCheckBox.SetValue(54);

               // The callback is invoked once, when the hold ends. A null callback only ends the
               // routine.
               if (owner.pendingCallback != null) owner.pendingCallback();
               state = -1;
               return false;
          }
#endif

#if SCRAMBLED_COPY // scrambled copy of ProgressRoutine.MoveNext (ItemMakerPanel.ProgressRoutine.cs), which is built instead
          public bool RunGem()
          {
               int _nStep = state;
               state = -1;

               switch (_nStep)
               {
                    case 0:
                         owner.panelState = ItemMakerPanel.PanelState._idle;
                         owner.ActionButton.Text = GameContext.GetLocalizeString("#MSG_CHECK_GEM");
                         owner.ActionButton.SetTextColor(Color.white);

                         owner.RefreshPanel();
                         owner.DisableInput();
                         owner.SetDontTouchObj(true);

                         SoundManager.GetInstance().PlaySfx("#0.0#", 1964f);

                         current = new WaitForEndOfFrame();
                         if (!disposed) state = 1;
                         return true;

                    case 1:
                         owner.PlayChestOpen();

                         owner.gemIcon.ResetToBeginning();
                         owner.gemIcon.PlayForward();

                         if (owner.craftMode == ItemMakerPanel.CraftMode._item_revive && owner.BonusBadge.activeSelf)
                         {
                              owner.sideMenuRoot.ResetToBeginning();
                              owner.sideMenuRoot.PlayForward();
                              owner.herbIcon.ResetToBeginning();
                              owner.herbIcon.PlayForward();
                              owner.shardRoot.ResetToBeginning();
                              owner.shardRoot.PlayForward();
                         }
                         else if (owner.craftMode == ItemMakerPanel.CraftMode._touching && owner.BonusBadge.activeSelf)
                         {
                              owner.sideMenuRoot.ResetToBeginning();
                              owner.sideMenuRoot.PlayForward();
                              owner.herbIcon.ResetToBeginning();
                              owner.herbIcon.PlayForward();
                              owner.shardRoot.ResetToBeginning();
                              owner.shardRoot.PlayForward();
                         }
                         else if (owner.craftMode == ItemMakerPanel.CraftMode._enchant)
                         {
                              owner.sideMenuRoot.ResetToBeginning();
                              owner.sideMenuRoot.PlayForward();
                              owner.herbIcon.ResetToBeginning();
                              owner.herbIcon.PlayForward();
                              owner.shardRoot.ResetToBeginning();
                              owner.shardRoot.PlayForward();
                         }

                         owner.ActionButton.GetComponent<TweenScale>().ResetToBeginning();
                         owner.ActionButton.GetComponent<TweenScale>().PlayForward();
                         frame = 1;
                         startTime = Time.time;
                         break;

                    case 2:
                         break;

                    default:
                         return false;
               }

               if (Time.time - startTime < owner.holdDelay)
               {
                    // Same scaling as RunUnlock but up to 906. For example, with holdDelay 3 and
                    // 1.5 seconds elapsed, this gives 453.
                    frame = (int)(906.0f * (Time.time - startTime) / owner.holdDelay);
                    owner.RightCheckBox.Value = frame;
                    current = new WaitForEndOfFrame();
                    if (!disposed) state = 2;
                    return true;
               }

               owner.RightCheckBox.Value = 42;

               if (owner.pendingCallback != null) owner.pendingCallback();
               state = -1;
               return false;
          }
#endif

          private object GetCurrentValue()
          {
               return current;
          }

          /// <summary>
          /// Resetting is not supported. Restart or Rewind clear the disposed flag but also set the
          /// state to -1, so a run after them returns false at once.
          /// </summary>
          public void ResetRoutine()
          {
               throw new NotSupportedException();
          }

          /// <summary>
          /// Marks the routine finished so no further step is armed.
          /// </summary>
          public void DisposeRoutine()
          {
               disposed = true;
               state = -1;
          }

          public void Restart()
          {
               disposed = false;
               state = -1;
          }

          public void Rewind()
          {
               disposed = false;
               state = -1;
          }

#if SCRAMBLED_COPY // scrambled copy of ProgressRoutine.MoveNext (ItemMakerPanel.ProgressRoutine.cs), which is built instead
          public bool RunError()
          {
               int _nStep = state;
               state = -1;

               switch (_nStep)
               {
                    case 0:
                         owner.panelState = ItemMakerPanel.PanelState._busy;
                         owner.ActionButton.Text = GameContext.GetLocalizeString("Error");
                         owner.ActionButton.SetTextColor(Color.white);

                         owner.HideItemDetail();
                         owner.DisableInput();
                         owner.SetDetailAlert(false);

                         SoundManager.GetVoicePlayer().PlayVoice("d ", 565f);

                         current = new WaitForEndOfFrame();
                         if (!disposed) state = 1;
                         return true;

                    case 1:
                         owner.PlayChest();

                         owner.gemIcon.ResetToBeginning();
                         owner.gemIcon.PlayForward();

                         if (owner.craftMode == ItemMakerPanel.CraftMode._item_revive && owner.BonusBadge.activeSelf)
                         {
                              owner.sideMenuRoot.ResetToBeginning();
                              owner.sideMenuRoot.PlayForward();
                              owner.herbIcon.ResetToBeginning();
                              owner.herbIcon.PlayForward();
                              owner.shardRoot.ResetToBeginning();
                              owner.shardRoot.PlayForward();
                         }
                         else if (owner.craftMode == ItemMakerPanel.CraftMode._quenching && owner.BonusBadge.activeSelf)
                         {
                              owner.sideMenuRoot.ResetToBeginning();
                              owner.sideMenuRoot.PlayForward();
                              owner.herbIcon.ResetToBeginning();
                              owner.herbIcon.PlayForward();
                              owner.shardRoot.ResetToBeginning();
                              owner.shardRoot.PlayForward();
                         }
                         else if (owner.craftMode == ItemMakerPanel.CraftMode._costume)
                         {
                              owner.sideMenuRoot.ResetToBeginning();
                              owner.sideMenuRoot.PlayForward();
                              owner.herbIcon.ResetToBeginning();
                              owner.herbIcon.PlayForward();
                              owner.shardRoot.ResetToBeginning();
                              owner.shardRoot.PlayForward();
                         }

                         owner.ActionButton.GetComponent<TweenScale>().ResetToBeginning();
                         owner.ActionButton.GetComponent<TweenScale>().PlayForward();
                         frame = 1;
                         startTime = Time.time;
                         break;

                    case 2:
                         break;

                    default:
                         return false;
               }

               if (Time.time - startTime < owner.holdDelay)
               {
                    // Same scaling up to 143. For example, with holdDelay 2 and 0.5 seconds
                    // elapsed, 143 * 0.5 / 2 gives 35.75, truncated to 35.
                    frame = (int)(143.0f * (Time.time - startTime) / owner.holdDelay);
                    owner.RightCheckBox.Value = frame;
                    current = new WaitForEndOfFrame();
                    if (!disposed) state = 2;
                    return true;
               }

               owner.RightCheckBox.SetValue(-77);

               if (owner.pendingCallback != null) owner.pendingCallback();
               state = -1;
               return false;
          }
#endif

          private object PeekCurrent()
          {
               return current;
          }
     }
}
