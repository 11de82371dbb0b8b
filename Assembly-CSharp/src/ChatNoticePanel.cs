/*
 * Drives an always-present overlay: a timed notice ticker, a rotating set of center message slots,
 * chat-button handling, a run-statistics popup, a screenshot share and the BurnInSafer overlay.
 * Handlers registered in OnEnable only queue or write text. CoUpdate drains the notice queue one
 * entry at a time, while center messages go straight into the next ChatSlots entry in round-robin
 * order. The BurnInSafer overlay is run by input callbacks plus Update: a press held one second
 * toggles its message mode, a long enough drag closes it, and GameContext.IsInitialized mirrors
 * whether it is open.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using MessageDef;
using UnityEngine;

public class ChatNoticePanel : UiPanel
{
	/// <summary>
	/// Only queues the text; CoUpdate decides when it appears, so notices arriving together are
	/// shown one after another.
	/// </summary>
	private void OnAddNoticeMsg(object a)
	{
		string text = (string)a;
		this.m_noticeMessages.Add(text);
	}

	private void OnAddNewNoticeMsg(object a)
	{
		// A message starting with '#' is treated as a localization key and replaced in place on
		// the received object before formatting. The length test keeps an empty message from
		// indexing position 0.
		Recv_Msg_B_NewChatMessage recv_Msg_B_NewChatMessage = (Recv_Msg_B_NewChatMessage)a;
		if (0 < recv_Msg_B_NewChatMessage.message.Length && recv_Msg_B_NewChatMessage.message[0] == '#')
		{
			recv_Msg_B_NewChatMessage.message = GameDataTables.Instance.GetLocalizeMsg(recv_Msg_B_NewChatMessage.message);
		}
		string item = ChatPanel.MakeChatMessage(recv_Msg_B_NewChatMessage.name, recv_Msg_B_NewChatMessage.level, recv_Msg_B_NewChatMessage.rank, recv_Msg_B_NewChatMessage.message_type, recv_Msg_B_NewChatMessage.message, recv_Msg_B_NewChatMessage.@params, true);
		this.m_noticeMessages.Add(item);
	}

	private void OnAutoMaking(object a)
	{
		bool activeSelf = (bool)a;
		this.AutoMakingPanel.SetActive(activeSelf);
	}

	/// <summary>
	/// Polls once a second. When a notice is waiting it shows the oldest one, replays the fade,
	/// then pauses five more seconds. Back-to-back notices therefore appear about six seconds
	/// apart, in arrival order.
	/// </summary>
	private IEnumerator CoUpdate()
	{
		while (true)
		{
			yield return new WaitForSeconds(1f);
			if (0 < this.m_noticeMessages.Count)
			{
				this.NoticeLabel.text = this.m_noticeMessages[0];
				this.m_noticeMessages.RemoveAt(0);
				this.NoticeFade.ResetToBeginning();
				this.NoticeFade.PlayForward();
				yield return new WaitForSeconds(5f);
			}
		}
	}

	private IEnumerator CoHelperMsg()
	{
		// countX selects which numbered localized saver message is shown and cycles 0 through 9.
		yield return new WaitForEndOfFrame();
		int countX = 0;
		while (true)
		{
			if (this.BurnInSaferPanel.activeSelf)
			{
				// The label jumps to a random spot (x within ±100, y within ±250) on every cycle.
				this.BurnInSaferLabel.transform.localPosition = new Vector3(global::UnityEngine.Random.Range(-100f, 100f), global::UnityEngine.Random.Range(-250f, 250f), 0f);
				if (this.m_IsClickedBurnInSafer)
				{
					this.BurnInSaferLabel.text = GameContext.GetLocalizeString(string.Format("#BURNINSAFER_MSG_{0}", countX)) + " (" + GameContext.GetLocalTime().ToString("HH:mm:ss") + ") (" + AutoPlayManager.Instance.round + ")";
				}
				else
				{
					this.BurnInSaferLabel.text = "(" + GameContext.GetLocalTime().ToString("HH:mm:ss") + ") (" + AutoPlayManager.Instance.round + ")";
				}
				this.BurnInSaferFade.ResetToBeginning();
				this.BurnInSaferFade.Play(true);
				yield return new WaitForSeconds(4f);
				// Increment with wrap: after 9 the next value is 0, so ten messages rotate in
				// turn.
				countX = ((++countX <= 9) ? countX : 0);
			}
			else
			{
				// Leaving the overlay resets the rotation, so the next opening starts from message
				// 0.
				countX = 0;
				yield return new WaitForSeconds(1f);
			}
		}
	}

	public override void Awake()
	{
		base.Awake();
		this.BurnInSaferPanel.SetActive(false);
		// Starts false to match the hidden overlay. OnClickBurnInSaferBtn and OnDragEndBurnInSafer
		// flip it together with the panel.
		GameContext.IsInitialized = false;
		// The camera is found by hierarchy path and is used to convert touch positions for the
		// drag distance test.
		this.m_BurnInSaferCamera = GameObject.Find("UI Root (2D)/Camera").GetComponent<Camera>();
	}

	private void OnEnable()
	{
		EventDispatcher.Instance.AddListener("EVENT_AddNoticeMsg", new ValueCallback<object>(this.OnAddNoticeMsg));
		EventDispatcher.Instance.AddListener("EVENT_AddNewNoticeMsg", new ValueCallback<object>(this.OnAddNewNoticeMsg));
		EventDispatcher.Instance.AddListener("EVENT_AddCenterMsg", new ValueCallback<object>(this.OnAddCenterMsg));
		EventDispatcher.Instance.AddListener("EVENT_AddCenterErrorMsg", new ValueCallback<object>(this.OnAddCenterErrorMsg));
		EventDispatcher.Instance.AddListener("EVENT_AddCenterInfoMsg", new ValueCallback<object>(this.OnAddCenterInfoMsg));
		EventDispatcher.Instance.AddListener("EVENT_AddCenterInfoMsgByKey", new ValueCallback<object>(this.OnAddCenterInfoMsgByKey));
		EventDispatcher.Instance.AddListener("EVENT_AutoMaking", new ValueCallback<object>(this.OnAutoMaking));
		EventDispatcher.Instance.AddListener("EVENT_NotifyChatMessage", new VoidCallback(this.OnNotifyChatMessage));
		base.StartCoroutine("CoUpdate");
		base.StartCoroutine("CoHelperMsg");
		GameContext.PanelHandler.TryConnectToChatServer();
		// Fixes the ring size used by every center-message handler to wrap m_curSaveMessages.
		this.m_saveMessageCount = this.ChatSlots.Length;
		this.AutoMakingPanel.SetActive(false);
		this.ChatPanelRoot.SetActive(false);
	}

	private void OnDisable()
	{
		EventDispatcher.Instance.RemoveListener("EVENT_AddNoticeMsg", new ValueCallback<object>(this.OnAddNoticeMsg));
		EventDispatcher.Instance.RemoveListener("EVENT_AddNewNoticeMsg", new ValueCallback<object>(this.OnAddNewNoticeMsg));
		EventDispatcher.Instance.RemoveListener("EVENT_AddCenterMsg", new ValueCallback<object>(this.OnAddCenterMsg));
		EventDispatcher.Instance.RemoveListener("EVENT_AddCenterErrorMsg", new ValueCallback<object>(this.OnAddCenterErrorMsg));
		EventDispatcher.Instance.RemoveListener("EVENT_AddCenterInfoMsg", new ValueCallback<object>(this.OnAddCenterInfoMsg));
		EventDispatcher.Instance.RemoveListener("EVENT_AddCenterInfoMsgByKey", new ValueCallback<object>(this.OnAddCenterInfoMsgByKey));
		EventDispatcher.Instance.RemoveListener("EVENT_AutoMaking", new ValueCallback<object>(this.OnAutoMaking));
		EventDispatcher.Instance.RemoveListener("EVENT_NotifyChatMessage", new VoidCallback(this.OnNotifyChatMessage));
	}

	private void OnAddCenterErrorMsg(object a)
	{
		string text = (string)a;
		// The four center-message handlers share one pattern: write into the slot at
		// m_curSaveMessages, set the color, restart both tweens, advance the index with
		// wrap-around, and play a sound. With three slots the writes go 0, 1, 2, 0, overwriting
		// the oldest.
		TweenScale component = this.ChatSlots[this.m_curSaveMessages].gameObject.GetComponent<TweenScale>();
		TweenPosition component2 = this.ChatSlots[this.m_curSaveMessages].gameObject.GetComponent<TweenPosition>();
		this.ChatSlots[this.m_curSaveMessages].text = text;
		this.ChatSlots[this.m_curSaveMessages].color = Color.red;
		component.ResetToBeginning();
		component.PlayForward();
		component2.ResetToBeginning();
		component2.PlayForward();
		this.m_curSaveMessages++;
		if (this.m_saveMessageCount <= this.m_curSaveMessages)
		{
			this.m_curSaveMessages = 0;
		}
		SoundManager.Instance.PlaySND("Error", 0f);
	}

	private void OnAddCenterMsg(object a)
	{
		// The argument is a localization key, unlike OnAddCenterErrorMsg, which shows its text
		// unchanged.
		string localizeString = (string)a;
		TweenScale component = this.ChatSlots[this.m_curSaveMessages].gameObject.GetComponent<TweenScale>();
		TweenPosition component2 = this.ChatSlots[this.m_curSaveMessages].gameObject.GetComponent<TweenPosition>();
		this.ChatSlots[this.m_curSaveMessages].text = GameContext.GetLocalizeString(localizeString);
		this.ChatSlots[this.m_curSaveMessages].color = Color.red;
		component.ResetToBeginning();
		component.PlayForward();
		component2.ResetToBeginning();
		component2.PlayForward();
		this.m_curSaveMessages++;
		if (this.m_saveMessageCount <= this.m_curSaveMessages)
		{
			this.m_curSaveMessages = 0;
		}
		SoundManager.Instance.PlaySND("Error", 0f);
	}

	private void OnAddCenterInfoMsg(object a)
	{
		// Raw text shown in yellow, with the "Gem" sound rather than "Error".
		string text = (string)a;
		TweenScale component = this.ChatSlots[this.m_curSaveMessages].gameObject.GetComponent<TweenScale>();
		TweenPosition component2 = this.ChatSlots[this.m_curSaveMessages].gameObject.GetComponent<TweenPosition>();
		this.ChatSlots[this.m_curSaveMessages].text = text;
		this.ChatSlots[this.m_curSaveMessages].color = Color.yellow;
		component.ResetToBeginning();
		component.PlayForward();
		component2.ResetToBeginning();
		component2.PlayForward();
		this.m_curSaveMessages++;
		if (this.m_saveMessageCount <= this.m_curSaveMessages)
		{
			this.m_curSaveMessages = 0;
		}
		SoundManager.Instance.PlaySND("Gem", 0f);
	}

	private void OnAddCenterInfoMsgByKey(object a)
	{
		// Key variant of OnAddCenterInfoMsg: the argument is looked up through
		// GameContext.GetLocalizeString.
		string localizeString = (string)a;
		TweenScale component = this.ChatSlots[this.m_curSaveMessages].gameObject.GetComponent<TweenScale>();
		TweenPosition component2 = this.ChatSlots[this.m_curSaveMessages].gameObject.GetComponent<TweenPosition>();
		this.ChatSlots[this.m_curSaveMessages].text = GameContext.GetLocalizeString(localizeString);
		this.ChatSlots[this.m_curSaveMessages].color = Color.yellow;
		component.ResetToBeginning();
		component.PlayForward();
		component2.ResetToBeginning();
		component2.PlayForward();
		this.m_curSaveMessages++;
		if (this.m_saveMessageCount <= this.m_curSaveMessages)
		{
			this.m_curSaveMessages = 0;
		}
		SoundManager.Instance.PlaySND("Gem", 0f);
	}

	public void OnReleaseBurningSafer()
	{
		this.m_IsPressBurningSafer = false;
	}

	public void OnClickBurnInSaferBtn()
	{
		SoundManager.Instance.PlaySND("ButtonClick", 0f);
		// Opening clears the label and stops background music. CoHelperMsg starts filling the
		// label on its next pass.
		this.BurnInSaferPanel.SetActive(true);
		GameContext.IsInitialized = true;
		this.BurnInSaferLabel.text = string.Empty;
		SoundManager.Instance.StopBGM();
	}

	public void OnDragStartBurnInSafer()
	{
		if (UICamera.currentTouch == null)
		{
			return;
		}
		// The Vector3 result is stored as a Vector2, dropping z, so the later distance compares
		// only x and y.
		this.m_BurnInSaferStartPos = this.m_BurnInSaferCamera.ScreenToWorldPoint(UICamera.currentTouch.pos);
	}

	public void OnPressBurningSafer()
	{
		this.m_IsPressBurningSafer = true;
		// The timestamp serves both Update, which detects a one-second hold, and
		// OnClickChatBtnForBlind, which accepts only taps that began less than a second ago.
		this.m_PressBurnInSaferTime = Time.time;
	}

	public void OnDragEndBurnInSafer()
	{
		// The overlay can be dismissed by dragging only while m_IsClickedBurnInSafer is true.
		// After a long press turns it off, dragging does nothing until another long press.
		if (!this.m_IsClickedBurnInSafer)
		{
			return;
		}
		if (UICamera.currentTouch == null)
		{
			return;
		}
		Vector2 vector = this.m_BurnInSaferCamera.ScreenToWorldPoint(UICamera.currentTouch.pos);
		float sqrMagnitude = (this.m_BurnInSaferStartPos - vector).sqrMagnitude;
		// The squared distance is compared with 5, so the drag must cover more than about 2.24
		// world units.
		if (sqrMagnitude > 5f)
		{
			this.BurnInSaferPanel.SetActive(false);
			GameContext.IsInitialized = false;
			this.m_IsPressBurningSafer = false;
			SoundManager.Instance.PlayBGM();
		}
	}

	public void OnClickToggle()
	{
		SoundManager.Instance.PlaySND("ButtonClick", 0f);
		// m_MaxOn picks the direction: on plays all three tweens forward, off plays them in
		// reverse.
		this.m_MaxOn = !this.m_MaxOn;
		if (this.m_MaxOn)
		{
			this.ToggleColorA.PlayForward();
			this.ToggleColorB.PlayForward();
			this.ToggleSlide.PlayForward();
		}
		else
		{
			this.ToggleColorA.PlayReverse();
			this.ToggleColorB.PlayReverse();
			this.ToggleSlide.PlayReverse();
		}
	}

	private void OnNotifyChatMessage()
	{
		// Shows the new-message indicator only while the chat panel itself is closed.
		if (UiPanel.IsShow("ChatPanel") == false)
		{
			this.ChatPanelRoot.SetActive(true);
		}
	}

	public void OnClickStopAutoMakingBtn()
	{
		EventDispatcher.Instance.FireEvent(false, "EVENT_AddCenterMsg", "#MSG_AUTOMAKING_STOP");
		// Hides the auto-making panel through the same event that OnAutoMaking listens to, right
		// after queuing the stop message.
		EventDispatcher.Instance.FireEvent(true, "EVENT_AutoMaking", false);
	}

	private IEnumerator SaveScreenShot()
	{
		// Waiting for end of frame lets ReadPixels capture the fully rendered screen. The next
		// yield defers PNG encoding by one frame.
		yield return new WaitForEndOfFrame();
		string path = Application.persistentDataPath + "/GLShareImage.png";
		Texture2D texture = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
		texture.ReadPixels(new Rect(0f, 0f, (float)Screen.width, (float)Screen.height), 0, 0);
		yield return 0;
		byte[] bytes = texture.EncodeToPNG();
		File.WriteAllBytes(path, bytes);
		UnityEngine.Object.Destroy(texture);
		// The PNG is overwritten on every capture, and its path is passed on after the texture is
		// released.
		InstanceProvider.sharedInstance().executeArticlePostWithImage(path);
	}

	public void OnClickNaverBtn()
	{
		SoundManager.Instance.PlaySND("ButtonClick", 0f);
		InstanceProvider.sharedInstance().setWidgetStartPosition(true, 20);
		InstanceProvider.sharedInstance().setShowWidgetWhenUnloadSDK(true);
		InstanceProvider.sharedInstance().executeHome();
	}

	public void OnClickScreenShotBtn()
	{
		base.StartCoroutine(this.SaveScreenShot());
	}

	private void Update()
	{
		// Fires once per hold. Clearing m_IsPressBurningSafer stops a long hold from toggling
		// again every frame.
		if (this.m_IsPressBurningSafer && 1f <= Time.time - this.m_PressBurnInSaferTime)
		{
			SoundManager.Instance.PlaySND("ButtonClick", 0f);
			this.m_IsPressBurningSafer = false;
			// The toggle switches the label between a localized message plus time and round, and
			// time and round only. Writing it here gives immediate feedback before CoHelperMsg's
			// next cycle.
			this.m_IsClickedBurnInSafer = !this.m_IsClickedBurnInSafer;
			if (this.m_IsClickedBurnInSafer)
			{
				this.BurnInSaferLabel.text = GameContext.GetLocalizeString("#BURNINSAFER_MSG_0") + " (" + GameContext.GetLocalTime().ToString("HH:mm:ss") + ") (" + AutoPlayManager.Instance.round + ")";
			}
			else
			{
				this.BurnInSaferLabel.text = "(" + GameContext.GetLocalTime().ToString("HH:mm:ss") + ") (" + AutoPlayManager.Instance.round + ")";
			}
		}
	}

	public void OnClickChatBtn()
	{
		SoundManager.Instance.PlaySND("ButtonClick", 0f);
		if (UiPanel.IsShow("ChatPanel") == false)
		{
			// Opening the chat panel also hides the new-message indicator. When the panel is
			// already open, the button fires EVENT_ChatModeChange instead of toggling it.
			this.ChatPanelRoot.SetActive(false);
			UiPanel.Show("ChatPanel");
		}
		else
		{
			EventDispatcher.Instance.FireEvent(true, "EVENT_ChatModeChange");
		}
	}

	public void OnClickChatBtnForBlind()
	{
		// Acts only on a tap started less than one second ago, while message mode is on and the
		// overlay is open.
		if (1f <= Time.time - this.m_PressBurnInSaferTime)
		{
			return;
		}
		if (!this.m_IsClickedBurnInSafer)
		{
			return;
		}
		if (!GameContext.IsInitialized)
		{
			return;
		}
		SoundManager.Instance.PlaySND("ButtonClick", 0f);
		if (UiPanel.IsShow("ChatPanel") == false)
		{
			this.ChatPanelRoot.SetActive(false);
			UiPanel.Show("ChatPanel");
		}
		else
		{
			EventDispatcher.Instance.FireEvent(true, "EVENT_ChatModeChange");
		}
	}

	public void OnClickLogBtn()
	{
		SoundManager.Instance.PlaySND("ButtonClick", 0f);
		// The button toggles TipMsgPanel: a second press closes it without rebuilding the text.
		if (UiPanel.IsShow("TipMsgPanel"))
		{
			UiPanel.Hide("TipMsgPanel");
			return;
		}
		string title = GameContext.GetLocalizeString("#MENU_LOG_TITLE");
		// Six blank lines act as the body when there is no saved round.
		string body = "\n\n\n\n\n\n";
		AutoPlayManager session = AutoPlayManager.Instance;
		if (0 < session.savedRound)
		{
			body = GameContext.GetLocalizeString("#RESULTPANEL_REPEATCOUNT");
			// Example: savedRound 10, savedStage 4, bossKillTotal 1 give clearedStages 3 and
			// finishedRounds 7.
			int clearedStages = session.savedStage - session.bossKillTotal;
			int finishedRounds = session.savedRound - clearedStages;
			body = body + " : " + session.savedRound;
			body += "\n";
			body += GameContext.GetLocalizeString("#RESULTPANEL_DIECOUNT");
			body = body + " : " + session.savedStage;
			body += "\n";
			if (0 < finishedRounds)
			{
				// Example: huntExpValue 700 over 7 finished rounds gives 100 seconds, shown as
				// "00:01:40.00". Milliseconds are scaled by 0.1 so 120 ms prints as "12".
				float secondsPerRound = session.huntExpValue / finishedRounds;
				this.ts = TimeSpan.FromSeconds((double)secondsPerRound);
				body += GameContext.GetLocalizeString("#RESULTPANEL_PROGRESSTIMEPERROUND");
				body = body + " : " + this.ts.Hours.ToString("00:") + this.ts.Minutes.ToString("00:") + this.ts.Seconds.ToString("00") + "." + (this.ts.Milliseconds * 0.1).ToString("00");
			}
			else
			{
				body += GameContext.GetLocalizeString("#RESULTPANEL_PROGRESSTIMEPERROUND");
				body += " : 0";
			}
			body += "\n";
			body += GameContext.GetLocalizeString("#RESULTPANEL_MAXDAMAGE");
			body = body + " : " + session.maxHuntValue.ToString("#,0");
			body += "\n";
			body += GameContext.GetLocalizeString("#RESULTPANEL_DAMAGEPERSEC");
			if (0f < session.huntExpValue)
			{
				body = body + " : " + (session.totalGoldValue / session.huntExpValue).ToString("#,0");
			}
			else
			{
				body += " : 0";
			}
			body += "\n";
			body += GameContext.GetLocalizeString("#RESULTPANEL_DAMAGEPERCNT");
			if (0 < session.killTotal)
			{
				body = body + " : " + (session.totalGoldValue / session.killTotal).ToString("#,0");
			}
			else
			{
				body += " : 0";
			}
			// The EXP and GOLD lines appear only when at least one round counts as finished.
			if (0 < finishedRounds)
			{
				body += "\n";
				body += GameContext.GetLocalizeString("#RESULTPANEL_EXP");
				// The percent format multiplies by 100: 0.12345 prints as "12.345%".
				body = body + " : " + session.levelExpValue.ToString("#,0.###%");
				body += "\n";
				body += GameContext.GetLocalizeString("#RESULTPANEL_GOLD");
				body = body + " : " + session.hits.ToString("#,0");
			}
		}
		UiPanel.Show("TipMsgPanel", 2, title, body);
	}

	public UILabel NoticeLabel;

	public TweenScale NoticeFade;

	public GameObject BurnInSaferPanel;

	public UILabel BurnInSaferLabel;

	public TweenScale BurnInSaferFade;

	/// <summary>
	/// The ring of center-message labels, written in turn by the four center-message handlers.
	/// </summary>
	public UILabel[] ChatSlots;

	public GameObject ChatRoot;

	public TweenPosition ToggleColorA;

	public TweenPosition ToggleColorB;

	public TweenAlpha ToggleSlide;

	public TweenPosition[] ToggleColors;

	public GameObject AutoMakingPanel;

	public GameObject ChatPanelRoot;

	private bool m_MaxOn;

	/// <summary>
	/// FIFO queue filled by the notice handlers and drained by CoUpdate.
	/// </summary>
	private List<string> m_noticeMessages = new List<string>();

	private int m_saveMessageCount;

	/// <summary>
	/// The next slot to write, always kept below m_saveMessageCount.
	/// </summary>
	private int m_curSaveMessages;

	private Vector2 m_BurnInSaferStartPos = Vector2.zero;

	private Camera m_BurnInSaferCamera;

	/// <summary>
	/// Starts true, so a fresh overlay shows the rotating messages and can be dismissed by
	/// dragging.
	/// </summary>
	private bool m_IsClickedBurnInSafer = true;

	private bool m_IsPressBurningSafer;

	/// <summary>
	/// Time.time of the latest press, read by Update and OnClickChatBtnForBlind.
	/// </summary>
	private float m_PressBurnInSaferTime;

	/// <summary>
	/// Holds the per-round duration between its computation and its formatting in OnClickLogBtn.
	/// </summary>
	private TimeSpan ts = new TimeSpan();
}
