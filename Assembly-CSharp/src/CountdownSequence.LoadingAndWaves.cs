/*
 * Drives the in-game HUD panel through a play session by reacting to dispatcher events. A loading
 * start hides the panel's widgets, destroys spawned item icons and stops running coroutines.
 * Loading completion picks the game mode, fills the header labels for it and, for some modes,
 * plays the title animation through StartRegion. Wave, boss-spawn and characteristic events later
 * refresh parts of the same widgets. The quit helpers pause play, ask for confirmation and then
 * resume play or return to the lobby, and GetBatteryLevel reads the device charge on Android.
 */
using UnityEngine;
using System.Collections.Generic;

using System;

public partial class CountdownSequence : UiPanel
{
    private TimeSpan remainingTime = default(TimeSpan);
    /// <summary>
    /// Icon objects owned by this panel; OnNotifyLoadingStart destroys every entry and empties the
    /// list, so each load starts with none.
    /// </summary>
    private List<GameObject> itemIcons = new List<GameObject>();

#region mono

    /// <summary>
    /// Unsubscribes every handler by event name so a disabled panel gets no more events; the two
    /// spawn handlers are wrapped in new ValueCallback&lt;object&gt; instances, and removal still
    /// matches because C# delegates with the same target and method compare equal.
    /// </summary>
    private void OnDisable()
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

#endregion

#region event

