/*
 * Shows the saved accounts for the current server in a fixed row of slots and lets the player
 * switch to, delete or transfer the selected one after a yes/no popup. OnEnable copies the
 * accounts whose ServerId matches into a local list, selects the connected account, and calls
 * UpdateState to draw each slot from that list. The click handlers check the selection and open a
 * confirmation popup, and its callback acts only on result 1 while the index is still inside the
 * list. Event listeners are added on enable and removed on disable.
 */
using System;
using System.Text;
using System.Collections.Generic;
using UnityEngine;

public class AccountSelectPanel : UiPanel
{
    /// <summary>
    /// UI references for one slot. bEmpty is set by UpdateState and read by the slot buttons to
    /// refuse empty slots.
    /// </summary>
    [Serializable]
    public class SlotInfo
    {
        public UISprite backSpr;
        public UILabel descLbl;
        [HideInInspector] public bool bEmpty = true;
    }

    public AccountSelectPanel.SlotInfo[] Slots;
    /// <summary>
    /// Indexes both accounts and Slots. It is reset to 0 on every enable and after each delete.
    /// </summary>
    private int selectedIndex;
    /// <summary>
    /// Matches the order of Slots, so accounts[i] is drawn in Slots[i]. Slots past the end of this
    /// list show as empty.
    /// </summary>
    private List<PlayerProfile> accounts = new List<PlayerProfile>();

    public void OnClickCloseBtn()
    {
        this.Hide();
    }

    public void OnClickSelectBtn()
    {
        SoundManager.Instance.PlaySND("ButtonClick", 0.0f);

        // The selection can point past the list, for example index 0 when this server has no
        // accounts.
        if (accounts.Count <= selectedIndex)
        {
            MessagePopup.SimpleMsg("#MSG_ERROR", true);
            return;
        }

        // Choosing the account that is already connected does nothing and shows no popup.
        if (accounts[selectedIndex].PlayerId == GameContext.Options.PlayerId)
        {
            return;
        }

        MessagePopup.SimpleYesNoMsgWithoutLocalize(GameContext.GetLocalizeString("#MSG_ASK_SELECTACCOUNT") + "\n" + Slots[selectedIndex].descLbl.Text, new MessagePopup.ChoiceCallback(OnAskResultSelect));
    }

    private void OnAskResultSelect(int result)
    {
        // The index is checked again because this callback runs only after the popup is answered.
        if (result == 1 && selectedIndex < accounts.Count)
        {
            // Stores the chosen id in KorPlayerId, saves the options, then restarts from the logo
            // scene.
            GameContext.Options.KorPlayerId = accounts[selectedIndex].PlayerId;
            GameContext.Options.Save();
            GameContext.LoadLogoScene();
        }
    }

    private void OnAskResultDelete(int result)
    {
        if (result == 1 && selectedIndex < accounts.Count)
        {
            // Removes the account from the saved options and from the local list before saving.
            // Later accounts shift up, so deleting index 1 of three moves the old index 2 into
            // slot 1, and the selection returns to slot 0.
            GameContext.Options.RemoveAccount(accounts[selectedIndex].PlayerId,accounts[selectedIndex].GameId);
            accounts.RemoveAt(selectedIndex);
            GameContext.Options.Save();

            selectedIndex = 0;
            UpdateState();
        }
    }

    private void OnAskResultTransfer(int result)
    {
        if (result == 1 && selectedIndex < accounts.Count)
        {
            MessageDef.Send_Msg_C_AddTransferAccount msg = new MessageDef.Send_Msg_C_AddTransferAccount();

            msg.player_id = accounts[selectedIndex].PlayerId;
            // GameId is sent as machine_id.
            msg.machine_id = accounts[selectedIndex].GameId;

            GameContext.LoginNetwork.Send(msg);
        }
    }

    public void OnClickSlotBtn1()
    {
        if (Slots[0].bEmpty)
        {
            MessagePopup.SimpleMsg("#MSG_ERROR", true);
            return;
        }

        selectedIndex = 0;
        UpdateState();
    }

    /// <summary>
    /// Unlike slot 1, an empty slot 2 is ignored without a message.
    /// </summary>
    public void OnClickSlotBtn2()
    {
        if (Slots[1].bEmpty)
        {
            return;
        }

        selectedIndex = 1;
        UpdateState();
    }

    public void OnClickDeleteBtn()
    {
        SoundManager.Instance.PlaySND("ButtonClick", 0.0f);

        if (accounts.Count <= selectedIndex)
        {
            MessagePopup.SimpleMsg("#MSG_ERROR", true);
            return;
        }

        if (accounts[selectedIndex].PlayerId == GameContext.Options.PlayerId)
        {
            return;
        }

        MessagePopup.SimpleYesNoMsgWithoutLocalize(GameContext.GetLocalizeString("#MSG_ASK_DELETEACCOUNT") + "\n" + Slots[selectedIndex].descLbl.Text, new MessagePopup.ChoiceCallback(OnAskResultDelete));
    }

