/*
 * Button handlers check a making request before starting the CoPlaying coroutine. Each one counts
 * the filled sacrifice slots, writes the price into costInfo, and checks the player's shard, gold
 * or gem balance and the material stack cap. On any failure it shows a center message or popup and
 * returns false. A true return means CoPlaying is running with costInfo, resultItem and
 * sacrificeSlots already set, which a result handler such as _OnResultEventCostume later reads to
 * send the packet, charge the cost and clear the slots. OnClickGemBtn routes a press by
 * currentState.
 */
using UnityEngine;
using MessageDef;
using ActionMode = ActionLabel.ActionMode;

public partial class MakingPanel : MonoBehaviour
{
    public void OnReleaseMaterialRightBtn()
    {
        MakingProgress.Reset();
    }

    private bool _OnClickHeroTokenToItemDustBtn()
    {
        int sacrificeCnt = GetSacrificeCnt();

        // This conversion accepts exactly one sacrifice item; zero or several are refused without
        // a message.
        if ( sacrificeCnt != 1 )
        {
            return false;
        }

        int materialCnt = ItemInventory.Instance.GetMaterialCnt(SelectedMaterialId);

        // The cap check uses the stack after this make. For example, 99,999,950 held plus a
        // PieceCost of 100 gives 100,000,050, which is over 100,000,000 and is refused.
        materialCnt += PieceCost.Value;

        if ( 100000000 < materialCnt )
        {
            EventDispatcher.Instance.FireEvent(true, "EVENT_AddCenterMsg", "#MSG_MATERIAL_LIMIT");
            return false;
        }

        // CoPlaying is started by name so that StopProgress can cancel it with
        // StopCoroutine("CoPlaying").
        StartCoroutine("CoPlaying", false);

        return true;
    }

    private bool _OnClickAutoSelectionBtn()
    {
        int itemCnt = ItemInventory.Instance.GetSortedItemCnt();

        int selectedCnt = 0;

        ItemInventory.Item item = null;

        // Auto selection works only in the three sacrifice-stone-style modes; every other mode
        // returns false at once.
        if ( makingMode != ActionMode.MAT_SACRIFICESTONE && makingMode != ActionMode.MAT_PHYSICALDAMAGE && makingMode != ActionMode.MAT_MAGICDAMAGE )
        {
            return false;
        }

        if ( itemCnt <= 0 )
        {
            EventDispatcher.Instance.FireEvent(true, "EVENT_AddCenterMsg", "#MSG_NOTHING_SELECTITEM");
            return false;
        }

        // When HasNotSacrificeItem is false, the method returns false before any slot or mark is
        // touched.
        if ( ItemInventory.Instance.HasNotSacrificeItem() == false )
        {
            return false;
        }

        // Refuses when more than 10 slots are already filled. 10 is also the most items the loop
        // below selects.
        if ( 10 < GetSacrificeCnt() )
        {
            return false;
        }

        // Clears the inventory marks and then the slots, so the new selection starts from nothing.
        ItemInventory.Instance.ResetSacrificeItem();

        EventDispatcher.Instance.FireEvent(true, "EVENT_UpdateStateInvenItem");

        for ( int i = 0; i < sacrificeSlots.Length; ++i )
        {
            sacrificeSlots[ i ] = null;
        }

        // Takes the first non-null items in sorted order, up to 10. This loop only fires
        // EVENT_SelectItemInInven for each item and never writes sacrificeSlots itself.
        for ( int i = 0; i < itemCnt && selectedCnt < 10; ++i )
        {
            item = ItemInventory.Instance.GetSortedItem(i);

            if ( item != null )
            {
                selectedCnt++;
                EventDispatcher.Instance.FireEvent(true, "EVENT_SelectItemInInven", item);
            }
        }

        return true;
    }

    private void PlayEffect ( bool _IsPlay )
    {
        if ( _IsPlay == true )
        {
            // Rewinding before PlayForward restarts the tween from its first frame even if an
            // earlier play had not finished.
            EffectTween.ResetToBeginning();
            EffectTween.PlayForward();
            EffectObject.SetActive(true);
        }
        else
        {
            EffectObject.SetActive(false);
        }
    }

    private bool _OnClickSacrificeStoneBtn()
    {
        int sacrificeCnt = GetSacrificeCnt();

        if ( sacrificeCnt <= 0 )
        {
            return false;
        }

        // At most 10 sacrifice items per make.
        if ( 10 < sacrificeCnt )
        {
            return false;
        }

        // The price is per item and depends on the mode: 1,000, 3,000 or 9,000 gold. For example,
        // 3 items in MAT_PHYSICALDAMAGE cost 9,000 gold.
        if ( makingMode == ActionMode.MAT_MAGICDAMAGE )
        {
            costInfo.Value = sacrificeCnt * 1000;
        }
        else if ( makingMode == ActionMode.MAT_PHYSICALDAMAGE )
        {
            costInfo.Value = sacrificeCnt * 3000;
        }
        else if ( makingMode == ActionMode.MAT_SACRIFICESTONE )
        {
            costInfo.Value = sacrificeCnt * 9000;
        }
        else
        {
            return false;
        }

        if ( GameContext.Options.CoinCount < costInfo.Value )
        {
            EventDispatcher.Instance.FireEvent(true, "EVENT_AddCenterMsg", "#MSG_CHECK_GOLD");
            return false;
        }

        int materialCnt = ItemInventory.Instance.GetMaterialCnt(SelectedMaterialId);

        materialCnt += PieceCost.Value;

        if ( 100000000 < materialCnt )
        {
            EventDispatcher.Instance.FireEvent(true, "EVENT_AddCenterMsg", "#MSG_MATERIAL_LIMIT");
            return false;
        }

        StartCoroutine("CoPlaying", false);

        return true;
    }

