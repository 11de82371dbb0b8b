/*
 * Drives the ice dungeon entry screen: it shows the chosen level on a 21-step bar, toggles five
 * auto-sell flags, and starts a run after a chain of checks. Two start paths exist. The normal
 * button may show an ad and sends a type 1 play message. The ad button is limited to already
 * cleared levels and sends type 2 after starting auto play. Both paths share the daily counter in
 * CheckIceDungeon and the touch history used by CheckAntiM, which stays locked until the
 * clear-anti-macro event fires. Update drives the level buttons' hold-to-repeat through
 * repeatTimer.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;

using MessageDef;

public class IceDungeonPanel : UiPanel
{
    private const int MaxLevel = 21;
    private const int DailyPlayLimit = 100;

    public UILabel ClearLabel;
    public CharacterAppearance Marker;
    public UISprite BarFill;
    public UILabel StepLabel;
    public UILabel ChestLabel;
    public GameObject[] TabButtons;
    public UILabel ExtraLabel;
    public UILabel FooterLabel;

    /// <summary>
    /// Counts play-button clicks passed to CheckAntiM; repeat checks only start once it exceeds 3.
    /// </summary>
    private int touchCount;
    /// <summary>
    /// Once set, every play click is sent to the anti-macro panel until OnNotifyClearAntiMacro
    /// resets it.
    /// </summary>
    private bool macroDetected;

    private RepeatTimer repeatTimer = new RepeatTimer();
    /// <summary>
    /// Holds up to the last three touch positions, oldest first, for exact-match comparison in
    /// CheckAntiM.
    /// </summary>
    private List<Dimensions> touchHistory = new List<Dimensions>();

    private void OnEnable()
    {
        // Registered on enable and removed on disable, so the lock is only cleared while the panel
        // is open; removal with a new delegate works because delegates compare by target and
        // method.
        EventDispatcher.Instance.AddListener("EVENT_NotifyClearAntiMacro", new VoidCallback(OnNotifyClearAntiMacro));
        UpdateState();
    }

    private void OnDisable()
    {
        EventDispatcher.Instance.RemoveListener("EVENT_NotifyClearAntiMacro", new VoidCallback(OnNotifyClearAntiMacro));
    }

    private void Update()
    {
        // Escape goes through the same path as the close button, including its refusal while the
        // drop-rate buff is active.
        if (IsEscape())
        {
            OnClickCloseBtn();
        }
        // Re-invokes a held level button's handler every frame; GetPressCnt inside the handler
        // limits real steps to one per 0.2 seconds.
        repeatTimer.Run();
    }

    private void UpdateState()
    {
        if (0 < GameContext.Options.NotifyLevel)
        {
            ClearLabel.Text = string.Format(GameContext.GetLocalizeString("#HUNTPANEL_CLEARLEVEL"), GameContext.Options.NotifyLevel);
        }
        else
        {
            ClearLabel.Text = string.Empty;
        }

        // Maps level 0..21 onto x from -170 to 170, since 16.190475 is 340/21; level 21 gives
        // 16.190475 × 21 ≈ 340, so x ≈ 170.
        Marker.transform.localPosition = new Vector3(-170f + 16.190475f * GameContext.ClientHandler.IceDungeonLevel, -15f, 0f);
        BarFill.FillAmount = GameContext.ClientHandler.IceDungeonLevel / (float)MaxLevel;
        Marker.MoveSpeed(BarFill.FillAmount);

        StepLabel.Text = MaxLevel.ToString("#0");
        ChestLabel.Text = string.Format(GameContext.GetLocalizeString("#HUNTPANEL_CHALLENGELEVEL"), GameContext.ClientHandler.IceDungeonLevel);

        // Assumes TabButtons holds at least five entries, in the same order as the flag indices
        // used by OnClickTab.
        for (int i = 0; i < 5; i++)
        {
            TabButtons[i].SetActive(GameContext.Options.AutoSellFlags.Get(i));
        }

        // When IsOverDay is true, the count shown is 0 even though DungeonCount is only reset
        // later, in CheckIceDungeon.
        if (GameDataTables.Instance.IsOverDay(GameContext.Options.ExpPoints, 1))
        {
            FooterLabel.Text = GameContext.GetLocalizeString("#BTNNAME_ICEDUNGEON") + "(0/" + DailyPlayLimit.ToString("#0)");
        }
        else
        {
            // Literal parentheses and slash in the format strings yield, for a count of 7, the
            // text "(7/" + "100)" = "(7/100)".
            FooterLabel.Text = GameContext.GetLocalizeString("#BTNNAME_ICEDUNGEON") + GameContext.Options.DungeonCount.ToString("(#0/") + DailyPlayLimit.ToString("#0)");
        }
    }

    public void OnClickTab(GameObject tab)
    {
        SoundManager.Instance.PlaySND("ButtonClick", 0f);

        // Changing auto-sell tabs requires the no-ads state; otherwise only a message is shown.
        if (!MonetizationManager.Instance.HasNoAds())
        {
            MessagePopup.SimpleMsg("#MSG_NEEDNOADS", true);
            return;
        }

        // Tab object names map to flag indices 0–4; any other name leaves everything unchanged.
        int index = 0;
        if (tab.name.CompareTo("Normal") == 0)
            index = 0;
        else if (tab.name.CompareTo("Magic") == 0)
            index = 1;
        else if (tab.name.CompareTo("Rare") == 0)
            index = 2;
        else if (tab.name.CompareTo("Ancient") == 0)
            index = 3;
        else if (tab.name.CompareTo("Legend") == 0)
            index = 4;
        else
            return;

        // The flag and the button both take the inverse of the button's current state, so they
        // stay in step.
        GameContext.Options.AutoSellFlags.Set(index, !TabButtons[index].activeSelf);
        TabButtons[index].SetActive(!TabButtons[index].activeSelf);
        UpdateState();
    }

    public void OnClickPlayBtn()
    {
        SoundManager.Instance.PlaySND("ButtonClick", 0f);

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

        if (GameContext.Options.RewardStage < 500 || GameContext.Options.ChestCount < 90)
        {
            MessagePopup.SimpleMsg("#MSG_ICEDUNGEON_LEVEL", true);
            return;
        }

        // Silently ignored while the drop-rate buff is active, with no message.
        if (BuffManager.DropRate.IsActive)
            return;

        if (ItemInventory.Instance.IsFull())
        {
            MessagePopup.SimpleMsg("#MSG_BECAUSE_OF_INVENFULL", true);
            return;
        }

        // The anti-macro check comes before CheckIceDungeon, so a blocked click does not advance
        // the daily count.
        if (CheckAntiM())
        {
            UiPanel.Show("AntiMacroPanel");
            return;
        }

        // Passing this check has already changed DungeonCount, before any ad is shown or message
        // is sent.
        if (!CheckIceDungeon())
        {
            MessagePopup.SimpleMsg("#MSG_ICEDUNGEON_FULL_PLAY_CNT", true);
            return;
        }

        // The panel hides right after requesting the ad, so the result callback may run while the
        // panel is hidden.
        MonetizationManager.Instance.CheckShowAd(new System.Action<ShowResult>(_OnClickPlayBtnAdResult), 1);
        SoundManager.Instance.PlaySND("PlayButton", 0f);
        this.Hide();
    }

    private void _OnClickPlayBtnAdResult(ShowResult result)
    {
        // All three ad outcomes start the run in the same way, so skipping or failing an ad does
        // not block play.
        switch (result)
        {
            case ShowResult.Failed:
            case ShowResult.Skipped:
            case ShowResult.Finished:
                UiPanel.Show("LoadingPanel");
                Send_Msg_C_PlayIceDungeon msg = new Send_Msg_C_PlayIceDungeon();
                msg.type = 1;
                msg.try_level = GameContext.ClientHandler.IceDungeonLevel;
                // buff is 1 only when the drop-rate speed multiplier is above 1.
                msg.buff = 1f < BuffManager.DropRate.SpeedMultiplier ? 1 : 0;
                GameContext.LoginNetwork.Send(msg);
                // Stores the level that was sent and saves it.
                GameContext.Options.IceDungeonLevel = GameContext.ClientHandler.IceDungeonLevel;
                GameContext.Options.SaveLastInfo();
                break;
        }
    }

    public void OnClickADPlayBtn()
    {
        SoundManager.Instance.PlaySND("ButtonClick", 0f);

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

        if (GameContext.Options.RewardStage < 500 || GameContext.Options.ChestCount < 90)
        {
            MessagePopup.SimpleMsg("#MSG_ICEDUNGEON_LEVEL", true);
            return;
        }

        if (BuffManager.DropRate.IsActive)
            return;

        if (ItemInventory.Instance.IsFull())
        {
            MessagePopup.SimpleMsg("#MSG_BECAUSE_OF_INVENFULL", true);
            return;
        }

        // The ad path only allows levels up to NotifyLevel, the highest cleared level; a level
        // beyond it is refused.
        if (GameContext.Options.NotifyLevel < GameContext.ClientHandler.IceDungeonLevel)
        {
            MessagePopup.SimpleMsg("#MSG_AFTERCLEARLEVEL", true);
            return;
        }

        if (CheckAntiM())
        {
            UiPanel.Show("AntiMacroPanel");
            return;
        }

        if (!CheckIceDungeon())
        {
            MessagePopup.SimpleMsg("#MSG_ICEDUNGEON_FULL_PLAY_CNT", true);
            return;
        }

        // With no-ads, the ad is skipped and OnAdResult runs at once as if the ad had finished.
        if (MonetizationManager.Instance.HasNoAds())
        {
            OnAdResult(ShowResult.Finished);
        }
        else
        {
            MonetizationManager.Instance.ShowAd(new System.Action<ShowResult>(OnAdResult));
        }
        SoundManager.Instance.PlaySND("PlayButton", 0f);
        this.Hide();
    }

    private void OnAdResult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Failed:
            case ShowResult.Skipped:
            case ShowResult.Finished:
                AutoPlayManager.Instance.PlayIceDungeon();
                UiPanel.Show("LoadingPanel");
                Send_Msg_C_PlayIceDungeon msg = new Send_Msg_C_PlayIceDungeon();
                msg.type = 2;
                msg.try_level = GameContext.ClientHandler.IceDungeonLevel;
                msg.buff = 1f < BuffManager.DropRate.SpeedMultiplier ? 1 : 0;
                GameContext.LoginNetwork.Send(msg);
                GameContext.Options.IceDungeonLevel = GameContext.ClientHandler.IceDungeonLevel;
                GameContext.Options.SaveLastInfo();
                break;
        }
    }

    public void OnClickCloseBtn()
    {
        SoundManager.Instance.PlaySND("ButtonClick", 0f);

        if (BuffManager.DropRate.IsActive)
            return;

        UiPanel.Show("PadPanel");
        Back();
        this.Hide();
    }

    /// <summary>
    /// Shared daily gate. At 100 or more plays it refuses unless IsOverDay is true. When IsOverDay
    /// is true, it sets the count to 0 without counting this play. Otherwise it adds one. For
    /// example, a count of 99 becomes 100 and is allowed, and the next call is refused.
    /// </summary>
    public static bool CheckIceDungeon()
    {
        if (DailyPlayLimit <= GameContext.Options.DungeonCount)
        {
            if (!GameDataTables.Instance.IsOverDay(GameContext.Options.ExpPoints, 1))
                return false;

            GameContext.Options.DungeonCount = 0;
        }
        else if (GameDataTables.Instance.IsOverDay(GameContext.Options.ExpPoints, 1))
        {
            GameContext.Options.DungeonCount = 0;
        }
        else
        {
            GameContext.Options.DungeonCount++;
        }
        return true;
    }

    private bool CheckAntiM()
    {
        UICamera.MouseOrTouch touch = UICamera.currentTouch;

        // A detected macro keeps returning true without recording touches until the lock is
        // cleared.
        if (macroDetected)
            return true;

        touchCount++;
        // From the fourth click on, a touch at exactly the same coordinates as any of the last
        // three recorded touches counts as a macro. For example, two clicks on the same pixel
        // within three clicks are flagged.
        if (3 < touchCount)
        {
            for (int i = 0; i < touchHistory.Count; i++)
            {
                if (touchHistory[i].Width == touch.pos.x && touchHistory[i].Height == touch.pos.y)
                {
                    macroDetected = true;
                    return true;
                }
            }
        }

        Dimensions point = new Dimensions();
        point.Width = touch.pos.x;
        point.Height = touch.pos.y;
        touchHistory.Add(point);

        // Trims the history from the front so only the three newest positions remain.
        while (3 < touchHistory.Count)
        {
            touchHistory.RemoveAt(0);
        }
        return false;
    }

    private void OnNotifyClearAntiMacro()
    {
        macroDetected = false;
        touchCount = 0;
        touchHistory.Clear();
    }

    public void OnPressLevelDown()
    {
        // Returns 0 between 0.2-second ticks, so the per-frame calls from Run do nothing until the
        // next tick.
        int step = repeatTimer.GetPressCnt();
        if (0 < step)
        {
            // The first press registers this handler with the timer, so Update keeps repeating it
            // until the release handler calls Reset.
            if (repeatTimer.Callback == null)
            {
                repeatTimer.Callback = new RepeatTimer.RepeatCallback(OnPressLevelDown);
            }

            SoundManager.Instance.PlaySND("ButtonClick", 0f);

            // Levels below 1 are clamped to 1.
            if (GameContext.ClientHandler.IceDungeonLevel - step <= 0)
            {
                GameContext.ClientHandler.IceDungeonLevel = 1;
            }
            else
            {
                GameContext.ClientHandler.IceDungeonLevel -= step;
            }
            UpdateState();
        }
    }

    public void OnPressLevelUp()
    {
        int step = repeatTimer.GetPressCnt();
        if (0 < step)
        {
            if (repeatTimer.Callback == null)
            {
                repeatTimer.Callback = new RepeatTimer.RepeatCallback(OnPressLevelUp);
            }

            SoundManager.Instance.PlaySND("ButtonClick", 0f);

            // Upward steps stop at one past the cleared level and never exceed 21. For example,
            // with NotifyLevel 5, level 5 and step 4, the new level is 6.
            if (GameContext.Options.NotifyLevel < GameContext.ClientHandler.IceDungeonLevel + step)
            {
                GameContext.ClientHandler.IceDungeonLevel = GameContext.Options.NotifyLevel + 1;
                if (MaxLevel < GameContext.ClientHandler.IceDungeonLevel)
                {
                    GameContext.ClientHandler.IceDungeonLevel = MaxLevel;
                }
            }
            else
            {
                GameContext.ClientHandler.IceDungeonLevel += step;
            }
            UpdateState();
        }
    }

    public void OnReleaseLevelUp()
    {
        repeatTimer.Reset();
    }

    public void OnReleseLevelDown()
    {
        repeatTimer.Reset();
    }

    /// <summary>
    /// Drives press-and-hold repeat for the level buttons: a handler registers itself as Callback,
    /// and Run calls it each frame until Reset.
    /// </summary>
    private class RepeatTimer
    {
        private float startTime;
        private float lastTime;
        public RepeatCallback Callback;

        public delegate void RepeatCallback();

        public int GetPressCnt()
        {
            if (0.2f <= Time.time - lastTime)
            {
                lastTime = Time.time;
                if (startTime == 0f)
                {
                    startTime = Time.time;
                }
                // The cast applies before the multiply, so the step grows in whole seconds held: 1
                // in the first second, 4 after 1 second, and 7 after 2 seconds.
                return 1 + (int)(Time.time - startTime) * 3;
            }
            return 0;
        }

        public void Reset()
        {
            // A zero startTime marks "not pressed", so the next press restarts the step growth at
            // 1.
            startTime = 0f;
            lastTime = 0f;
            Callback = null;
        }

        public void Run()
        {
            if (Callback != null)
            {
                Callback.Invoke();
            }
        }
    }
}
