/*
 * Drives the event-skull crafting mode of the making panel, along with some shared button and
 * result handlers. The skull total is summed from the occupied sacrifice slots, and the gold and
 * gem costs are looked up from it and shown. Pressing the skull button checks that enough gold is
 * held, then starts the CoPlaying coroutine. The result step sends a make-material message listing
 * the sacrificed item keys, deducts the gold, removes the items locally and refreshes the
 * inventory. Special-number results follow the same send-then-remove pattern using slot 0 only,
 * and OnProgressResult resets the panel layout and fills mode-specific labels.
 */
using UnityEngine;
using ActionMode = ActionLabel.ActionMode;

public partial class MakingPanel : MonoBehaviour
{
    private void _UpdateStateEventSkullLbl()
    {
        // The total is rebuilt from zero on every call, so it matches the current slots exactly;
        // null slots add nothing.
        skullCounter.Value = 0;
        for (int i = 0; i < sacrificeSlots.Length; i++)
        {
            if (sacrificeSlots[i] != null) skullCounter.Value += GameDataTables.Instance.GetEventSkullCnt(sacrificeSlots[i].Index);
        }

        costInfo.Value = GameDataTables.Instance.GetEventSkullGoldCost(skullCounter.Value);
        // The gem lookup takes twice the skull total while gold takes the plain total: 3 skulls
        // look up gold for 3 and gems for 6.
        GemCost.Value = GameDataTables.Instance.GetEventSkullGemCost(skullCounter.Value * 2);

        // The "#,0" format groups thousands, so 12345 shows as 12,345.
        CostLabel.text = costInfo.Value.ToString("#,0");
        AmountLabel.text = GemCost.Value.ToString("#,0");
        BonusText.text = string.Concat("+", skullCounter.Value.ToString("#,0"));
    }

    public void OnPressMaterialLeftBtn()
    {
        int pressCnt = MakingProgress.GetPressCnt();
        if (0 < pressCnt)
        {
            // Registers this handler as MakingProgress.OnPressed only when none is set, never
            // replacing an existing callback.
            if (MakingProgress.OnPressed == null)
            {
                MakingProgress.OnPressed = OnPressMaterialLeftBtn;
            }

            SoundManager.Instance.PlaySND("ButtonClick", 0f);

            // An empty slot 0 forces the count to 0; otherwise it drops by pressCnt but is clamped
            // at 1, so 3 minus 5 gives 1.
            if (sacrificeSlots[0] == null)
            {
                materialCounter.Value = 0;
            }
            else
            {
                if (materialCounter.Value - pressCnt <= 0) materialCounter.Value = 1;
                else materialCounter.Value = materialCounter.Value - pressCnt;
            }

            UpdateState();
        }
    }

    public void OnClickAutoSelectionBtn()
    {
        SoundManager.Instance.PlaySND("ButtonClick", 0f);
        // The click sound plays even while busy; only the action is skipped.
        if (isBusy) return;

        _OnClickAutoSelectionBtn();
    }

    private void OnProgressResult()
    {
        EffectRoot.SetActive(false);

        {
            DescriptionLabel.gameObject.SetActive(true);
            titleLabel.GetComponent<TweenScale>().enabled = false;

            titleLabel.alpha = 1f;
            titleLabel.text = string.Empty;
        }

        ContentRoot.SetActive(true);
        ConfirmObject.SetActive(false);

        AutoMakingObject.SetActive(false);

        ExtraSlotRoot.SetActive(false);
        IdleObjectB.SetActive(false);

        ButtonC.SetActive(false);
        ButtonD.SetActive(false);

        if (makingMode == ActionMode.EventSet)
        {
            // Wraps the result name in the grade-4 BBCode markup and closes it with "[-]".
            DescriptionLabel.text = GameDataTables.Instance.GetGradeBBCode(4);
            DescriptionLabel.text += resultItem.GetDisplayName();
            DescriptionLabel.text += "[-]";
        }
        else if (makingMode == ActionMode.EventSkull)
        {
            BonusText.text = string.Concat("+", skullCounter.Value.ToString("#,0"));
        }
        else if (makingMode == ActionMode.MAT_MAGICDEFENCE || makingMode == ActionMode.MAT_PHYSICALDEFENCE)
        {
            CountLabel.text = GameContext.Options.ShardCount.ToString("#,0");
        }
        else if (makingMode == ActionMode.EventSpecialNumber)
        {
            DescriptionLabel.text = GameContext.GetLocalizeString("#MAKINGPANEL_EVENTSPECIALNUMBER_RESULT_DESC");
        }
        else if (makingMode == ActionMode.FUNC_GEMPARTS || makingMode == ActionMode.FUNC_QUIVER || makingMode == ActionMode.FUNC_BELT || makingMode == ActionMode.FUNC_PENDANT ||
            makingMode == ActionMode.FUNC_MANTLE || makingMode == ActionMode.FUNC_RING || makingMode == ActionMode.FUNC_AMULET || makingMode == ActionMode.FUNC_PSYCHOEGG)
        {
            UpdateSelectedItem(true);
        }
    }

