/*
 * Drives a panel that rerolls an equipment item's sub-attributes, paid for here with gems. A gem
 * reroll goes from OnAskGemResult to _OnClickGemBtn. That method checks the state and costs,
 * copies the held attributes into AttrChangeEntries and has the inventory fill in the new values.
 * It then sends a change request, starts CoDisplayAfterAttr and takes the gems off the local
 * balance. ResetState puts CurrentState back to Idle and redraws the current attributes.
 * SetTargetAttrs and OnClickTargetAttr fill the list of target attributes and keep track of which
 * ones the player picked.
 */
using UnityEngine;
using System.Collections.Generic;
using MessageDef;

public partial class AttrChangePanel : MonoBehaviour {

	public UISprite ItemIcon;
	public UISprite GradeBadge;
	public UILabel NameLabel;
	public UILabel GradeLabel;
	public UILabel PartsLabel;
	public UISprite SacrificeIcon;
	public UISprite GradeColorLabel;
	public UILabel[] AttrValueLabels;
	public UILabel[] AttrChangeLabels;
	public GameObject NoAttrRoot;
	public GameObject ActionRoot;
	public GameObject BusyPanel;
	public GameObject GoldPanel;
	public UILabel ActionLabel;
	public UILabel GoldCostLabel;
	public UILabel GemCostLabel;
	public HoldInfo[] HoldSlots;
	public GameObject ListRoot;
	public UILabel TipLabel;
	public GameObject ApplyRoot;
	public UILabel HerbCostLabel;
	public UILabel SacrificeNameLabel;
	public UIScrollView ItemScroll;
	public UIGrid ItemGrid;
	public UILabel ExtraLabel;
	public UISprite ColorButtonA;
	public UILabel ColorButtonB;

    private ItemInventory.EquipmentItem SelectedItem;
    private ItemInventory.Item SacrificeItem;
    private bool IsBusy;
    private bool IsConfirmPending;
    private bool HasChanged;
    private PanelState CurrentState;
    private bool IsAltCostEnabled;

    enum PanelState
    {
        Idle = 0,
        Selecting = 1,
        Predicted = 2,
        Applying = 3,
        Closed = 4,
        Result = 5,
        Locked = 6,
    };

    enum PanelSubState
    {
        None = 0,
        Gold = 1,
        Herb = 2,
        Gem = 3,
    };

    /// <summary>
    /// Only a result of 1 starts the gem reroll, and IsAbleToChange(true) must pass before the
    /// result is even looked at.
    /// </summary>
    void OnAskGemResult(int _result)
    {
        if (!IsAbleToChange(true))
            return;

        if (_result == 1)
            _OnClickGemBtn();
    }

    public void OnClickTargetAttrOkBtn()
    {
        // The target list closes only from Applying or Predicted; in any other state the click
        // does nothing.
        if (CurrentState == PanelState.Applying || CurrentState == PanelState.Predicted)
        {
            ListRoot.SetActive(false);
            CurrentState = PanelState.Closed;
            UpdateBtn();
        }
    }

    void SetTargetAttrs()
    {
        // View i shows modifier i+1, so the first modifier of a category is never shown. For
        // example, with 5 modifiers and 6 views, views 0 to 3 show modifiers 1 to 4 and views 4
        // and 5 are hidden.
        int _category = GameDataTables.Instance.GetItemIndexToCategory(SelectedItem.Index);
        List<ItemModifier> _modifiers = null;

        if (GameDataTables.Instance.AttrInfosById.TryGetValue(_category, out _modifiers))
        {
            for (int _index = 0; _index < ItemViews.Count; _index++)
            {
                if (_index + 1 < _modifiers.Count)
                {
                    ItemViews[_index].gameObject.SetActive(true);
                    ItemViews[_index].Set(_modifiers[_index + 1]);
                }
                else
                {
                    ItemViews[_index].gameObject.SetActive(false);
                }
            }
        }
        else
        {
            // If the category has no modifier list, every view is hidden.
            for (int _index = 0; _index < ItemViews.Count; _index++)
            {
                ItemViews[_index].gameObject.SetActive(false);
            }
        }
    }

	public void OnClickMaxBtn()
	{
        SoundManager.Instance.PlaySND("ButtonClick", 0f);

        // The flag flips on each click, and UpdateState then redraws the panel using the new
        // value.
        IsAltCostEnabled = !IsAltCostEnabled;
        UpdateState();
	}

    void OnClickTargetAttr( int _table_index )
    {
        // Clicking a table index that is already picked removes it. A new index is added only
        // while fewer than four are picked. With four picked, a fifth shows the max-select
        // message, but clicking one of the four still removes it.
        for(int _index=0; _index<selectedIndices.Count; _index++)
        {
            if (_table_index == selectedIndices[_index])
            {
                selectedIndices.RemoveAt(_index);
                UpdateTip();
                return;
            }
        }
        if (4 <= selectedIndices.Count)
        {
            EventDispatcher.Instance.FireEvent(true, "EVENT_AddCenterMsg", "#MSG_CHARACTERISTIC_MAX_SELECT");
            return;
        }
        selectedIndices.Add(_table_index);
        UpdateTip();
    }

