/*
 * Drives the making panel's buttons and the messages sent when a craft finishes. SetCallback fills
 * four delegate tables that other code indexes by (int)makingMode, so a click, retry, start or
 * cancel runs the handler registered for the current mode. Click handlers check the slots and
 * currency and then start a coroutine. Result handlers share one sequence: build a request from
 * resultItem and the filled sacrificeSlots, send it, deduct currency locally, save, remove the
 * used materials, clear the slots, re-sort the inventory and call UpdateState. sacrificeSlots is
 * the state they all share; _SetSacrificeItem fills it, and the result handlers and OnDisable
 * clear it.
 */
using UnityEngine;

public partial class MakingPanel : MonoBehaviour
{
    #region <<< Synchronization Function Set >>>
    public void OnClickOkBtn()
    {
        SoundManager.Instance.PlaySND( "ButtonClick", 0f );

        // The click sound plays before this guard, so a click while busy is still heard but does
        // nothing.
        if ( isBusy == true )
            return;

        _OnClickOkBtn();
    }
    #endregion

    /// <summary>
    /// Only the left slot (index 0) is shown. An empty slot hides the icon. An index missing from
    /// ItemsById leaves the icon exactly as it was, neither shown nor hidden. The "#,0" format adds
    /// group separators, so a counter of 12345 shows as "12,345".
    /// </summary>
    void UpdateSelectedMaterial()
    {
        ItemData cCsv  = null;

        // Checks about nullity of Left Sacrifice slot and If so then return
        if ( sacrificeSlots[0] == null ) {
            SelectedIcon.gameObject.SetActive( false );
            return;
        }

        if ( GameDataTables.Instance.ItemsById.TryGetValue( sacrificeSlots[0].Index, out cCsv ) ) {
            // Updates SelectedIcon
            SelectedIcon.gameObject.SetActive( true );
            SelectedIcon.spriteName         = cCsv.IconName;
            SelectedIcon.color              = GameDataTables.Instance.GetIconColor( cCsv );
            SelectedLabel.text              = materialCounter.Value.ToString("#,0");
        }
    }

    void _OnClickOkBtn()
    {
        // Initialize for the result of making
        currentState    = MakingState.None;

        // currentState is already None here, so UpdateState at the end always sees None. The
        // branches only decide how the target slot is reset: the weapon-to-material mode also
        // resets the title, two event modes use the plain reset, and every other mode goes through
        // SetTargetSlotItem(false).
        if ( makingMode == global::ActionLabel.ActionMode.MAT_WEAPONTOMATERIAL ) {
            TitleLabel.text  = GameContext.GetLocalizeString( "#MAKINGPANEL_WEAPONTOMATERIAL" );
            EmptyTargetSlot();
        }
        else if ( makingMode == global::ActionLabel.ActionMode.EventSet ) {
            EmptyTargetSlotForEventSet();
        }
        else if ( makingMode == global::ActionLabel.ActionMode.FUNC_EVENTBELT || makingMode == global::ActionLabel.ActionMode.EventSpecialNumber ) {
            EmptyTargetSlot();
        }
        else {
            SetTargetSlotItem( false );
        }

        UpdateState();
    }

