/*
 * Modal message popup that shows one MsgData at a time. Static helpers such as SimpleMsg,
 * AskCostMsg or CouponMsg fill a MsgData and queue it through UiPanel.Manager.AddMsg, and OnParam
 * passes the first parameter to UpdateInfo. UpdateInfo picks a form panel by MsgKind and a button
 * layout by ButtonMode. The chosen message is held in currentMsg, which SetButton, SetCost, Update
 * and the click handlers all read. Button clicks, the Escape key and an optional countdown end in
 * the message's ChoiceCallback with a result code, then Hide. For coupon, nickname and transfer
 * forms, the Yes button first checks the typed text and sends a network request, and stays open
 * with an error text when the check fails.
 */
using UnityEngine;

public class MessagePopup : UiPanel
{
	public const int ModeNone = 0;
	public const int ModeOk = 1;
	public const int ModeYesNo = 2;
	public const int Option0 = 0;
	public const int Option1 = 1;
	public const int Option2 = 2;
	public const int Option3 = 3;
	public const int Option4 = 4;
	public const int Option5 = 5;
	public const int Option6 = 6;
	public const int Option7 = 7;
	public const int Option8 = 8;
	public const int Option9 = 9;
	public const int Option10 = 10;
	public const int Option11 = 11;
	public const int Option12 = 12;
	public const int Option13 = 13;
	public const int Option14 = 14;
	public const int Option15 = 15;
	public const int Option16 = 16;
	public const int Option17 = 17;
	public const int Option18 = 18;
	public const int Option19 = 19;
	public const int Option20 = 20;
	public const int Option21 = 21;
	public const int Option22 = 22;
	public const int Option23 = 23;
	public const int Option24 = 24;
	public const int Option25 = 25;
	public const int Option26 = 26;
	public const int Option27 = 27;
	public const int Option28 = 28;
	public const int Option29 = 29;
	public const int Option30 = 30;
	public const int Option31 = 31;
	public const int Option32 = 32;
	public const int Option33 = 33;
	public const int Option34 = 34;
	public const int Option35 = 35;
	public const int Option36 = 36;
	public const int Option37 = 37;
	public const int Option38 = 38;

	public UILabel titleLabel;
	public UILabel bodyLabel;
	public UILabel okLabel;
	public UILabel noLabel;
	public UILabel yesLabel;
	public UILabel costLabel;
	public UISprite costIcon;
	public GameObject singleButton;
	public GameObject pairButtons;
	public GameObject okButton;
	public GameObject confirmButtons;
	public GameObject[] formPanels;
	public UILabel messageLabel;
	public UILabel couponText;
	public UILabel errorLabel;
	public UILabel detailLabel;
	public UISprite detailIcon;
	public UILabel detailCost;
	public UILabel rewardLabel;
	public UISprite rewardIcon;
	public UISprite rewardTarget;
	public UILabel rewardCount;
	public UIInput inputField;
	public GameObject multiChoicePanel;
	public UILabel[] choiceLabels;

	/// <summary>
	/// Message being shown. UpdateInfo sets it and OnDisable clears it, so the countdown in Update
	/// stops once the panel is disabled.
	/// </summary>
	private MsgData currentMsg;
	/// <summary>
	/// Layout last applied by SetButton. Update uses it to decide whether Escape or the countdown
	/// acts as the No button or the Ok button.
	/// </summary>
	private ButtonMode buttonMode = ButtonMode.OkOnly;

	public override void Awake()
	{
		base.Awake();
	}

	public override void OnDestroy()
	{
		base.OnDestroy();
	}

	private void OnDisable()
	{
		currentMsg = null;
	}

	private void Update()
	{
		// Escape is ignored while the panel named LoadingPanel is shown. In OkOnly mode it answers
		// No (result 2); in every other mode it answers Ok (result 0).
		if (Input.GetKeyUp(KeyCode.Escape) && !UiPanel.IsShow("LoadingPanel"))
		{
			if (buttonMode == ButtonMode.OkOnly)
				OnClickNoBtn();
			else
				OnClickOkBtn();
		}

		// A positive AutoCloseTime counts down by frame time on the MsgData itself, e.g. 1.5
		// seconds at 0.5 per frame reaches 0 on the third frame and then presses the same button
		// as Escape; zero or less means no countdown.
		if (currentMsg != null && 0f < currentMsg.AutoCloseTime)
		{
			currentMsg.AutoCloseTime -= Time.deltaTime;
			if (currentMsg.AutoCloseTime <= 0f)
			{
				if (buttonMode == ButtonMode.OkOnly)
					OnClickNoBtn();
				else
					OnClickOkBtn();
			}
		}
	}

