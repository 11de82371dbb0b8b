/*
 * Lets the player pick a new nickname in two steps: a server duplicate check, then a confirmed
 * change. OnClickDuplicationBtn validates the text locally and sends a check request. The reply
 * comes through the dispatcher event registered in OnEnable and is stored in checkState.
 * OnClickOkBtn goes on only when that state marks the exact text now shown as accepted, runs the
 * local checks again and asks for confirmation. OnAskOkResult then sends the change with the
 * current gem balance and hides the panel.
 */
using System;
using UnityEngine;

public class NicknamePanel : UiPanel
{
	public UISprite headerLabel;
	public UILabel detailLabel;
	public UILabel nicknameValue;
	public UILabel statusLabel;
	public UIInput nicknameInput;

	private float lastCheckTime;
	/// <summary>
	/// 0 means no answer yet for the current check, 1 means the server accepted lastCheckedNickname
	/// and 2 means it rejected it; only OnNotifyCheckNicknameResult sets 1 or 2, and a new check
	/// resets it to 0.
	/// </summary>
	private int checkState;
	/// <summary>
	/// Stored before the check request is sent, so a later reply and the OK button both refer to
	/// this text.
	/// </summary>
	private string lastCheckedNickname = string.Empty;

	#region mono
	private void OnEnable()
	{
		// Registering here and removing in OnDisable means only an open panel receives check
		// replies; each opening also discards the previous check.
		EventDispatcher.Instance.AddListener("EVENT_NotifyCheckNicknameResult", OnNotifyCheckNicknameResult);
		this.lastCheckTime = 0f;
		this.lastCheckedNickname = string.Empty;
		this.checkState = 0;
		this.nicknameValue.text = string.Empty;
		this.statusLabel.text = string.Empty;
		this.nicknameInput.characterLimit = 12;
		// When this options flag is on, the panel shows a gem sprite and 3000 with thousands
		// separators, as "3,000"; OnClickOkBtn uses the same 3000 as the minimum balance.
		if (GameContext.Options.ReviewEnabled)
		{
			this.headerLabel.gameObject.SetActive(true);
			this.detailLabel.gameObject.SetActive(true);
			this.headerLabel.spriteName = "gem";
			this.detailLabel.text = 3000.ToString("#,0");
			this.detailLabel.color = GameDataTables.BlueColor;
			return;
		}
		this.headerLabel.gameObject.SetActive(false);
		this.detailLabel.gameObject.SetActive(false);
	}

	private void OnDisable()
	{
		EventDispatcher.Instance.RemoveListener("EVENT_NotifyCheckNicknameResult", OnNotifyCheckNicknameResult);
	}

	private void Update()
	{
		if (IsEscapeTopMenu())
		{
			OnClickCloseBtn();
		}
	}
	#endregion