    private bool _OnClickEventSkullBtn()
    {
        int sacrificeCnt = GetSacrificeCnt();
        // With no sacrifices nothing is started and false is returned.
        if (sacrificeCnt <= 0) return false;

        // The gold cost is recomputed from the current skull total just before the check, and this
        // same stored value is what the result step later deducts.
        costInfo.Value = GameDataTables.Instance.GetEventSkullGoldCost(skullCounter.Value);
        if (GameContext.Options.CoinCount < costInfo.Value)
        {
            MessagePopup.SimpleMsg("#MSG_CHECK_GOLD", true);
            return false;
        }

        // Starts the coroutine by name with a false argument; true tells the caller crafting
        // began.
        StartCoroutine("CoPlaying", false);
        return true;
    }

    public void _OnResultSpecialNumber()
    {
        MessageDef.Send_Msg_C_MakeMaterial message = new MessageDef.Send_Msg_C_MakeMaterial();
        message.script_index = 10;
        message.gold = GameContext.Options.CoinCount;
        message.gem = GameContext.Options.GemBalance;
        message.shard = GameContext.Options.ShardCount;

        // Only slot 0 takes part in the special-number result.
        MessageDef.Default_DelItem item = null;
        if (sacrificeSlots[0] != null)
        {
            item = new MessageDef.Default_DelItem();
            item.id = sacrificeSlots[0].Key;
            message.del_items.Add(item);
        }

        // The message is sent first, and the item is then removed locally without waiting for a
        // reply.
        GameContext.LoginNetwork.Send(message);
        if (sacrificeSlots[0] != null)
        {
            ItemInventory.Instance.RemoveItem(sacrificeSlots[0]);
        }

        // The slot is cleared even when it was already empty.
        sacrificeSlots[0] = null;
        ItemInventory.Instance.SortItemByContents(ItemInventory.ItemFilter.LUCKY_NUMBER, 0);

        EventDispatcher.Instance.FireEvent(false, "EVENT_UpdateInventory");
        UpdateState();
    }

    private void _OnResultEventSkull()
    {
        MessageDef.Send_Msg_C_MakeMaterial message = new MessageDef.Send_Msg_C_MakeMaterial();
        message.script_index = 5;
        // Unlike the special-number message, no shard count is included here.
        message.gold = GameContext.Options.CoinCount;
        message.gem = GameContext.Options.GemBalance;

        MessageDef.Default_DelItem item = null;
        for (int i = 0; i < sacrificeSlots.Length; i++)
        {
            if (sacrificeSlots[i] != null)
            {
                item = new MessageDef.Default_DelItem();
                item.id = sacrificeSlots[i].Key;
                message.del_items.Add(item);
            }
        }

        GameContext.LoginNetwork.Send(message);

        // Gold is deducted locally using the cost stored at click time, then the money event fires
        // and game info is saved.
        GameContext.Options.CoinCount -= costInfo.Value;

        EventDispatcher.Instance.FireEvent(true, "EVENT_UpdateMoney");
        GameContext.Options.SaveGameInfo();

        for (int i = 0; i < sacrificeSlots.Length; i++)
        {
            if (sacrificeSlots[i] != null)
            {
                ItemInventory.Instance.RemoveItem(sacrificeSlots[i]);
            }

            // Every slot is nulled after its item is removed, leaving no sacrifices selected for
            // the refresh.
            sacrificeSlots[i] = null;
        }

        ItemInventory.Instance.SortItemByContents(ItemInventory.ItemFilter.SPECIAL_WEAPON, 0);
        EventDispatcher.Instance.FireEvent(false, "EVENT_UpdateInventory");

        UpdateState();
    }

    private void PlayFailureEffect(bool a)
    {
        // Shows the object when a is true and hides it otherwise.
        if (a == true) EventCostumeObject.SetActive(true);
        else EventCostumeObject.SetActive(false);
    }
}