    /// <summary>
    /// Resets the HUD to a blank state while a level loads: the centre root, header, backdrops,
    /// overlays and mode panels are hidden.
    /// </summary>
    void OnNotifyLoadingStart()    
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
            // Entries in LoadingOverlays may be null, so each is checked before it is hidden.
            if (LoadingOverlays[i] != null)
            {
                LoadingOverlays[i].SetActive(false);
            }
        }

        BossSpawnPanel.gameObject.SetActive(false);
        DefensePanel.gameObject.SetActive(false);

        // Destroy only schedules each object for removal at the end of the frame; the list is
        // cleared at once so no stale references remain.
        for (int i = 0; i < itemIcons.Count; ++i)
        {
            UnityEngine.Object.Destroy(itemIcons[i]);
        }
        itemIcons.Clear();

        // Stops any pending CoNextWave started by OnNotifyNextWave so it cannot act on the new
        // level.
        StopAllCoroutines();
    }    


    /// <summary>
    /// Rebuilds the header for the mode just loaded; the branches are checked in order and only the
    /// first match runs, and the level and characteristic displays are refreshed after any branch.
    /// </summary>
    void OnNotifyLoadingCompleted()
    {
        // Clears the boss warning flag so a warning can be shown again in the new level.
        bossWarningShown = false;

        HeaderObject.SetActive(true);
        BackdropOne.SetActive(true);
        BackdropTwo.SetActive(true);
        BackdropThree.SetActive(true);
        StatusLabel.color = Color.white;
        TrainingLabel.gameObject.SetActive(false);

        // Lobby shows the title only: the header and backdrops enabled above are switched off
        // again in this branch.
        if (GameContext.ClientHandler.IsLobbyMode())
        {
            MainLabel.text = GameContext.GetLocalizeString("#MODENAME_LOBBY");
            DescriptionLabel.text = string.Empty;

            HuntIcon.gameObject.SetActive(false);
            StatusLabel.gameObject.SetActive(false);
            CountdownLabel.gameObject.SetActive(false);
            LevelLabel.gameObject.SetActive(false);
            HeaderObject.SetActive(false);
            BackdropOne.SetActive(false);
            BackdropTwo.SetActive(false);
            BackdropThree.SetActive(false);

            StartRegion();
        }
        else if (GameContext.ClientHandler.IsHuntMode())
        {
            // The localized hunt title is a format string that takes the hunt level as its single
            // argument.
            MainLabel.text = string.Format(GameContext.GetLocalizeString("#MODENAME_HUNT"), GameContext.ClientHandler.HuntLevel);
            DescriptionLabel.text = MainLabel.text;

            // When autoplay is running, its line shows the round, the round limit and the stage;
            // the same text is built in the ice dungeon, boss and legend branches.
            if (AutoPlayManager.Instance.isRunning)
            {
                AutoPlayText.gameObject.SetActive(true);
                AutoPlayText.text = string.Format(GameContext.GetLocalizeString("#MSG_AUTOPLAY"), AutoPlayManager.Instance.round, AutoPlayManager.Instance.roundLimit, AutoPlayManager.Instance.stage);
            }

            HuntIcon.gameObject.SetActive(true);
            StatusLabel.gameObject.SetActive(true);
            StatusLabel.transform.localScale = Vector3.one;
            // The status label's alpha tween is disabled and its scale reset, so it shows at full
            // size without fading; each non-lobby branch from here through the event branch
            // repeats this.
            StatusLabel.GetComponent<TweenAlpha>().enabled = false;

            StartRegion();
        }
        else if (GameContext.ClientHandler.IsIceDungeon())
        {
            // The ice dungeon title format gets the dungeon level, the notify level from the
            // options and the fixed value 100.
            MainLabel.text = string.Format(GameContext.GetLocalizeString("#MODENAME_ICEDUNGEON"), GameContext.ClientHandler.IceDungeonLevel, GameContext.Options.NotifyLevel, 100);
            DescriptionLabel.text = MainLabel.text;
            if (AutoPlayManager.Instance.isRunning)
            {
                AutoPlayText.gameObject.SetActive(true);
                AutoPlayText.text = string.Format(GameContext.GetLocalizeString("#MSG_AUTOPLAY"), AutoPlayManager.Instance.round, AutoPlayManager.Instance.roundLimit, AutoPlayManager.Instance.stage);
            }

            HuntIcon.gameObject.SetActive(true);
            StatusLabel.gameObject.SetActive(true);
            StatusLabel.transform.localScale = Vector3.one;
            StatusLabel.GetComponent<TweenAlpha>().enabled = false;

            StartRegion();
        }
        else if (GameContext.ClientHandler.IsBossMode())
        {
            if (AutoPlayManager.Instance.isRunning)
            {
                AutoPlayText.gameObject.SetActive(true);
                AutoPlayText.text = string.Format(GameContext.GetLocalizeString("#MSG_AUTOPLAY"), AutoPlayManager.Instance.round, AutoPlayManager.Instance.roundLimit, AutoPlayManager.Instance.stage);
            }

            MainLabel.text = string.Format(GameContext.GetLocalizeString("#MODENAME_BOSS"), GameContext.ClientHandler.BossSpawnLimit);
            DescriptionLabel.text = MainLabel.text;
            HuntIcon.gameObject.SetActive(true);
            StatusLabel.gameObject.SetActive(true);
            StatusLabel.transform.localScale = Vector3.one;
            StatusLabel.GetComponent<TweenAlpha>().enabled = false;

            StartRegion();
        }
        else if (GameContext.ClientHandler.IsLegendMode())
        {
            if (AutoPlayManager.Instance.isRunning)
            {
                AutoPlayText.gameObject.SetActive(true);
                AutoPlayText.text = string.Format(GameContext.GetLocalizeString("#MSG_AUTOPLAY"), AutoPlayManager.Instance.round, AutoPlayManager.Instance.roundLimit, AutoPlayManager.Instance.stage);
            }

            HuntIcon.gameObject.SetActive(true);
            StatusLabel.gameObject.SetActive(true);
            StatusLabel.transform.localScale = Vector3.one;
            StatusLabel.GetComponent<TweenAlpha>().enabled = false;
        }
        else if (GameContext.ClientHandler.IsDefenseMode())
        {
            // Defense mode uses DefensePanel in place of the boss panel, started with the primary
            // unit.
            BossSpawnPanel.gameObject.SetActive(false);

            DefensePanel.gameObject.SetActive(true);
            DefensePanel.Init(GameContext.ClientHandler.primaryUnit);

            HuntIcon.gameObject.SetActive(true);
            StatusLabel.gameObject.SetActive(true);
            StatusLabel.transform.localScale = Vector3.one;
            StatusLabel.GetComponent<TweenAlpha>().enabled = false;

            // The format "#0 " adds a trailing space and "#0)" a closing bracket, so Armor 7 and
            // Power 12 give "7 <mode name> (Lv.12)".
            MainLabel.text = GameContext.ClientHandler.RunStats.Armor.ToString("#0 ") + GameContext.GetLocalizeString("#MODENAME_DEFENSE") + " (Lv." + GameContext.ClientHandler.RunStats.Power.ToString("#0)");
            DescriptionLabel.text = MainLabel.text;
        }
        else if (GameContext.ClientHandler.IsRankDungeon())
        {
            MainLabel.text = GameContext.GetLocalizeString("#MODENAME_RANKDUNGEON");
            HuntIcon.gameObject.SetActive(true);
            StatusLabel.gameObject.SetActive(true);
            StatusLabel.transform.localScale = Vector3.one;
            StatusLabel.GetComponent<TweenAlpha>().enabled = false;
        }
        else if (GameContext.ClientHandler.IsEventMode())
        {
            MainLabel.text = GameContext.GetLocalizeString("#BTNNAME_HALLOWEENDUNGEON");
            HuntIcon.gameObject.SetActive(true);
            StatusLabel.gameObject.SetActive(true);
            StatusLabel.transform.localScale = Vector3.one;
            StatusLabel.GetComponent<TweenAlpha>().enabled = false;
        }
        else if (GameContext.ClientHandler.IsTrainingGround())
        {
            TrainingLabel.gameObject.SetActive(true);
            MainLabel.text = GameContext.GetLocalizeString("#MODENAME_TRAININGGROUND");

            StartRegion();
        }

        OnUpdateLevel();
        OnNotifyUpdateCharacteristic();
    }


    /// <summary>
    /// Fills the characteristic slots in order from characteristic ids 1 to 7, skipping ids with no
    /// stat or no selection, so used slots stay packed at the front.
    /// </summary>
    void OnNotifyUpdateCharacteristic()
    {        
        CharacteristicManager.CharacterSlot aCharacteristicStat = null;
        int nGetexistingcount = 0;

        for (int i = 1; i <= 7; ++i)         
        {
            aCharacteristicStat = CharacteristicManager.Instance.GetCharacteristic(i);
            if (aCharacteristicStat == null)
            {
                continue;
            }

            // For example, if only ids 2 and 5 have selections, slot 0 gets id 2's icon, slot 1
            // gets id 5's, and slot 2 is hidden by the loop below.
            if (0 < aCharacteristicStat.SelectedCount)
            {
                CharacteristicSlots[nGetexistingcount].spriteName = GameDataTables.Instance.GetCharacteristicIconName(i) + "_64";
                CharacteristicSlots[nGetexistingcount].gameObject.SetActive(true);
                ++nGetexistingcount;
            }
        }

        // Hides the remaining slots up to index 2; with nothing selected all three are hidden.
        for (int i = nGetexistingcount; i < 3; ++i)                        
        {                        
            CharacteristicSlots[i].gameObject.SetActive(false);
        }

        // The class name is shown only when at least one slot is filled; otherwise the text is
        // cleared.
        if (0 < nGetexistingcount)
        {
            CharacteristicText.text = CharacteristicManager.Instance.GetClassName();
        }
        else
        {
            CharacteristicText.text = string.Empty;
        }                
    }

    void StartRegion()
    {
        // Child icons are sized from the label's width and height plus 200 and 50, once per call.
        UISprite[] aChildSt = this.MainLabel.GetComponentsInChildren<UISprite>();
        for (int nIndex = 0; nIndex < aChildSt.Length; ++nIndex)
        {
            aChildSt[nIndex].width = this.MainLabel.width + 200;
            aChildSt[nIndex].height = this.MainLabel.height + 50;
        }

        // The label is activated before its tweens run, so the animation plays even after a branch
        // or a loading start hid it.
        MainLabel.gameObject.SetActive(true);

        // Both tweens are reset before playing, so calling this again mid-animation restarts it
        // from the start.
        MainLabel.GetComponent<TweenScale>().ResetToBeginning();
        MainLabel.GetComponent<TweenScale>().PlayForward();

        MainLabel.GetComponent<TweenAlpha>().ResetToBeginning();
        MainLabel.GetComponent<TweenAlpha>().PlayForward();
    }

    /// <summary>
    /// Announces a new wave: hunt, ice dungeon and legend modes start CoNextWave, and defense mode
    /// replays the title once armor is 10 or less.
    /// </summary>
    void OnNotifyNextWave()
    {
        if (GameContext.ClientHandler.IsHuntMode() || GameContext.ClientHandler.IsIceDungeon() || GameContext.ClientHandler.IsLegendMode())
        {
            // The running CoNextWave is stopped by name before a new one starts with 3 seconds as
            // its argument, so back-to-back waves never stack two copies.
            StopCoroutine("CoNextWave");
            StartCoroutine("CoNextWave", 3f);
        }
#region 수호모드
        else if (GameContext.ClientHandler.IsDefenseMode() && GameContext.ClientHandler.RunStats.Armor <= 10)
        {
            SoundManager.Instance.PlaySND("BossSpawnEvent", 0f);
            // Rebuilds the same armor and level title as the defense branch of
            // OnNotifyLoadingCompleted, with the current values.
            MainLabel.text = GameContext.ClientHandler.RunStats.Armor.ToString("#0 ") + GameContext.GetLocalizeString("#MODENAME_DEFENSE") + " (Lv." + GameContext.ClientHandler.RunStats.Power.ToString("#0)");
            DescriptionLabel.text = MainLabel.text;
            StartRegion();
        }
#endregion
    }

    /// <summary>
    /// Shows the boss panel for the spawned boss; param is cast to PlayerCharacter, so any other
    /// type throws an InvalidCastException here.
    /// </summary>
    void OnNotifySpawnBoss(object param)
    {
        // Defense mode returns first, so the boss panel stays hidden there and only DefensePanel
        // is used.
        if(GameContext.ClientHandler.IsDefenseMode() == true)
        {
            return;
        }

        BossSpawnPanel.Init((PlayerCharacter)param);
        BossSpawnPanel.gameObject.SetActive(true);
        
        if (GameContext.ClientHandler.IsLegendMode() == true)
        {
            // The legend title joins the room kind's legend string, the localized mode name and
            // the legend level formatted with a leading space.
            MainLabel.text = GameDataTables.Instance.GetLegendModeString(GameContext.ClientHandler.RoomKindProperty) + " " + GameContext.GetLocalizeString("#MODENAME_LEGEND") + GameContext.ClientHandler.LegendLevel.ToString(" #0");
            DescriptionLabel.text = MainLabel.text;            

            StartRegion();
        }
    }

    /// <summary>
    /// Forwards the autoplay button to AutoPlayManager.AskStop.
    /// </summary>
    public void OnClickAutoBtn()
    {
        AutoPlayManager.Instance.AskStop();
    }

    /// <summary>
    /// Chooses the quit prompt by mode; hunt, ice dungeon, boss, raid, defense and event share
    /// AskQuitInGameResult, and legend uses AskQuitInLegendResult.
    /// </summary>
    void AskQuitInGame()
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
            // Other modes pass the request to the client handler instead of showing a popup here.
            GameContext.ClientHandler.AskQuitInGame();
        }

        // Play is paused after the prompt is opened in every branch; the result handler resumes it
        // when the answer is not 1.
        GameContext.ClientHandler.Pause();
    }

    /// <summary>
    /// A result of 1 ends the session: autoplay stops, the pad panel hides and the lobby mode event
    /// fires; any other value resumes play.
    /// </summary>
    void AskQuitInGameResult(int result)
    {
        if (result == 1)
        {
            AutoPlayManager.Instance.Stop(true);
            UiPanel.Hide("PadPanel");
            EventDispatcher.Instance.FireEvent(false, "EVENT_StartLobbyMode");

            // In raid mode the raid zone flag is also cleared and the chat network shut down after
            // leaving.
            if (GameContext.ClientHandler.IsRaidMode())
            {
                GameContext.Options.IsInRaidZone = false;
                GameContext.ChatNetwork.Shutdown();
            }
        }
        else
        {
            GameContext.ClientHandler.Playing();
        }
    }

    /// <summary>
    /// Play resumes before the answer is checked; a result of 1 asks the application to quit, and
    /// game info is saved in either case.
    /// </summary>
    void OnAskQuitResult(int result)
    {
        GameContext.ClientHandler.Playing();

        if (result == 1)
        {
            Application.Quit();
        }

        GameContext.Options.SaveGameInfo();
    }

    /// <summary>
    /// Returns the charge as level divided by scale, for example 45 and 100 give 0.45; other cases
    /// return fixed values.
    /// </summary>
    public static float GetBatteryLevel()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            try
            {
                // Each Java reference sits in a using block so it is disposed when the method
                // returns on any path.
                using (AndroidJavaClass ajc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
                {
                    if (ajc != null)
                    {
                        using (AndroidJavaObject activity = ajc.GetStatic<AndroidJavaObject>("currentActivity"))
                        {
                            if (activity != null)
                            {
                                using (AndroidJavaObject filter = new AndroidJavaObject("android.content.IntentFilter", new object[] { "android.intent.action.BATTERY_CHANGED" }))
                                {
                                    // Registering a null receiver for the battery-changed filter
                                    // returns the current sticky battery intent without
                                    // subscribing to later changes.
                                    using (AndroidJavaObject intent = activity.Call<AndroidJavaObject>("registerReceiver", null, filter))
                                    {
                                        int level = intent.Call<int>("getIntExtra", "level", -1);
                                        int scale = intent.Call<int>("getIntExtra", "scale", -1);

                                        // getIntExtra yields -1 when an extra is missing, and this
                                        // case returns 0.11 before any division.
                                        if (level == -1 || scale == -1)
                                        {
                                            return 0.11f;
                                        }

                                        return ((float)level) / ((float)scale);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                return 0.22f;
            }
        }

        // Platforms other than Android skip the query and return 0.33.
        return 0.33f;
    }
#endregion    
}
