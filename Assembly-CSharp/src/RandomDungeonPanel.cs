using System.Collections;
using UnityEngine;

/// <summary>
/// 랜덤 던전 패널 클래스
/// </summary>
public class RandomDungeonPanel : UiPanel
{
	/// <summary>
	/// mode off game object
	/// </summary>
	public GameObject ModeOffObject;
	/// <summary>
	/// mode on game object
	/// </summary>
	public GameObject ModeOnObject;
	/// <summary>
	/// cool time label
	/// </summary>
	public UILabel CooldownLabel;
	/// <summary>
	/// play count label
	/// </summary>
	public UILabel DungeonButtonLabel;
	/// <summary>
	/// Required gem
	/// </summary>
	const int RequiredGem = 1000;

	/// <summary>
	/// Select Mod Result
	/// </summary>
	/// <param name="p_drill"></param>
	void OnAskSelectModResult(int p_drill)
	{
		if (p_drill == 1)
		{
			if (GameContext.Options.GemBalance < RequiredGem)
			{
				// 보유 젬가 모자라요.
				MessagePopup.SimpleMsg("#MSG_CHECK_GEM", true);
				return;
			}

			// ShowWindow LoadingPanel
			UiPanel.Show("LoadingPanel");

			// SendMessage
			MessageDef.Send_Msg_C_PlayRandomDungeon sendMsg = new MessageDef.Send_Msg_C_PlayRandomDungeon();
			// Type 2 marks the gem-paid entry; the gold-and-key entry sends type 1.
			sendMsg.type = 2;
			// Reads the mode stored by OnClickSelectModBtn before it opened this confirmation.
			sendMsg.mode_type = (int)selectedEventKind;// 던전 타입 결정 
			sendMsg.gold = GameContext.Options.CoinCount;
			sendMsg.key = GameContext.Options.KeyCount;
			sendMsg.gem = GameContext.Options.GemBalance;
			// The flag is 1 only when the drop rate is strictly above 1.
			sendMsg.buff = 1f < BuffManager.DropRate.SpeedMultiplier ? 1 : 0;
			GameContext.LoginNetwork.Send(sendMsg);

			// Button Play Sound
			SoundManager.Instance.PlaySND("PlayButton", 0f);

			// Close Window
			this.Hide();
		}
	}

	bool isModeOn = false;

	StageController.EventKind selectedEventKind = StageController.EventKind.Defense;

	/// <summary>
	/// 모드 버튼 클릭
	/// </summary>
	public void OnClickModBtn()
	{
		SoundManager.Instance.PlaySND("ButtonClick", 0f);

		isModeOn = !isModeOn;
		UpdateState();
	}

	/// <summary>
	/// 닫기 버튼 클릭
	/// </summary>
	public void OnClickCloseBtn()
	{
		SoundManager.Instance.PlaySND("ButtonClick", 0f);

		// go to PadPanel
		UiPanel.Show("PadPanel");

		// close window
		Back();
		this.Hide();
	}

	void OnEnable()
	{
		// The panel always reopens with the mode view off.
		isModeOn = false;
		// Started by name, and started again each time the panel is enabled. It loops until
		// stopped and refreshes every 3 seconds.
		StartCoroutine("CoUpdate");
		UpdateState();
	}

	/// <summary>
	/// 쿨타임 표시 갱신
	/// </summary>
	private IEnumerator CoUpdate()
	{
		long now;

		while (true)
		{
			// check time
			now = GameContext.Options.ArenaPoints + 18000 - GameContext.UniversalTimeToUnixTimeStamp();
			if (now > 0)
				CooldownLabel.Text = GameContext.GetLocalizeString("#RANDOMDUNGEON_COOLTIME_REMAIN") + " "
					+ (now / 3600).ToString(" #0:") + (now % 3600 / 60).ToString("00");
			else
				CooldownLabel.Text = GameContext.GetLocalizeString("#RANDOMDUNGEON_COOLTIMEOFF");

			// wait 3 second
			yield return new WaitForSeconds(3.0f);
		}
	}

	/// <summary>
	/// ESC 처리
	/// </summary>
	void Update()
	{
		if (IsEscape() == true)
			OnClickCloseBtn();
	}