	/// <summary>
	/// Only the first parameter is used, and the cast in OnShowMsg throws if it is an object of
	/// another type than MsgData.
	/// </summary>
	public override void OnParam(object param1, object param2, object param3)
	{
		OnShowMsg(param1);
	}

	private void OnShowMsg(object param)
	{
		MsgData msg = (MsgData)param;
		UpdateInfo(msg);
	}

	/// <summary>
	/// Turns every form panel off, then turns on the one whose index equals the MsgKind value.
	/// formPanels therefore needs an entry at each kind used, up to index 5 for Transfer.
	/// </summary>
	private void SetForm(MsgKind kind)
	{
		for (int i = 0; i < formPanels.Length; i++)
		{
			formPanels[i].SetActive(false);
		}
		formPanels[(int)kind].SetActive(true);
	}

	/// <summary>
	/// Stores the mode and toggles the five button groups. It reads currentMsg for labels and
	/// costs, so UpdateInfo assigns currentMsg before calling it. Any mode other than OkOnly, YesNo
	/// and MultiChoice, including None, falls to the last branch, which shows only okButton.
	/// </summary>
	private void SetButton(ButtonMode mode)
	{
		buttonMode = mode;
		if (mode == ButtonMode.OkOnly)
		{
			singleButton.SetActive(true);
			pairButtons.SetActive(true);
			okButton.SetActive(false);
			confirmButtons.SetActive(false);
			multiChoicePanel.SetActive(false);
			okLabel.text = currentMsg.YesText;
			noLabel.text = currentMsg.NoText;
		}
		else if (mode == ButtonMode.YesNo)
		{
			singleButton.SetActive(false);
			pairButtons.SetActive(true);
			okButton.SetActive(false);
			confirmButtons.SetActive(true);
			multiChoicePanel.SetActive(false);
			SetCost();
			yesLabel.text = currentMsg.YesText;
			noLabel.text = currentMsg.NoText;
		}
		else if (mode == ButtonMode.MultiChoice)
		{
			singleButton.SetActive(false);
			pairButtons.SetActive(false);
			okButton.SetActive(false);
			confirmButtons.SetActive(false);
			multiChoicePanel.SetActive(true);
			// Fills exactly four labels from ChoiceTexts, which MsgData creates with length 4, so
			// choiceLabels needs at least four entries.
			for (int i = 0; i < 4; i++)
			{
				choiceLabels[i].text = currentMsg.ChoiceTexts[i];
			}
		}
		else
		{
			singleButton.SetActive(false);
			pairButtons.SetActive(false);
			okButton.SetActive(true);
			confirmButtons.SetActive(false);
			multiChoicePanel.SetActive(false);
		}
	}

	/// <summary>
	/// Shows only the first positive cost, in the order gem, gold, key, herb, so AskCostMsg with
	/// both gem and gold shows just the gem price. With all costs zero, the icon and label keep
	/// what the previous message set. The #,0 format groups digits, e.g. 2500 becomes 2,500 under a
	/// comma-grouping culture.
	/// </summary>
	private void SetCost()
	{
		if (0 < currentMsg.GemCost)
		{
			costIcon.spriteName = "gem";
			costLabel.text = currentMsg.GemCost.ToString("#,0");
			costLabel.color = GameDataTables.BlueColor;
		}
		else if (0 < currentMsg.GoldCost)
		{
			costIcon.spriteName = "gold";
			costLabel.text = currentMsg.GoldCost.ToString("#,0");
			costLabel.color = GameDataTables.GoldColor;
		}
		else if (0 < currentMsg.KeyCost)
		{
			costIcon.spriteName = "key";
			costLabel.text = currentMsg.KeyCost.ToString("#,0");
			costLabel.color = Color.white;
		}
		else if (0 < currentMsg.HerbCost)
		{
			costIcon.spriteName = "herb";
			costLabel.text = currentMsg.HerbCost.ToString("#,0");
			costLabel.color = Color.white;
		}
	}