    void _OnClickGemBtn()
    {
        // The gem reroll starts only from Idle.
        if (CurrentState != PanelState.Idle)
            return;

        // A cost of zero or less is refused, as is a cost above the gem balance.
        if (GameContext.Options.GemBalance < GemCost.Value || GemCost.Value <= 0)
        {
            MessagePopup.SimpleMsg("#MSG_CHECK_GEM", true);
            return;
        }

        if (SacrificeItem != null)
        {
            MessagePopup.SimpleMsg("#MSG_NO_SACRIFICE", true);
            return;
        }

        // CheckHold returning true means too many slots are held for this reroll.
        if (CheckHold())
        {
            MessagePopup.SimpleMsg("#MSG_SO_MANY_HOLD", true);
            return;
        }

        int __bfr_ary_size = 0;

        // Held slots keep their current tier and amount, and unheld slots are zeroed so they get
        // new values. The held count is sent as hold_cnt. AttrChangeEntries and SubAttrs need at
        // least HoldSlots.Length entries.
        for (int __index = 0; __index < HoldSlots.Length; __index++)
        {
            if (HoldSlots[__index].bHold)
            {
                AttrChangeEntries[__index].Tier = SelectedItem.SubAttrs[__index].Tier;
                AttrChangeEntries[__index].Amount = SelectedItem.SubAttrs[__index].Amount;

                __bfr_ary_size++;
            }
            else
            {
                AttrChangeEntries[__index].Tier = 0;
                AttrChangeEntries[__index].Amount = 0f;
            }
        }

        // The inventory fills AttrChangeEntries by ref. If it fails, nothing is sent and no gems
        // are taken.
        if (!ItemInventory.Instance.GetChangeAttrByGem(SelectedItem, ref AttrChangeEntries))
        {
            MessagePopup.SimpleMsg("#MSG_ERROR", true);
            return;
        }

        MessageDef.Send_Msg_C_ChangeAttr _msg = new MessageDef.Send_Msg_C_ChangeAttr();
        _msg.type = 1;
        _msg.grade = (int)SelectedItem.Grade;
        _msg.hold_cnt = __bfr_ary_size;
        // The balances in the message are read before the gem cost is taken off below.
        _msg.gem = GameContext.Options.GemBalance;
        _msg.gold = GameContext.Options.CoinCount;
        _msg.herb = GameContext.Options.HerbCount;
        _msg.sacrifice_item_id = 0L;
        _msg.change_item_id = SelectedItem.Key;
        _msg.change_item_attr = ItemInventory.GetAttrBinary(AttrChangeEntries);

        GameContext.LoginNetwork.Send(_msg);

        CurrentSubState = PanelSubState.Gem;
        StartCoroutine("CoDisplayAfterAttr");

        // Gems are taken off locally right after sending, without waiting for the server's reply.
        GameContext.Options.GemBalance -= GemCost.Value;

        EventDispatcher.Instance.FireEvent(false, "EVENT_UpdateMoney");

        ActionLabel.Text = GameContext.GetLocalizeString("#BTNNAME_APPLY");
        // IsConfirmPending records that a rolled result is waiting, and the button now reads
        // Apply.
        IsConfirmPending = true;
    }

    void ResetState()
    {
        CurrentState = PanelState.Idle;

        for (int _index = 0; _index < AttrValueLabels.Length; _index++)
        {
            // A null slot or a tier of zero or less counts as empty, so its label is hidden.
            if (SelectedItem.SubAttrs[_index] == null || SelectedItem.SubAttrs[_index].Tier <= 0)
            {
                AttrValueLabels[_index].gameObject.SetActive(false);
            }
            else
            {
                AttrValueLabels[_index].gameObject.SetActive(true);
                AttrValueLabels[_index].Text = SelectedItem.GetAttrString(_index, false);
            }
        }

        for (int _index = 0; _index < AttrChangeLabels.Length; _index++)
        {
            AttrChangeLabels[_index].Text = string.Empty;
        }

        NoAttrRoot.gameObject.SetActive(true);
        ActionRoot.gameObject.SetActive(true);
        ApplyRoot.gameObject.SetActive(true);
        BusyPanel.gameObject.SetActive(false);
        GoldPanel.gameObject.SetActive(false);

        for (int _index = 0; _index < HoldSlots.Length; _index++)
        {
            HoldSlots[_index].holdBtn.SetActive(true);
        }

        // UpdateState runs last, so it sees the state and widgets just reset above.
        UpdateState();
    }
}