    /// <summary>
    /// Each table is filled only once. The guard compares the first entry with a fresh delegate to
    /// the default handler, and delegates are equal when target and method match, so a later call
    /// skips the rebuild. OnClickGoldBtn and OnCancelMaking index these tables by (int)makingMode,
    /// so each table must be at least as long as the highest mode value used.
    /// </summary>
    private void SetCallback()
    {
        if ( new global::VoidCallback( OnNone ) != stateHandlers[0] ) {
            stateHandlers[ 0 ]    = OnNone;
            stateHandlers[ 1 ]    = OnProgressPlaying;
            stateHandlers[ 2 ]    = OnProgressRequest;
            stateHandlers[ 3 ]    = OnProgressResult;
        }

        if ( new BoolCallback( OnNothingBool ) != ClickActions[0] )
        {
            // Every index first gets a no-op (OnNothingBool returns false, OnNothing does
            // nothing), so modes without their own entry are harmless when invoked. The specific
            // handlers below then overwrite single indices.
            for ( int i = 0; i < ClickActions.Length; i++ ) {
                ClickActions[i]   = OnNothingBool;
                RetryActions[i]         = OnNothing;
            }

            ClickActions[2]           = _OnClickSacrificeStoneBtn;
            ClickActions[3]           = _OnClickGoldBtn;
            ClickActions[5]           = _OnClickEventBeltBtn;
            ClickActions[6]           = _OnClickEventSkullBtn;
            ClickActions[7]           = _OnClickEventCostumeBtn;
            ClickActions[8]           = _OnClickEventSetBtn;
            ClickActions[9]       = _OnClickWeaponBtn;
            ClickActions[10]   = _OnClickSpecialNumberBtn;
            ClickActions[11]         = _OnClickHalloweenBeltBtn;
            ClickActions[12]      = _OnClickEventHalloweenCostumeBtn;
            ClickActions[13]     = _OnClickLesserBeltPieceBtn;
            ClickActions[14]    = _OnClickGreaterBeltPieceBtn;
            ClickActions[15]   = _OnClickWeaponMaterialToSacrificeStoneBtn;
            ClickActions[16]            = _OnClickSacrificeStoneBtn;
            ClickActions[17]           = _OnClickSacrificeStoneBtn;

            ClickActions[25]            = _OnClickTestABtn;
            ClickActions[26]            = _OnClickTestABtn;

            ClickActions[27]       = _OnClickEventCostumeBtn;

            ClickActions[28]           = _OnClickTestABtn;
            ClickActions[29]           = _OnClickHeroTokenToItemDustBtn;

            // Retry entries exist only for index 6 and the belt-making indices 18–24 and 30. They
            // line up with the CancelActions entries at the same indices, which send the matching
            // result.
            RetryActions[6]                = _OnClickEventSkullGemBtn;
            RetryActions[18]               = _OnClickBeltMakingBtn;
            RetryActions[19]              = _OnClickBeltMakingBtn;
            RetryActions[20]                  = _OnClickBeltMakingBtn;
            RetryActions[21]                    = _OnClickBeltMakingBtn;
            RetryActions[22]                     = _OnClickBeltMakingBtn;
            RetryActions[23]                    = _OnClickBeltMakingBtn;
            RetryActions[24]                       = _OnClickBeltMakingBtn;

            RetryActions[30]      = _OnClickBeltMakingBtn;
        }

        if ( new global::VoidCallback( OnNothing ) != StartActions[0] )
        {
            // StartActions and CancelActions share one guard keyed on StartActions[0], so both are
            // rebuilt together or not at all.
            for ( int i = 0; i < StartActions.Length; i++ ) {
                StartActions[i]     = OnNothing;
                CancelActions[i]  = OnNothing;
            }

            StartActions[2]     = _OnResultSacrificeStone;
            StartActions[3]            = _OnResultGold;
            StartActions[5]       = _OnResultEventBelt;
            StartActions[6]      = _OnResultEventSkull;
            StartActions[7]    = _OnResultEventCostume;
            StartActions[8]        = _OnResultEventSet;
            StartActions[9]    = _OnResultWeapon;
            StartActions[10]= _OnResultSpecialNumber;
            StartActions[11]       = _OnResultHalloweenBelt;
            StartActions[12]  = _OnResultHalloweenCostume;
            StartActions[13]    = _OnResultLesserBeltPiece;
            StartActions[14]    = _OnResultGreaterBeltPiece;
            StartActions[15]= _OnResultWeaponMaterialToSacrificeStone;
            StartActions[16]         = _OnResultSacrificeStone;
            StartActions[17]        = _OnResultSacrificeStone;

            StartActions[25]         = _OnResultTestA;
            StartActions[26]         = _OnResultTestA;

            StartActions[27]    = _OnResultEventCostume1;

            StartActions[28]         = _OnResultTestA;
            StartActions[29]         = _OnResultHeroTokenToItemDust;

            CancelActions[6]             = _OnResultEventSkullGem;
            CancelActions[18]            = _OnResultBeltMaking;
            CancelActions[19]           = _OnResultBeltMaking;
            CancelActions[20]               = _OnResultBeltMaking;
            CancelActions[21]                 = _OnResultBeltMaking;
            CancelActions[22]                  = _OnResultBeltMaking;
            CancelActions[23]                 = _OnResultBeltMaking;
            CancelActions[24]                    = _OnResultBeltMaking;

            CancelActions[30]   = _OnResultBeltMaking;
        }
    }