	/// <summary>
	/// currentMsg is assigned first because SetButton and SetCost read it. Coupon ignores the
	/// message's ButtonModeValue and forces OkOnly, Reward forces None, and the other kinds use
	/// ButtonModeValue.
	/// </summary>
	private void UpdateInfo(MsgData msg)
	{
		currentMsg = msg;
		SetForm(msg.Kind);
		if (msg.Kind == MsgKind.Coupon)
		{
			titleLabel.text = GameContext.GetLocalizeString("#BTNNAME_COUPON");
			SetButton(ButtonMode.OkOnly);
			messageLabel.text = msg.Text;
			errorLabel.text = string.Empty;
			couponText.text = string.Empty;
			// characterLimit caps typing at 30 for coupons, 12 for nicknames and 30 for transfer
			// ids; OnClickYesBtn checks the nickname length again.
			inputField.characterLimit = 30;
		}
		else if (msg.Kind == MsgKind.Nickname)
		{
			SetButton(msg.ButtonModeValue);
			titleLabel.text = GameContext.GetLocalizeString("#BTNNAME_CHANGENICKNAME");
			messageLabel.text = msg.Text;
			errorLabel.text = string.Empty;
			couponText.text = string.Empty;
			inputField.characterLimit = 12;
		}
		else if (msg.Kind == MsgKind.Transfer)
		{
			SetButton(msg.ButtonModeValue);
			titleLabel.text = GameContext.GetLocalizeString("#TITLE_GETTRANSFERACCOUNT");
			messageLabel.text = msg.Text;
			errorLabel.text = string.Empty;
			couponText.text = string.Empty;
			inputField.characterLimit = 30;
		}
		else if (msg.Kind == MsgKind.Reward)
		{
			SetButton(ButtonMode.None);
			// An empty TitleOverride, the MsgData default, falls back to the localized default
			// title.
			if (msg.TitleOverride.CompareTo(string.Empty) == 0)
				titleLabel.text = GameContext.GetLocalizeString("#MSG_TITLE");
			else
				titleLabel.text = msg.TitleOverride;

			detailLabel.text = msg.Text;
			// Each listed RewardType picks an icon sprite, an amount color and, unless SkipSound
			// is set, a sound. An unlisted type keeps the icon and color left by the previous
			// message but still writes the amount.
			if (msg.RewardType == 0)
			{
				detailIcon.spriteName = "gold";
				detailCost.color = GameDataTables.GoldColor;
				if (!msg.SkipSound)
					SoundManager.Instance.PlaySND("Money", 0f);
			}
			else if (msg.RewardType == 1)
			{
				detailIcon.spriteName = "gem";
				detailCost.color = GameDataTables.BlueColor;
				if (!msg.SkipSound)
					SoundManager.Instance.PlaySND("Gem", 0f);
			}
			else if (msg.RewardType == 2)
			{
				detailIcon.spriteName = "key";
				detailCost.color = GameDataTables.DefaultColor;
				if (!msg.SkipSound)
					SoundManager.Instance.PlaySND("Key", 0f);
			}
			else if (msg.RewardType == 3)
			{
				detailIcon.spriteName = "herb";
				detailCost.color = GameDataTables.NeutralColor;
				if (!msg.SkipSound)
					SoundManager.Instance.PlaySND("Herb", 0f);
			}
			else if (msg.RewardType == 16)
			{
				detailIcon.spriteName = "legend_shard";
				detailCost.color = GameDataTables.OrangeColor;
				if (!msg.SkipSound)
					SoundManager.Instance.PlaySND("Shard", 0f);
			}
			else if (msg.RewardType == 31)
			{
				detailIcon.spriteName = "material_900002";
				detailCost.color = Color.white;
				if (!msg.SkipSound)
					SoundManager.Instance.PlaySND("Shard", 0f);
			}
			else if (msg.RewardType == 32)
			{
				detailIcon.spriteName = "material_900003";
				detailCost.color = Color.white;
				if (!msg.SkipSound)
					SoundManager.Instance.PlaySND("Gem", 0f);
			}
			// e.g. a RewardAmount of 1500 is shown as x 1,500.
			detailCost.text = "x " + msg.RewardAmount.ToString("#,0");
		}
		else if (msg.Kind == MsgKind.Input)
		{
			// DetailName and DetailCount are used as sprite names and DetailText as label text for
			// the detail row.
			SetButton(msg.ButtonModeValue);
			titleLabel.text = GameContext.GetLocalizeString("#MSG_TITLE");
			rewardLabel.text = msg.Text;
			rewardIcon.spriteName = msg.DetailName;
			rewardTarget.spriteName = msg.DetailCount;
			rewardCount.text = msg.DetailText;
		}
		else
		{
			SetButton(msg.ButtonModeValue);
			titleLabel.text = GameContext.GetLocalizeString("#MSG_TITLE");
			bodyLabel.text = msg.Text;
		}
	}