	#region on click
	public void OnClickCloseBtn()
	{
		SoundManager.Instance.PlaySND("ButtonClick", 0f);
		Hide();
	}
	public void OnChangedNicknameLbl()
	{
		// Editing clears the message but leaves checkState; OnClickOkBtn still rejects edited text
		// because it no longer matches lastCheckedNickname.
		statusLabel.text = string.Empty;
	}
	public void OnClickOkBtn()
	{
		SoundManager.Instance.PlaySND("ButtonClick", 0f);
		// Needs a server acceptance for exactly this text; checking "abc" and then typing "abcd"
		// fails here.
		if (this.checkState != 1 || this.lastCheckedNickname.CompareTo(this.nicknameValue.text) != 0)
		{
			SoundManager.Instance.PlaySND("Error", 0f);
			this.statusLabel.color = UnityEngine.Color.red;
			this.statusLabel.text = GameContext.GetLocalizeString("#MSG_CHECK_DUPLICATION_NICKNAME");
			return;
		}
		// The local rules run again: empty text, characters outside CheckNickname's set and the
		// player's current name are rejected.
		if (this.nicknameValue.text.Length < 1 || !CheckNickname() || GameContext.Options.PlayerName.CompareTo(this.nicknameValue.text) == 0)
		{
			SoundManager.Instance.PlaySND("Error", 0f);
			this.statusLabel.color = UnityEngine.Color.red;
			this.statusLabel.text = GameContext.GetLocalizeString("#MSG_INCORRECT_NICKNAME");
			return;
		}
		if (12 < this.nicknameValue.text.Length)
		{
			SoundManager.Instance.PlaySND("Error", 0f);
			this.statusLabel.color = UnityEngine.Color.red;
			this.statusLabel.text = GameContext.GetLocalizeString("#MSG_INCORRECT_NICKNAME_LEN");
			return;
		}
		if (GameContext.Options.ReviewEnabled && GameContext.Options.GemBalance < 3000)
		{
			SoundManager.Instance.PlaySND("Error", 0f);
			this.statusLabel.color = UnityEngine.Color.red;
			this.statusLabel.text = GameContext.GetLocalizeString("#MSG_CHECK_GEM");
			return;
		}
		MessagePopup.SimpleYesNoMsgWithoutLocalize(GameContext.GetLocalizeString("#MSG_ASK_NICKNAME") + "\n[FFFF00]" + this.nicknameValue.text + "[-]", new MessagePopup.ChoiceCallback(this.OnAskOkResult));
	}
	public void OnClickDuplicationBtn()
	{
		// Presses within one second of the last counted press are ignored, so a check request goes
		// out at most once per second.
		if (UnityEngine.Time.time - this.lastCheckTime < 1f)
		{
			return;
		}
		this.lastCheckTime = UnityEngine.Time.time;
		SoundManager.Instance.PlaySND("ButtonClick", 0f);
		// Text equal to the last checked name reuses the stored result instead of sending again;
		// while checkState is still 0, nothing is shown.
		if (this.lastCheckedNickname.CompareTo(this.nicknameValue.text) == 0)
		{
			if (this.checkState == 1)
			{
				this.statusLabel.color = UnityEngine.Color.green;
				this.statusLabel.text = GameContext.GetLocalizeString("#MSG_VALID_NICKNAME");
			}
			else if (this.checkState == 2)
			{
				this.statusLabel.color = UnityEngine.Color.red;
				this.statusLabel.text = GameContext.GetLocalizeString("#MSG_INCORRECT_NICKNAME");
			}
			return;
		}
		this.checkState = 0;
		if (!this.CheckNickname() || this.nicknameValue.text.Length < 1 || GameContext.Options.PlayerName.CompareTo(this.nicknameValue.text) == 0)
		{
			SoundManager.Instance.PlaySND("Error", 0f);
			this.statusLabel.color = UnityEngine.Color.red;
			this.statusLabel.text = GameContext.GetLocalizeString("#MSG_INCORRECT_NICKNAME");
			return;
		}
		if (12 < this.nicknameValue.text.Length)
		{
			SoundManager.Instance.PlaySND("Error", 0f);
			this.statusLabel.color = UnityEngine.Color.red;
			this.statusLabel.text = GameContext.GetLocalizeString("#MSG_INCORRECT_NICKNAME_LEN");
			return;
		}
		this.lastCheckedNickname = this.nicknameValue.text;
		MessageDef.Send_Msg_C_CheckNickname send_Msg_C_CheckNickname = new MessageDef.Send_Msg_C_CheckNickname();
		send_Msg_C_CheckNickname.nickname = this.nicknameValue.text;
		GameContext.LoginNetwork.Send(send_Msg_C_CheckNickname);
	}
	#endregion

	private void OnAskOkResult(int a)
	{
		// 1 is the yes choice; any other value sends nothing and leaves the panel open.
		if (a == 1)
		{
			MessageDef.Send_Msg_C_ChangeNickname send_Msg_C_ChangeNickname = new MessageDef.Send_Msg_C_ChangeNickname();
			send_Msg_C_ChangeNickname.nickname = this.nicknameValue.text;
			send_Msg_C_ChangeNickname.gem = GameContext.Options.GemBalance;
			GameContext.LoginNetwork.Send(send_Msg_C_ChangeNickname);
			Hide();
		}
	}
	private void OnNotifyCheckNicknameResult(object a)
	{
		// A result of 0 means accepted; any other value counts as rejected.
		if ((int)a == 0)
		{
			this.checkState = 1;
			this.statusLabel.color = UnityEngine.Color.green;
			this.statusLabel.text = GameContext.GetLocalizeString("#MSG_VALID_NICKNAME");
			return;
		}
		this.checkState = 2;
		SoundManager.Instance.PlaySND("Error", 0f);
		this.statusLabel.color = UnityEngine.Color.red;
		this.statusLabel.text = GameContext.GetLocalizeString("#MSG_INCORRECT_NICKNAME");
	}
	private bool CheckNickname()
	{
		// Every character must fall in one of four numeric code ranges or be an ASCII digit or
		// letter, and one outside character fails the whole name; empty text passes this loop, so
		// callers check length separately.
		char[] array = this.nicknameValue.text.ToCharArray();
		foreach (char c in array)
		{
			if (!( 44032 <= c && c <= 55215 ||
				12352 <= c && c <= 12447 ||
				12448 <= c && c <= 12543 || 
				19968 <= c && c <= 40959 ||
				'0' <= c && c <= '9' ||
				'A' <= c && c <= 'Z' ||
				'a' <= c && c <= 'z'))
			{
				return false;
			}
		}
		// The word-table check runs only after every character passed.
		if (!GameDataTables.Instance.IsCleanWord(this.nicknameValue.text))
		{
			return false;
		}
		return true;
	}
}
