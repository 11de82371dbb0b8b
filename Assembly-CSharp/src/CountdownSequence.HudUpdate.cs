/*
 * Runs the in-battle HUD for this panel. Each frame, Update handles the back key, picks a timer
 * source by game mode (a countdown from restTime or elapsed progressTime), renders it once into
 * StatusLabel, refreshes the wall clock and checks the battery every 30 seconds. The handlers
 * update the experience bar, player overlays, auto-play text and dropped-item icons. The
 * bossWarningShown latch makes the low-time warning fire once. Auto-play text is shown by
 * OnNotifyUpdateAutoState and hidden by Update once the manager stops.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public partial class CountdownSequence : UiPanel
{
    /// <summary>
    /// Number of battleDrop entries already handled by OnNotifyEatItem, so the next notification
    /// starts after them instead of recreating their icons.
    /// </summary>
    private int processedDropCount;

    private void Update()
    {
        // 1. 뒤로키
        if( Input.GetKeyUp( KeyCode.Escape ) )
        {
            // Escape is ignored outside play and while loading or random-item panels are up.
            if( GameContext.ClientHandler.IsPlaying() && !UiPanel.IsShow( "LoadingPanel" ) && !UiPanel.IsShow( "LoadingImagePanel" ) && !UiPanel.IsShow( "RandomItemPanel" ) )
            {
                // This return leaves Update entirely, so the timer, clock and battery are also not
                // refreshed on that frame.
                if( UiPanel.IsShow( "MsgPanel" ) == true || UiPanel.IsShow( "InventoryPanel" ) == true || UiPanel.IsShow( "RepositoryPanel" ) == true ||
                    UiPanel.IsShow( "BossPanel" ) == true || UiPanel.IsShow( "HuntPanel" ) == true || UiPanel.IsShow( "OptionPanel" ) == true || UiPanel.IsShow( "ShopPanel" ) == true ||
                    UiPanel.IsShow( "RevivePanel" ) == true || UiPanel.IsShow( "CashShopPanel" ) == true || UiPanel.IsShow( "AbilityPanel" ) == true || UiPanel.IsShow( "LegendDungeonPanel" ) == true ||
                    UiPanel.IsShow( "ClassPanel" ) == true || UiPanel.IsShow( "GuideBookPanel" ) == true || UiPanel.IsShow( "AttendancePanel" ) == true || UiPanel.IsShow( "ItemMakerPanel" ) == true ||
                    UiPanel.IsShow( "RankDungeonPanel" ) == true || UiPanel.IsShow( "RandomDungeonPanel" ) == true )
                {
                    /// 이미 다른 패널이 열려 있으면 나간다.
                    return;
                }

                // The lobby and in-game modes use different quit confirmations.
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
            // Once time is over, remainingTime is no longer assigned here, so the label keeps the
            // last value shown.
            if( !GameContext.ClientHandler.battleResult.isTimeOver )
            {
                remainingTime = TimeSpan.FromSeconds( (float)GameContext.ClientHandler.battleResult.restTime );

                // The latch starts the warning once at 180 seconds or less; later frames skip it
                // even though restTime keeps falling.
                if( !bossWarningShown && GameContext.ClientHandler.battleResult.restTime <= 180.0f && GameContext.ClientHandler.IsPlaying() )
                {
                    bossWarningShown = true;

                    StatusLabel.color = Color.red;
                    StatusLabel.GetComponent< TweenAlpha >().enabled = true;
                    StartCoroutine( "CoTicTac" );
                }
            }

            DescriptionLabel.text = MainLabel.text + "\nLv." + GameContext.ClientHandler.playerInfoMgr.level;
        }
        else if( GameContext.ClientHandler.IsHuntMode() == true || GameContext.ClientHandler.IsDefenseMode() == true )
        {
            // Hunt and defense show elapsed time counting up, not time left.
            remainingTime = TimeSpan.FromSeconds( (float)GameContext.ClientHandler.battleResult.progressTime );

            if( GameContext.ClientHandler.battleResult.isTimeOver )
            {
                StatusLabel.color = Color.red;
            }
            else
            {
                StatusLabel.color = Color.white;
            }

            // A count above 3 shows the boss subtitle, and 1 to 3 shows the wave subtitle with the
            // count. At 0 the description is left as it was.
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

            // Same scheme as hunt mode, but the boss subtitle starts above 1, and the count is
            // placed before the wave text.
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
            if( !GameContext.ClientHandler.battleResult.isTimeOver )
            {
                remainingTime = TimeSpan.FromSeconds( (float)GameContext.ClientHandler.battleResult.restTime );

                // Boss and legend modes use a 30-second threshold instead of the rank dungeon's
                // 180.
                if( !bossWarningShown && GameContext.ClientHandler.battleResult.restTime <= 30.0f && GameContext.ClientHandler.IsPlaying() )
                {
                    bossWarningShown = true;

                    StatusLabel.color = Color.red;
                    StatusLabel.GetComponent< TweenAlpha >().enabled = true;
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

            // Shows elapsed hours, minutes and seconds. "#00" pads to two digits, so 3725 seconds
            // reads 01:02:05.
            TrainingLabel.text = GameContext.GetLocalizeString( "#RESULTPANEL_PROGRESSTIME" ) + " : " + remainingTime.Hours.ToString( "#00" )
                + ":" + remainingTime.Minutes.ToString( "#00" )
                + ":" + remainingTime.Seconds.ToString( "#00" );

            TrainingLabel.text += "\n" + GameContext.GetLocalizeString( "#RESULTPANEL_DAMAGEPERSEC" ) + " : ";

            // Guards the division. With progressTime 0 the rate is written as "0" directly.
            if( 0 < GameContext.ClientHandler.battleResult.progressTime )
            {
                // The damage rate is total damage over elapsed time. For example, 12000 damage
                // over 60 gives 200, and "#,0" adds group separators for larger values.
                TrainingLabel.text += (GameContext.ClientHandler.battleResult.damageSumForTrainingGround / GameContext.ClientHandler.battleResult.progressTime).ToString( "#,0" );
            }
            else
            {
                TrainingLabel.text += "0";
            }

            TrainingLabel.text += "\n" + GameContext.GetLocalizeString( "#TRAININGGROUND_MONSTER" ) + " : " + GameContext.ClientHandler.trainingAgents.Count.ToString( "#,0" );
        }

        // Written every frame from whatever the mode branch left in remainingTime. If no mode
        // matched, the previous value is shown. TimeSpan.Hours wraps at 24, so a span of 25 hours
        // reads 01.
        StatusLabel.text = remainingTime.Hours.ToString( "#00" ) + ":" + remainingTime.Minutes.ToString( "#00" ) + ":" + remainingTime.Seconds.ToString( "#00" );

        // Only hides the text. Showing it is left to OnNotifyUpdateAutoState.
        if( !AutoPlayManager.Instance.isRunning && AutoPlayText.gameObject.activeSelf )
        {
            AutoPlayText.gameObject.SetActive(false);
        }

        // 4. 현실 시간을 구한다.
        ClockLabel.text = GameContext.GetLocalTime().ToString( "yy-MM-dd H:mm" );

        // Time.time counts seconds since start, so the battery is read at most once every 30
        // seconds rather than every frame.
        if( Time.time - elapsedTime >= 30 )
        {
            elapsedTime = Time.time;

            CheckBettery();
        }
    }

    /// <summary>
    /// Reads the battery level into the bar, a percent label and a color.
    /// </summary>
    private void CheckBettery()
    {
        float batteryLevel = 0;
        batteryLevel = GetBatteryLevel();

        BatteryBar.fillAmount = batteryLevel;
        // The "%" format multiplies by 100, so 0.42 reads "42%".
        BatteryLabel.text = batteryLevel.ToString("#0%");

        // Green above 25 percent. At 0.25 or below the bar turns red.
        if (batteryLevel > 0.25f)
            BatteryBar.color = new Color(0.3f,0.85f,0.39f);
        else
            BatteryBar.color = new Color(1, 0.23f, 0.19f);
    }

    /// <summary>
    /// Sizes the experience bar from progress within the current level, taking the previous level's
    /// max exp as zero. For example, 1000 to 2000 with StoneCount 1500 gives 0.5.
    /// </summary>
    private void OnUpdateLevel()
    {
        int level = GameContext.Options.RewardStage;
        long lastLvExp = GameDataTables.Instance.GetPlayerMaxExp( level - 1 );
        float xp = (float)(GameContext.Options.StoneCount - lastLvExp) / (GameDataTables.Instance.GetPlayerMaxExp(level) - lastLvExp);

        // Progress above 1 is clamped to the full 285 width. Otherwise it is truncated, so 0.5
        // gives 142.
        ExpBar.width = (xp > 1) ? 285 : (int)(285 * xp);
        
        // 0.5 is written as "50.00%".
        ExpPercentLabel.text = xp.ToString("#0.00#%");

        LevelFrame.frameName = GameDataTables.Instance.GetPlayerLevelFrameName( level );


        // Levels below 550 use a 90-pixel frame, and 550 and above use 180.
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

    /// <summary>
    /// The pin is unboxed as an int slot index, so any other boxed type throws on the cast. Empty
    /// slots are skipped.
    /// </summary>
    private void OnNotifySpawnPlayer(object pin)
    {
        int index = (int)pin;

        if (null != LoadingOverlays[index])
        {
            LoadingOverlays[index].SetActive(true);
            // The overlay gets the same index, so the panel it drives matches the slot.
            LoadingOverlays[index].GetComponent<BuffPanel>().Init(index);
        }
    }

    public void OnClickExitBtn()
    {
        SoundManager.Instance.PlaySND("ButtonClick", 0f);

        // Outside play the click only makes a sound.
        if (GameContext.ClientHandler.IsPlaying() == true)
        {
            AskQuitInGame();
        }
    }

    private void OnStartCount()
    {
        // The start countdown applies only to rank dungeon, event and training ground modes.
        if (GameContext.ClientHandler.IsRankDungeon() == false && GameContext.ClientHandler.IsEventMode() == false && GameContext.ClientHandler.IsTrainingGround() == false)
            return;

        CountdownLabel.text = string.Empty;

        CountdownLabel.gameObject.SetActive(true);

        // Stopping by name first means a repeated notification restarts the countdown instead of
        // running two at once.
        StopCoroutine("CoStartCount");
        StartCoroutine("CoStartCount");
    }

    public override void Awake()
    {
        // Base setup runs first, and then the auto-play text starts hidden until the auto state is
        // reported.
        base.Awake();

        AutoPlayText.gameObject.SetActive(false);
    }

    IEnumerator CoStartCount()
    {
        // CountRoutine is the enumerator that drives the countdown. Owner gives it a reference
        // back to this panel.
        CountRoutine routine = new CountRoutine();
        routine.Owner = this;
        return routine;
    }

    private void OnAskNicknameResult(int selection)
    {
    }

    private void OnNotifyEatItem()
    {
        UnityEngine.GameObject tempObj;

        UnityEngine.SpriteRenderer tempSpriteRenderer;

        int battleDropCount = GameContext.ClientHandler.battleResult.battleDrop.Count;

        // Every drop's sprite is picked by a fixed index into this loaded array.
        UnityEngine.Sprite[] mSpriteArray = ResourceLoader.Instance.LoadAll<UnityEngine.Sprite>("Items/Items");

        // Icons are made only for drops not yet processed, so a repeated notification adds
        // icons for new drops instead of rebuilding the grid.
        int firstDrop = (itemIcons.Count == 0) ? 0 : processedDropCount;
        for (int i = firstDrop; i < battleDropCount; i++)
        {
            tempObj = CacheManager.Instance.Instantiate("Prefabs/EatItemSpr", ItemIconGrid.gameObject);
            // Scales the new icon's existing scale by 64.
            tempObj.transform.localScale *= 64;

            tempSpriteRenderer = tempObj.GetComponent<UnityEngine.SpriteRenderer>();
            // The tint comes from the drop's grade, and the shape from its category below.
            tempSpriteRenderer.color = GameDataTables.Instance.GetGradeColor(GameContext.ClientHandler.battleResult.battleDrop[i].Grade);

            switch (GameContext.ClientHandler.battleResult.battleDrop[i].GetCategory())
            {
                case 1:
                    tempSpriteRenderer.sprite = mSpriteArray[3];
                    break;

                case 2:
                    tempSpriteRenderer.sprite = mSpriteArray[1];
                    break;

                case 3:
                    tempSpriteRenderer.sprite = mSpriteArray[2];
                    break;

                case 20:
                    tempSpriteRenderer.sprite = mSpriteArray[4];
                    break;

                case 21:
                    tempSpriteRenderer.sprite = mSpriteArray[17];
                    break;

                case 22:
                    tempSpriteRenderer.sprite = mSpriteArray[18];
                    break;

                case 23:
                    tempSpriteRenderer.sprite = mSpriteArray[19];
                    break;

                case 30:
                    tempSpriteRenderer.sprite = mSpriteArray[11];
                    break;

                case 40:
                    tempSpriteRenderer.sprite = mSpriteArray[12];
                    break;

                case 45:
                    tempSpriteRenderer.sprite = mSpriteArray[29];
                    break;

                case 50:
                    tempSpriteRenderer.sprite = mSpriteArray[13];
                    break;

                case 60:
                    tempSpriteRenderer.sprite = mSpriteArray[14];
                    break;

                case 70:
                    tempSpriteRenderer.sprite = mSpriteArray[16];
                    break;

                case 90:
                    tempSpriteRenderer.sprite = mSpriteArray[38];
                    break;

                // Categories without a sprite get no icon and are not added to itemIcons. They
                // still count as processed below, so they are not retried.
                default:
                    UnityEngine.Object.Destroy(tempObj);
                    continue;
            }
            itemIcons.Add(tempObj);
        }
        // The next call begins after every drop seen here. For example, with 5 handled and 8 now
        // present, only drops 5 to 7 get icons.
        processedDropCount = battleDropCount;
        // Repositions the grid's children after this call's additions.
        ItemIconGrid.Reposition();
    }

    private void OnNotifyUpdateAutoState()
    {
        // Auto-play text applies only in hunt, ice dungeon, boss and legend modes.
        if (GameContext.ClientHandler.IsHuntMode() == true ||
            GameContext.ClientHandler.IsIceDungeon() == true ||
            GameContext.ClientHandler.IsBossMode() == true ||
            GameContext.ClientHandler.IsLegendMode() == true)
        {
            if (AutoPlayManager.Instance.isRunning == true)
            {
                AutoPlayText.gameObject.SetActive(true);
                // The localized template is filled with round, round limit and stage, in that
                // order.
                AutoPlayText.text = string.Format(GameContext.GetLocalizeString("#MSG_AUTOPLAY"),
                    AutoPlayManager.Instance.round,
                    AutoPlayManager.Instance.roundLimit,
                    AutoPlayManager.Instance.stage);
            }
        }
    }
}