    /// <summary>
    /// Only the weapon-to-material mode has a price; every other mode returns false. Cost is 100000
    /// coins per counted sacrifice: 3 slots cost 300000. GetSacrificeCnt only counts slots whose
    /// item the inventory still holds as an item or as a material.
    /// </summary>
    bool _OnClickGoldBtn()
    {
        int cnt = GetSacrificeCnt();
        // With no sacrifices this returns before costInfo is touched, so costInfo keeps its
        // previous value.
        if ( cnt <= 0 )
            return false;

        // gold
        if ( makingMode == global::ActionLabel.ActionMode.MAT_WEAPONTOMATERIAL ) {
            costInfo.Value = cnt * 100000;
        }
        // for others
        else {
            return false;
        }

        // check money
        if(GameContext.Options.CoinCount < costInfo.Value)
        {
            MessagePopup.SimpleMsg( "#MSG_CHECK_GOLD", true );
            return false;
        }

        // The material total may not pass 200. With 190 held, 10 sacrifices give 200 and pass; 11
        // give 201 and are refused.
        int materialCnt = ItemInventory.Instance.GetMaterialCnt( materialId );

        if(200 < materialCnt + cnt)
        {
            EventDispatcher.Instance.FireEvent(true, "EVENT_AddCenterMsg", (object)"#MSG_MATERIAL_LIMIT");
            return false;
        }

        // The coroutine is started by its name string, so it must match a method named CoPlaying
        // exactly.
        StartCoroutine("CoPlaying", false);
        return true;
    }

    /// <summary>
    /// Sends a fixed script index and the crafted item's attributes.
    /// </summary>
    private void _OnResultHalloweenBelt()
    {
        MessageDef.Send_Msg_C_MakeItem new_msg              = new MessageDef.Send_Msg_C_MakeItem();
        new_msg.script_index                                = 11;
        new_msg.shard                                       = GameContext.Options.ShardCount;
        new_msg.gem                                         = GameContext.Options.GemBalance;
        new_msg.add_item                                    = new MessageDef.Default_EquipmentInfo();
        new_msg.add_item.index                              = resultItem.Index;
        new_msg.add_item.grade                              = (int)resultItem.Grade;
        new_msg.add_item.main_attr                          = resultItem.GetMainAttrBinary();
        new_msg.add_item.attr                               = resultItem.GetAttrBinary();
        new_msg.add_item.legend_attr                        = resultItem.GetLegendAttrBinary();
        new_msg.add_item.main_attr_type                     = resultItem.GetMainAttrType();
        new_msg.add_item.main_attr_value                    = resultItem.GetMainAttrValue();

        MessageDef.Default_MaterialInfo new_material        = null;
        new_material                                        = new MessageDef.Default_MaterialInfo();
        // The request always lists one material entry with this fixed index and count 40, whatever
        // the slots hold. The local subtraction below instead uses each occupied slot's own Index
        // with 40.
        new_material.index                                  = 900006;
        new_material.count                                  = 40;
        new_msg.del_materials.Add(new_material);

        GameContext.LoginNetwork.Send(new_msg);

        // Shards are deducted from costInfo.Value, which the earlier click check set. This happens
        // right after sending, without waiting for a server reply.
        GameContext.Options.ShardCount -= costInfo.Value;

        EventDispatcher.Instance.FireEvent(true, "EVENT_UpdateMoney");

        GameContext.Options.SaveGameInfo();

        for (int inx = 0; inx < sacrificeSlots.Length; inx++)
        {
            if (sacrificeSlots[inx] != null)
            {
                ItemInventory.Instance.SubtractMaterial(sacrificeSlots[inx].Index, 40);
                sacrificeSlots[inx].IsMarked = false;
                sacrificeSlots[inx] = null;
            }
        }

        ItemInventory.Instance.SortItemByContents(ItemInventory.ItemFilter.EVENT_ONLY_MATERIAL, 0);
        EventDispatcher.Instance.FireEvent(false, "EVENT_UpdateInventory");
        UpdateState();
    }

