/*
 * Runs a panel where the player picks a HuntLevel, toggles five item categories, buys a random
 * drop-rate buff, and starts a hunt either directly or after a yes/no confirmation. UpdateState
 * redraws the labels and category objects from GameContext and BuffManager, and the level and tab
 * handlers call it after changing state. The level buttons install themselves in a PressRepeater,
 * and Update ticks it every frame while a button is held. Both start paths run early-return
 * checks, then CheckAntiM, then an ad step whose callback sends the play message and saves the
 * level. BuffManager.DropRate.IsActive, raised by CoSpinRandomBuff, blocks closing, playing and
 * spinning.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;

public class HuntModePanel : UiPanel
{
	public UILabel levelLabel;
	public CharacterAppearance levelIndicator;
	public UISprite levelProgress;
	public UILabel statusLabel;
	public UILabel challengeLabel;
	public UILabel buffLabel;
	public UILabel priceLabel;
	public GameObject[] categoryObjects;
	public UILabel hintLabel;

	/// <summary>
	/// Counts CheckAntiM calls since the last clear; position comparisons begin only once it
	/// exceeds 3.
	/// </summary>
	int mInputIdx;

	/// <summary>
	/// Set true by a position match in CheckAntiM; every later call then returns true until
	/// OnNotifyClearAntiMacro resets it.
	/// </summary>
	bool mScreenTouch;

	/// <summary>
	/// Drives hold-to-repeat for the two level buttons; Update calls its Run every frame.
	/// </summary>
	PressRepeater mPressRepeater = new PressRepeater();

	/// <summary>
	/// Touch positions from recent CheckAntiM calls, oldest first, trimmed to at most three; Width
	/// holds x and Height holds y.
	/// </summary>
	List<Dimensions> mInputKey = new List<Dimensions>();

	public override void Awake()
	{
		base.Awake();
		// Shows the buff cost, the same 7777 that OnClickRandomBuffBtn checks and deducts; "#,0"
		// adds group separators, so it reads 7,777 in a culture that uses commas.
		priceLabel.text = 7777.ToString("#,0");
	}

	void OnEnable()
	{
		// Registered here and removed in OnDisable, so the handler is live only while the panel is
		// enabled; UpdateState runs on each enable so the panel picks up changes made while it was
		// hidden.
		EventDispatcher.Instance.AddListener("EVENT_NotifyClearAntiMacro", new VoidCallback(OnNotifyClearAntiMacro));
		UpdateState();
	}

	void OnDisable()
	{
		EventDispatcher.Instance.RemoveListener("EVENT_NotifyClearAntiMacro", new VoidCallback(OnNotifyClearAntiMacro));
	}

	void Update()
	{
		if (this.IsEscape())
		{
			OnClickCloseBtn();
		}

		// Invokes whatever level handler onRepeat holds, every frame while a button is held;
		// GetPressCnt inside that handler limits real steps to one per 0.2 seconds.
		mPressRepeater.Run();
	}

	void OnNotifyClearAntiMacro()
	{
		mScreenTouch = false;
		mInputIdx = 0;
		mInputKey.Clear();
	}

	/// <summary>
	/// Returns true when the current touch lands on exactly the position of one of the last three
	/// recorded touches, checked from the fourth call onward; calls 1 to 3 only record. Example: A,
	/// B and C are recorded, then a fourth touch at B returns true without recording it, while a
	/// fourth touch at D records D and drops A.
	/// </summary>
	bool CheckAntiM()
	{
		var mt = UICamera.currentTouch;

		if (mScreenTouch == true)
			return true;

		mInputIdx++;

		if (mInputIdx > 3)
		{
			for (int i = 0; i < mInputKey.Count; i++)
			{
				// Exact float equality, so only an identical position matches.
				if (mInputKey[i].Width == mt.pos.x && mInputKey[i].Height == mt.pos.y)
				{
					mScreenTouch = true;
					return true;
				}
			}
		}

		Dimensions key_info = new Dimensions();
		key_info.Width = mt.pos.x;
		key_info.Height = mt.pos.y;

		mInputKey.Add(key_info);

		while (mInputKey.Count > 3)
		{
			mInputKey.RemoveAt(0);
		}

		return false;
	}

	void UpdateState()
	{
		// The clear-count label stays blank until at least one level has been cleared.
		if (GameContext.Options.ChestCount > 0)
		{
			levelLabel.text = string.Format(GameContext.GetLocalizeString("#HUNTPANEL_CLEARLEVEL"), GameContext.Options.ChestCount);
		}
		else
		{
			levelLabel.text = string.Empty;
		}

		// The x position spans -170 at HuntLevel 0 to +170 at HuntLevel 102. fillAmount is the same
		// value as a fraction from 0 to 1.
		levelIndicator.transform.localPosition = new Vector3(-170f + 3.3333333f * GameContext.ClientHandler.HuntLevel, -15f, 0f);
		levelProgress.fillAmount = GameContext.ClientHandler.HuntLevel / 102f;
		levelIndicator.MoveSpeed(levelProgress.fillAmount);

		// Shows the fixed top level, 102, which the level buttons and the play checks also use as
		// the ceiling.
		statusLabel.text = 102.ToString("#0");
		challengeLabel.text = string.Format(GameContext.GetLocalizeString("#HUNTPANEL_CHALLENGELEVEL"), GameContext.ClientHandler.HuntLevel);
		buffLabel.text = BuffManager.DropRate.GetBuffString();

		// Expects at least five categoryObjects ordered Normal, Magic, Rare, Ancient, Legend,
		// matching the indices OnClickTab writes into AutoSellFlags.
		for (int i = 0; i < 5; i++)
		{
			categoryObjects[i].SetActive(GameContext.Options.AutoSellFlags.Get(i));
		}
	}

	/// <summary>
	/// Reset clears onRepeat, which ends the per-frame calls from Update, and zeroes the start time
	/// so the next press begins again at one step.
	/// </summary>
	public void OnReleaseLevelUp()
	{
		mPressRepeater.Reset();
	}

	public void OnReleseLevelDown()
	{
		mPressRepeater.Reset();
	}

	public void OnPressLevelUp()
	{
		// 0 means less than 0.2 seconds have passed since the last step, so a call from Run in
		// that frame does nothing.
		int repeatCnt = mPressRepeater.GetPressCnt();

		if (repeatCnt > 0)
		{
			// The first accepted step installs this method as the repeat callback; Update then
			// calls it every frame until the release handler resets the repeater.
			if (mPressRepeater.onRepeat == null)
				mPressRepeater.onRepeat = new PressRepeater.PressCallback(OnPressLevelUp);

			SoundManager.Instance.PlaySND("ButtonClick", 0f);

			// Caps the level at one past the cleared count and at 102. With ChestCount 10,
			// HuntLevel 9 and repeatCnt 4, 10 < 13, so HuntLevel becomes 11.
			if (GameContext.Options.ChestCount < GameContext.ClientHandler.HuntLevel + repeatCnt)
			{
				GameContext.ClientHandler.HuntLevel = GameContext.Options.ChestCount + 1;

				if (GameContext.ClientHandler.HuntLevel > 102)
					GameContext.ClientHandler.HuntLevel = 102;
			}
			else
				GameContext.ClientHandler.HuntLevel += repeatCnt;

			UpdateState();
		}
	}

	public void OnPressLevelDown()
	{
		int repeatCnt = mPressRepeater.GetPressCnt();

		if (repeatCnt > 0)
		{
			if (mPressRepeater.onRepeat == null)
				mPressRepeater.onRepeat = new PressRepeater.PressCallback(OnPressLevelDown);

			SoundManager.Instance.PlaySND("ButtonClick", 0f);

			// Never goes below 1. With HuntLevel 3 and repeatCnt 7 the result is 1, not -4.
			if (GameContext.ClientHandler.HuntLevel - repeatCnt <= 0)
			{
				GameContext.ClientHandler.HuntLevel = 1;
			}
			else
			{
				GameContext.ClientHandler.HuntLevel -= repeatCnt;
			}

			UpdateState();
		}
	}

	public void OnClickTab(GameObject key)
	{
		SoundManager.Instance.PlaySND("ButtonClick", 0f);

		// Toggling categories needs the no-ads state; otherwise only a message appears.
		if (!MonetizationManager.Instance.HasNoAds())
		{
			MessagePopup.SimpleMsg("#MSG_NEEDNOADS", true);
			return;
		}

		int btn_type = 0;

		// The pressed object's name picks the index; any other name leaves the flags unchanged.
		if (key.name.CompareTo("Normal") == 0)
		{
			btn_type = 0;
		}
		else if (key.name.CompareTo("Magic") == 0)
		{
			btn_type = 1;
		}
		else if (key.name.CompareTo("Rare") == 0)
		{
			btn_type = 2;
		}
		else if (key.name.CompareTo("Ancient") == 0)
		{
			btn_type = 3;
		}
		else if (key.name.CompareTo("Legend") == 0)
		{
			btn_type = 4;
		}
		else
		{
			return;
		}

		// Both lines read activeSelf before it changes, so the flag and the object get the same
		// new value; UpdateState then redraws all five objects from the flags.
		GameContext.Options.AutoSellFlags.Set(btn_type, !categoryObjects[btn_type].activeSelf);
		categoryObjects[btn_type].SetActive(!categoryObjects[btn_type].activeSelf);

		UpdateState();
	}

	public void OnClickCloseBtn()
	{
		SoundManager.Instance.PlaySND("ButtonClick", 0f);

		// IsActive is true while CoSpinRandomBuff runs. Closing, playing and spinning again are all
		// refused until it finishes.
		if (BuffManager.DropRate.IsActive)
			return;

		// PadPanel is shown before Back and Hide leave this panel.
		UiPanel.Show("PadPanel");

		Back();
		this.Hide();
	}

	public void OnClickPlayBtn()
	{
		SoundManager.Instance.PlaySND("ButtonClick", 0f);

		if (BuffManager.DropRate.IsActive)
			return;

		// With a test or event item equipped, levels above 90 and levels not yet cleared are
		// refused. Example: ChestCount 40 and HuntLevel 41 fail here, although the general check
		// below would allow them.
		if (ItemInventory.Instance.IsEquipTestItem())
		{
			if (GameContext.ClientHandler.HuntLevel > 90)
			{
				MessagePopup.SimpleMsg("#MSG_USE_TEST_ITEM", true);
				return;
			}

			if (GameContext.Options.ChestCount < GameContext.ClientHandler.HuntLevel)
			{
				MessagePopup.SimpleMsg("#MSG_USE_TEST_ITEM", true);
				return;
			}
		}

		if (ItemInventory.Instance.IsEquipEventItem())
		{
			if (GameContext.ClientHandler.HuntLevel > 90)
			{
				MessagePopup.SimpleMsg("#MSG_USE_EVENT_ITEM", true);
				return;
			}

			if (GameContext.Options.ChestCount < GameContext.ClientHandler.HuntLevel)
			{
				MessagePopup.SimpleMsg("#MSG_USE_EVENT_ITEM", true);
				return;
			}
		}

		if (ItemInventory.Instance.IsFull())
		{
			MessagePopup.SimpleMsg("#MSG_BECAUSE_OF_INVENFULL", true);
			return;
		}

		// HuntLevel 102 passes; only higher values are refused.
		if (GameContext.ClientHandler.HuntLevel > 102)
		{
			MessagePopup.SimpleMsg("#MSG_MAX_LEVEL", true);
			return;
		}

		// Allows at most one level past the cleared count: ChestCount 10 permits HuntLevel 11 but
		// rejects 12.
		if (GameContext.Options.ChestCount + 1 < GameContext.ClientHandler.HuntLevel)
		{
			MessagePopup.SimpleMsg("#MSG_ERROR", true);
			return;
		}

		// Below ChatLevel 67, the level may exceed ChatLevel by at most 10. The message shows the
		// level needed, capped at 67: HuntLevel 35 gives 25, and HuntLevel 80 gives 67.
		if (GameContext.Options.ChatLevel < 67 && GameContext.Options.ChatLevel + 10 < GameContext.ClientHandler.HuntLevel)
		{
			if (GameContext.ClientHandler.HuntLevel - 10 > 67)
			{
				MessagePopup.SimpleMsgWithoutLocalize(string.Format(GameContext.GetLocalizeString("#MSG_STARTAFTERHUNTLEVEL"), 67), true);
			}
			else
			{
				MessagePopup.SimpleMsgWithoutLocalize(string.Format(GameContext.GetLocalizeString("#MSG_STARTAFTERHUNTLEVEL"), GameContext.ClientHandler.HuntLevel - 10), true);
			}
			return;
		}

		// Runs only after every other check passes, so refused attempts record no touch position;
		// a true result opens AntiMacroPanel instead of starting.
		if (CheckAntiM())
		{
			UiPanel.Show("AntiMacroPanel");
			return;
		}

		// The hunt starts in the callback, not here; the panel hides right after the request.
		MonetizationManager.Instance.CheckShowAd(new System.Action<ShowResult>(_OnClickPlayBtnAdResult), 1);

		SoundManager.Instance.PlaySND("PlayButton", 0f);

		this.Hide();
	}

	void _OnClickPlayBtnAdResult(ShowResult result)
	{
		// Every listed result, Failed and Skipped included, starts the hunt; type 1 marks this
		// path, against type 2 in OnAdResult.
		switch (result)
		{
		case ShowResult.Failed:
		case ShowResult.Skipped:
		case ShowResult.Finished:
			UiPanel.Show("LoadingPanel");
			MessageDef.Send_Msg_C_PlayHuntMode msg = new MessageDef.Send_Msg_C_PlayHuntMode();
			msg.type = 1;
			msg.try_level = GameContext.ClientHandler.HuntLevel;
			// The flag is 1 only when SpeedMultiplier is above 1.
			msg.buff = 1f < BuffManager.DropRate.SpeedMultiplier ? 1 : 0;

			GameContext.LoginNetwork.Send(msg);

			// The level that was sent is stored as LastHuntModeLevel and persisted.
			GameContext.Options.LastHuntModeLevel = GameContext.ClientHandler.HuntLevel;
			GameContext.Options.SaveLastInfo();
			break;
		}
	}

	public void OnClickADPlayBtn()
	{
		SoundManager.Instance.PlaySND("ButtonClick", 0f);

		if (BuffManager.DropRate.IsActive)
			return;

		if (ItemInventory.Instance.IsEquipTestItem())
		{
			if (GameContext.ClientHandler.HuntLevel > 90)
			{
				MessagePopup.SimpleMsg("#MSG_USE_TEST_ITEM", true);
				return;
			}

			if (GameContext.Options.ChestCount < GameContext.ClientHandler.HuntLevel)
			{
				MessagePopup.SimpleMsg("#MSG_USE_TEST_ITEM", true);
				return;
			}
		}

		if (ItemInventory.Instance.IsEquipEventItem())
		{
			if (GameContext.ClientHandler.HuntLevel > 90)
			{
				MessagePopup.SimpleMsg("#MSG_USE_EVENT_ITEM", true);
				return;
			}

			if (GameContext.Options.ChestCount < GameContext.ClientHandler.HuntLevel)
			{
				MessagePopup.SimpleMsg("#MSG_USE_EVENT_ITEM", true);
				return;
			}
		}

		if (ItemInventory.Instance.IsFull())
		{
			MessagePopup.SimpleMsg("#MSG_BECAUSE_OF_INVENFULL", true);
			return;
		}

		// Unlike OnClickPlayBtn, this allows only levels already cleared: ChestCount 10 permits
		// HuntLevel 10 but not 11.
		if (GameContext.Options.ChestCount < GameContext.ClientHandler.HuntLevel)
		{
			MessagePopup.SimpleMsg("#MSG_AFTERCLEARLEVEL", true);
			return;
		}

		if (GameContext.Options.ChatLevel < 67 && GameContext.Options.ChatLevel + 10 < GameContext.ClientHandler.HuntLevel)
		{
			if (GameContext.ClientHandler.HuntLevel - 10 > 67)
			{
				MessagePopup.SimpleMsgWithoutLocalize(string.Format(GameContext.GetLocalizeString("#MSG_STARTAFTERHUNTLEVEL"), 67), true);
			}
			else
			{
				MessagePopup.SimpleMsgWithoutLocalize(string.Format(GameContext.GetLocalizeString("#MSG_STARTAFTERHUNTLEVEL"), GameContext.ClientHandler.HuntLevel - 10), true);
			}
			return;
		}

		if (CheckAntiM())
		{
			UiPanel.Show("AntiMacroPanel");
			return;
		}

		// The count shown in the confirmation is 10 plus ItemSlot, plus 10 with no-ads and 20 more
		// with ticket 2. For example, ItemSlot 3 with no-ads and the ticket gives 43. The 5 passed
		// beside it is a fixed second value.
		int spin_mode_count = 10 + GameContext.Options.ItemSlot;

		if (MonetizationManager.Instance.HasNoAds())
		{
			spin_mode_count += 10;
		}

		if (GameContext.Options.HasTicket(2))
		{
			spin_mode_count += 10;
			spin_mode_count += 10;
		}

		MessagePopup.SimpleYesNoMsgWithoutLocalize(string.Format(GameContext.GetLocalizeString("#MSG_CHECKAUTOFORHUNTMODE"), spin_mode_count, 5), new MessagePopup.ChoiceCallback(OnAskEventMsgResult));
	}

	void OnAskEventMsgResult(int arg)
	{
		if (arg == 1)
		{
			// 1 is the yes choice; any other value drops the request.
			_OnClickADPlayBtn();
		}
	}

	void _OnClickADPlayBtn()
	{
		// With no-ads, OnAdResult runs immediately, so the message is sent before Hide; otherwise
		// it runs whenever ShowAd reports back.
		if (MonetizationManager.Instance.HasNoAds())
			OnAdResult(ShowResult.Finished);
		else
			MonetizationManager.Instance.ShowAd(new System.Action<ShowResult>(OnAdResult));

		SoundManager.Instance.PlaySND("PlayButton", 0f);

		this.Hide();
	}

	void OnAdResult(ShowResult result)
	{
		switch (result)
		{
		case ShowResult.Finished:
		case ShowResult.Failed:
		case ShowResult.Skipped:
			// Auto-play starts before the type 2 play message is sent.
			AutoPlayManager.Instance.PlayHunt();
			UiPanel.Show("LoadingPanel");
			MessageDef.Send_Msg_C_PlayHuntMode msg = new MessageDef.Send_Msg_C_PlayHuntMode();
			msg.type = 2;
			msg.try_level = GameContext.ClientHandler.HuntLevel;
			msg.buff = 1f < BuffManager.DropRate.SpeedMultiplier ? 1 : 0;

			GameContext.LoginNetwork.Send(msg);

			GameContext.Options.LastHuntModeLevel = GameContext.ClientHandler.HuntLevel;
			GameContext.Options.SaveLastInfo();
			break;
		}
	}

	public void OnClickRandomBuffBtn()
	{
		SoundManager.Instance.PlaySND("ButtonClick", 0f);

		if (BuffManager.DropRate.IsActive)
			return;

		// The coin check happens only on the client; the message carries the balance before
		// deduction, and 7777 is subtracted locally right after sending.
		if (GameContext.Options.CoinCount < 7777L)
		{
			MessagePopup.SimpleMsg("#MSG_CHECK_GOLD", true);
			return;
		}

		MessageDef.Send_Msg_C_RandomBuff msg = new MessageDef.Send_Msg_C_RandomBuff();
		msg.gold = GameContext.Options.CoinCount;

		GameContext.LoginNetwork.Send(msg);

		GameContext.Options.CoinCount -= 7777L;

		// Fired so that other views showing the coin count refresh.
		EventDispatcher.Instance.FireEvent(false, "EVENT_UpdateMoney");

		// The coroutine is started by name, so renaming CoSpinRandomBuff breaks this call. Unity
		// runs it up to its first yield before returning, so IsActive is already true when this
		// method ends.
		StartCoroutine("CoSpinRandomBuff");
	}

	/// <summary>
	/// Spin is called before the display loop, which then shows 15 SpinBuffString values 0.02
	/// seconds apart. Counting the earlier waits, that takes at least 0.4 seconds before the final
	/// string appears and IsActive is cleared.
	/// </summary>
	IEnumerator CoSpinRandomBuff()
	{
		BuffManager.DropRate.IsActive = true;
		BuffManager.DropRate.Spin();

		yield return new WaitForEndOfFrame();

		SoundManager.Instance.PlaySND("RandomBuff", 0f);

		yield return new WaitForSeconds(0.1f);

		for (int i = 0; i < 15; i++)
		{
			buffLabel.text = BuffManager.DropRate.SpinBuffString();
			yield return new WaitForSeconds(0.02f);
		}

		buffLabel.text = BuffManager.DropRate.GetBuffString();
		BuffManager.DropRate.IsActive = false;
	}

	/// <summary>
	/// Turns a held button into steps that grow with hold time; GetPressCnt controls the timing,
	/// and onRepeat holds the handler that Run invokes.
	/// </summary>
	class PressRepeater
	{
		float mStartTime;
		float mLastTime;
		public PressCallback onRepeat;

		public delegate void PressCallback();

		public void Reset()
		{
			mStartTime = 0f;
			mLastTime = 0f;
			onRepeat = null;
		}

		public int GetPressCnt()
		{
			if (Time.time - mLastTime >= 0.2f)
			{
				mLastTime = Time.time;

				// 0 marks that no press is in progress; Reset restores it.
				if (mStartTime == 0f)
					mStartTime = Time.time;

				// The cast applies to the elapsed time before the multiply, so steps grow in whole
				// seconds: 0.5 s held gives 1, 1.4 s gives 4, and 2.1 s gives 7.
				return 1 + (int)(Time.time - mStartTime) * 3;
			}

			return 0;
		}

		public void Run()
		{
			if (onRepeat != null)
				onRepeat();
		}
	}
}