	/// <summary>
	/// 모드 선택 버튼 클릭
	/// </summary>
	/// <param name="p_btn"></param>
	public void OnClickSelectModBtn(GameObject p_btn)
	{
		SoundManager.Instance.PlaySND("ButtonClick", 0f);

		// 레벨 안 되면 경고 메세지
		if (GameContext.Options.RewardStage < 300)
		{
			EventDispatcher.Instance.FireEvent(true, "EVENT_AddCenterMsg", "#MSG_RANDONDUNGEON_PLAYERLEVEL");
			return;
		}

		// 새 업데이트 : 이벤트 테스트 아이템을 사용중일 땐 이벤트 진입 안됨.
		if (ItemInventory.Instance.IsEquipTestItem() == true)
		{
			EventDispatcher.Instance.FireEvent(false, "EVENT_AddCenterMsg", "#MSG_USE_TEST_ITEM");
			MessagePopup.SimpleMsg("#MSG_USE_TEST_ITEM", true);
			return;
		}

		if (ItemInventory.Instance.IsEquipEventItem() == true)
		{
			EventDispatcher.Instance.FireEvent(false, "EVENT_AddCenterMsg", "#MSG_USE_EVENT_ITEM");
			MessagePopup.SimpleMsg("#MSG_USE_EVENT_ITEM", true);
			return;
		}

		// 인벤 꽉참
		if (ItemInventory.Instance.IsFull() == true)
		{
			MessagePopup.SimpleMsg("#MSG_BECAUSE_OF_INVENFULL", true);
			return;
		}

		ForwardingFacade tmpInfo = GameContext.Options.GetDateContentsInfo(5);
		// The gem path is blocked only when today's recorded count is already 3 or more. A record
		// from an earlier day, or no record at all, lets the player through.
		if (tmpInfo != null && false == GameDataTables.Instance.IsOverDay(tmpInfo.LongValue, 1)
			&& 3 <= tmpInfo.IntValue)
		{
			EventDispatcher.Instance.FireEvent(false, "EVENT_AddCenterMsg", "#MSG_ICEDUNGEON_FULL_PLAY_CNT");
			return;
		}

		// ask
		string msgCat = string.Empty;
		if (string.Compare(p_btn.name, "Defense") == 0)
		{
			selectedEventKind = StageController.EventKind.Defense;
			msgCat = @"[ffb400]" + GameContext.GetLocalizeString("#RANDOMDUNGEON_MODNAME_DEFENSE") + @"[-]" + "\n";
		}
		else if (string.Compare(p_btn.name, "Halloween") == 0)
		{
			selectedEventKind = StageController.EventKind.Halloween;
			msgCat = @"[ffb400]" + GameContext.GetLocalizeString("#RANDOMDUNGEON_MODNAME_HALLOWEEN") + @"[-]" + "\n";
		}
		else
		{
			// An unrecognised button name opens no popup and leaves the previously selected mode
			// unchanged.
			return;
		}
		MessagePopup.SimpleYesNoMsgWithoutLocalize(msgCat + GameContext.GetLocalizeString("#MSG_ASK_ITEMMAKER"), OnAskSelectModResult);
	}

	/// <summary>
	/// 플레이 버튼 클릭
	/// </summary>
	public void OnClickPlayBtn()
	{
		SoundManager.Instance.PlaySND("ButtonClick", 0f);

		// 레벨 안 되면 경고 메세지
		if (GameContext.Options.RewardStage < 300)
		{
			EventDispatcher.Instance.FireEvent(true, "EVENT_AddCenterMsg", "#MSG_RANDONDUNGEON_PLAYERLEVEL");
			return;
		}

		// 새 업데이트 : 이벤트 테스트 아이템을 사용중일 땐 이벤트 진입 안됨.
		if (ItemInventory.Instance.IsEquipTestItem() == true)
		{
			EventDispatcher.Instance.FireEvent(false, "EVENT_AddCenterMsg", "#MSG_USE_TEST_ITEM");
			MessagePopup.SimpleMsg("#MSG_USE_TEST_ITEM", true);
			return;
		}

		if (ItemInventory.Instance.IsEquipEventItem() == true)
		{
			EventDispatcher.Instance.FireEvent(false, "EVENT_AddCenterMsg", "#MSG_USE_EVENT_ITEM");
			MessagePopup.SimpleMsg("#MSG_USE_EVENT_ITEM", true);
			return;
		}

		// 인벤 꽉참
		if (ItemInventory.Instance.IsFull() == true)
		{
			MessagePopup.SimpleMsg("#MSG_BECAUSE_OF_INVENFULL", true);
			return;
		}

		// 쿨타임 되었니?
		long now = GameContext.Options.ArenaPoints + 18000 - GameContext.UniversalTimeToUnixTimeStamp();
		if (now > 0)
		{
			EventDispatcher.Instance.FireEvent(false, "EVENT_AddCenterMsg", "#MSG_REMAINTIME");
			return;
		}

		MessagePopup.SimpleYesNoMsg("#MSG_ASK_ITEMMAKER", OnAskResult);
	}

