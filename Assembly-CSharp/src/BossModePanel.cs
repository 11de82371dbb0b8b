/*
 * Lets the player choose a boss level, switch five auto-sell grades on or off, buy a random drop
 * buff for 7777 gold, and start boss runs in three ways: a key run, an ad run, or a batch of
 * successive runs. Each start path repeats the same gate checks before it builds a
 * Send_Msg_C_PlayBossMode with type 1, 2 or 3, sends it and saves the chosen level. UpdateState
 * redraws the labels from GameContext and BuffManager on enable and after each change. Held level
 * buttons repeat through PressRepeater, which Update polls every frame.
 */
using System.Linq;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BossModePanel : UiPanel
{
	public UILabel CountLabel;
	public CharacterAppearance BossView;
	public UILabel LevelLabel;
	public UILabel BuffLabel;
	public UILabel PrimaryValueLabel;
	public UILabel TimerLabel;
	public UILabel ExtraLabel;
	public UILabel LockedRoot;
	public UILabel SecondaryValueLabel;
	public GameObject[] SlotObjects;

	/// <summary>
	/// Counts key-run taps that reach the macro check since the last clear; stored positions are
	/// compared only once it passes 3, so from the fourth tap on.
	/// </summary>
	private int touchCount;
	/// <summary>
	/// Once set it stays set, so every later key-run tap opens AntiMacroPanel until
	/// EVENT_NotifyClearAntiMacro resets it.
	/// </summary>
	private bool isMacroDetected;
	private PressRepeater pressRepeater = new PressRepeater();
	/// <summary>
	/// Holds at most the three most recent tap positions, oldest first.
	/// </summary>
	private List<Dimensions> touchPositions = new List<Dimensions>();

	public override void Awake()
	{
		base.Awake();

		// These show the random-buff price and the keys for one run. They must match the 7777 gold
		// check and the KeyCount < 5 check below. "#,0" adds group separators, so the price
		// reads 7,777 in cultures that use commas.
		PrimaryValueLabel.text = 7777.ToString("#,0");
		SecondaryValueLabel.text = 5.ToString("#,0");
	}

	private void OnEnable()
	{
		// The listener lives only while the panel is enabled, and UpdateState refreshes labels
		// that may have changed while it was hidden.
		EventDispatcher.Instance.AddListener("EVENT_NotifyClearAntiMacro", OnNotifyClearAntiMacro);
		UpdateState();
	}

	private void OnDisable()
	{
		EventDispatcher.Instance.RemoveListener("EVENT_NotifyClearAntiMacro", OnNotifyClearAntiMacro);
	}

	private void Update()
	{
		if (IsEscape())
		{
			OnClickCloseBtn();
		}

		// While a level button is held, this calls the stored press handler every frame; the
		// handler itself asks GetPressCnt whether enough time has passed to step again.
		pressRepeater.Run();
	}

	private void OnNotifyClearAntiMacro()
	{
		isMacroDetected = false;
		touchCount = 0;
		touchPositions.Clear();
	}

	/// <summary>
	/// Reports a macro when the current tap lands on exactly the same screen point as one of the
	/// last three taps, checked from the fourth call on. Example: taps at (10,20), (30,40) and
	/// (50,60), then a fourth at (10,20), match the first entry and set the flag. Floats are
	/// compared exactly, so a tap one pixel away is no match. A tap with no match is recorded.
	/// </summary>
	private bool CheckAntiM()
	{
		if (isMacroDetected)
		{
			return true;
		}

		var touch = UICamera.currentTouch;
		touchCount++;

		if (3 < touchCount)
		{
			for (int i = 0; i < touchPositions.Count; i++)
			{
				if (touchPositions[i].Width == touch.pos.x && touchPositions[i].Height == touch.pos.y)
				{
					isMacroDetected = true;
					return true;
				}
			}
		}

		Dimensions position = new Dimensions();
		position.Width = touch.pos.x;
		position.Height = touch.pos.y;
		touchPositions.Add(position);

		// Trims back to three entries after each add, dropping the oldest.
		while (3 < touchPositions.Count)
		{
			touchPositions.RemoveAt(0);
		}

		return false;
	}

	public void OnClickTab(GameObject item)
	{
		SoundManager.Instance.PlaySND("ButtonClick", 0f);

		if (!MonetizationManager.Instance.HasNoAds())
		{
			MessagePopup.SimpleMsg("#MSG_NEEDNOADS", true);
			return;
		}

		int index = 0;

		// Maps the tab's object name to a grade index 0–4; any other name does nothing.
		if (item.name.CompareTo("Normal") == 0)
		{
			index = 0;
		}
		else if (item.name.CompareTo("Magic") == 0)
		{
			index = 1;
		}
		else if (item.name.CompareTo("Rare") == 0)
		{
			index = 2;
		}
		else if (item.name.CompareTo("Ancient") == 0)
		{
			index = 3;
		}
		else if (item.name.CompareTo("Legend") == 0)
		{
			index = 4;
		}
		else
		{
			return;
		}

		// The flag is set to the opposite of the slot's current state, then the slot is flipped,
		// so the two stay in step.
		GameContext.Options.AutoSellFlags.Set(index, !SlotObjects[index].activeSelf);
		SlotObjects[index].SetActive(!SlotObjects[index].activeSelf);

		UpdateState();
	}

	public void OnClickRandomBuffBtn()
	{
		SoundManager.Instance.PlaySND("ButtonClick", 0f);

		if (BuffManager.DropRate.IsActive)
		{
			return;
		}

		// The buy needs at least 7777 coins; the request below carries the balance before the
		// local deduction.
		if (GameContext.Options.CoinCount >= 7777L)
		{
		}
		else
		{
			MessagePopup.SimpleMsg("#MSG_CHECK_GOLD", true);
			return;
		}

		MessageDef.Send_Msg_C_RandomBuff sendClass = new MessageDef.Send_Msg_C_RandomBuff();
		sendClass.gold = GameContext.Options.CoinCount;
		GameContext.LoginNetwork.Send(sendClass);

		GameContext.Options.CoinCount -= 7777L;

		EventDispatcher.Instance.FireEvent(false, "EVENT_UpdateMoney");
		// Started by string name, so the coroutine method must keep the name CoSpinRandomBuff.
		StartCoroutine("CoSpinRandomBuff");
	}

	private IEnumerator CoSpinRandomBuff()
	{
		// While DropRate.IsActive is set, the screen cannot be closed, a run cannot start and
		// another buff cannot be bought. The spin lasts at least about 0.4 s: a 0.1 s wait plus 15
		// steps of 0.02 s.
		BuffManager.DropRate.IsActive = true;
		BuffManager.DropRate.Spin();

		yield return new WaitForEndOfFrame();

		SoundManager.Instance.PlaySND("RandomBuff", 0f);
		yield return new WaitForSeconds(0.1f);

		for (int i = 0; i < 15; i++)
		{
			BuffLabel.text = BuffManager.DropRate.SpinBuffString();
			yield return new WaitForSeconds(0.02f);
		}

		BuffLabel.text = BuffManager.DropRate.GetBuffString();
		BuffManager.DropRate.IsActive = false;
	}

	public void OnPressLevelDown()
	{
		// The first nonzero count stores this method as pressAction, so Update keeps calling it
		// until release.
		int cnt = pressRepeater.GetPressCnt();
		if (0 < cnt)
		{
			if (null == pressRepeater.pressAction) pressRepeater.pressAction = OnPressLevelDown;

			SoundManager.Instance.PlaySND("ButtonClick", 0f);

			// The level never drops below 1. Example: limit 3 and cnt 4 give 3 − 4 ≤ 0, so the
			// limit becomes 1.
			if (GameContext.ClientHandler.BossSpawnLimit - cnt <= 0)
			{
				GameContext.ClientHandler.BossSpawnLimit = 1;
			}
			else
			{
				GameContext.ClientHandler.BossSpawnLimit -= cnt;
			}

			UpdateState();
		}
	}

	public void OnPressLevelUp()
	{
		int cnt = pressRepeater.GetPressCnt();
		if (0 < cnt)
		{
			if (null == pressRepeater.pressAction) pressRepeater.pressAction = OnPressLevelUp;

			SoundManager.Instance.PlaySND("ButtonClick", 0f);

			// Raising past the cleared level clamps to one above it, and that clamp is held at 67.
			// Example: ChatLevel 10, limit 9, cnt 4 gives 13 > 10, so the limit becomes 11; with
			// ChatLevel 70 it would be 71, held to 67.
			if (GameContext.Options.ChatLevel < GameContext.ClientHandler.BossSpawnLimit + cnt)
			{
				GameContext.ClientHandler.BossSpawnLimit = GameContext.Options.ChatLevel + 1;
				if (67 < GameContext.ClientHandler.BossSpawnLimit)
				{
					GameContext.ClientHandler.BossSpawnLimit = 67;
				}
			}
			else
			{
				GameContext.ClientHandler.BossSpawnLimit += cnt;
			}

			UpdateState();
		}
	}

	public void OnReleaseLevelUp()
	{
		// Clears timing and the stored handler, which stops the per-frame repeat.
		pressRepeater.Reset();
	}

	public void OnReleseLevelDown()
	{
		pressRepeater.Reset();
	}

	public void OnClickCloseBtn()
	{
		SoundManager.Instance.PlaySND("ButtonClick", 0f);
		// Closing is blocked while a buff spin is running.
		if (BuffManager.DropRate.IsActive)
		{
			return;
		}

		UiPanel.Show("PadPanel");
		Back();
		this.Hide();
	}

	public void OnClickPlayBtn()
	{
		SoundManager.Instance.PlaySND("ButtonClick", 0f);

		if (BuffManager.DropRate.IsActive)
		{
			return;
		}

		if (ItemInventory.Instance.IsEquipTestItem())
		{
			EventDispatcher.Instance.FireEvent(false, "EVENT_AddCenterMsg", "#MSG_USE_TEST_ITEM");
			MessagePopup.SimpleMsg("#MSG_USE_TEST_ITEM", true);
			return;
		}

		if (ItemInventory.Instance.IsEquipEventItem())
		{
			EventDispatcher.Instance.FireEvent(false, "EVENT_AddCenterMsg", "#MSG_USE_EVENT_ITEM");
			MessagePopup.SimpleMsg("#MSG_USE_EVENT_ITEM", true);
			return;
		}

		if (ItemInventory.Instance.IsFull())
		{
			MessagePopup.SimpleMsg("#MSG_BECAUSE_OF_INVENFULL", true);
			return;
		}

		// A key run needs at least 5 keys.
		if (GameContext.Options.KeyCount < 5)
		{
			MessagePopup.SimpleMsg("#MSG_NEEDKEY", true);
			return;
		}

		// The macro check comes last, so only taps that pass every other gate are counted and
		// recorded.
		if (CheckAntiM())
		{
			UiPanel.Show("AntiMacroPanel");
			return;
		}

		MonetizationManager.Instance.IncreaseAdPoint(1);
		// The handler is called directly with Finished, and the panel is hidden afterward.
		_OnClickPlayBtnAdResult(UnityEngine.Advertisements.ShowResult.Finished);
		this.Hide();
	}

	private void _OnClickPlayBtnAdResult(UnityEngine.Advertisements.ShowResult result)
	{
		// All three listed results lead to the same request; any other value sends nothing.
		switch (result)
		{
			case UnityEngine.Advertisements.ShowResult.Failed:
			case UnityEngine.Advertisements.ShowResult.Skipped:
			case UnityEngine.Advertisements.ShowResult.Finished:
				UiPanel.Show("LoadingPanel");

				MessageDef.Send_Msg_C_PlayBossMode sendClass = new MessageDef.Send_Msg_C_PlayBossMode();
				sendClass.type = 1;
				sendClass.key = GameContext.Options.KeyCount;
				sendClass.try_level = GameContext.ClientHandler.BossSpawnLimit;
				sendClass.gold = GameContext.Options.CoinCount;

				// buff is 1 only when SpeedMultiplier is above 1.
				if (1f < BuffManager.DropRate.SpeedMultiplier)
				{
					sendClass.buff = 1;
				}
				else
				{
					sendClass.buff = 0;
				}

				GameContext.LoginNetwork.Send(sendClass);

				// Stores the level just tried and saves it.
				GameContext.Options.LastBossModeLevel = GameContext.ClientHandler.BossSpawnLimit;
				GameContext.Options.SaveLastInfo();
				break;
		}
	}

	/// <summary>
	/// Runs the same gates as the key run, but with no key check and no macro check. The type 2
	/// request is sent in the same call right after ShowAd, not from an ad callback.
	/// </summary>
	public void OnClickADPlayBtn()
	{
		SoundManager.Instance.PlaySND("ButtonClick", 0f);

		if (BuffManager.DropRate.IsActive)
		{
			return;
		}

		if (ItemInventory.Instance.IsEquipTestItem())
		{
			EventDispatcher.Instance.FireEvent(false, "EVENT_AddCenterMsg", "#MSG_USE_TEST_ITEM");
			MessagePopup.SimpleMsg("#MSG_USE_TEST_ITEM", true);
			return;
		}

		if (ItemInventory.Instance.IsEquipEventItem())
		{
			EventDispatcher.Instance.FireEvent(false, "EVENT_AddCenterMsg", "#MSG_USE_EVENT_ITEM");
			MessagePopup.SimpleMsg("#MSG_USE_EVENT_ITEM", true);
			return;
		}

		if (ItemInventory.Instance.IsFull())
		{
			MessagePopup.SimpleMsg("#MSG_BECAUSE_OF_INVENFULL", true);
			return;
		}

		RewardedAds.ShowAd();
		UiPanel.Show("LoadingPanel");

		MessageDef.Send_Msg_C_PlayBossMode sendClass = new MessageDef.Send_Msg_C_PlayBossMode();
		sendClass.type = 2;
		sendClass.key = GameContext.Options.KeyCount;
		sendClass.try_level = GameContext.ClientHandler.BossSpawnLimit;
		sendClass.gold = GameContext.Options.CoinCount;

		if (1f < BuffManager.DropRate.SpeedMultiplier)
		{
			sendClass.buff = 1;
		}
		else
		{
			sendClass.buff = 0;
		}

		GameContext.LoginNetwork.Send(sendClass);

		GameContext.Options.LastBossModeLevel = GameContext.ClientHandler.BossSpawnLimit;
		GameContext.Options.SaveLastInfo();

		SoundManager.Instance.PlaySND("PlayButton", 0f);

		this.Hide();
	}

	public void OnClickSuccessivePlayBtn()
	{
		SoundManager.Instance.PlaySND("ButtonClick", 0f);

		if (BuffManager.DropRate.IsActive)
		{
			return;
		}

		if (!MonetizationManager.Instance.HasNoAds())
		{
			MessagePopup.SimpleMsg("#MSG_NEEDNOADS", true);
			return;
		}

		if (ItemInventory.Instance.IsEquipTestItem())
		{
			EventDispatcher.Instance.FireEvent(false, "EVENT_AddCenterMsg", "#MSG_USE_TEST_ITEM");
			MessagePopup.SimpleMsg("#MSG_USE_TEST_ITEM", true);
			return;
		}

		if (ItemInventory.Instance.IsEquipEventItem())
		{
			EventDispatcher.Instance.FireEvent(false, "EVENT_AddCenterMsg", "#MSG_USE_EVENT_ITEM");
			MessagePopup.SimpleMsg("#MSG_USE_EVENT_ITEM", true);
			return;
		}

		if (ItemInventory.Instance.IsFull())
		{
			MessagePopup.SimpleMsg("#MSG_BECAUSE_OF_INVENFULL", true);
			return;
		}

		// Successive runs are allowed only on levels already cleared: ChatLevel must be at least
		// the chosen limit.
		if (GameContext.Options.ChatLevel < GameContext.ClientHandler.BossSpawnLimit)
		{
			MessagePopup.SimpleMsg("#MSG_AFTERCLEARBOSSLEVEL", true);
			return;
		}

		// Holders of ticket 2 get 30 runs on the third button; everyone else gets 20.
		if (GameContext.Options.HasTicket(2))
		{
			MessagePopup.MultiButtonMsg("#MSG_CHECKAUTOFORBOSSMODE", "#BTNNAME_CLOSE", "#ANSWER_5_TIMES", "#ANSWER_10_TIMES", "#ANSWER_30_TIMES", OnAskSoHardResult);
		}
		else
		{
			MessagePopup.MultiButtonMsg("#MSG_CHECKAUTOFORBOSSMODE", "#BTNNAME_CLOSE", "#ANSWER_5_TIMES", "#ANSWER_10_TIMES", "#ANSWER_20_TIMES", OnAskSoHardResult);
		}
	}

	/// <summary>
	/// Buttons 1–3 ask for 5 keys per run: 25 keys for 5 runs, 50 for 10, and 100 or 150 for 20 or
	/// 30. Any other result, such as the close button, does nothing. The third button checks no-ads
	/// again before its ticket check.
	/// </summary>
	private void OnAskSoHardResult(int result)
	{
		switch (result)
		{
			case 1:
				if (GameContext.Options.KeyCount < 25)
				{
					MessagePopup.SimpleMsg("#MSG_NEEDKEY", true);
					return;
				}
				SuccessivePlay(5);
				break;

			case 2:
				if (GameContext.Options.KeyCount < 50)
				{
					MessagePopup.SimpleMsg("#MSG_NEEDKEY", true);
					return;
				}
				SuccessivePlay(10);
				break;

			case 3:
				if (MonetizationManager.Instance.HasNoAds())
				{
					if (GameContext.Options.HasTicket(2))
					{
						if (GameContext.Options.KeyCount < 150)
						{
							MessagePopup.SimpleMsg("#MSG_NEEDKEY", true);
							return;
						}
						SuccessivePlay(30);
					}
					else
					{
						if (GameContext.Options.KeyCount < 100)
						{
							MessagePopup.SimpleMsg("#MSG_NEEDKEY", true);
							return;
						}
						SuccessivePlay(20);
					}
				}
				else
				{
					MessagePopup.SimpleMsg("#MSG_NEEDNOADS", true);
					return;
				}
				break;

			default:
				return;
		}
	}

	private void SuccessivePlay(int count)
	{
		UiPanel.Show("LoadingPanel");

		MessageDef.Send_Msg_C_PlayBossMode sendClass = new MessageDef.Send_Msg_C_PlayBossMode();
		sendClass.type = 3;
		sendClass.key = GameContext.Options.KeyCount;
		sendClass.try_level = GameContext.ClientHandler.BossSpawnLimit;
		sendClass.gold = GameContext.Options.CoinCount;

		if (1f < BuffManager.DropRate.SpeedMultiplier)
		{
			sendClass.buff = 1;
		}
		else
		{
			sendClass.buff = 0;
		}

		GameContext.LoginNetwork.Send(sendClass);
		// The run count goes only to AutoPlayManager, after the type 3 request is sent.
		AutoPlayManager.Instance.PlayBoss(count);

		GameContext.Options.LastBossModeLevel = GameContext.ClientHandler.BossSpawnLimit;
		GameContext.Options.SaveLastInfo();

		SoundManager.Instance.PlaySND("PlayButton", 0f);

		this.Hide();
	}

	private void UpdateState()
	{
		// The clear-level text is empty while ChatLevel is 0.
		if (0 < GameContext.Options.ChatLevel)
		{
			CountLabel.text = string.Format(GameContext.GetLocalizeString("#BOSSPANEL_CLEARLEVEL"), GameContext.Options.ChatLevel);
		}
		else
		{
			CountLabel.text = string.Empty;
		}

		LevelLabel.text = GameContext.ClientHandler.BossSpawnLimit.ToString("#0");

		// A level above the cleared one shows the lock and hides the boss model; otherwise the
		// model is built for that level first.
		if (GameContext.Options.ChatLevel < GameContext.ClientHandler.BossSpawnLimit)
		{
			LockedRoot.gameObject.SetActive(true);
			BossView.gameObject.SetActive(false);
		}
		else
		{
			BossView.BuildBoss(GameContext.ClientHandler.BossSpawnLimit);
			BossView.gameObject.SetActive(true);
			LockedRoot.gameObject.SetActive(false);
		}

		System.TimeSpan span = System.TimeSpan.FromSeconds(GameDataTables.Instance.GetBossLimitTime(GameContext.ClientHandler.BossSpawnLimit));
		// Shown as mm:ss from the table's seconds. Example: 125 s reads 02:05. TimeSpan.Minutes
		// drops whole hours, so 3700 s reads 01:40.
		TimerLabel.text = span.Minutes.ToString("#00") + ":" + span.Seconds.ToString("#00");

		BuffLabel.text = BuffManager.DropRate.GetBuffString();

		// SlotObjects needs at least five entries, one per auto-sell grade.
		for (int i = 0; i < 5; ++i)
		{
			SlotObjects[i].SetActive(GameContext.Options.AutoSellFlags.Get(i));
		}
	}

	private class PressRepeater
	{
		/// <summary>
		/// Zero means no press has started since the last Reset.
		/// </summary>
		private float pressStartTime;
		private float lastPressTime;
		public PressCallback pressAction;

		public void Run()
		{
			if (pressAction != null)
			{
				pressAction();
			}
		}

		/// <summary>
		/// Returns 0 until 0.2 s have passed since the last nonzero return. After that, the step
		/// grows by 3 for each whole second held, because the cast truncates the elapsed time
		/// before the multiply. Example: held 0.5 s gives 1, held 1.2 s gives 1 + 1·3 = 4, held 2.4
		/// s gives 7. Since lastPressTime starts at 0, the first press after Reset counts at once.
		/// </summary>
		public int GetPressCnt()
		{
			if (0.2f <= Time.time - lastPressTime)
			{
				lastPressTime = Time.time;
				if (pressStartTime == 0f)
				{
					pressStartTime = Time.time;
				}
				return 1 + (int)(Time.time - pressStartTime) * 3;
			}
			return 0;
		}

		public void Reset()
		{
			pressStartTime = 0f;
			lastPressTime = 0f;
			pressAction = null;
		}

		public delegate void PressCallback();
	}
}