	/// <summary>
	/// Result 0. When InputDelay reports true the click is dropped, with no callback, and the popup
	/// stays open. Otherwise the callback, if set, runs before Hide.
	/// </summary>
	public void OnClickOkBtn()
	{
		SoundManager.Instance.PlaySND("ButtonClick", 0f);
		if (InputDelay(0.5f))
			return;

		if (currentMsg.Callback != null)
			currentMsg.Callback(0);

		Hide();
	}

	/// <summary>
	/// Same flow as OnClickOkBtn with result 2.
	/// </summary>
	public void OnClickNoBtn()
	{
		SoundManager.Instance.PlaySND("ButtonClick", 0f);
		if (InputDelay(0.5f))
			return;

		if (currentMsg.Callback != null)
			currentMsg.Callback(2);

		Hide();
	}

	/// <summary>
	/// The result is the clicked button's GameObject name parsed as an integer, so each choice
	/// button must be named with a number such as 0 to 3. A name that is not a number makes
	/// int.Parse throw before the callback and Hide.
	/// </summary>
	public void OnClickMultiBtn(GameObject button)
	{
		SoundManager.Instance.PlaySND("ButtonClick", 0f);
		if (InputDelay(0.5f))
			return;

		if (currentMsg.Callback != null)
			currentMsg.Callback(int.Parse(button.name));

		Hide();
	}

	/// <summary>
	/// Result 1. For Coupon, Nickname and Transfer forms the typed text is checked first. A failed
	/// check writes errorLabel and returns, leaving the popup open without a callback. A passing
	/// check sends the matching request on GameContext.LoginNetwork before the callback and Hide.
	/// </summary>
	public void OnClickYesBtn()
	{
		SoundManager.Instance.PlaySND("ButtonClick", 0f);
		if (InputDelay(0.5f))
			return;

		if (currentMsg.Kind == MsgKind.Coupon)
		{
			if (!CheckCoupon())
			{
				errorLabel.text = GameContext.GetLocalizeString("#MSG_INCORRECT_COUPON_CODE");
				return;
			}
			MessageDef.Send_Msg_C_CouponReward couponMsg = new MessageDef.Send_Msg_C_CouponReward();
			couponMsg.coupon = couponText.text;
			GameContext.LoginNetwork.Send(couponMsg);
		}
		else if (currentMsg.Kind == MsgKind.Nickname)
		{
			// Length must be 1 to 12 characters, matching the input limit set in UpdateInfo.
			if (couponText.text.Length < 1 || 12 < couponText.text.Length)
			{
				SoundManager.Instance.PlaySND("Error", 0f);
				errorLabel.text = GameContext.GetLocalizeString("#MSG_INCORRECT_NICKNAME_LEN");
				return;
			}
			if (!CheckNickname())
			{
				SoundManager.Instance.PlaySND("Error", 0f);
				errorLabel.text = GameContext.GetLocalizeString("#MSG_INCORRECT_NICKNAME");
				return;
			}
			// With this options flag set, ChangeNicknameMsg opened the YesNo layout with a gem
			// price. The change is refused unless that price is positive and no more than
			// GemBalance, e.g. a cost of 100 with a balance of 80 fails.
			if (GameContext.Options.ReviewEnabled)
			{
				if (GameContext.Options.GemBalance < currentMsg.GemCost || currentMsg.GemCost <= 0)
				{
					SoundManager.Instance.PlaySND("Error", 0f);
					errorLabel.text = GameContext.GetLocalizeString("#MSG_CHECK_GEM");
					return;
				}
			}
			MessageDef.Send_Msg_C_ChangeNickname nicknameMsg = new MessageDef.Send_Msg_C_ChangeNickname();
			nicknameMsg.nickname = couponText.text;
			// The request carries the current GemBalance, not the price.
			nicknameMsg.gem = GameContext.Options.GemBalance;
			GameContext.LoginNetwork.Send(nicknameMsg);
		}
		else if (currentMsg.Kind == MsgKind.Transfer)
		{
			MessageDef.Send_Msg_C_GetTransferAccount transferMsg = new MessageDef.Send_Msg_C_GetTransferAccount();
			// The entry must be a decimal number that fits in a long. Anything else shows the
			// error text and keeps the popup open, before the callback and Hide run.
			long transferId;
			if (!long.TryParse(couponText.text, out transferId))
			{
				SoundManager.Instance.PlaySND("Error", 0f);
				errorLabel.text = GameContext.GetLocalizeString("#MSG_ENTER_TRANSFERID");
				return;
			}
			transferMsg.transfer_id = transferId;
			GameContext.LoginNetwork.Send(transferMsg);
		}

		if (currentMsg.Callback != null)
			currentMsg.Callback(1);

		Hide();
	}

