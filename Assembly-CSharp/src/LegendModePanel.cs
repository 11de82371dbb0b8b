/*
 * Drives the legend dungeon selection panel. The player picks a difficulty step with the left and
 * right arrows or by clicking a step object, and the choice is kept in
 * GameContext.ClientHandler.RoomKindProperty, which the arrow, play and display methods read.
 * UpdateState redraws the labels and sub-panels from that value whenever the panel is enabled or
 * the step changes. Each play button runs a chain of gate checks in order and stops at the first
 * failure with a popup. If every check passes, a yes/no popup opens; its callback, sometimes after
 * an ad, sends a Send_Msg_C_PlayLegendMode request and hides the panel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;

public class LegendModePanel : UiPanel
{
    public UILabel FirstValueLabel;
    public UILabel SecondValueLabel;
    public UILabel TitleLabel;
    public UILabel DescriptionLabel;
	public GameObject FirstPanel;
	public GameObject SecondPanel;
	public GameObject ThirdPanel;
	public UILabel ThirdValueLabel;
	public UISprite AccentBar;
	
	/// <summary>
	/// Holds the most recent touch positions, at most three, with Width holding x and Height
	/// holding y; CheckAntiM compares each new touch against them.
	/// </summary>
	List<Dimensions> TouchArr = new List<Dimensions>();
	/// <summary>
	/// Counts CheckAntiM calls since the last clear event; position matching starts only once this
	/// exceeds 3.
	/// </summary>
	int TouchCnt = 0;
	/// <summary>
	/// A sticky flag: once set, CheckAntiM returns true on every call until OnNotifyClearAntiMacro
	/// resets it.
	/// </summary>
	bool bClearCheckTouch = false;
	
	private void Start()
    {
        // These labels show the same amounts the gates check: 250000 gold and 20 keys in
        // CheckPlay, and 5 legend keys in OnClickSecretPlayBtn. A change to one side needs the
        // matching change on the other.
        FirstValueLabel.Text = 250000.ToString("#,0");
        SecondValueLabel.Text = 20.ToString("#,0");
		ThirdValueLabel.Text = 5.ToString("#,0");
    }

	void Update()
	{
		// Escape is handled the same way as the close button.
		if (IsEscape())
		{
			OnClickCloseBtn();
		}
	}

	public void OnClickCloseBtn()
	{
		SoundManager.Instance.PlaySND("ButtonClick", 0f);
		UiPanel.Show("PadPanel");
		Back();
		this.Hide();
	}

	/// <summary>
	/// A fixed-step shortcut for STEP_1 with its chest requirement hard-coded as 36, where
	/// OnClickStep reads the requirement from GetNeedHuntLevel. OnClickMid and OnClickHigh follow
	/// the same pattern with 46 and 56.
	/// </summary>
	public void OnClickLow () {
		SoundManager.Instance.PlaySND("ButtonClick", 0f);
		
		if(GameContext.Options.RewardStage < 80) 
		{
			MessagePopup.SimpleMsg("#MSG_LEGENDDUNGEONLEVEL_LEVEL", true);
			return;
		}
		
		// The step is stored before the chest check, so it stays selected even when that check
		// fails and the method returns.
		GameContext.ClientHandler.RoomKindProperty = StageController.Difficulty.STEP_1; 
		
		if(GameContext.Options.ChestCount < 36) { 
			MessagePopup.SimpleMsg("#MSG_AFTERDUNGEONCLEAR", true);
			return;
		}
		
		if(CheckPlay() == false) return;
		MessagePopup.SimpleYesNoMsg("#MSG_CHECKLOWLEGENDMODE"
		, new MessagePopup.ChoiceCallback(OnAskResult));
	}
	
	public void OnClickMid () {
		SoundManager.Instance.PlaySND("ButtonClick", 0f);
		
		if(GameContext.Options.RewardStage < 80) 
		{
			MessagePopup.SimpleMsg("#MSG_LEGENDDUNGEONLEVEL_LEVEL", true);
			return;
		}
		
		GameContext.ClientHandler.RoomKindProperty = StageController.Difficulty.STEP_2; 
		
		if(GameContext.Options.ChestCount < 46) { 
			MessagePopup.SimpleMsg("#MSG_AFTERDUNGEONCLEAR", true);
			return;
		}
		
		if(CheckPlay() == false) return;
		MessagePopup.SimpleYesNoMsg("#MSG_CHECKMIDLEGENDMODE"
		, new MessagePopup.ChoiceCallback(OnAskResult));
	}

	public void OnClickHigh() {
		SoundManager.Instance.PlaySND("ButtonClick", 0f);
		
		if(GameContext.Options.RewardStage < 80) 
		{
			MessagePopup.SimpleMsg("#MSG_LEGENDDUNGEONLEVEL_LEVEL", true);
			return;
		}
		
		GameContext.ClientHandler.RoomKindProperty = StageController.Difficulty.STEP_3; 
		
		if(GameContext.Options.ChestCount < 56) { 
			MessagePopup.SimpleMsg("#MSG_AFTERDUNGEONCLEAR", true);
			return;
		}
		
		if(CheckPlay() == false) return;
		MessagePopup.SimpleYesNoMsg("#MSG_CHECKHIGHLEGENDMODE"
		, new MessagePopup.ChoiceCallback(OnAskResult));
	}

	/// <summary>
	/// The clicked object's name, not a component, picks the step.
	/// </summary>
	public void OnClickStep(GameObject go)
	{
		SoundManager.Instance.PlaySND("ButtonClick", 0f);

		if(GameContext.Options.RewardStage < 80)
		{
			MessagePopup.SimpleMsg("#MSG_LEGENDDUNGEONLEVEL_LEVEL", true);
			return;
		}

		// Only the listed names select a step; any other name returns at the final else without
		// changing the selection, after the sound and the RewardStage check have already run.
		if(go.name.CompareTo("Step1") == 0) GameContext.ClientHandler.RoomKindProperty = StageController.Difficulty.STEP_1;
		else if(go.name.CompareTo("Step2") == 0) GameContext.ClientHandler.RoomKindProperty = StageController.Difficulty.STEP_2;
		else if(go.name.CompareTo("Step3") == 0) GameContext.ClientHandler.RoomKindProperty = StageController.Difficulty.STEP_3;
		else if(go.name.CompareTo("Step4") == 0) GameContext.ClientHandler.RoomKindProperty = StageController.Difficulty.STEP_4;
		else if(go.name.CompareTo("Step5") == 0) GameContext.ClientHandler.RoomKindProperty = StageController.Difficulty.STEP_5;
		else if(go.name.CompareTo("Step6") == 0) GameContext.ClientHandler.RoomKindProperty = StageController.Difficulty.STEP_6;
		else if(go.name.CompareTo("StepSecretRoom") == 0) GameContext.ClientHandler.RoomKindProperty = StageController.Difficulty.STEP_SECRETROOM;
		else return;

		// The required ChestCount comes from GetNeedHuntLevel for each step. The confirm key is
		// built by appending the step's integer value to #MSG_CHECKLEGENDMODE_STEP_.
		if(GameContext.Options.ChestCount < GameDataTables.Instance.GetNeedHuntLevel(GameContext.ClientHandler.RoomKindProperty))
		{
			MessagePopup.SimpleMsg("#MSG_AFTERDUNGEONCLEAR", true);
			return;
		}
		if(CheckPlay() == false) return;
		MessagePopup.SimpleYesNoMsg("#MSG_CHECKLEGENDMODE_STEP_" + (int)GameContext.ClientHandler.RoomKindProperty
		, new MessagePopup.ChoiceCallback(OnAskResult));
	}
	
	/// <summary>
	/// Plays the step that is already selected rather than choosing one. Because the first failing
	/// gate shows its popup and returns, the gate order decides which message the player sees when
	/// several checks fail.
	/// </summary>
	public void OnClickPlayBtn () {
		SoundManager.Instance.PlaySND("ButtonClick", 0f);

		if(ItemInventory.Instance.IsEquipTestItem())
		{
			// The message goes out both as a centre notice through the event dispatcher and as a
			// popup.
			EventDispatcher.Instance.FireEvent(false, "EVENT_AddCenterMsg", (object)"#MSG_USE_TEST_ITEM");
			MessagePopup.SimpleMsg("#MSG_USE_TEST_ITEM", true);
			return;
		}
		if(ItemInventory.Instance.IsEquipEventItem())
		{
			EventDispatcher.Instance.FireEvent(false, "EVENT_AddCenterMsg", (object)"#MSG_USE_EVENT_ITEM");
			MessagePopup.SimpleMsg("#MSG_USE_EVENT_ITEM", true);
			return;
		}
		
		if(GameContext.Options.RewardStage < 80) 
		{
			MessagePopup.SimpleMsg("#MSG_LEGENDDUNGEONLEVEL_LEVEL", true);
			return;
		}
		
		// Values outside 1 to 6 return silently with no popup; the secret room is played from its
		// own button.
		if(1 > (int)GameContext.ClientHandler.RoomKindProperty || (int)GameContext.ClientHandler.RoomKindProperty > 6) return;
		
		if(GameContext.Options.ChestCount < GameDataTables.Instance.GetNeedHuntLevel( GameContext.ClientHandler.RoomKindProperty) )
		{
			MessagePopup.SimpleMsg("#MSG_AFTERDUNGEONCLEAR", true);
			return;
		}
		if(CheckPlay() == false) return;
		MessagePopup.SimpleYesNoMsg("#MSG_CHECKLEGENDMODE_STEP_" + (int)GameContext.ClientHandler.RoomKindProperty
		, new MessagePopup.ChoiceCallback(OnAskResult));
	}

	/// <summary>
	/// Repeat play also requires HasNoAds. Its confirm goes to OnAskEventMsgResult, which starts
	/// auto play and skips the ad step that OnAskResult runs.
	/// </summary>
	public void OnClickRepeatPlayBtn () {
		SoundManager.Instance.PlaySND("ButtonClick", 0f);

		if(ItemInventory.Instance.IsEquipTestItem())
		{
			EventDispatcher.Instance.FireEvent(false, "EVENT_AddCenterMsg", (object)"#MSG_USE_TEST_ITEM");
			MessagePopup.SimpleMsg("#MSG_USE_TEST_ITEM", true);
			return;
		}
		if(ItemInventory.Instance.IsEquipEventItem())
		{
			EventDispatcher.Instance.FireEvent(false, "EVENT_AddCenterMsg", (object)"#MSG_USE_EVENT_ITEM");
			MessagePopup.SimpleMsg("#MSG_USE_EVENT_ITEM", true);
			return;
		}
		if(!MonetizationManager.Instance.HasNoAds())
		{
			MessagePopup.SimpleMsg("#MSG_NEEDNOADS", true);
			return;
		}
		
		if(GameContext.Options.RewardStage < 80) 
		{
			MessagePopup.SimpleMsg("#MSG_LEGENDDUNGEONLEVEL_LEVEL", true);
			return;
		}

		// Rejects the secret room explicitly before the 1 to 6 range check.
		if(GameContext.ClientHandler.RoomKindProperty == StageController.Difficulty.STEP_SECRETROOM) return;
		
		if(1 > (int)GameContext.ClientHandler.RoomKindProperty || (int)GameContext.ClientHandler.RoomKindProperty > 6) return;
		
		if(GameContext.Options.ChestCount < GameDataTables.Instance.GetNeedHuntLevel( GameContext.ClientHandler.RoomKindProperty) )
		{
			MessagePopup.SimpleMsg("#MSG_AFTERDUNGEONCLEAR", true);
			return;
		}
		if(CheckPlay() == false) return;
		// The localized text is formatted here, with the step number as argument {0} and 10 as
		// {1}, so the popup variant that skips localization is used.
		MessagePopup.SimpleYesNoMsgWithoutLocalize(string.Format(GameContext.GetLocalizeString("#MSG_CHECKREPEATPLAYFORLEGENDDUNGEON"), (int)GameContext.ClientHandler.RoomKindProperty, 10)
		, new MessagePopup.ChoiceCallback(OnAskEventMsgResult));
	}
	
	/// <summary>
	/// Checks inventory space, at least 5 legend keys and the anti-macro flag directly instead of
	/// calling CheckPlay. As a result, the 20-key and 250000-gold requirements do not apply to the
	/// secret room.
	/// </summary>
	public void OnClickSecretPlayBtn () {
		SoundManager.Instance.PlaySND("ButtonClick", 0f);

		if(ItemInventory.Instance.IsEquipTestItem())
		{
			EventDispatcher.Instance.FireEvent(false, "EVENT_AddCenterMsg", (object)"#MSG_USE_TEST_ITEM");
			MessagePopup.SimpleMsg("#MSG_USE_TEST_ITEM", true);
			return;
		}
		if(ItemInventory.Instance.IsEquipEventItem())
		{
			EventDispatcher.Instance.FireEvent(false, "EVENT_AddCenterMsg", (object)"#MSG_USE_EVENT_ITEM");
			MessagePopup.SimpleMsg("#MSG_USE_EVENT_ITEM", true);
			return;
		}
		
		if(GameContext.Options.RewardStage < 80) 
		{
			MessagePopup.SimpleMsg("#MSG_LEGENDDUNGEONLEVEL_LEVEL", true);
			return;
		}
		
		// Does nothing unless the secret room is the selected step.
		if(GameContext.ClientHandler.RoomKindProperty != StageController.Difficulty.STEP_SECRETROOM) return;
		
		if(ItemInventory.Instance.IsFull())
		{
			MessagePopup.SimpleMsg("#MSG_BECAUSE_OF_INVENFULL", true);
			return;
		}
		
		if(GameContext.Options.LegendKeyCount < 5) {
			MessagePopup.SimpleMsg("#MSG_NEEDSECRETKEY", true);
			return;
		}
		
		if(CheckAntiM())
		{
			UiPanel.Show("AntiMacroPanel");
			return;
		}
		MessagePopup.SimpleYesNoMsg("#MSG_CHECKLEGENDMODE_STEP_SECRETROOM"
		, new MessagePopup.ChoiceCallback(OnAskSecretResult));
	}

    /// <summary>
    /// Only result 1 counts as yes; any other value leaves the panel as it is.
    /// </summary>
    void OnAskResult(int result)
    {
        if (1 == result)
        {
            // PlayGame runs later from _OnClickPlayBtnAdResult, once CheckShowAd reports back, not
            // here.
            MonetizationManager.Instance.CheckShowAd(new Action<ShowResult>(_OnClickPlayBtnAdResult), 2);
        }
    }

    void OnAskEventMsgResult(int result)
    {
        if (1 == result)
        {
            AutoPlayManager.Instance.PlayLegend();
            PlayGame();
        }
    }

    void OnAskSecretResult(int result)
    {
        if (1 == result)
        {
            PlaySecretRoom();
        }
    }

    /// <summary>
    /// Finished, Failed and Skipped all start the game, so a failed or skipped ad still lets the
    /// player in.
    /// </summary>
    void _OnClickPlayBtnAdResult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
            case ShowResult.Failed:
            case ShowResult.Skipped:
                {
                    PlayGame();
                }
                break;
        }
    }
    
    /// <summary>
    /// Sends the selected step together with the player's current keys, gold and legend keys,
    /// showing LoadingPanel first and hiding this panel last.
    /// </summary>
    void PlayGame()
	{
		UiPanel.Show("LoadingPanel");
		MessageDef.Send_Msg_C_PlayLegendMode msg = new MessageDef.Send_Msg_C_PlayLegendMode();
		msg.try_level = (int)GameContext.ClientHandler.RoomKindProperty;
		msg.key = GameContext.Options.KeyCount;
		msg.gold = GameContext.Options.CoinCount;
		msg.legend_key = GameContext.Options.LegendKeyCount;
        // Reports 1 only when the speed buff rate is above 1.0.
        msg.buff = (BuffManager.DropRate.SpeedMultiplier <= 1.0f) ? (0) : (1);

		GameContext.LoginNetwork.Send(msg);

		SoundManager.Instance.PlaySND("PlayButton", 0f);
		this.Hide();
	}

	/// <summary>
	/// Fills and sends the same message fields as PlayGame; the secret room differs only in the
	/// step value carried by try_level.
	/// </summary>
	void PlaySecretRoom()
	{
		UiPanel.Show("LoadingPanel");
		MessageDef.Send_Msg_C_PlayLegendMode msg = new MessageDef.Send_Msg_C_PlayLegendMode();
		msg.try_level = (int)GameContext.ClientHandler.RoomKindProperty;
		msg.key = GameContext.Options.KeyCount;
		msg.gold = GameContext.Options.CoinCount;
		msg.legend_key = GameContext.Options.LegendKeyCount;
        msg.buff = (BuffManager.DropRate.SpeedMultiplier <= 1.0f) ? (0) : (1);

		GameContext.LoginNetwork.Send(msg);

		SoundManager.Instance.PlaySND("PlayButton", 0f);
		this.Hide();
	}
	
	/// <summary>
	/// The shared gate for numbered steps: inventory space, at least 20 keys, at least 250000 gold,
	/// then the anti-macro check. It returns false right after the first failing popup.
	/// </summary>
	bool CheckPlay() {
		if(ItemInventory.Instance.IsFull())
		{
			MessagePopup.SimpleMsg("#MSG_BECAUSE_OF_INVENFULL", true);
			return false;
		}
		if(GameContext.Options.KeyCount < 20) {
			MessagePopup.SimpleMsg("#MSG_NEEDKEY", true);
			return false;
		}
		if(GameContext.Options.CoinCount < 250000L) {
			MessagePopup.SimpleMsg("#MSG_CHECK_GOLD", true);
			return false;
		}
        // This runs last, so CheckAntiM records a tap only after the other checks have passed.
        if (CheckAntiM())
        {
            UiPanel.Show("AntiMacroPanel");
            return false;
        }
		
		return true;
	}
	
	/// <summary>
	/// Steps below 6 advance freely. From 6, it moves to 7 only when ChestCount meets the STEP_6
	/// requirement; at 7 or above, nothing happens.
	/// </summary>
	public void OnClickRightBtn()
	{
		SoundManager.Instance.PlaySND("ButtonClick", 0f);
        if ((int)GameContext.ClientHandler.RoomKindProperty < 6)
        {
            GameContext.ClientHandler.RoomKindProperty++;
            UpdateState();
        }
        else if ((int)GameContext.ClientHandler.RoomKindProperty < 7)
        {
            if (GameDataTables.Instance.GetNeedHuntLevel( StageController.Difficulty.STEP_6) <= GameContext.Options.ChestCount)
            {
                GameContext.ClientHandler.RoomKindProperty++;
                UpdateState();
            }
        }
	}
	
	public void OnClickLeftBtn()
	{
		SoundManager.Instance.PlaySND("ButtonClick", 0f);
        // Stops at 1, so this button never lowers the value below 1.
        if (1 < (int)GameContext.ClientHandler.RoomKindProperty)
        {
            GameContext.ClientHandler.RoomKindProperty--;
            UpdateState();
        }
	}
	
	void OnDisable()
	{
        EventDispatcher.Instance.RemoveListener("EVENT_NotifyClearAntiMacro", new VoidCallback(OnNotifyClearAntiMacro));
	}
	
	void OnEnable() { 
		// The clear listener is added on enable and removed in OnDisable.
		EventDispatcher.Instance.AddListener("EVENT_NotifyClearAntiMacro", new VoidCallback(OnNotifyClearAntiMacro));
		// Redraws on every enable so the panel matches a step selected elsewhere.
		UpdateState();
	}

	/// <summary>
	/// The first two panels show for numbered steps, and the third shows only for the secret room.
	/// A value matching no case leaves the panels in the numbered-step layout.
	/// </summary>
	void UpdateState() {

		string lbName = string.Empty;
		string lbDescName = string.Empty;
		
		FirstPanel.SetActive(true);
		SecondPanel.SetActive(true);
		ThirdPanel.SetActive(false);
		
		// The accent colour is reset before the switch, so the orange secret-room tint does not
		// carry over to a numbered step.
		AccentBar.Tint = new Color(1.0f,1.0f,1.0f,0.94f);
		switch(GameContext.ClientHandler.RoomKindProperty) {
		case StageController.Difficulty.STEP_1:
			lbName = "#LEGENDMODE_STEP_1";
			lbDescName = "#LEGENDDUNGEONPANEL_STEP_1_DESC";
			break;
		case StageController.Difficulty.STEP_2:
			lbName = "#LEGENDMODE_STEP_2";
			lbDescName = "#LEGENDDUNGEONPANEL_STEP_2_DESC";
			break;
		case StageController.Difficulty.STEP_3:
			lbName = "#LEGENDMODE_STEP_3";
			lbDescName = "#LEGENDDUNGEONPANEL_STEP_3_DESC";
			break;
		case StageController.Difficulty.STEP_4:
			lbName = "#LEGENDMODE_STEP_4";
			lbDescName = "#LEGENDDUNGEONPANEL_STEP_4_DESC";
			break;
		case StageController.Difficulty.STEP_5:
			lbName = "#LEGENDMODE_STEP_5";
			lbDescName = "#LEGENDDUNGEONPANEL_STEP_5_DESC";
			break;
		case StageController.Difficulty.STEP_6:
			lbName = "#LEGENDMODE_STEP_6";
			lbDescName = "#LEGENDDUNGEONPANEL_STEP_6_DESC";
			break;
		case StageController.Difficulty.STEP_SECRETROOM:
			lbName = "#LEGENDMODE_STEP_SECRETROOM";
			lbDescName = "#LEGENDDUNGEONPANEL_STEP_SECRETROOM_DESC";
			FirstPanel.SetActive(false);
			SecondPanel.SetActive(false);
			ThirdPanel.SetActive(true);
			break;
		}
		
		// Both the UILocalize key and the displayed text are set, so the label's key agrees with
		// the text shown.
		TitleLabel.GetComponent<UILocalize>().key = lbName;
		DescriptionLabel.GetComponent<UILocalize>().key = lbDescName;
		TitleLabel.Text = GameContext.GetLocalizeString(lbName);
		DescriptionLabel.Text = GameContext.GetLocalizeString(lbDescName);
		
		if(StageController.Difficulty.STEP_SECRETROOM == GameContext.ClientHandler.RoomKindProperty) 
		{
			TitleLabel.Tint = new Color(1.0f,0.31f,0f);
			AccentBar.Tint = new Color(1.0f,0.31f,0f,0.94f);
		}
		else { TitleLabel.Tint = GameDataTables.TanColor; }
	}
	
	/// <summary>
	/// Clears the flag, the counter and the stored positions, so matching starts over.
	/// </summary>
	void OnNotifyClearAntiMacro() { bClearCheckTouch = false; TouchCnt = 0; TouchArr.Clear(); }
	/// <summary>
	/// From the fourth call on, a touch at the same x and y as one of the last three stored
	/// positions sets the sticky flag and returns true. Example: taps at A, B, C, then A again; on
	/// the fourth call TouchCnt is 4, A is found in [A, B, C], and the method returns true.
	/// </summary>
	bool CheckAntiM()
	{
		if(bClearCheckTouch) 
		{	
			return true; 
		}
		
		UICamera.MouseOrTouch mt = UICamera.currentTouch;
		TouchCnt++;
		
		if(TouchCnt > 3) {
			for(int i = 0; i < TouchArr.Count; ++i)
			{
				// Uses exact float equality, so only a touch at the identical position matches.
				if(TouchArr[i].Width == mt.pos.x && TouchArr[i].Height == mt.pos.y)
				{
					// On a match, the position is not stored and the flag stays set for later
					// calls.
					bClearCheckTouch = true;
					return true;
				}
			}
		}
		
		Dimensions td = new Dimensions();
		td.Width = mt.pos.x; td.Height = mt.pos.y;
		TouchArr.Add(td);
		// Keeps only the three most recent positions by dropping the oldest first.
		while(TouchArr.Count > 3)
		{
			TouchArr.RemoveAt(0);
		}

		return false;
	}
}
