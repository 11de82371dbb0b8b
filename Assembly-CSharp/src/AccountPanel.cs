/*
 * Requests an account transfer code from the login server and shows it. While the panel is enabled
 * it listens for EVENT_NotifySaveCode. A click sends the player and machine ids only while
 * SuccessLabel is still empty.
 */
using MessageDef;
using UnityEngine;

public class AccountPanel : UiPanel
{
    public UILabel SuccessLabel;
    public UILabel MessageLabel;

    private void OnEnable()
    {
        EventDispatcher.Instance.AddListener("EVENT_NotifySaveCode", new ValueCallback<object>(OnNotifySaveCode));
        // Only the message is cleared here. A code already shown in SuccessLabel stays after the
        // panel is re-enabled and keeps blocking new requests.
        MessageLabel.text = string.Empty;
    }

    private void OnDisable()
    {
        EventDispatcher.Instance.RemoveListener("EVENT_NotifySaveCode", new ValueCallback<object>(OnNotifySaveCode));
    }

    private void OnNotifySaveCode(object data)
    {
        // The unboxing only works if data holds a boxed long. For example, 1234567 is then shown
        // as 1,234,567.
        long saveCode = (long)data;
        SuccessLabel.color = Color.green;
        SuccessLabel.text = saveCode.ToString("#,0");
        MessageLabel.color = Color.white;
        MessageLabel.text = GameContext.GetLocalizeString("#MSG_ACCOUNTSAVE_SUCCESS");
    }

    public void OnClickBtn()
    {
        SoundManager.Instance.PlaySND("ButtonClick", 0f);
        if (SuccessLabel.text.Length == 0)
        {
            MessageDef.Send_Msg_C_AddTransferAccount request = new MessageDef.Send_Msg_C_AddTransferAccount();
            request.player_id = GameContext.Options.PlayerId;
            request.machine_id = GameContext.Options.GameId;
            GameContext.LoginNetwork.Send(request);
        }
        else
        {
            MessageLabel.color = Color.white;
            MessageLabel.text = GameContext.GetLocalizeString("#MSG_ACCOUNTSAVE_ALREADY_SUCCESS");
        }
    }

    public void OnClickCloseBtn()
    {
        this.Hide();
    }
};