    public void OnClickTransferBtn()
    {
        SoundManager.Instance.PlaySND("ButtonClick", 0.0f);

        MessagePopup.SimpleYesNoMsgWithoutLocalize(GameContext.GetLocalizeString("#MSG_ASK_TRANSFERACCOUNT") + "\n" + Slots[selectedIndex].descLbl.Text, new MessagePopup.ChoiceCallback(OnAskResultTransfer));
    }

    /// <summary>
    /// Redraws the text, empty flag and tint of every slot from accounts and selectedIndex.
    /// </summary>
    private void UpdateState()
    {
        System.Text.StringBuilder descSb = null;
        for (int i = 0; i < Slots.Length; i++)
        {
            if (i < accounts.Count)
            {
                // The connected account uses the live Options.PlayerName and appends the localized
                // connected tag.
                if (accounts[i].PlayerId == GameContext.Options.PlayerId)
                {
                    descSb = new System.Text.StringBuilder();
                    descSb.Append(GameContext.Options.PlayerName);
                    descSb.Append("\n");
                    descSb.Append("UH");
                    // The "#,0" format adds group separators, so 1234567 shows as 1,234,567 in a
                    // culture that uses commas.
                    descSb.Append(accounts[i].PlayerId.ToString("#,0"));
                    descSb.Append(" ");
                    descSb.Append(GameContext.GetLocalizeString("#MSG_ACCOUNTCONNECTED"));
                }
                else
                {
                    descSb = new System.Text.StringBuilder();
                    descSb.Append(accounts[i].PlayerName);
                    descSb.Append("\n");
                    descSb.Append("UH");
                    descSb.Append(accounts[i].PlayerId.ToString("#,0"));
                }

                Slots[i].bEmpty = false;
                Slots[i].descLbl.Text = descSb.ToString();
            }
            else
            {
                Slots[i].bEmpty = true;
                Slots[i].descLbl.Text = GameContext.GetLocalizeString("#MSG_EMPTYSLOT");
            }

            // The selected slot is drawn green with white text and every other slot is drawn gray.
            if (selectedIndex == i)
            {
                Slots[i].backSpr.Tint = Color.green;
                Slots[i].descLbl.Tint = Color.white;
            }
            else
            {
                Slots[i].backSpr.Tint = Color.gray;
                Slots[i].descLbl.Tint = Color.gray;
            }
        }
    }

    private void OnNotifyNewAccount()
    {
        UpdateState();
    }

    private void OnNotifySaveCode(object updatedUserId)
    {
        // This unboxing cast throws unless the event payload is a boxed long.
        long userID = (long)updatedUserId;
        MessagePopup.SimpleMsgWithoutLocalize(GameContext.GetLocalizeString("#MSG_RECVTRANSFERID") + userID.ToString("#,0"), true);
    }

    private void OnEnable()
    {
        EventDispatcher.Instance.AddListener("EVENT_NotifyNewAccount", new VoidCallback(OnNotifyNewAccount));
        EventDispatcher.Instance.AddListener("EVENT_NotifySaveCode", new ValueCallback<object>(OnNotifySaveCode));

        // The list is rebuilt on every enable, so it reflects account changes made while the panel
        // was hidden.
        accounts.Clear();
        for (int i = 0; i < GameContext.Options.Accounts.Count; i++)
        {
            if (GameContext.Options.Accounts[i].ServerId == GameContext.Options.ServerId)
            {
                accounts.Add(GameContext.Options.Accounts[i]);
            }
        }

        // The selection stays 0 if the connected account is not among this server's accounts.
        selectedIndex = 0;
        for (int i = 0; i < accounts.Count; i++)
        {
            if (accounts[i].PlayerId == GameContext.Options.PlayerId)
            {
                selectedIndex = i;
                // PlayerProfile is a reference type (the property set on a list element compiles),
                // so this renames the shared profile in Options.Accounts; it is persisted by the
                // next Save.
                accounts[i].PlayerName = GameContext.Options.PlayerName;
                break;
            }
        }

        UpdateState();
    }

    private void OnDisable()
    {
        // A new delegate for the same method and target compares equal to the one added, so this
        // removes the listener registered in OnEnable.
        EventDispatcher.Instance.RemoveListener("EVENT_NotifyNewAccount", new VoidCallback(OnNotifyNewAccount));
        EventDispatcher.Instance.RemoveListener("EVENT_NotifySaveCode", new ValueCallback<object>(OnNotifySaveCode));
    }

    public override void Awake()
    {
        base.Awake();
    }

    void Update()
    {
        // Pressing escape closes the panel the same way as the close button.
        if (base.IsEscape())
        {
            OnClickCloseBtn();
        }
    }
}