	/// <summary>
	/// Passes any text of two or more characters; the content is not checked here.
	/// </summary>
	private bool CheckCoupon()
	{
		if (couponText.text.Length < 2)
			return false;
		return true;
	}

	/// <summary>
	/// Each character must be a digit, an ASCII letter, or a code point from 44032 to 55215
	/// inclusive. Any other character, such as a space or an underscore, fails at once. After that,
	/// the whole text must pass GameDataTables.IsCleanWord.
	/// </summary>
	private bool CheckNickname()
	{
		char[] chars = couponText.text.ToCharArray();
		foreach (char c in chars)
		{
			if (44032 <= c && c <= 55215)
				continue;
			if ('0' <= c && c <= '9')
				continue;
			if ('A' <= c && c <= 'Z' || 'a' <= c && c <= 'z')
				continue;
			return false;
		}

		if (!GameDataTables.Instance.IsCleanWord(couponText.text))
			return false;

		return true;
	}

	/// <summary>
	/// Matches ChoiceCallback so it can be passed as a callback. It ignores the result and quits
	/// whichever button was pressed.
	/// </summary>
	public static void OnResultQuit(int result)
	{
		Application.Quit();
	}

	/// <summary>
	/// Localizes the key, queues a message in ButtonMode.None, which shows only okButton, and by
	/// default plays the Error sound.
	/// </summary>
	public static void SimpleMsg(string text, bool playSound = true)
	{
		MsgData msg = new MsgData();
		msg.Text = GameContext.GetLocalizeString(text);
		msg.ButtonModeValue = ButtonMode.None;
		UiPanel.Manager.AddMsg(msg);
		if (playSound)
			SoundManager.Instance.PlaySND("Error", 0f);
	}

	public static void SimpleMsg(string text, ChoiceCallback callback, bool playSound = true)
	{
		MsgData msg = new MsgData();
		msg.Text = GameContext.GetLocalizeString(text);
		msg.ButtonModeValue = ButtonMode.None;
		msg.Callback = callback;
		UiPanel.Manager.AddMsg(msg);
		if (playSound)
			SoundManager.Instance.PlaySND("Error", 0f);
	}

	/// <summary>
	/// Like SimpleMsg, but shows the text as given, without localizing it.
	/// </summary>
	public static void SimpleMsgWithoutLocalize(string text, bool playSound = true)
	{
		MsgData msg = new MsgData();
		msg.Text = text;
		msg.ButtonModeValue = ButtonMode.None;
		UiPanel.Manager.AddMsg(msg);
		if (playSound)
			SoundManager.Instance.PlaySND("Error", 0f);
	}

	/// <summary>
	/// autoCloseTime is in seconds. When it is positive, Update presses Ok after that time, so the
	/// callback gets 0.
	/// </summary>
	public static void SimpleMsgAutoClose(string text, ChoiceCallback callback, float autoCloseTime, bool playSound = true)
	{
		MsgData msg = new MsgData();
		msg.Text = GameContext.GetLocalizeString(text);
		msg.ButtonModeValue = ButtonMode.None;
		msg.Callback = callback;
		msg.AutoCloseTime = autoCloseTime;
		UiPanel.Manager.AddMsg(msg);
		if (playSound)
			SoundManager.Instance.PlaySND("Error", 0f);
	}

