using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class CountdownSequence : UiPanel
{
    /// <summary>
    /// Each call passes a new delegate, but C# delegates compare equal when target and method
    /// match, so this still removes the handler added earlier for the same method.
    /// </summary>
    private void RemoveListeners()
    {
        EventDispatcher.Instance.RemoveListener("EVENT_NotifyLoadingStart", OnNotifyLoadingStart);
        EventDispatcher.Instance.RemoveListener("EVENT_NotifyLoadingCompleted", OnNotifyLoadingCompleted);
        EventDispatcher.Instance.RemoveListener("EVENT_NotifyNextWave", OnNotifyNextWave);
        EventDispatcher.Instance.RemoveListener("EVENT_NotifySpawnPlayer", new ValueCallback<object>(OnNotifySpawnPlayer));
        EventDispatcher.Instance.RemoveListener("EVENT_NotifySpawnBoss", new ValueCallback<object>(OnNotifySpawnBoss));        
        EventDispatcher.Instance.RemoveListener("EVENT_NotifyBossDie", OnNotifyBossDie);
        EventDispatcher.Instance.RemoveListener("EVENT_NotifyTimeOverInBossMode", OnNotifyTimeOverInBossMode);
        EventDispatcher.Instance.RemoveListener("EVENT_NotifyEatItem", OnNotifyEatItem);
        EventDispatcher.Instance.RemoveListener("EVENT_UpdateLevel", OnUpdateLevel);

        EventDispatcher.Instance.RemoveListener("EVENT_NotifyUpdateCharacteristic", OnNotifyUpdateCharacteristic);
        EventDispatcher.Instance.RemoveListener("EVENT_NotifyUpdateAutoState", OnNotifyUpdateAutoState);
		EventDispatcher.Instance.RemoveListener("EVENT_StartCount", OnStartCount);
        EventDispatcher.Instance.RemoveListener("EVENT_RankDungeonResult", OnRankDungeonResult);
        EventDispatcher.Instance.RemoveListener("EVENT_HideUI", OnHideUI);
    }

    /// <summary>Same as AskQuitInGameResult.</summary>
    private void OnAskQuestionInHuntResult(int result)
    {
        // A result of 1 is the yes choice: auto play stops, the pad is hidden and the lobby
        // starts.
        if (result == 1)
        {
            AutoPlayManager.Instance.Stop(true);
            UiPanel.Hide("PadPanel");
            EventDispatcher.Instance.FireEvent(false, "EVENT_StartLobbyMode");

            // Leaving a raid also clears the option flag and closes the chat connection.
            if (GameContext.ClientHandler.IsRaidMode())
            {
                GameContext.Options.IsInRaidZone = false;
                GameContext.ChatNetwork.Shutdown();
            }
        }
        else
        {
            // Any other answer resumes the match paused in AskQuitInGame.
            GameContext.ClientHandler.Playing();
        }
    }

    /// <summary>Same as OnClickExitBtn.</summary>
    public void OnNotifyCloseMakeMaterialPanel()
    {
        SoundManager.Instance.PlaySND("ButtonClick", 0f);

        if (GameContext.ClientHandler.IsPlaying() == true)
        {
            AskQuitInGame();
        }
    }

    /// <summary>Same as OnNotifyLoadingStart.</summary>
    private void OnNotifyRepository()
    {
        CenterRoot.SetActive(false);

        HuntIcon.gameObject.SetActive(false);
        StatusLabel.gameObject.SetActive(false);
        HeaderObject.SetActive(false);
        BackdropOne.SetActive(false);
        BackdropTwo.SetActive(false);
        BackdropThree.SetActive(false);

        for (int i = 0; i < LoadingOverlays.Length; ++i)        
        {
            if (LoadingOverlays[i] != null)
            {
                LoadingOverlays[i].SetActive(false);
            }
        }

        BossSpawnPanel.gameObject.SetActive(false);
        DefensePanel.gameObject.SetActive(false);

        // itemIcons owns these objects; they are destroyed and the list cleared on every load so
        // icons never carry over between stages.
        for (int i = 0; i < itemIcons.Count; ++i)
        {
            UnityEngine.Object.Destroy(itemIcons[i]);
        }
        itemIcons.Clear();

        // Also stops a pending CoNextWave, so a wave banner from the previous stage cannot show
        // after loading.
        StopAllCoroutines();
    }

    /// <summary>Same as AskQuit.</summary>
    private void OnNotifyFatigability()
    {
        MessagePopup.SimpleYesNoMsg("#MSG_QUIT", new MessagePopup.ChoiceCallback(OnAskQuitResult));
        GameContext.ClientHandler.Pause();
    }

    private void OnNotifyTimeOverInBossMode()
    {
        StatusLabel.GetComponent<TweenPlayer2>().enabled = false;
    }

    /// <summary>Same as OnClickInvenBtn.</summary>
    public void OnNotifyCompleteGame()
    {
		SoundManager.Instance.PlaySND ("ButtonClick", 0f);
		if (!GameContext.ClientHandler.IsLobbyMode ())
		if (GameContext.ClientHandler.IsPlaying ()) {
			UiPanel.Show ("InventoryPanel");
			UiPanel.Show ("TopBarPanel");
		}
	}

    /// <summary>Same as AskQuitInLegendResult.</summary>
    private void OnAskQuitInLegendResult(int answer)
    {
        if (1 == answer)
        {
            AutoPlayManager.Instance.Stop(true);

            UiPanel.Hide("PadPanel");
            SoundManager.Instance.PlaySND("GameOver", 0f);

            GameContext.ClientHandler.RaidInfo.Evaded = true;
            GameContext.ClientHandler.Result();
        }
        else
            GameContext.ClientHandler.Playing();
    }

    /// <summary>
    /// Returns at once. Any wait is carried by the returned enumerator when it is run as a
    /// coroutine.
    /// </summary>
    private IEnumerator CoNextWave(float fOpenDelaySec)
    {
        return PlayCenterRoutine(fOpenDelaySec);
    }

    /// <summary>Same as Update.</summary>
    private void UpdateHud()
    {
        // 1. 뒤로키
        if( Input.GetKeyUp( KeyCode.Escape ) )
        {
            // The back key acts only while playing and while no loading or random item panel is
            // shown.
            if( GameContext.ClientHandler.IsPlaying() && !UiPanel.IsShow( "LoadingPanel" ) && !UiPanel.IsShow( "LoadingImagePanel" ) && !UiPanel.IsShow( "RandomItemPanel" ) )
            {
                if( UiPanel.IsShow( "MsgPanel" ) == true || UiPanel.IsShow( "InventoryPanel" ) == true || UiPanel.IsShow( "RepositoryPanel" ) == true ||
                    UiPanel.IsShow( "BossPanel" ) == true || UiPanel.IsShow( "HuntPanel" ) == true || UiPanel.IsShow( "OptionPanel" ) == true || UiPanel.IsShow( "ShopPanel" ) == true ||
                    UiPanel.IsShow( "RevivePanel" ) == true || UiPanel.IsShow( "CashShopPanel" ) == true || UiPanel.IsShow( "AbilityPanel" ) == true || UiPanel.IsShow( "LegendDungeonPanel" ) == true ||
                    UiPanel.IsShow( "ClassPanel" ) == true || UiPanel.IsShow( "GuideBookPanel" ) == true || UiPanel.IsShow( "AttendancePanel" ) == true || UiPanel.IsShow( "ItemMakerPanel" ) == true ||
                    UiPanel.IsShow( "RankDungeonPanel" ) == true || UiPanel.IsShow( "RandomDungeonPanel" ) == true )
                {
                    /// 이미 다른 패널이 열려 있으면 나간다.
                    return;
                }

                if( GameContext.ClientHandler.IsLobbyMode() == true )
                {
                    AskQuit();
                }
                else
                {
                    AskQuitInGame();
                }
            }
        }

        // 3. 타이머
        if( GameContext.ClientHandler.IsRankDungeon() == true )
        {
            if( !GameContext.ClientHandler.battleResult.isTimeOver )
            {
                remainingTime = TimeSpan.FromSeconds( (float)GameContext.ClientHandler.battleResult.restTime );

                // bossWarningShown latches, so the red colour, the tween and CoTicTac start only
                // once per run, the first frame restTime is at or below 180 seconds while playing.
                if( !bossWarningShown && GameContext.ClientHandler.battleResult.restTime <= 180.0f && GameContext.ClientHandler.IsPlaying() )
                {
                    bossWarningShown = true;

                    StatusLabel.color = Color.red;
                    StatusLabel.GetComponent< TweenPlayer2 >().enabled = true;
                    StartCoroutine( "CoTicTac" );
                }
            }

            DescriptionLabel.text = MainLabel.text + "\nLv." + GameContext.ClientHandler.playerInfoMgr.level;
        }
        else if( GameContext.ClientHandler.IsHuntMode() == true || GameContext.ClientHandler.IsDefenseMode() == true )
        {
            // Hunt, defense, ice, event and training modes show progressTime counting up, while
            // rank, boss and legend modes show restTime counting down.
            remainingTime = TimeSpan.FromSeconds( (float)GameContext.ClientHandler.battleResult.progressTime );

            if( GameContext.ClientHandler.battleResult.isTimeOver )
            {
                StatusLabel.color = Color.red;
            }
            else
            {
                StatusLabel.color = Color.white;
            }

            // Above 3 the label shows the boss text, from 1 to 3 the wave number, and at 0 it is
            // left unchanged.
            if( 3 < GameContext.ClientHandler.attackMonCount )
            {
                DescriptionLabel.text = MainLabel.text + "\n" + GameContext.GetLocalizeString( "#MODENAME_SUB_BOSS" );
            }
            else if( 0 < GameContext.ClientHandler.attackMonCount )
            {
                DescriptionLabel.text = MainLabel.text + "\n" + GameContext.GetLocalizeString( "#MODENAME_SUB_WAVE" ) + " " + GameContext.ClientHandler.attackMonCount;
            }
        }
        else if( GameContext.ClientHandler.IsIceDungeon() == true )
        {
            remainingTime = TimeSpan.FromSeconds( (float)GameContext.ClientHandler.battleResult.progressTime );

            if( GameContext.ClientHandler.battleResult.isTimeOver )
            {
                StatusLabel.color = Color.red;
            }
            else
            {
                StatusLabel.color = Color.white;
            }

            // The ice dungeon switches to the boss text above 1 instead of above 3.
            if( 1 < GameContext.ClientHandler.attackMonCount )
            {
                DescriptionLabel.text = MainLabel.text + "\n" + GameContext.GetLocalizeString( "#MODENAME_SUB_BOSS" );
            }
            else if( 0 < GameContext.ClientHandler.attackMonCount )
            {
                DescriptionLabel.text = MainLabel.text + "\n" + GameContext.ClientHandler.attackMonCount + GameContext.GetLocalizeString( "#MODENAME_SUB_WAVE" );
            }
        }
        else if( GameContext.ClientHandler.IsBossMode() == true || GameContext.ClientHandler.IsLegendMode() == true )
        {
            // Once time is over, remainingTime is no longer updated, so the timer label keeps the
            // last value it showed.
            if( !GameContext.ClientHandler.battleResult.isTimeOver )
            {
                remainingTime = TimeSpan.FromSeconds( (float)GameContext.ClientHandler.battleResult.restTime );

                // Same one-time warning as the rank dungeon, but at 30 seconds.
                if( !bossWarningShown && GameContext.ClientHandler.battleResult.restTime <= 30.0f && GameContext.ClientHandler.IsPlaying() )
                {
                    bossWarningShown = true;

                    StatusLabel.color = Color.red;
                    StatusLabel.GetComponent< TweenPlayer2 >().enabled = true;
                    StartCoroutine( "CoTicTac" );
                }
            }
        }
        else if( GameContext.ClientHandler.IsEventMode() == true )
        {
            remainingTime = TimeSpan.FromSeconds( (float)GameContext.ClientHandler.battleResult.progressTime );
        }
        else if( GameContext.ClientHandler.IsTrainingGround() == true )
        {
            remainingTime = TimeSpan.FromSeconds( (float)GameContext.ClientHandler.battleResult.progressTime );

            TrainingLabel.text = GameContext.GetLocalizeString( "#RESULTPANEL_PROGRESSTIME" ) + " : " + remainingTime.Hours.ToString( "#00" )
                + ":" + remainingTime.Minutes.ToString( "#00" )
                + ":" + remainingTime.Seconds.ToString( "#00" );

            TrainingLabel.text += "\n" + GameContext.GetLocalizeString( "#RESULTPANEL_DAMAGEPERSEC" ) + " : ";

            // Guards the division, since progressTime is 0 at the start of a run.
            if( 0 < GameContext.ClientHandler.battleResult.progressTime )
            {
                TrainingLabel.text += (GameContext.ClientHandler.battleResult.damageSumForTrainingGround / GameContext.ClientHandler.battleResult.progressTime).ToString( "#,0" );
            }
            else
            {
                TrainingLabel.text += "0";
            }

            TrainingLabel.text += "\n" + GameContext.GetLocalizeString( "#TRAININGGROUND_MONSTER" ) + " : " + GameContext.ClientHandler.trainingAgents.Count.ToString( "#,0" );
        }

        StatusLabel.text = remainingTime.Hours.ToString( "#00" ) + ":" + remainingTime.Minutes.ToString( "#00" ) + ":" + remainingTime.Seconds.ToString( "#00" );

        // Auto-play text is shown only by OnNotifyUpdateAutoState and is hidden here on the first
        // frame after auto play stops.
        if( !AutoPlayManager.Instance.isRunning && AutoPlayText.gameObject.activeSelf )
        {
            AutoPlayText.gameObject.SetActive(false);
        }

        // 4. 현실 시간을 구한다.
        ClockLabel.text = GameContext.GetLocalTime().ToString( "yy-MM-dd H:mm" );

        // The battery is read every 30 seconds of game time instead of every frame; elapsedTime
        // holds the time of the last read.
        if( Time.time - elapsedTime >= 30 )
        {
            elapsedTime = Time.time;

            CheckBettery();
        }
    }

    /// <summary>Same as OnRankDungeonResult.</summary>
    private void UpdateStateLabel()
    {
		LevelLabel.gameObject.SetActive(true);
		// Time-over is checked before cleared, so a run flagged as both reports time over; any
		// other outcome is shown as dead.
		if (GameContext.ClientHandler.GameResult.IsTimeOver) {
			LevelLabel.Color = new Color(1f, 0.33f, 0f);
			LevelLabel.Text = GameContext.GetLocalizeString("#RESULTPANEL_TIMEOVER");
		} else if (GameContext.ClientHandler.GameResult.IsCleared) {
			LevelLabel.Color = new Color(0.33f, 1f, 0f);
			LevelLabel.Text = GameContext.GetLocalizeString("#RESULTPANEL_CLEAR");
		} else {
			// Dead uses the same orange-red as time over; only clear is green.
			LevelLabel.Color = new Color(1f, 0.33f, 0f);
			LevelLabel.Text = GameContext.GetLocalizeString("#RESULTPANEL_DEAD");
		}
	}

    /// <summary>
    /// The game is paused until OnAskQuitResult receives the answer.
    /// </summary>
    private void AskQuit()
    {
        MessagePopup.SimpleYesNoMsg("#MSG_QUIT", new MessagePopup.ChoiceCallback(OnAskQuitResult));
        GameContext.ClientHandler.Pause();
    }

    /// <summary>
    /// On the training ground, the panel moves to the next boss, or hides if there is none. Defense
    /// mode keeps the panel, and every other mode hides it after a delay.
    /// </summary>
    private void OnNotifyBossDie()
    {
        if (GameContext.ClientHandler.IsTrainingGround())
        {
            if (BossSpawnPanel.IsDeadTarget())
            {
                PlayerCharacter mob = GameContext.ClientHandler.GetBossCharacter();
                if (null != mob)
                {
                    BossSpawnPanel.Init(mob);
                }
                else
                    StartCoroutine("CoHideAfter");
            }
            // Training ground must not fall through to the common hide below.
            return;
        }
        if (GameContext.ClientHandler.IsDefenseMode())
        {
            return;
        }

        StartCoroutine("CoHideAfter");
    }

    /// <summary>
    /// Started by name, so StopAllCoroutines in OnNotifyRepository cancels it during the
    /// three-second wait.
    /// </summary>
    private IEnumerator CoHideAfter()
    {
        yield return new WaitForSeconds(3);

        BossSpawnPanel.gameObject.SetActive(false);
    }

    /// <summary>Same as OnNotifyBossDie.</summary>
    private void OnNotifyBossSpawn()
    {
        if (GameContext.ClientHandler.IsTrainingGround())
        {
            if (BossSpawnPanel.IsDeadTarget())
            {
                PlayerCharacter mob = GameContext.ClientHandler.GetBossCharacter();
                if (null != mob)
                {
                    BossSpawnPanel.Init(mob);
                }
                else
                    StartCoroutine("CoHideAfter");
            }
            // Training ground must not fall through to the common hide below.
            return;
        }
        if (GameContext.ClientHandler.IsDefenseMode())
        {
            return;
        }

        StartCoroutine("CoHideAfter");
    }

    private void OnNotifyTimeOverInDefenseMode()
    {
        StatusLabel.GetComponent<TweenPlayer2>().enabled = true;
    }

    /// <summary>Same as AskQuitInGame.</summary>
    private void AskQuitInStage()
    {
        if (GameContext.ClientHandler.IsHuntMode() || GameContext.ClientHandler.IsIceDungeon() || GameContext.ClientHandler.IsBossMode() || GameContext.ClientHandler.IsRaidMode())
        {
            MessagePopup.SimpleYesNoMsg("#MSG_QUIT_IN_GAME", new MessagePopup.ChoiceCallback(AskQuitInGameResult));
        }
        else if (GameContext.ClientHandler.IsLegendMode())
        {
            MessagePopup.SimpleYesNoMsg("#MSG_QUIT_IN_LEGEND", new MessagePopup.ChoiceCallback(AskQuitInLegendResult));
        }
        else if (GameContext.ClientHandler.IsDefenseMode() || GameContext.ClientHandler.IsEventMode())
        {
            MessagePopup.SimpleYesNoMsg("#MSG_QUIT_IN_DEFENSE", new MessagePopup.ChoiceCallback(AskQuitInGameResult));
        }
        else
        {
            GameContext.ClientHandler.AskQuitInGame();
        }

        // The game is paused whichever prompt was chosen; only the answer handlers resume it.
        GameContext.ClientHandler.Pause();
    }

    private void OnNotifyTimeWarning()
    {
        StatusLabel.GetComponent<TweenPlayer2>().enabled = true;
    }

    /// <summary>
    /// The labels and center root stay hidden until loading start sets up the display.
    /// </summary>
    private void Start()
    {
        MainLabel.gameObject.SetActive(false);
        CountdownLabel.gameObject.SetActive(false);
        LevelLabel.gameObject.SetActive(false);
        CenterRoot.SetActive(false);
        OnNotifyLoadingStart();
    }

    /// <summary>Same as OnNotifyUpdateCharacteristic.</summary>
    private void OnNotifyUpdateSkill()
    {        
        CharacteristicManager.CharacterSlot aCharacteristicStat = null;
        int nGetexistingcount = 0;

        // Characteristic ids run from 1 to 7 and selected ones fill slots from index 0 in id
        // order. With ids 2 and 5 selected, slots 0 and 1 show and slot 2 is hidden.
        for (int i = 1; i <= 7; ++i)         
        {
            aCharacteristicStat = CharacteristicManager.Instance.GetCharacteristic(i);
            if (aCharacteristicStat == null)
            {
                continue;
            }

            if (0 < aCharacteristicStat.SelectedCount)
            {
                CharacteristicSlots[nGetexistingcount].mbu = GameDataTables.Instance.GetCharacteristicIconName(i) + "_64";
                CharacteristicSlots[nGetexistingcount].gameObject.SetActive(true);
                ++nGetexistingcount;
            }
        }

        // Hides whatever is left of the three slots, so a characteristic dropped since the last
        // update no longer shows.
        for (int i = nGetexistingcount; i < 3; ++i)                        
        {                        
            CharacteristicSlots[i].gameObject.SetActive(false);
        }

        if (0 < nGetexistingcount)
        {
            CharacteristicText.lzk = CharacteristicManager.Instance.GetClassName();
        }
        else
        {
            CharacteristicText.lzk = string.Empty;
        }                
    }

    /// <summary>
    /// Returns early when the visibility is unchanged, so the tab tweens are not replayed.
    /// </summary>
    private void OnHideUI()
    {
        if (hudVisible == GameContext.IsLoginPending)
            return;

        hudVisible = GameContext.IsLoginPending;
        for (int i = 0; i < TabButtons.Length; i++)
        {
            if (hudVisible)
            {
                // PlayForward and PlayReverse run the same tween in opposite directions, for shown
                // and hidden.
                TabButtons[i].PlayForward();
            }
            else
            {
                TabButtons[i].PlayReverse();
            }
        }
    }

    /// <summary>Same as CheckBettery.</summary>
    private void UpdateBattery()
    {
        float batteryLevel = 0;
        batteryLevel = GetBatteryLevel();

        BatteryBar.fillAmount = batteryLevel;
        // The "%" format multiplies by 100, so 0.5 is shown as "50%".
        BatteryLabel.text = batteryLevel.ToString("#0%");

        // Green above 25 percent, red at 25 percent or below.
        if (batteryLevel > 0.25f)
            BatteryBar.color = new Color(0.3f,0.85f,0.39f);
        else
            BatteryBar.color = new Color(1, 0.23f, 0.19f);
    }

    /// <summary>Same as OnUpdateLevel.</summary>
    private void UpdateExpInfo()
    {
        int level = GameContext.Options.RewardStage;
        long lastLvExp = GameDataTables.Instance.GetPlayerMaxExp( level - 1 );
        // Fraction of the current level gained: with a level-1 max of 1000, a level max of 2000
        // and exp 1250, xp is 250 / 1000 = 0.25.
        float xp = (float)(GameContext.Options.StoneCount - lastLvExp) / (GameDataTables.Instance.GetPlayerMaxExp(level) - lastLvExp);

        // The bar is capped at its full 285 width when xp exceeds 1; otherwise the width
        // truncates, so 0.25 gives 71.
        ExpBar.width = (xp > 1) ? 285 : (int)(285 * xp);
        
        ExpPercentLabel.text = xp.ToString("#0.00#%");

        LevelFrame.frameName = GameDataTables.Instance.GetPlayerLevelFrameName( level );


        // Levels from 550 upward get a frame twice the size.
        if (level < 550)
        {
            LevelFrame.width = 90;
            LevelFrame.height = 90;
        }
        else
        {
            LevelFrame.width = 180;
            LevelFrame.height = 180;
        }

    }

    /// <summary>Same as OnClickClassBtn.</summary>
    public void OnShowNextWaveInfo()
    {
		// The click sound plays before any check, so refused taps still give feedback.
		SoundManager.Instance.PlaySND ("ButtonClick", 0f);
		// Below level 100 the class panel never opens; a centre message is shown instead.
		if (GameContext.Options.RewardStage < 100)
		{
			EventDispatcher.Instance.FireEvent(true, "EVENT_AddCenterMsg", "#MSG_CHARACTERITIC_PLAYER_LEVEL");
			return;
		}
		// The two unbraced ifs nest: the panel opens only outside the lobby and while playing.
		if (!GameContext.ClientHandler.IsLobbyMode ())
		if (GameContext.ClientHandler.IsPlaying ()) {
			UiPanel.Show ("ClassPanel");
			UiPanel.Show ("TopBarPanel");
		}
	}

    private void OnNotifyPayItemResult(int nResult)
    {
    }

    /// <summary>
    /// Returns the hand-written enumerator with its owner set. It does nothing until run as a
    /// coroutine.
    /// </summary>
    private IEnumerator CoAutoSave()
    {
        AutoSaveRoutine routine = new AutoSaveRoutine();
        routine.Owner = this;
        return routine;
    }

    /// <summary>
    /// Here answer 1 means leave, unlike OnAskQuitInLegendResult where 0 does. Other answers call
    /// Playing().
    /// </summary>
    private void AskQuitInLegendResult(int answer)
    {
        if (1 == answer)
        {
            AutoPlayManager.Instance.Stop(true);

            UiPanel.Hide("PadPanel");
            SoundManager.Instance.PlaySND("GameOver", 0f);

            GameContext.ClientHandler.RaidInfo.Evaded = true;
            GameContext.ClientHandler.Result();
        }
        else
            GameContext.ClientHandler.Playing();
    }

    private sealed partial class AutoSaveRoutine : IEnumerator, IDisposable, IEnumerator<object>
    {
        internal CountdownSequence Owner;
        internal object YieldedValue;
        internal bool StopRequested;
        internal int State;

        public void Reset()
        {
            // The routine cannot be rewound; call CoAutoSave again for a fresh one.
            throw new NotSupportedException();
        }
    }
}