    /// <summary>
    /// Works like the Halloween belt result, but the request lists every occupied slot. Each entry
    /// carries only an index and no count, and 1 is subtracted locally per slot.
    /// </summary>
    private void _OnResultWeapon()
    {
        MessageDef.Send_Msg_C_MakeItem new_msg              = new MessageDef.Send_Msg_C_MakeItem();
        new_msg.script_index                                = 9;
        new_msg.shard                                       = GameContext.Options.ShardCount;
        new_msg.gem                                         = GameContext.Options.GemBalance;
        new_msg.add_item                                    = new MessageDef.Default_EquipmentInfo();
        new_msg.add_item.index                              = resultItem.Index;
        new_msg.add_item.grade                              = (int)resultItem.Grade;
        new_msg.add_item.main_attr                          = resultItem.GetMainAttrBinary();
        new_msg.add_item.attr                               = resultItem.GetAttrBinary();
        new_msg.add_item.legend_attr                        = resultItem.GetLegendAttrBinary();
        new_msg.add_item.main_attr_type                     = resultItem.GetMainAttrType();
        new_msg.add_item.main_attr_value                    = resultItem.GetMainAttrValue();

        MessageDef.Default_MaterialInfo new_material        = null;

        for (int inx = 0; inx < sacrificeSlots.Length; inx++)
        {
            if (sacrificeSlots[inx] != null)
            {
                new_material        = new MessageDef.Default_MaterialInfo();
                new_material.index  = sacrificeSlots[inx].Index;
                new_msg.del_materials.Add(new_material);
            }
        }

        GameContext.LoginNetwork.Send(new_msg);

        GameContext.Options.ShardCount -= costInfo.Value;

        EventDispatcher.Instance.FireEvent(true, "EVENT_UpdateMoney");

        GameContext.Options.SaveGameInfo();

        for (int inx = 0; inx < sacrificeSlots.Length; inx++)
        {
            if (sacrificeSlots[inx] != null)
            {
                ItemInventory.Instance.SubtractMaterial(sacrificeSlots[inx].Index, 1);
                sacrificeSlots[inx].IsMarked = false;
                sacrificeSlots[inx] = null;
            }
        }

        ItemInventory.Instance.SortItemByContents(ItemInventory.ItemFilter.EVENT_TICKET, 0);
        EventDispatcher.Instance.FireEvent(false, "EVENT_UpdateInventory");
        UpdateState();
    }

    /// <summary>
    /// Both result events go to OnMakeMaterialResult, so both removals are needed or one listener
    /// stays registered. The slots are then set to null so a reopened panel starts empty; the
    /// items' IsMarked flags are not touched here.
    /// </summary>
    private void OnDisable ()
    {
        EventDispatcher.Instance.RemoveListener("EVENT_MakeMaterialResult", new ValueCallback<object>(OnMakeMaterialResult));
        EventDispatcher.Instance.RemoveListener("EVENT_MakeSetItemResult", new ValueCallback<object>(OnMakeMaterialResult));
        EventDispatcher.Instance.RemoveListener("EVENT_AutoMaking", new ValueCallback<object>(OnAutoMaking));

        for (int inx = 0; inx < sacrificeSlots.Length; inx++)
            sacrificeSlots[inx] = null;
    }

    /// <summary>
    /// Uses only slot 0, and materialCounter.Value is both the count sent and the amount subtracted
    /// locally. No currency is deducted here. The counter is reset to 0 afterwards.
    /// </summary>
    private void _OnResultWeaponMaterialToSacrificeStone()
    {
        MessageDef.Send_Msg_C_MakeMaterial new_msg = new MessageDef.Send_Msg_C_MakeMaterial();
        new_msg.script_index = 15;
        new_msg.gold = GameContext.Options.CoinCount;
        new_msg.gem = GameContext.Options.GemBalance;
        new_msg.shard = GameContext.Options.ShardCount;

        MessageDef.Default_MaterialInfo new_material = null;
        if (sacrificeSlots[0] != null)
        {
            new_material = new MessageDef.Default_MaterialInfo();
            new_material.index = sacrificeSlots[0].Index;
            new_material.count = materialCounter.Value;
            new_msg.del_materials.Add(new_material);
        }

        GameContext.LoginNetwork.Send(new_msg);

        GameContext.Options.SaveGameInfo();

        //차감
        if (sacrificeSlots[0] != null)
        {
            ItemInventory.Instance.SubtractMaterial(sacrificeSlots[0].Index, materialCounter.Value);
            sacrificeSlots[0].IsMarked = false;
            sacrificeSlots[0] = null;
        }

        materialCounter.Value = 0;
        
        // 테이블 갱신
        ItemInventory.Instance.SortItemByContents(ItemInventory.ItemFilter.GEM_MATERIAL, 0);

        EventDispatcher.Instance.FireEvent(false, "EVENT_UpdateInventory");
        UpdateState();
    }

