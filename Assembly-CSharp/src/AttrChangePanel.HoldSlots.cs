/*
 * Resets and drives the attribute-change panel's hold (lock) slots, its busy and gold panels, and
 * its gem-change entry point. OnEnable unlocks every slot, clears the pending and changed flags,
 * then refreshes state and buttons. OnClickHoldBtn toggles a slot's lock and uses CheckHold to cap
 * how many slots can be held. Lock state lives in HoldSlots[i].bHold and is mirrored in the
 * sprite's name and colour.
 */
using UnityEngine;

public partial class AttrChangePanel : MonoBehaviour
{
    void OnEnable()
    {
        // The result notification only sets IsBusy.
        EventDispatcher.Instance.AddListener("EVENT_NotifyChangeAttrResult", OnNotifyChangeAttrResult);

        for ( int index = 0; index < HoldSlots.Length; ++index )
        {
            HoldSlots[index].holdSpr.spriteName = "icon_restore";
            HoldSlots[index].holdSpr.color = Color.white;

            HoldSlots[index].bHold = false;

            // The value and change labels copy the sprite colour, so unlocked rows show white and
            // locked rows gray.
            AttrValueLabels[index].color = HoldSlots[index].holdSpr.color;
            AttrChangeLabels[index].color = HoldSlots[index].holdSpr.color;
        }


        UpdateState();
        IsConfirmPending = false;
        HasChanged = false;

        ListRoot.SetActive(false);
        selectedIndices.Clear();

        UpdateBtn();
    }

    void UpdateBtn()
    {
        // Both panels are hidden first and re-shown only in Idle, so Closed and Result leave them
        // hidden.
        BusyPanel.gameObject.SetActive(false);
        GoldPanel.gameObject.SetActive(false);

        switch (CurrentState)
        {
        case PanelState.Closed:
            break;

        case PanelState.Result:
            break;

        case PanelState.Idle:
            if ( CurrentSubState == PanelSubState.Gold )
            {
                BusyPanel.gameObject.SetActive(true);
                GoldPanel.gameObject.SetActive(true);
            }
            else
            {
                GoldPanel.gameObject.SetActive(true);
            }

            break;
        }
    }

    public void OnClickHoldBtn(UISprite lbl)
    {
        SoundManager.Instance.PlaySND("Hold");

        // The slot index comes from the sprite object's name, so each hold sprite must be named
        // with its index, such as "2". A non-numeric name makes int.Parse throw.
        int index = int.Parse(lbl.name);

        // The sprite name doubles as the lock state, and "icon_lock" means the slot is currently
        // held.
        if ( 0 == lbl.spriteName.CompareTo("icon_lock") )  // 쥐고 있는 것을 풀기.
        {
            lbl.spriteName = "icon_restore";
            lbl.color = Color.white;

            HoldSlots[index].bHold = false;

            AttrValueLabels[index].color = lbl.color;
            AttrChangeLabels[index].color = lbl.color;
        }
        else
        {
            //최대치를 체크한다.

            HoldSlots[index].bHold = true;
            // bHold is set before the check so the count includes the new lock, and it is reverted
            // if the limit is hit.
            if (CheckHold())
            {
                //체크안함.
                HoldSlots[index].bHold = false;
                MessagePopup.SimpleMsg("#MSG_SO_MANY_HOLD", true);
                return;
            }

            lbl.spriteName = "icon_lock";
            lbl.color = Color.gray;

            AttrValueLabels[index].color = lbl.color;
            AttrChangeLabels[index].color = lbl.color;
        }

        UpdateState();
    }

    private bool CheckHold()
    {
        //혹시 몰라 클라에서 검사해주는 Hold 개수 체크 루틴이다.
        int maxHold = 0;
        int curHold = 0;

        // For example, with 3 attributes of non-zero Tier, 2 existing holds plus the new one make
        // 3, and the lock is refused. At most maxHold minus one slots can stay held.
        for (int i = 0; i < SelectedItem.SubAttrs.Length; i++)
        {
            if (SelectedItem.SubAttrs[i] != null && SelectedItem.SubAttrs[i].Tier != 0)
                maxHold++;
        }

        for (int i = 0; i < HoldSlots.Length; i++)
        {
            if (HoldSlots[i].bHold)
                curHold++;
        }

        // This is true when the limit is reached. If no attribute has a non-zero Tier, every lock
        // is refused.
        if (maxHold <= curHold)
            return true;

        return false;
    }

    bool IsAbleToChange(bool show_msg = false)
    {
        // In lobby mode a change is always allowed. Otherwise it is refused, with a message, once
        // the game has ended or reached its result.
        if ( false == GameContext.ClientHandler.IsLobbyMode() )
        {
            if ( GameContext.ClientHandler.IsEnd() || GameContext.ClientHandler.IsResult() )
            {
                MessagePopup.SimpleMsg("#MSG_AGAINLATER", true);
                return false;
            }
        }

        return true;
    }

    public void OnClickSacrificeItem()
    {
        if ( PanelState.Idle != CurrentState )          return;

        SoundManager.Instance.PlaySND("Armor");

        // Clicking removes the chosen sacrifice, unmarks it and broadcasts an item-check update.
        if(SacrificeItem != null)
        {
            SacrificeItem.IsMarked = false;
            SacrificeItem = null;

            EventDispatcher.Instance.FireEvent(true, "EVENT_UpdateItemCheck", PendingItem);

            UpdateState();
        }
    }

    void OnNotifyChangeAttrResult()
    {
        IsBusy = true;
    }

    public void OnClickGemBtn()
    {
        SoundManager.Instance.PlaySND("ButtonClick");

        if ( this.IsTestItem(true) )                return;
        if ( false == this.IsAbleToChange(true) )   return;

        // When a confirmation is already pending, the cost popup is skipped. Otherwise
        // OnAskGemResult receives the player's choice.
        if ( this.IsConfirmPending )
        {
            _OnClickGemBtn();
        }
        else
        { 
            MessagePopup.AskCostMsg("#MSG_CHANGEATTRBYGEM", GemCost.Value, 0,
                                    new MessagePopup.ChoiceCallback(this.OnAskGemResult));
        }
    }
}