	/// <summary>
	/// Uses OkOnly mode, in which SetButton writes YesText to okLabel and NoText to noLabel.
	/// </summary>
	public static void SimpleYesNoMsg(string text, ChoiceCallback callback)
	{
		MsgData msg = new MsgData();
		msg.Text = GameContext.GetLocalizeString(text);
		msg.ButtonModeValue = ButtonMode.OkOnly;
		msg.YesText = GameContext.GetLocalizeString("#YES");
		msg.NoText = GameContext.GetLocalizeString("#NO");
		msg.Callback = callback;
		UiPanel.Manager.AddMsg(msg);
	}

	public static void SimpleYesNoMsgWithoutLocalize(string text, ChoiceCallback callback)
	{
		MsgData msg = new MsgData();
		msg.Text = text;
		msg.ButtonModeValue = ButtonMode.OkOnly;
		msg.YesText = GameContext.GetLocalizeString("#YES");
		msg.NoText = GameContext.GetLocalizeString("#NO");
		msg.Callback = callback;
		UiPanel.Manager.AddMsg(msg);
	}

	/// <summary>
	/// Uses YesNo mode so SetCost shows the price; when gemCost is positive, goldCost is not
	/// displayed.
	/// </summary>
	public static void AskCostMsg(string text, int gemCost, int goldCost, ChoiceCallback callback)
	{
		MsgData msg = new MsgData();
		msg.Text = GameContext.GetLocalizeString(text);
		msg.ButtonModeValue = ButtonMode.YesNo;
		msg.YesText = GameContext.GetLocalizeString("#YES");
		msg.NoText = GameContext.GetLocalizeString("#NO");
		msg.GemCost = gemCost;
		msg.GoldCost = goldCost;
		msg.Callback = callback;
		UiPanel.Manager.AddMsg(msg);
	}

	public static void AskCostMsgNoLocalize(string text, int gemCost, int goldCost, ChoiceCallback callback)
	{
		MsgData msg = new MsgData();
		msg.Text = text;
		msg.ButtonModeValue = ButtonMode.YesNo;
		msg.YesText = GameContext.GetLocalizeString("#YES");
		msg.NoText = GameContext.GetLocalizeString("#NO");
		msg.GemCost = gemCost;
		msg.GoldCost = goldCost;
		msg.Callback = callback;
		UiPanel.Manager.AddMsg(msg);
	}

	/// <summary>
	/// Each choice key is localized into ChoiceTexts slots 0 to 3 in order, and the callback
	/// receives the clicked button's numeric name.
	/// </summary>
	public static void MultiButtonMsg(string text, string choice0, string choice1, string choice2, string choice3, ChoiceCallback callback)
	{
		MsgData msg = new MsgData();
		msg.Text = GameContext.GetLocalizeString(text);
		msg.ButtonModeValue = ButtonMode.MultiChoice;
		msg.ChoiceTexts[0] = GameContext.GetLocalizeString(choice0);
		msg.ChoiceTexts[1] = GameContext.GetLocalizeString(choice1);
		msg.ChoiceTexts[2] = GameContext.GetLocalizeString(choice2);
		msg.ChoiceTexts[3] = GameContext.GetLocalizeString(choice3);
		msg.Callback = callback;
		UiPanel.Manager.AddMsg(msg);
	}

	/// <summary>
	/// With the options flag set, the form asks Yes or No with a gem price that OnClickYesBtn
	/// checks against the balance. Otherwise it uses OkOnly with no cost.
	/// </summary>
	public static void ChangeNicknameMsg(int gemCost, ChoiceCallback callback)
	{
		MsgData msg = new MsgData();
		msg.Kind = MsgKind.Nickname;
		if (GameContext.Options.ReviewEnabled)
		{
			msg.ButtonModeValue = ButtonMode.YesNo;
			msg.GemCost = gemCost;
		}
		else
		{
			msg.ButtonModeValue = ButtonMode.OkOnly;
		}
		msg.Text = GameContext.GetLocalizeString("#MSG_ENTER_NICKNAME");
		msg.YesText = GameContext.GetLocalizeString("#ENTER");
		msg.NoText = GameContext.GetLocalizeString("#BACK");
		msg.Callback = callback;
		UiPanel.Manager.AddMsg(msg);
	}