    private bool _OnClickWeaponBtn()
    {
        int sacrificeCnt = GetSacrificeCnt();

        // Weapon making needs exactly two sacrifice items.
        if ( sacrificeCnt != 2 )
        {
            EventDispatcher.Instance.FireEvent(false, "EVENT_AddCenterMsg", "#MAKINGPANEL_SELECTITEM");
            return false;
        }

        costInfo.Value = 10;

        if ( GameContext.Options.ShardCount < costInfo.Value )
        {
            MessagePopup.SimpleMsg("#MSG_CHECK_SHARD", true);
            return false;
        }

        // The result is rolled here, before the animation, so the result handler can send this
        // exact item; null stops the make.
        resultItem = ItemInventory.Instance.GetRandomWeaponForMakingWeapon(SelectedMaterialId);

        if ( resultItem == null )
        {
            EventDispatcher.Instance.FireEvent(false, "EVENT_AddCenterMsg", "#MSG_ERROR");
            return false;
        }

        StartCoroutine("CoPlaying", false);

        return true;
    }
    private void _OnResultEventCostume()
    {
        Send_Msg_C_MakeItem packet = new Send_Msg_C_MakeItem();

        // Script index 7 is fixed for this costume path, and the inventory is re-sorted by the
        // fixed material 800030 further down.
        packet.script_index = 7;
        packet.shard = GameContext.Options.ShardCount;
        packet.gem = GameContext.Options.GemBalance;

        // Every field is copied from resultItem, so the calling path must have set it to a
        // non-null item before this runs.
        packet.add_item = new Default_EquipmentInfo();

        packet.add_item.index = resultItem.Index;
        packet.add_item.grade = (int)resultItem.Grade;
        packet.add_item.main_attr = resultItem.GetMainAttrBinary();
        packet.add_item.attr = resultItem.GetAttrBinary();
        packet.add_item.legend_attr = resultItem.GetLegendAttrBinary();
        packet.add_item.main_attr_type = resultItem.GetMainAttrType();
        packet.add_item.main_attr_value = resultItem.GetMainAttrValue();

        Default_DelItem delItem = null;

        for ( int i = 0; i < sacrificeSlots.Length; ++i )
        {
            if (sacrificeSlots[ i ] != null)
            {
                delItem = new Default_DelItem();
                delItem.id = sacrificeSlots[ i ].Key;

                packet.del_items.Add(delItem);
            }
        }

        GameContext.LoginNetwork.Send(packet);

        // Shards are charged after Send, so the packet carries the pre-cost shard count.
        GameContext.Options.ShardCount -= costInfo.Value;
        EventDispatcher.Instance.FireEvent(true, "EVENT_UpdateMoney");
        GameContext.Options.SaveGameInfo();

        for ( int i = 0; i < sacrificeSlots.Length; ++i )
        {
            if ( sacrificeSlots[ i ] != null )
            {
                ItemInventory.Instance.RemoveItem(sacrificeSlots[ i ]);
            }

            sacrificeSlots[ i ] = null;
        }

        ItemInventory.Instance.SortItemByContents(ItemInventory.ItemFilter.COSTUME_MATERIAL, 800030);

        EventDispatcher.Instance.FireEvent(false, "EVENT_UpdateInventory");

        UpdateState();
    }
    public void OnClickGemBtn()
    {
        SoundManager.Instance.PlaySND("ButtonClick", 0f);

        // A press during Playing stops the animation instead of starting a new make.
        if ( currentState == MakingState.Playing )
        {
            StopProgress();
            return;
        }

        // Presses are ignored while waiting for the server or showing a result.
        if ( currentState == MakingState.Requesting || currentState == MakingState.Result )
        {
            return;
        }

        // RetryActions is indexed by the mode's integer value, as CancelActions is.
        RetryActions[ (int)makingMode ]();
    }

    private void OnClickStopAutoMakingBtn()
    {
        // Clears isBusy, then stops the auto-making coroutine that was started by name.
        isBusy = false;
        StopCoroutine("CoAutoMaking");
    }

    private bool _OnClickLesserBeltPieceBtn()
    {
        int sacrificeCnt = GetSacrificeCnt();

        if ( sacrificeCnt <= 0 )
        {
            return false;
        }

        if ( 10 < sacrificeCnt )
        {
            return false;
        }

        // The shard price comes from the data table and is keyed by PieceCost.Value.
        costInfo.Value = GameDataTables.Instance.GetLesserBeltPieceShardCost(PieceCost.Value );

        if ( GameContext.Options.ShardCount < costInfo.Value )
        {
            MessagePopup.SimpleMsg("#MSG_CHECK_SHARD", true);
            return false;
        }

        StartCoroutine("CoPlaying", false);

        return true;
    }
}