	#region COUPON_OR_MONEY

	// 정보창 갱신.
	void UpdateState()
	{
		if (isModeOn == true)
		{
			ModeOffObject.SetActive(false);
			ModeOnObject.SetActive(true);
		}
		else
		{
			ModeOffObject.SetActive(true);
			ModeOnObject.SetActive(false);
		}

		// 횟수 갱신
		int plays = 0;
		ForwardingFacade tmpInfo = GameContext.Options.GetDateContentsInfo(5);
		if (tmpInfo != null)
		{
			plays = tmpInfo.IntValue;
			// A count stored on a previous day is shown as 0, so the label resets without the
			// stored value being changed.
			if (true == GameDataTables.Instance.IsOverDay(tmpInfo.LongValue, 1))
				plays = 0;

			DungeonButtonLabel.Text = GameContext.GetLocalizeString("#BTNNAME_RANDOMDUNGEON") + string.Format(" ({0}/{1})", plays, 3);
		}
		else
		{
			DungeonButtonLabel.Text = GameContext.GetLocalizeString("#BTNNAME_RANDOMDUNGEON") + string.Format(" ({0}/{1})", 0, 3);
		}
	}

	// 골드와 열쇠로 입장
	void OnAskResult(int p_drill)
	{
		if (p_drill == 1)
		{
			// Both costs, 250000 gold and 20 keys, are checked before the loading panel is shown.
			// A shortfall therefore leaves the panel open.
			if (GameContext.Options.CoinCount < 250000)
			{
				MessagePopup.SimpleMsg("#MSG_CHECK_GOLD", true);
				return;
			}

			if (GameContext.Options.KeyCount < 20)
			{
				MessagePopup.SimpleMsg("#MSG_NEEDKEY", true);
				return;
			}

			// ShowWindow LoadingPanel
			UiPanel.Show("LoadingPanel");

			// random per Mod
			MessageDef.Send_Msg_C_PlayRandomDungeon sendMsg = new MessageDef.Send_Msg_C_PlayRandomDungeon();
			sendMsg.type = 1;
			// The integer overload excludes the upper bound, so this returns 0 or 1, giving each
			// mode an even chance.
			int nRand = UnityEngine.Random.Range(0, 2);
			if (nRand == 0) sendMsg.mode_type = (int)StageController.EventKind.Defense;
			else sendMsg.mode_type = (int)StageController.EventKind.Halloween;
			sendMsg.gold = GameContext.Options.CoinCount;
			sendMsg.key = GameContext.Options.KeyCount;
			sendMsg.gem = GameContext.Options.GemBalance;
			sendMsg.buff = 1f < BuffManager.DropRate.SpeedMultiplier ? 1 : 0;
			GameContext.LoginNetwork.Send(sendMsg);

			// The wait starts locally as soon as the request is sent, without waiting for the
			// server. Only this gold-and-key path sets ArenaPoints; the gem path neither checks nor
			// sets it.
			GameContext.Options.ArenaPoints = GameContext.UniversalTimeToUnixTimeStamp();
			GameContext.Options.GuideStep = 0;

			// Button Play Sound
			SoundManager.Instance.PlaySND("PlayButton", 0f);

			// Close Window
			this.Hide();
		}
	}

	#endregion
}