	/// <summary>
	/// No callback is set, so the popup only sends the coupon request and closes. UpdateInfo forces
	/// OkOnly for this kind.
	/// </summary>
	public static void CouponMsg()
	{
		MsgData msg = new MsgData();
		msg.Kind = MsgKind.Coupon;
		msg.Text = GameContext.GetLocalizeString("#ASK_ENTER_COUPON");
		msg.YesText = GameContext.GetLocalizeString("#ENTER");
		msg.NoText = GameContext.GetLocalizeString("#BACK");
		UiPanel.Manager.AddMsg(msg);
	}

	public static void GetTransferAccountMsg()
	{
		MsgData msg = new MsgData();
		msg.Kind = MsgKind.Transfer;
		msg.ButtonModeValue = ButtonMode.OkOnly;
		msg.Text = GameContext.GetLocalizeString("#MSG_ENTER_TRANSFERID");
		msg.YesText = GameContext.GetLocalizeString("#ENTER");
		msg.NoText = GameContext.GetLocalizeString("#BACK");
		UiPanel.Manager.AddMsg(msg);
	}

	/// <summary>
	/// Reward popup with a localized custom title, no sound and no countdown.
	/// </summary>
	public static void ShowRewardMsg(string title, string text, int rewardType, int rewardAmount)
	{
		MsgData msg = new MsgData();
		msg.TitleOverride = GameContext.GetLocalizeString(title);
		msg.Kind = MsgKind.Reward;
		msg.RewardType = rewardType;
		msg.RewardAmount = rewardAmount;
		msg.Text = GameContext.GetLocalizeString(text);
		msg.ButtonModeValue = ButtonMode.None;
		msg.AutoCloseTime = 0f;
		msg.SkipSound = true;
		UiPanel.Manager.AddMsg(msg);
	}

	/// <summary>
	/// Unlike ShowRewardMsg, it plays the reward sound and keeps the default title; a positive
	/// autoCloseTime closes it through Ok.
	/// </summary>
	public static void SimpleRewardMsg(string text, int rewardType, int rewardAmount, float autoCloseTime = 0f)
	{
		MsgData msg = new MsgData();
		msg.Kind = MsgKind.Reward;
		msg.RewardType = rewardType;
		msg.RewardAmount = rewardAmount;
		msg.Text = GameContext.GetLocalizeString(text);
		msg.ButtonModeValue = ButtonMode.None;
		msg.AutoCloseTime = autoCloseTime;
		UiPanel.Manager.AddMsg(msg);
	}

	/// <summary>
	/// Carries everything the popup shows and the callback it reports to. Update lowers
	/// AutoCloseTime on the instance itself.
	/// </summary>
	public class MsgData
	{
		public int Id;
		public MsgKind Kind;
		public string Text;
		public string YesText;
		public string NoText;
		public int RewardType;
		public int RewardAmount;
		public ChoiceCallback Callback;
		public int GemCost;
		public int GoldCost;
		public int KeyCost;
		public int HerbCost;
		public float AutoCloseTime;
		public bool SkipSound;
		public ButtonMode ButtonModeValue = ButtonMode.OkOnly;
		public string DetailName = string.Empty;
		public string DetailCount = string.Empty;
		public string DetailText = string.Empty;
		public string TitleOverride = string.Empty;
		/// <summary>
		/// Always four slots, matching the four labels SetButton fills in MultiChoice mode.
		/// </summary>
		public string[] ChoiceTexts = new string[4];
	}

	/// <summary>
	/// The result is 0 from OnClickOkBtn, 1 from OnClickYesBtn, 2 from OnClickNoBtn, or the numeric
	/// button name from OnClickMultiBtn.
	/// </summary>
	public delegate void ChoiceCallback(int result);

	/// <summary>
	/// SetForm uses these values as indices into formPanels.
	/// </summary>
	public enum MsgKind
	{
		Normal = 0,
		Coupon = 1,
		Reward = 2,
		Input = 3,
		Nickname = 4,
		Transfer = 5,
	}

	public enum ButtonMode
	{
		None = 0,
		OkOnly = 1,
		YesNo = 2,
		MultiChoice = 3,
	}
}
