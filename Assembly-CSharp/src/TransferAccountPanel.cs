/*
 * Checks a typed transfer ID, asks for confirmation in a yes/no popup, and on a yes sends a
 * transfer-account request over the login network, using the status label for input errors.
 */
using System;
using UnityEngine;

public class TransferAccountPanel : UiPanel
{
	public UILabel TransferIdInput;

	public UILabel StatusLabel;

	private void OnEnable()
	{
		this.StatusLabel.text = string.Empty;
	}

	private void OnDisable()
	{
	}

	public void OnClickBtn()
	{
		SoundManager.Instance.PlaySND("ButtonClick", 0f);
		if (this.TransferIdInput.text.Length > 0)
		{
			long num = 0L;
			// The ID must parse as a long, so "12a" shows the invalid message and no popup opens.
			if (!long.TryParse(this.TransferIdInput.text, out num))
			{
				this.StatusLabel.text = GameContext.GetLocalizeString("#MSG_ACCOUNTLOAD_INVALID");
			}
			else
			{
				MessagePopup.SimpleYesNoMsg("#MSG_ACCOUNTLOAD_CAUTION", new MessagePopup.ChoiceCallback(this.OnAskResult));
				this.StatusLabel.text = string.Empty;
			}
		}
		else
		{
			this.StatusLabel.color = Color.red;
			this.StatusLabel.text = GameContext.GetLocalizeString("#MSG_ACCOUNTLOAD_EMPTY");
		}
	}

	private void OnAskResult(int iButton)
	{
		// Only button 1 sends the request; any other answer does nothing.
		if (iButton == 1)
		{
			MessageDef.Send_Msg_C_GetTransferAccount send_Msg_C_GetTransferAccount = new MessageDef.Send_Msg_C_GetTransferAccount();
			// The label text is parsed again when the popup answers, not reused from the earlier
			// check.
			send_Msg_C_GetTransferAccount.transfer_id = Convert.ToInt64(this.TransferIdInput.text);
			GameContext.LoginNetwork.Send(send_Msg_C_GetTransferAccount);
		}
	}

	public void OnClickCloseBtn()
	{
		this.Hide();
	}
}