    /// <summary>
    /// The payload is unboxed to bool, which throws if the event carries anything else. The value
    /// is stored in isAutoMaking before CoResult starts.
    /// </summary>
    void OnMakeMaterialResult(object isSuccess)
    {
        isAutoMaking = (bool)isSuccess;
        StartCoroutine("CoResult");
    }

    /// <summary>
    /// Toggles an item in the first a_slot_limit slots. The limit is clamped to the array length,
    /// so a limit of 6 over 4 slots checks 4. If the item is already in a slot it is unmarked and
    /// removed; otherwise it goes into the first empty slot and is marked. Example: slots [A, null,
    /// B, null]; clicking B empties slot 2, and clicking C fills slot 1.
    /// </summary>
    private bool _SetSacrificeItem(ItemInventory.Item a_item, int a_slot_limit)
    {
        //슬롯이 제한보다 커지면 안됨
        if (sacrificeSlots.Length < a_slot_limit)
            a_slot_limit = sacrificeSlots.Length;

        //똑같은 아이템을 누를 때
        for (int sacno = 0; sacno < a_slot_limit; sacno++)
        {
            ItemInventory.Item temp_item = sacrificeSlots[sacno];

            if(temp_item == a_item)
            {
                //근데 같은 것이라면 아마 이미 셋팅이 되어 있을 것이므로 그 아이템 슬롯락을 풀고 재료를 null로 설정한다.
                a_item.IsMarked = false;
                sacrificeSlots[sacno] = null;
                return true;
            }
        }

        //그렇지 않다면 재료가 오기 전 슬롯 락을 걸어주고 재료를 넣어준다.
        for (int sacno = 0; sacno < a_slot_limit; sacno++)
        {
            ItemInventory.Item temp_item = sacrificeSlots[sacno];

            if(temp_item == null)
            {
                a_item.IsMarked = true;

                sacrificeSlots[sacno] = a_item;
                return true;
            }
        }

        // False only when the item is not present and every slot up to the limit is full. Adding
        // and removing both return true.
        return false;
    }

    /// <summary>
    /// Deletes whole items by Key rather than material counts, and removes them from the local
    /// inventory with RemoveItem.
    /// </summary>
    private void _OnResultGreaterBeltPiece()
    {
        MessageDef.Send_Msg_C_MakeMaterial new_msg = new MessageDef.Send_Msg_C_MakeMaterial();
        new_msg.script_index                                = 14;
        new_msg.gold                                        = GameContext.Options.CoinCount;
        new_msg.gem                                         = GameContext.Options.GemBalance;
        new_msg.shard                                       = GameContext.Options.ShardCount;

        MessageDef.Default_DelItem new_item                 = null;

        for(int inx = 0; inx < sacrificeSlots.Length; inx++)
        {
            if(sacrificeSlots[inx] != null)
            {
                new_item    = new MessageDef.Default_DelItem();
                new_item.id = sacrificeSlots[inx].Key;
                new_msg.del_items.Add(new_item);
            }
        }

        GameContext.LoginNetwork.Send(new_msg);

        GameContext.Options.ShardCount -= costInfo.Value;

        EventDispatcher.Instance.FireEvent(true, "EVENT_UpdateMoney");

        GameContext.Options.SaveGameInfo();

        for (int inx = 0; inx < sacrificeSlots.Length; inx++)
        {
            if (sacrificeSlots[inx] != null)
                ItemInventory.Instance.RemoveItem(sacrificeSlots[inx]);
            // Every slot is set to null, including ones that were already empty, so the array ends
            // fully cleared.
            sacrificeSlots[inx] = null;
        }

        // 테이블 갱신
        ItemInventory.Instance.SortItemByCategory(ItemInventory.ItemFilter.MIX_CATEGORY, 45, 4, 4);
        EventDispatcher.Instance.FireEvent(false, "EVENT_UpdateInventory");
        UpdateState();
    }

    private void SetHelpItem(int nItemSupplyIndex, Color item_grade_color)
    {
        ItemData cCsv = null;
        // secondaryMaterialId is stored before the lookup. An id missing from ItemsById still
        // updates the field but leaves the icon and label color unchanged.
        secondaryMaterialId = nItemSupplyIndex;
        if(!GameDataTables.Instance.ItemsById.TryGetValue(secondaryMaterialId, out cCsv) )
            return;

        ActionLabel.spriteName    = cCsv.IconName;
        CountLabel.color = item_grade_color;
    }
}
