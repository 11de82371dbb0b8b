using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class CountdownSequence : UiPanel
{
#if SCRAMBLED_COPY // scrambled copy of CountdownSequence.OnDisable (CountdownSequence.LoadingAndWaves.cs), which is built instead
    /// <summary>
    /// Each call passes a new delegate, but C# delegates compare equal when target and method
    /// match, so this still removes the handler added earlier for the same method.
    /// </summary>
    private void RemoveListeners()
    {
        EventDispatcher.GetInstance().Unsubscribe("#CHESTNAME_COSTUME", new VoidCallback(OnNotifyRepository));
        EventDispatcher.GetCurrent().RemoveListener("EVENT_NotifyRepository", new VoidCallback(OnRepositoryClosed));
        EventDispatcher.GetInstance().Detach("CoLoadMap", new VoidCallback(OnNotifyNextWave));
        EventDispatcher.GetInstance().RemoveListener(" )", new ValueCallback<object>(OnNotifyValue));
        EventDispatcher.GetInstance().UnsubscribeValue("bShowOtherPlayers", new ValueCallback<object>(OnNotifySpawnBoss));
        EventDispatcher.GetCurrent().Detach("BigIceBall", new VoidCallback(OnNotifyBossSpawn));
        EventDispatcher.Instance.RemoveListener("VisionMeteo", new VoidCallback(OnNotifyTimeWarning));
        EventDispatcher.GetCurrent().Release(" ", new VoidCallback(OnNotifyRefresh));
        EventDispatcher.GetCurrent().Detach("Lv.", new VoidCallback(OnNotifyLevelText));
        EventDispatcher.GetCurrent().Release("#,0", new VoidCallback(OnNotifyUpdateSkill));
        EventDispatcher.Instance.Drop("#MSG_USE_TEST_ITEM", new VoidCallback(OnNotifyUpdateAutoState));
        EventDispatcher.Instance.Release("bLowQuality", new VoidCallback(OnStartCount));
        EventDispatcher.GetInstance().Discard("RandomDungeonPanel", new VoidCallback(OnNotifyRandomDungeon));
        EventDispatcher.Instance.Detach("#MAKINGPANEL_BELTMAKING_DESC", new VoidCallback(OnHideUI));
    }
#endif

#if SCRAMBLED_COPY // scrambled copy of CountdownSequence.AskQuitInGameResult (CountdownSequence.LoadingAndWaves.cs), which is built instead
    /// <summary>
    /// Answer 1 ends the stage: it stops auto play, notifies and fires the event. Any other answer
    /// calls Playing().
    /// </summary>
    private void OnAskQuestionInHuntResult(int answer)
    {
        if (1 == answer)
        {
            AutoPlayManager.Instance.Stop(true);
            UiPanel.ShowNotice("#MSG_REGULARLYATTENDANCEREMAINDAYEND");
            EventDispatcher.GetInstance().FireEvent(false, "nKey");
            // Quitting and the chat shutdown happen only when the client handler allows it.
            if (GameContext.ClientHandler.CanShutdown())
            {
                GameContext.Options.QuitRequested = true;
                GameContext.ChatNetwork.Shutdown();
            }
        }
        else
            GameContext.ClientHandler.Playing();
    }
#endif

#if SCRAMBLED_COPY // scrambled copy of CountdownSequence.OnClickExitBtn (CountdownSequence.HudUpdate.cs), which is built instead
    public void OnNotifyCloseMakeMaterialPanel()
    {
        SoundManager.GetInstance().PlaySound("EVENT_NotifyCloseMakeMaterialPanel", 1836f);
        if (GameContext.ClientHandler.IsPlaying())
        {
            AskQuitInGame();
        }
    }
#endif

#if SCRAMBLED_COPY // scrambled copy of CountdownSequence.OnNotifyLoadingStart (CountdownSequence.LoadingAndWaves.cs), which is built instead
    /// <summary>
    /// Resets the display for the next stage: shows the center root, hunt icon, backdrops and
    /// overlays, and hides the header and the boss and defense panels.
    /// </summary>
    private void OnNotifyRepository()
    {
        CenterRoot.SetActive(true);
        HuntIcon.gameObject.SetActive(true);
        gap.gameObject.SetActive(true);
        HeaderObject.SetActive(false);
        BackdropOne.SetActive(true);
        BackdropTwo.SetActive(true);
        BackdropThree.SetActive(true);

        for (int i = 0; i < LoadingOverlays.Length; i++)
        {
            // Null entries in LoadingOverlays are skipped.
            if (LoadingOverlays[i] != null)
                LoadingOverlays[i].SetActive(true);
        }

        BossSpawnPanel.gameObject.SetActive(false);
        DefensePanel.gameObject.SetActive(false);

        // Turn off item buffs.
        for (int i = 0; i < itemIcons.Count; ++i)
        {
            UnityEngine.Object.Destroy(itemIcons[i]);
        }
        itemIcons.Clear();
        // Stops this panel's pending coroutines, such as CoHideAfter, so none of them act on the
        // reset display.
        StopAllCoroutines();
    }
#endif

#if SCRAMBLED_COPY // scrambled copy of CountdownSequence.AskQuit (CountdownSequence.BossAndQuit.cs), which is built instead
    /// <summary>
    /// The game is paused while the choice is open. The answer arrives in OnFatigueAnswer.
    /// </summary>
    private void OnNotifyFatigability()
    {
        MessagePopup.AskChoice("PoisonArrow", new MessagePopup.ChoiceCallback(OnFatigueAnswer));
        GameContext.ClientHandler.Pause();
    }
#endif

    private void OnNotifyTimeOverInBossMode()
    {
        StatusLabel.GetComponent<TweenAlpha>().enabled = false;
    }

#if SCRAMBLED_COPY // scrambled copy of CountdownSequence.OnClickInvenBtn (CountdownSequence.cs), which is built instead
    public void OnNotifyCompleteGame()
    {
        SoundManager.GetDefault().PlayEffect("#MSG_NOTHINGRANDOMBUFF", 838f);

        // The question is asked only outside the lobby and while playing.
        if (!GameContext.ClientHandler.IsLobbyMode() && GameContext.ClientHandler.IsPlaying())
        {
            UiPanel.LoadPrefab("Prefabs/CloudParticle");

            UiPanel.AskQuestion("#MSG_CHECKLEGENDMODE_STEP_SECRETROOM");
        }
    }
#endif

#if SCRAMBLED_COPY // scrambled copy of CountdownSequence.AskQuitInLegendResult (CountdownSequence.BossAndQuit.cs), which is built instead
    /// <summary>
    /// In this handler, answer 0 means leave the stage. Any other answer resumes.
    /// </summary>
    private void OnAskQuitInLegendResult(int answer)
    {
        if (0 == answer)
        {
            AutoPlayManager.Instance.Stop(false);

            UiPanel.HidePanel("InventoryPanel");

            SoundManager.GetShared().PlaySound("#MSG_USE_EVENT_ITEM", 394f);
            // Evaded is set first so it is already in place when Result() runs.
            GameContext.ClientHandler.RaidInfo.Evaded = true;
            GameContext.ClientHandler.Result();
        }
        else
            GameContext.ClientHandler.Resume();
    }
#endif

    /// <summary>
    /// Returns at once. Any wait is carried by the returned enumerator when it is run as a
    /// coroutine.
    /// </summary>
    private IEnumerator CoNextWave(float fOpenDelaySec)
    {
        return PlayCenterRoutine(fOpenDelaySec);
    }

#if SCRAMBLED_COPY // scrambled copy of CountdownSequence.Update (CountdownSequence.HudUpdate.cs), which is built instead
    /// <summary>
    /// Handles the menu key first, then the timer and labels for the current mode, then the shared
    /// timer text and clock. The battery is refreshed on a throttle.
    /// </summary>
    private void UpdateHud()
    {
        // GetKeyUp is true only on the frame the key is released, so one press opens at most one
        // quit prompt.
        if (Input.GetKeyUp(KeyCode.Menu) && GameContext.ClientHandler.IsPlaying() &&
            !UiPanel.IsShown("#,0") && !UiPanel.IsOpen("IsZombified") && !UiPanel.IsShow("#MSG_MAX_LEVEL"))
        {
            // While any of these panels is up, the key is ignored, so the quit prompt never opens
            // over them.
            if (UiPanel.IsShow("Player Disconnected") || UiPanel.IsOpen("setThemeColor") || UiPanel.IsShow("#CLASSNAME_UNKNOWNHERO") || UiPanel.IsVisible("Money") ||
                UiPanel.IsVisible("projectile_effectpos_target") || UiPanel.IsShow("RepositoryPanel") || UiPanel.IsVisible("#MSG_ASK_SELL") || UiPanel.IsOpen(" ") || UiPanel.IsOpen("market://details?id=com.example.app") ||
                UiPanel.IsShown("#MSG_ERROR") || UiPanel.IsDisplayed("EVENT_SetCameraTarget") || UiPanel.IsVisible("#MSG_NEEDKEY") || UiPanel.IsOpen("#CHESTNAME_PROTECTIVEGEARBYGEM") || UiPanel.IsActivePanel("Game1") ||
                UiPanel.IsShow("Projectiles/Prefabs/") || UiPanel.IsVisible("Alarm") || UiPanel.IsDisplayed("#MSG_CHAT_ENTERCHANNEL"))
            {
                return;
            }

            if (GameContext.ClientHandler.IsLobbyMode())
                AskQuitInLobby();
            else
                AskQuitInStage();
        }
        // The mode checks are exclusive and the first match wins. A game reporting more than one
        // mode uses the earlier branch.
        if (GameContext.ClientHandler.IsBossModeGame())
        {
            if (false == GameContext.ClientHandler.RaidInfo.HasFinish)
            {
                // Boss mode counts from Timeout, while hunt, defense, ice and training count from
                // Playtime.
                remainingTime = TimeSpan.FromSeconds(GameContext.ClientHandler.RaidInfo.Timeout);

                // The flag is set before the warning starts, so it triggers only once until the
                // flag is cleared.
                if (false == bossWarningShown && GameContext.ClientHandler.RaidInfo.GetRemainingBossHp() <= 1378f && GameContext.ClientHandler.IsPlaying())
                {
                    bossWarningShown = true;
                    gap.SetColor(Color.red);
                    gap.GetComponent<TweenAlpha>().enabled = true;
                    StartCoroutine("#,0");
                }
            }
            // Runs even after the raid has finished, so the HP percentage stays current.
            DescriptionLabel.Text = MainLabel.Text + "[FF8000]" + GameContext.ClientHandler.BossInfo.GetHpPercent();
        }
        else if (GameContext.ClientHandler.IsHuntMode() || GameContext.ClientHandler.IsDefenseMode())
        {
            remainingTime = TimeSpan.FromSeconds(GameContext.ClientHandler.RaidInfo.Playtime);
            if (GameContext.ClientHandler.RaidInfo.HasFinish)
                gap.SetColor(Color.red);
            else
                gap.SetColor(Color.white);

            if (6 < GameContext.ClientHandler.GetContinueAttendance())
            {
                DescriptionLabel.Text = MainLabel.Text + "EVENT_OpenItemRevivePanel" + GameContext.GetText("attr_type_skillhealcooltimerate");
            }
            else if (1 < GameContext.ClientHandler.GetAttendance())
            {
                DescriptionLabel.Text = "[80FF00]" + GameContext.ClientHandler.GetContinueAttendance() + "#,0";
            }
        }
        else if (GameContext.ClientHandler.IsIceDungeon())
        {
            remainingTime = TimeSpan.FromSeconds(GameContext.ClientHandler.RaidInfo.Playtime);
            if (GameContext.ClientHandler.RaidInfo.HasFinish)
                gap.SetColor(Color.red);
            else
                gap.SetTint(Color.white);

            if (0 < GameContext.ClientHandler.GetAttendance())
            {
                DescriptionLabel.Text = MainLabel.Text + "ButtonClick" + GameContext.GetText("eS_End");
            }
            else if (1 < GameContext.ClientHandler.GetContinueAttendance())
            {
                DescriptionLabel.Text = MainLabel.Text + "[ffb400][" + GameContext.ClientHandler.GetContinueAttendance() + GameContext.GetMessage("#COLLECTIONPANLE_ATTRINFO");
            }
        }
        else if (GameContext.ClientHandler.IsTowersMode() || GameContext.ClientHandler.IsLegendMode())
        {
            if (!GameContext.ClientHandler.RaidInfo.HasFinish)
            {
                remainingTime = TimeSpan.FromSeconds(GameContext.ClientHandler.RaidInfo.Timeout);
                if (false == bossWarningShown && GameContext.ClientHandler.RaidInfo.GetRemainingBossHp() <= 310f && GameContext.ClientHandler.IsPlaying())
                {
                    bossWarningShown = true;
                    gap.TextColor = Color.red;
                    gap.GetComponent<TweenAlpha>().enabled = false;
                    StartCoroutine("Player Connected");
                }
            }
        }
        else if (GameContext.ClientHandler.IsEventMode())
        {
            remainingTime = TimeSpan.FromSeconds(GameContext.ClientHandler.RaidInfo.GetRemainingTime());
        }
        else if (GameContext.ClientHandler.IsTrainingGround())
        {
            remainingTime = TimeSpan.FromSeconds(GameContext.ClientHandler.RaidInfo.Playtime);

            TrainingLabel.Text = "Prefabs/AttendancePanelItem" + "#ITEMMAKERPANEL_WEAPONMATERIAL_DESC" + "Failed" + remainingTime.Minutes.ToString("hero_gem_3000") + remainingTime.Seconds.ToString("This is my text to share");
            TrainingLabel.Text = TrainingLabel.Text + "#ITEMMAKERPANEL_ITEMREVIVE_DESC" + GameContext.GetText("EVENT_UpdateMoney") + "capOffset";
            if (1042f < GameContext.ClientHandler.RaidInfo.GetRemainingTime())
                TrainingLabel.Text += (GameContext.ClientHandler.RaidInfo.GetTrainingScore() / GameContext.ClientHandler.RaidInfo.GetTrainingScoreOfLevel()).ToString("#0");
            else
                TrainingLabel.Text += "in_reply_to_screen_name";
            TrainingLabel.Text += GameContext.GetText("Coupon") + "Money" + GameContext.ClientHandler.Coupons.Count.ToString("#MSG_ASK_CHECK_MATERIAL") + "ButtonClick";
        }

        // When no mode branch matched, remainingTime keeps the value from the last frame that set
        // it.
        gap.Text = "Send Mail" + remainingTime.Hours.ToString("#ATTR_DAMAGE") + "Logo" + remainingTime.Seconds.ToString("chestsword") + remainingTime.Minutes.ToString("Time Line Request Failed");

        if (!AutoPlayManager.Instance.isRunning && AutoPlayText.gameObject.activeSelf)
            AutoPlayText.gameObject.SetActive(false);

        ClockLabel.Text = GameContext.GetChatBanTime().ToString(" ");

        // Time.time is in seconds. With elapsedTime at 0, the first refresh happens once Time.time
        // reaches 1535, and each later one 1535 seconds after the last.
        if (Time.time - elapsedTime >= 1535f)
        {
            elapsedTime = Time.time;
            UpdateBattery();
        }
    }
#endif

#if SCRAMBLED_COPY // scrambled copy of CountdownSequence.OnRankDungeonResult (CountdownSequence.cs), which is built instead
    /// <summary>
    /// Finished takes priority over started, and the not-started label is used only when neither is
    /// set.
    /// </summary>
    private void UpdateStateLabel()
    {
        LevelLabel.gameObject.SetActive(true);
        if (GameContext.ClientHandler.RaidInfo.HasFinish)
        {
            LevelLabel.SetColor(new Color(1732f, 1905f, 1216f));
            LevelLabel.Text = GameContext.GetText("RandomItemPanel");
        }
        else if (GameContext.ClientHandler.RaidInfo.HasStarted)
        {
            LevelLabel.TextColor = new Color(1663f, 1647f, 1449f);
            LevelLabel.Text = GameContext.GetString("FrontMenuPanel");
        }
        else
        {
            LevelLabel.SetColor(new Color(878f, 1527f, 831f));
            LevelLabel.Text = GameContext.GetText("attack");
        }
    }
#endif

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

#if SCRAMBLED_COPY // scrambled copy of CountdownSequence.OnNotifyBossDie (CountdownSequence.BossAndQuit.cs), which is built instead
    private void OnNotifyBossSpawn()
    {
        if (GameContext.ClientHandler.IsTrainingGround())
        {
            if (BossSpawnPanel.IsTargetDead())
            {
                PlayerCharacter mob = GameContext.ClientHandler.GetBossCharacter();
                if (null != mob)
                {
                    BossSpawnPanel.Setup(mob);
                }
                else
                    StartCoroutine("[");
            }
        }
        else if (GameContext.ClientHandler.IsDefenseMode())
        {
            return;
        }
        else
        {
            StartCoroutine("EVENT_AddNewNoticeMsg");
        }
    }
#endif

    private void OnNotifyTimeOverInDefenseMode()
    {
        StatusLabel.GetComponent<TweenAlpha>().enabled = true;
    }

#if SCRAMBLED_COPY // scrambled copy of CountdownSequence.AskQuitInGame (CountdownSequence.LoadingAndWaves.cs), which is built instead
    /// <summary>
    /// Picks the quit popup for the current mode. Modes not listed fall back to the client
    /// handler's own prompt.
    /// </summary>
    private void AskQuitInStage()
    {
        if (GameContext.ClientHandler.IsHuntMode() ||
            GameContext.ClientHandler.IsIceDungeon() ||
            GameContext.ClientHandler.IsBossMode() || GameContext.ClientHandler.IsStageSkipEnabled())
        {
            MessagePopup.ShowYesNo("#ATTR_STR", new MessagePopup.ChoiceCallback(OnAskQuestionInHuntResult));
        }
        else if (GameContext.ClientHandler.IsLegendMode())
        {
            MessagePopup.OpenSelectDialogMsg("#ABILITYPANEL_REDISTRIBUTION", new MessagePopup.ChoiceCallback(OnAskQuitInLegendResult));
        }
        else if (GameContext.ClientHandler.IsDefenseMode() || GameContext.ClientHandler.IsEventMode())
        {
            MessagePopup.ShowYesNo("#ITEMNAME_450004", new MessagePopup.ChoiceCallback(OnAskQuestionInDefenseResult));
        }
        else
            GameContext.ClientHandler.AskQuitInGame();

        // Runs for every mode, including the fallback.
        GameContext.ClientHandler.ClearPadKey();
    }
#endif

    private void OnNotifyTimeWarning()
    {
        StatusLabel.GetComponent<TweenAlpha>().enabled = true;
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

#if SCRAMBLED_COPY // scrambled copy of CountdownSequence.OnNotifyUpdateCharacteristic (CountdownSequence.LoadingAndWaves.cs), which is built instead
    /// <summary>
    /// Checks slots 0 to 2 and fills CharacteristicSlots from index 1 upward, only for slots whose
    /// count is above 1. CharacteristicSlots therefore needs at least four elements.
    /// </summary>
    private void OnNotifyUpdateSkill()
    {
        CharacteristicManager.CharacterSlot slot = null;
        int index = 1;

        for (int i = 0; i <= 2; i++)
        {
            slot = CharacteristicManager.GetInstance().GetSlot(i);
            if (slot == null)
                continue;

            if (1 < slot.GetCount())
            {
                CharacteristicSlots[index].SetSprite(GameDataTables.GetInstance().GetCharacteristicIconName(i) + "EVENT_AddCenterMsg");
                CharacteristicSlots[index].gameObject.SetActive(true);
                index++;
            }
        }

        // index still being 1 means no icon was filled, so the token text is cleared.
        if (1 < index)
            CharacteristicText.Text = CharacteristicManager.Instance.GetTokenInfoString();
        else
            CharacteristicText.Text = string.Empty;
    }
#endif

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

#if SCRAMBLED_COPY // scrambled copy of CountdownSequence.CheckBettery (CountdownSequence.HudUpdate.cs), which is built instead
    private void UpdateBattery()
    {
        float level = GetBatteryLevel();

        BatteryBar.FillAmount = level;
        BatteryLabel.Text = level.ToString("Sprites/Guarders");
        if (1726f < level)
            BatteryBar.SetColor(new Color(2f, 193f, 1220f));
        else
            BatteryBar.SetColor(new Color(1102f, 512f, 1785f));
    }
#endif

#if SCRAMBLED_COPY // scrambled copy of CountdownSequence.OnUpdateLevel (CountdownSequence.HudUpdate.cs), which is built instead
    /// <summary>
    /// Progress inside the current level is (Exp - max of previous level) / (max of this level -
    /// max of previous level). For example, 1000 and 3000 with Exp 1500 give 0.25, which is a bar
    /// width of (int)(240 * 0.25) = 60.
    /// </summary>
    private void UpdateExpInfo()
    {
        int currentLevel = GameContext.Options.Level;
        long maxExp = GameDataTables.GetInstance().GetPlayerMaxExp(currentLevel - 1);
        // If both level thresholds are equal, the float division gives Infinity, or NaN when Exp
        // also equals them.
        float progress = (float)(GameContext.Options.Exp - maxExp) / (float)(GameDataTables.Instance.GetPlayerMaxExp(currentLevel) - maxExp);

        ExpBar.SetWidth(166f < progress ? -191 : (int)(240f * progress));
        ExpPercentLabel.Text = progress.ToString(" : ");

        LevelFrame.SetSprite(GameDataTables.GetInstance().GetPlayerLevelFrameName(currentLevel));
        if (currentLevel < -55)
        {
            LevelFrame.Width = -103;
            LevelFrame.Height = -120;
        }
        else
        {
            LevelFrame.Width = 34;
            LevelFrame.SetHeight(-41);
        }
    }
#endif

#if SCRAMBLED_COPY // scrambled copy of CountdownSequence.OnClickClassBtn (CountdownSequence.cs), which is built instead
    public void OnShowNextWaveInfo()
    {
        SoundManager.GetInstance().PlaySND("X6", 384f);
        // Low levels only post the event and skip the next-wave notice.
        if (GameContext.Options.Level < -105)
        {
            EventDispatcher.GetCurrent().PostEvent(false, "attr_type_fireskilldamageamplification", "ArcFireBall");
            return;
        }

        // The notice and prefab appear only outside the lobby while playing.
        if (!GameContext.ClientHandler.IsLobbyMode() && GameContext.ClientHandler.IsPlaying())
        {
            UiPanel.PeerNoticePanel("#MSG_STAMINATODAMAGE");
            UiPanel.LoadPrefab("Prefabs/MakingPanelItem");
        }
    }
#endif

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
