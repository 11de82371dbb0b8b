/*
 * Runs the result screen shown after a run. When the panel gets its parameters it restarts
 * CoResult, which clears every label, fills ten reusable item slots, animates the experience bar
 * through any level-ups, shows the totals for the current mode, and then sends that mode's result
 * message and saves. The footer buttons do nothing until EVENT_NotifyGameResult sets
 * isResultReady, and most of them first hand over to AutoPlayManager while auto play runs and to
 * CheckAntiM, which watches for repeated identical tap positions. Replay, NextPlay and BackPlay
 * check inventory space and mode limits, adjust the stored level, flush pending items through
 * AddItemToInventory, and let MonetizationManager call _ReplayAdResult or _NextPlayAdResult to
 * send the play request. RunStats.SentItemCount links the result message and AddItemToInventory so
 * that each stacked item index is sent once.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using System;
using System.Collections;
using System.Collections.Generic;
using MessageDef;

/// <summary>
/// One panel serves every game mode and branches on the GameContext.ClientHandler mode checks
/// (hunt, ice dungeon, boss, legend, defense, event, rank dungeon). A change to how one mode
/// behaves usually touches CoResult, the click handlers and Replay/NextPlay/BackPlay together.
/// </summary>
public class ResultPanel : UiPanel
{
    /// <summary>
    /// The values start at 1 because SetTab subtracts one to index TabObjects: Items selects
    /// TabObjects[0] and Materials selects TabObjects[1].
    /// </summary>
    public enum TabType
    {
        Items = 1,
        Materials = 2,
    }

    public UILabel TitleLabel;
    public UILabel ClearLabel;
    public UILabel LevelLabel;
    public UILabel ExpPercentLabel;
    /// <summary>
    /// The bar's pixel width is driven from 0 up to MAX_SLIDER by the experience animation in
    /// CoResult. Its width is the only property this class changes.
    /// </summary>
    public UISprite ExpBar;
    /// <summary>
    /// Only the GameObject's active state is used. CoResult hides it at the start and shows it
    /// again only when at least one level was gained.
    /// </summary>
    public UILabel LevelUpObject;
    public UILabel PlayTimeLabel;
    public UILabel DamageLabel;
    public UILabel GoldLabel;
    public UILabel KeyLabel;
    public UILabel HerbLabel;
    public UILabel ShardLabel;
    public UILabel ItemDescLabel;
    /// <summary>
    /// Turned on only near the end of CoResult. Update checks its active state, so Escape cannot
    /// leave the screen while the result is still animating.
    /// </summary>
    public GameObject RootPanel;
    public GameObject FooterPanel;
    public GameObject ButtonsPanel;
    public UIGrid ResultGrid;
    public UILabel GoldBonusLabel;
    public UILabel ExpBonusLabel;
    public UILabel KeyBonusLabel;
    public UILabel MoneyLabel;
    public GameObject TabsRowPanel;
    public GameObject RewardPanel;
    public GameObject HuntTabPanel;
    public GameObject DefenseTabPanel;
    /// <summary>
    /// GemIcon and KeyIcon, with their labels, are shown only in defense mode and only when the
    /// matching RunStats count is positive.
    /// </summary>
    public UISprite GemIcon;
    public UILabel GemLabel;
    public UISprite KeyIcon;
    public UILabel KeyCountLabel;
    public UILabel PerMinuteLabel;
    public UILabel PerRoundLabel;
    public UILabel StreakLabel;
    public UILabel ProgressPercentLabel;
    public GameObject TabColliderPanel;
    /// <summary>
    /// Each entry must carry a UIToggle, used by SetTab, and a BoxCollider2D, used by
    /// SetTabColliderActive. The array order must match the TabType values minus one.
    /// </summary>
    public GameObject[] TabObjects;

    /// <summary>
    /// Ten slots are built in Awake. Every display loop is bounded by this Count, so at most ten
    /// entries of stacks or MaterialList are shown even when the run produced more.
    /// </summary>
    List<ItemInfoPanel> ItemList = new List<ItemInfoPanel>();

    /// <summary>
    /// Full bar width in pixels. A fill fraction of 0.5 gives a width of (int)(256 * 0.5) = 128.
    /// </summary>
    private readonly float MAX_SLIDER = 256.0f;
    /// <summary>
    /// The tab currently shown. SetTab and OnClickTab write it, and every SetInfo call passes it so
    /// a slot knows whether to render an item or a material.
    /// </summary>
    TabType nTab = TabType.Items;

    /// <summary>
    /// Serves two purposes: the number of recent tap positions kept, and the number of CheckAntiM
    /// calls that pass without any comparison.
    /// </summary>
    const int MAX_ANTIM = 3;
    /// <summary>
    /// Once set, CheckAntiM returns true without reading the touch until OnNotifyClearAntiMacro
    /// resets it, so every guarded button keeps opening AntiMacroPanel.
    /// </summary>
    bool IsAntiMacro;
    /// <summary>
    /// Counts CheckAntiM calls since the last reset. Comparison with stored positions starts on the
    /// fourth call, when the count first exceeds MAX_ANTIM.
    /// </summary>
    int anti_macro_cnt = 0;
    /// <summary>
    /// Reset to false each time the panel is enabled and set to true by EVENT_NotifyGameResult. The
    /// out, replay, next, back and consecutive buttons ignore clicks while it is false.
    /// </summary>
    bool isResultReady;

    /// <summary>
    /// A sliding window of the most recent tap positions, with x stored in Width and y in Height.
    /// CheckAntiM trims it to MAX_ANTIM entries, oldest first.
    /// </summary>
    List<Dimensions> anti_macro_data = new List<Dimensions>();

    /// <summary>
    /// Builds the ten result slots once for the panel's lifetime. Later code only calls SetInfo on
    /// them and never adds or removes slots.
    /// </summary>
    public override void Awake()
    {
        base.Awake();

        GameObject prefab = ResourceLoader.Instance.Load<GameObject>("Prefabs/ResultPanelItem", false);
        GameObject go = null;
        for (int i = 0; i < 10; i++)
        {
            go = UnityEngine.Object.Instantiate<GameObject>(prefab);
            // Setting transform.parent keeps the world transform, so the local scale is reset to
            // one after reparenting. Without this the slot could inherit a scale that depends on
            // the grid's hierarchy.
            go.transform.parent = ResultGrid.transform;
            go.transform.localScale = Vector3.one;
            // The loop index is passed to Init, so slot i matches position i in stacks, flags and
            // MaterialList in the display loops.
            go.GetComponent<ItemInfoPanel>().Init(i);
            ItemList.Add(go.GetComponent<ItemInfoPanel>());
        }
        // Called once after all ten children exist, so the grid lays them out in one pass.
        ResultGrid.Reposition();
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
    }

    /// <summary>
    /// Subscribes only while the panel is active. Clearing isResultReady here means each showing
    /// waits for its own EVENT_NotifyGameResult before the buttons respond.
    /// </summary>
    private void OnEnable()
    {
        EventDispatcher.Instance.AddListener("EVENT_AcquisionItemCnt", new VoidCallback(OnAcquisionItemCnt));
        EventDispatcher.Instance.AddListener("EVENT_NotifyClearAntiMacro", new VoidCallback(OnNotifyClearAntiMacro));
        EventDispatcher.Instance.AddListener("EVENT_NotifyGameResult", new VoidCallback(OnNotifyGameResult));
        isResultReady = false;
    }

    /// <summary>
    /// Removes the same three subscriptions that OnEnable added, so a hidden panel does not react
    /// to acquisition, anti-macro clear or result events.
    /// </summary>
    private void OnDisable()
    {
        EventDispatcher.Instance.RemoveListener("EVENT_AcquisionItemCnt", new VoidCallback(OnAcquisionItemCnt));
        EventDispatcher.Instance.RemoveListener("EVENT_NotifyClearAntiMacro", new VoidCallback(OnNotifyClearAntiMacro));
        EventDispatcher.Instance.RemoveListener("EVENT_NotifyGameResult", new VoidCallback(OnNotifyGameResult));
    }

    /// <summary>
    /// Escape acts like the out button, but only after CoResult has activated RootPanel. It also
    /// goes through the same auto-play and isResultReady checks inside OnClickOutBtn.
    /// </summary>
    private void Update()
    {
        if (RootPanel.activeSelf && base.IsEscape())
        {
            OnClickOutBtn();
        }
    }

    /// <summary>
    /// The three arguments are ignored. When auto play runs, this run's RunStats are recorded
    /// first. Unity's StopCoroutine(string) stops only coroutines that were started by name, so
    /// both calls use the string form, and a repeat call restarts the sequence from the top.
    /// </summary>
    public override void OnParam(object a, object b, object c)
    {
        if (AutoPlayManager.Instance.isRunning)
        {
            AutoPlayManager.Instance.AddHuntResultInfo(GameContext.ClientHandler.RunStats, true);
        }
        base.StopCoroutine("CoResult");
        base.StartCoroutine("CoResult");
    }

    /// <summary>
    /// Fired by the event dispatcher when the game result arrives, and the only place that enables
    /// the gated buttons.
    /// </summary>
    private void OnNotifyGameResult()
    {
        isResultReady = true;
    }

    /// <summary>
    /// Clears the flag, the counter and the position window together. After this, the next three
    /// guarded taps are recorded without being compared, as on a fresh showing.
    /// </summary>
    private void OnNotifyClearAntiMacro()
    {
        IsAntiMacro = false;
        anti_macro_cnt = 0;
        anti_macro_data.Clear();
    }

    /// <summary>
    /// Asks whether to spend gems for one more item slot, with GemCost set to 200. The answer goes
    /// to OnAskAcquisionItemCntResult.
    /// </summary>
    private void OnAcquisionItemCnt()
    {
        MessagePopup.MsgData data = new MessagePopup.MsgData();
        data.Text = GameContext.GetLocalizeString("#MSG_ASK_ACQUISITION_CNT");
        data.ButtonModeValue = MessagePopup.ButtonMode.YesNo;
        data.YesText = GameContext.GetLocalizeString("#YES");
        data.NoText = GameContext.GetLocalizeString("#NO");
        data.GemCost = 200;
        data.Callback = new MessagePopup.ChoiceCallback(OnAskAcquisionItemCntResult);
        UiPanel.Show("MsgPanel", data, null, null);
    }

    /// <summary>
    /// Only result 1 acts. The balance is checked again at answer time, so a balance below 200 does
    /// nothing. On success it deducts 200 locally and increments MailCount. That widens the range
    /// of stack indices (i &lt; MailCount) that AddItemToInventory and the result messages include,
    /// and the slots are refreshed afterwards.
    /// </summary>
    private void OnAskAcquisionItemCntResult(int result)
    {
        if (result == 1)
        {
            if (GameContext.Options.GemBalance < 200)
            {
                return;
            }

            Send_Msg_C_TrophyCnt msg = new Send_Msg_C_TrophyCnt();
            msg.gem = GameContext.Options.GemBalance;
            GameContext.LoginNetwork.Send(msg);
            GameContext.Options.GemBalance -= 200;
            GameContext.Options.MailCount++;
            UpdateState();
        }
    }

    /// <summary>
    /// Shows a yes/no quit prompt whose answer goes to OnAskQuitResult.
    /// </summary>
    private void AskQuit()
    {
        MessagePopup.SimpleYesNoMsg("#MSG_QUIT_IN_RESULT", new MessagePopup.ChoiceCallback(OnAskQuitResult));
    }

    /// <summary>
    /// Both 1 and 0 flush pending items and return to the lobby, so either answer leaves the
    /// screen. Any other value stays put. This is also the callback for the NEEDKEY and CHECK_GOLD
    /// popups in Replay, NextPlay and BackPlay, so dismissing those goes to the lobby as well.
    /// </summary>
    private void OnAskQuitResult(int result)
    {
        if (result == 1 || result == 0)
        {
            AddItemToInventory();
            EventDispatcher.Instance.FireEvent(false, "EVENT_StartLobbyMode");
        }
    }

    /// <summary>
    /// Asks every slot to refresh itself. It is called after a tab switch and after MailCount
    /// changes.
    /// </summary>
    private void UpdateState()
    {
        for (int i = 0; i < ItemList.Count; i++)
        {
            ItemList[i].UpdateState();
        }
    }

    /// <summary>
    /// nTab is stored before the length check, so the logical tab is correct even when fewer than
    /// two tab objects are assigned. In that case no toggle is touched.
    /// </summary>
    private void SetTab(TabType tab)
    {
        nTab = tab;
        if (TabObjects.Length < 2)
        {
            return;
        }
        TabObjects[(int)nTab - 1].GetComponent<UIToggle>().Set(true);
    }

    /// <summary>
    /// Enables or disables the collider on every tab object. CoResult turns them on only after the
    /// whole result has been shown and sent.
    /// </summary>
    private void SetTabColliderActive(bool active)
    {
        for (int i = 0; i < TabObjects.Length; i++)
        {
            TabObjects[i].GetComponent<BoxCollider2D>().enabled = active;
        }
    }

    /// <summary>
    /// Decides the tab by the clicked GameObject's name, which must be exactly "Items" or
    /// "Materials". Clicking the tab that is already active returns before refreshing. Any other
    /// name skips both branches and only refreshes the slots.
    /// </summary>
    public void OnClickTab(GameObject go)
    {
        SoundManager.Instance.PlaySND("ButtonClick", 0f);

        if (go.name.CompareTo("Items") == 0)
        {
            if (nTab == TabType.Items)
            {
                return;
            }
            nTab = TabType.Items;

            ItemInventory.Item item = null;
            for (int i = 0; i < ItemList.Count; i++)
            {
                // Slots beyond the end of stacks get null so entries from the other tab do not
                // stay visible.
                if (i < GameContext.ClientHandler.RunStats.stacks.Count)
                {
                    item = GameContext.ClientHandler.RunStats.stacks[i];
                    ItemList[i].SetInfo(nTab, item);
                    // flags is read at the same index as stacks, so it needs at least as many
                    // entries as the stacks shown. A set flag switches the slot to its sell
                    // presentation.
                    if (GameContext.ClientHandler.RunStats.flags[i])
                    {
                        ItemList[i].SetSellItem();
                    }
                }
                else
                {
                    item = null;
                    ItemList[i].SetInfo(nTab, item);
                }
            }
        }
        else if (go.name.CompareTo("Materials") == 0)
        {
            if (nTab == TabType.Materials)
            {
                return;
            }
            nTab = TabType.Materials;

            ItemInventory.Item item = null;
            for (int i = 0; i < ItemList.Count; i++)
            {
                // Materials have no sell flag, so each slot gets only the item or null.
                if (i < GameContext.ClientHandler.RunStats.MaterialList.Count)
                {
                    item = GameContext.ClientHandler.RunStats.MaterialList[i];
                    ItemList[i].SetInfo(nTab, item);
                }
                else
                {
                    item = null;
                    ItemList[i].SetInfo(nTab, item);
                }
            }
        }
        // Runs after either branch so each slot refreshes against the current MailCount.
        UpdateState();
    }

    /// <summary>
    /// Returns true when the guarded button should open AntiMacroPanel instead of acting. Example:
    /// taps at (100,200), (300,400) and (500,600) on calls 1–3 are only recorded. Call 4 at
    /// (300,400) has count 4 &gt; 3 and matches a stored entry, so the flag is set and true is
    /// returned. Call 4 at a new spot is appended, the oldest entry is dropped, and the result is
    /// false.
    /// </summary>
    private bool CheckAntiM()
    {
        if (IsAntiMacro)
        {
            return true;
        }

        // The touch that triggered the current click. This method is reached only from click
        // handlers, where UICamera has set it.
        UICamera.MouseOrTouch touch = UICamera.currentTouch;
        anti_macro_cnt++;
        if (MAX_ANTIM < anti_macro_cnt)
        {
            for (int i = 0; i < anti_macro_data.Count; i++)
            {
                // An exact float equality test on both coordinates, so a tap one unit away counts
                // as a different position.
                if (anti_macro_data[i].Width == touch.pos.x && anti_macro_data[i].Height == touch.pos.y)
                {
                    IsAntiMacro = true;
                    return true;
                }
            }
        }

        // The position is recorded even on calls that do not compare, so the window is full when
        // comparison starts on the fourth call.
        Dimensions pos = new Dimensions();
        pos.Width = touch.pos.x;
        pos.Height = touch.pos.y;
        anti_macro_data.Add(pos);
        // Removes from the front, so the window always keeps the newest MAX_ANTIM taps.
        while (MAX_ANTIM < anti_macro_data.Count)
        {
            anti_macro_data.RemoveAt(0);
        }
        return false;
    }

    /// <summary>
    /// Sends any stacked items that the result message did not cover, then empties stacks. It runs
    /// before every path that leaves the screen or starts another run. Example: MailCount 6,
    /// SentItemCount 5 and 8 stacks send index 5 only. With MailCount 5 every index is skipped, so
    /// nothing is sent. A second call sends nothing because stacks is already empty.
    /// </summary>
    private void AddItemToInventory()
    {
        Send_Msg_C_TrophyItems msg = new Send_Msg_C_TrophyItems();
        Send_Msg_C_TrophyItems.EquipmentInfo info = null;
        for (int i = 0; i < GameContext.Options.MailCount; i++)
        {
            // Indices below SentItemCount were already counted by the per-mode result message in
            // CoResult.
            if (i < GameContext.ClientHandler.RunStats.SentItemCount)
            {
                continue;
            }

            // Stacks are contiguous, so the first index past the end ends the loop.
            if (i < GameContext.ClientHandler.RunStats.stacks.Count)
            {
                info = new Send_Msg_C_TrophyItems.EquipmentInfo();
                info.index = GameContext.ClientHandler.RunStats.stacks[i].Index;
                info.grade = (int)GameContext.ClientHandler.RunStats.stacks[i].Grade;
                info.main_attr = GameContext.ClientHandler.RunStats.stacks[i].GetMainAttrBinary();
                info.attr = GameContext.ClientHandler.RunStats.stacks[i].GetAttrBinary();
                info.legend_attr = GameContext.ClientHandler.RunStats.stacks[i].GetLegendAttrBinary();
                info.main_attr_type = GameContext.ClientHandler.RunStats.stacks[i].GetMainAttrType();
                info.main_attr_value = GameContext.ClientHandler.RunStats.stacks[i].GetMainAttrValue();
                msg.equipment_list.Add(info);
            }
            else
            {
                break;
            }
        }

        // An empty trophy message is never sent.
        if (0 < msg.equipment_list.Count)
        {
            GameContext.LoginNetwork.Send(msg);
        }
        // Cleared whether or not anything was sent. After this, the slots and the Items tab have
        // nothing left to show from this run.
        GameContext.ClientHandler.RunStats.stacks.Clear();
    }

    /// <summary>
    /// Shared by the out button and Escape. While auto play runs it only asks auto play to stop.
    /// Otherwise it waits for isResultReady, then flushes items and returns to the lobby.
    /// </summary>
    public void OnClickOutBtn()
    {
        SoundManager.Instance.PlaySND("ButtonClick", 0f);
        if (AutoPlayManager.Instance.isRunning)
        {
            AutoPlayManager.Instance.AskStop();
            return;
        }
        if (!isResultReady)
        {
            return;
        }
        AddItemToInventory();
        EventDispatcher.Instance.FireEvent(false, "EVENT_StartLobbyMode");
    }

    /// <summary>
    /// Unlike the other footer buttons it is not gated by isResultReady and does not call
    /// AddItemToInventory. It opens the inventory, calls AddStack and hides this panel.
    /// </summary>
    public void OnClickInvenBtn()
    {
        SoundManager.Instance.PlaySND("ButtonClick", 0f);
        if (AutoPlayManager.Instance.isRunning)
        {
            AutoPlayManager.Instance.AskStop();
            return;
        }
        UiPanel.Show("InventoryPanel");
        AddStack();
        this.Hide();
    }

    /// <summary>
    /// Checks run in a fixed order: stop auto play, wait for the result, run the tap check, then
    /// Replay(false). The bool returned by Replay is not used because Replay shows its own
    /// messages.
    /// </summary>
    public void OnClickReplayBtn()
    {
        SoundManager.Instance.PlaySND("ButtonClick", 0f);
        if (AutoPlayManager.Instance.isRunning)
        {
            AutoPlayManager.Instance.AskStop();
            return;
        }
        if (!isResultReady)
        {
            return;
        }
        if (CheckAntiM())
        {
            UiPanel.Show("AntiMacroPanel");
            return;
        }
        Replay(false);
    }

    /// <summary>
    /// Same gating as replay, plus limits when a test or event item is equipped. Each limit failure
    /// shows both a center message and a popup.
    /// </summary>
    public void OnClickNextPlayBtn()
    {
        SoundManager.Instance.PlaySND("ButtonClick", 0f);
        if (AutoPlayManager.Instance.isRunning)
        {
            AutoPlayManager.Instance.AskStop();
            return;
        }
        if (!isResultReady)
        {
            return;
        }
        if (CheckAntiM())
        {
            UiPanel.Show("AntiMacroPanel");
            return;
        }

        // With a test item equipped, moving on is allowed only in hunt mode, with HuntLevel below
        // 90 and below ChestCount. Example: ChestCount 50 with HuntLevel 50 is blocked, while
        // HuntLevel 49 passes.
        if (ItemInventory.Instance.IsEquipTestItem())
        {
            if (!GameContext.ClientHandler.IsHuntMode())
            {
                EventDispatcher.Instance.FireEvent(false, "EVENT_AddCenterMsg", "#MSG_USE_TEST_ITEM");
                MessagePopup.SimpleMsg("#MSG_USE_TEST_ITEM", true);
                return;
            }
            if (90 <= GameContext.ClientHandler.HuntLevel)
            {
                EventDispatcher.Instance.FireEvent(false, "EVENT_AddCenterMsg", "#MSG_USE_TEST_ITEM");
                MessagePopup.SimpleMsg("#MSG_USE_TEST_ITEM", true);
                return;
            }
            if (GameContext.Options.ChestCount <= GameContext.ClientHandler.HuntLevel)
            {
                EventDispatcher.Instance.FireEvent(false, "EVENT_AddCenterMsg", "#MSG_USE_TEST_ITEM");
                MessagePopup.SimpleMsg("#MSG_USE_TEST_ITEM", true);
                return;
            }
        }

        // The same three limits apply to event items, with their own message key. Both checks must
        // pass before NextPlay runs.
        if (ItemInventory.Instance.IsEquipEventItem())
        {
            if (!GameContext.ClientHandler.IsHuntMode())
            {
                EventDispatcher.Instance.FireEvent(false, "EVENT_AddCenterMsg", "#MSG_USE_EVENT_ITEM");
                MessagePopup.SimpleMsg("#MSG_USE_EVENT_ITEM", true);
                return;
            }
            if (90 <= GameContext.ClientHandler.HuntLevel)
            {
                EventDispatcher.Instance.FireEvent(false, "EVENT_AddCenterMsg", "#MSG_USE_EVENT_ITEM");
                MessagePopup.SimpleMsg("#MSG_USE_EVENT_ITEM", true);
                return;
            }
            if (GameContext.Options.ChestCount <= GameContext.ClientHandler.HuntLevel)
            {
                EventDispatcher.Instance.FireEvent(false, "EVENT_AddCenterMsg", "#MSG_USE_EVENT_ITEM");
                MessagePopup.SimpleMsg("#MSG_USE_EVENT_ITEM", true);
                return;
            }
        }

        NextPlay();
    }

    /// <summary>
    /// Same gating as replay, then BackPlay lowers the current mode's level by one.
    /// </summary>
    public void OnClickBackPlayBtn()
    {
        SoundManager.Instance.PlaySND("ButtonClick", 0f);
        if (AutoPlayManager.Instance.isRunning)
        {
            AutoPlayManager.Instance.AskStop();
            return;
        }
        if (!isResultReady)
        {
            return;
        }
        if (CheckAntiM())
        {
            UiPanel.Show("AntiMacroPanel");
            return;
        }
        BackPlay();
    }

    /// <summary>
    /// Starts a multi-run auto session for the current mode. It uses IsFull instead of the space
    /// calculation used by Replay. The tap check comes after the level checks here, so failing a
    /// level check does not count as a tap. In any other mode nothing happens.
    /// </summary>
    public void OnClickConsecutivelyPlayBtn()
    {
        SoundManager.Instance.PlaySND("ButtonClick", 0f);
        if (AutoPlayManager.Instance.isRunning)
        {
            AutoPlayManager.Instance.AskStop();
            return;
        }
        if (!isResultReady)
        {
            return;
        }
        if (ItemInventory.Instance.IsFull())
        {
            MessagePopup.SimpleMsg("#MSG_BECAUSE_OF_INVENFULL", true);
            return;
        }

        if (GameContext.ClientHandler.IsHuntMode())
        {
            // Example: ChestCount 40 with HuntLevel 41 is blocked, while HuntLevel 40 passes.
            if (GameContext.Options.ChestCount < GameContext.ClientHandler.HuntLevel)
            {
                MessagePopup.SimpleMsg("#MSG_AFTERCLEARLEVEL", true);
                return;
            }
            // The second limit applies only while ChatLevel is below 67. Example: ChatLevel 30
            // with HuntLevel 45 gives 40 < 45, so it is blocked and the message shows 45 - 10 =
            // 35.
            if (GameContext.Options.ChatLevel < 67 && GameContext.Options.ChatLevel + 10 < GameContext.ClientHandler.HuntLevel)
            {
                MessagePopup.SimpleMsgWithoutLocalize(string.Format(GameContext.GetLocalizeString("#MSG_STARTAFTERHUNTLEVEL"), GameContext.ClientHandler.HuntLevel - 10), true);
                return;
            }
            if (CheckAntiM())
            {
                UiPanel.Show("AntiMacroPanel");
                return;
            }
            // Players for whom HasNoAds is true skip the ad, and OnAdResult is called directly as
            // if the ad had finished.
            if (MonetizationManager.Instance.HasNoAds())
            {
                OnAdResult(ShowResult.Finished);
            }
            else
            {
                MonetizationManager.Instance.ShowAd(new Action<ShowResult>(OnAdResult));
            }
        }
        else if (GameContext.ClientHandler.IsIceDungeon())
        {
            // Example: NotifyLevel 5 with IceDungeonLevel 6 is blocked.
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
            // The play-count check comes after the tap check. Failing it shows the full-play-count
            // message without starting anything.
            if (!IceDungeonPanel.CheckIceDungeon())
            {
                MessagePopup.SimpleMsg("#MSG_ICEDUNGEON_FULL_PLAY_CNT", true);
                return;
            }
            if (MonetizationManager.Instance.HasNoAds())
            {
                OnIceDungeonAdResult(ShowResult.Finished);
            }
            else
            {
                MonetizationManager.Instance.ShowAd(new Action<ShowResult>(OnIceDungeonAdResult));
            }
        }
        else if (GameContext.ClientHandler.IsBossMode())
        {
            // Boss auto runs are available only when HasNoAds is true, and only up to ChatLevel.
            if (!MonetizationManager.Instance.HasNoAds())
            {
                MessagePopup.SimpleMsg("#MSG_NEEDNOADS", true);
                return;
            }
            if (GameContext.Options.ChatLevel < GameContext.ClientHandler.BossSpawnLimit)
            {
                MessagePopup.SimpleMsg("#MSG_AFTERCLEARBOSSLEVEL", true);
                return;
            }
            if (CheckAntiM())
            {
                UiPanel.Show("AntiMacroPanel");
                return;
            }
            // HasTicket(2) swaps the third option from 20 to 30 runs. OnAskSoHardResult applies
            // the same switch when it reads button 3.
            if (GameContext.Options.HasTicket(2))
            {
                MessagePopup.MultiButtonMsg("#MSG_CHECKAUTOFORBOSSMODE", "#BTNNAME_CLOSE", "#ANSWER_5_TIMES", "#ANSWER_10_TIMES", "#ANSWER_30_TIMES", new MessagePopup.ChoiceCallback(OnAskSoHardResult));
            }
            else
            {
                MessagePopup.MultiButtonMsg("#MSG_CHECKAUTOFORBOSSMODE", "#BTNNAME_CLOSE", "#ANSWER_5_TIMES", "#ANSWER_10_TIMES", "#ANSWER_20_TIMES", new MessagePopup.ChoiceCallback(OnAskSoHardResult));
            }
        }
    }

    /// <summary>
    /// Builds a text summary of the current auto-play session and shows it in TipMsgPanel. It does
    /// nothing while auto play runs (it asks it to stop) or before any round has finished, when
    /// round is 0 or less.
    /// </summary>
    public void OnClickLogBtn()
    {
        SoundManager.Instance.PlaySND("ButtonClick", 0f);
        if (AutoPlayManager.Instance.isRunning)
        {
            AutoPlayManager.Instance.AskStop();
            return;
        }
        if (AutoPlayManager.Instance.round <= 0)
        {
            return;
        }

        string title = GameContext.GetLocalizeString("#MENU_LOG_TITLE");
        string msg = GameContext.GetLocalizeString("#RESULTPANEL_REPEATCOUNT");
        // failCount is stage minus bossKillTotal, and clearCount is round minus failCount.
        // Example: round 10, stage 3 and bossKillTotal 1 give failCount 2 and clearCount 8.
        int failCount = AutoPlayManager.Instance.stage - AutoPlayManager.Instance.bossKillTotal;
        int clearCount = AutoPlayManager.Instance.round - failCount;

        msg = msg + " : " + AutoPlayManager.Instance.round + "\n";
        msg += GameContext.GetLocalizeString("#RESULTPANEL_DIECOUNT");
        msg = msg + " : " + AutoPlayManager.Instance.stage + "\n";

        if (0 < clearCount)
        {
            // huntExpValue is divided by clearCount and formatted as seconds. Example: 3725.4
            // becomes hours 1, minutes 125/60 = 2 and seconds 5, shown as "01:02:05.40".
            float avgTime = AutoPlayManager.Instance.huntExpValue / clearCount;
            int hours = (int)avgTime / 3600;
            int minutes = (int)avgTime % 3600 / 60;
            int seconds = (int)avgTime % 3600 % 60;
            float fraction = avgTime - (int)avgTime;
            msg += GameContext.GetLocalizeString("#RESULTPANEL_PROGRESSTIMEPERROUND");
            msg = msg + " : " + hours.ToString("00:") + minutes.ToString("00:") + seconds.ToString("00") + fraction.ToString(".00") + "\n";
        }
        else
        {
            msg += GameContext.GetLocalizeString("#RESULTPANEL_PROGRESSTIMEPERROUND");
            msg += " : 0\n";
        }

        msg += GameContext.GetLocalizeString("#RESULTPANEL_MAXDAMAGE");
        msg = msg + " : " + AutoPlayManager.Instance.maxHuntValue.ToString("#,0") + "\n";
        msg += GameContext.GetLocalizeString("#RESULTPANEL_DAMAGEPERSEC");
        // The last two lines divide totalGoldValue by huntExpValue and by killTotal, both
        // formatted with thousands separators.
        msg = msg + " : " + (AutoPlayManager.Instance.totalGoldValue / AutoPlayManager.Instance.huntExpValue).ToString("#,0") + "\n";
        msg += GameContext.GetLocalizeString("#RESULTPANEL_DAMAGEPERCNT");
        msg = msg + " : " + (AutoPlayManager.Instance.totalGoldValue / AutoPlayManager.Instance.killTotal).ToString("#,0");

        UiPanel.Show("TipMsgPanel", 2, title, msg);
    }

    /// <summary>
    /// Shows a rewarded ad and fires mission trigger 19 with value 1 right away, without waiting
    /// for the ad's outcome.
    /// </summary>
    private void OnShowRewardAD()
    {
        RewardedAds.ShowAd();
        GameContext.FireMissionTriger(19, 1f);
    }

    /// <summary>
    /// Handles the boss auto-run choice. Every option costs five keys per run: 25 keys for 5 runs,
    /// 50 for 10, 100 for 20 and 150 for 30. Option 3 also checks HasNoAds again. Any other result,
    /// such as close, returns before anything is flushed or sent.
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
                AddItemToInventory();
                BuffManager.Instance.BuffTimer.Reset();
                AutoPlayManager.Instance.PlayBoss(5);
                break;
            case 2:
                if (GameContext.Options.KeyCount < 50)
                {
                    MessagePopup.SimpleMsg("#MSG_NEEDKEY", true);
                    return;
                }
                AddItemToInventory();
                BuffManager.Instance.BuffTimer.Reset();
                AutoPlayManager.Instance.PlayBoss(10);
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
                    }
                    else if (GameContext.Options.KeyCount < 100)
                    {
                        MessagePopup.SimpleMsg("#MSG_NEEDKEY", true);
                        return;
                    }
                }
                else
                {
                    MessagePopup.SimpleMsg("#MSG_NEEDNOADS", true);
                    return;
                }
                AddItemToInventory();
                BuffManager.Instance.BuffTimer.Reset();
                // The run count follows the same HasTicket(2) switch used to label the third
                // button in OnClickConsecutivelyPlayBtn.
                if (GameContext.Options.HasTicket(2))
                {
                    AutoPlayManager.Instance.PlayBoss(30);
                }
                else
                {
                    AutoPlayManager.Instance.PlayBoss(20);
                }
                break;
            default:
                return;
        }

        // Shared tail for options 1–3: show loading and send the boss request with type 3 plus the
        // current keys, BossSpawnLimit and coins.
        UiPanel.Show("LoadingPanel");
        Send_Msg_C_PlayBossMode msg = new Send_Msg_C_PlayBossMode();
        msg.type = 3;
        msg.key = GameContext.Options.KeyCount;
        msg.try_level = GameContext.ClientHandler.BossSpawnLimit;
        msg.gold = GameContext.Options.CoinCount;
        // The buff flag is 1 only when BuffRate is strictly above 1. A rate of exactly 1 sends 0.
        msg.buff = 1f < BuffManager.Instance.BuffRate ? 1 : 0;
        GameContext.LoginNetwork.Send(msg);
    }

    /// <summary>
    /// Finished, Failed and Skipped all continue, so in hunt mode neither a failed nor a skipped ad
    /// blocks the auto session. It flushes items, resets the buff timer, starts auto hunting and
    /// sends a hunt request with type 2.
    /// </summary>
    private void OnAdResult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
            case ShowResult.Failed:
            case ShowResult.Skipped:
                AddItemToInventory();
                BuffManager.Instance.BuffTimer.Reset();
                AutoPlayManager.Instance.PlayHunt();
                UiPanel.Show("LoadingPanel");
                Send_Msg_C_PlayHuntMode msg = new Send_Msg_C_PlayHuntMode();
                msg.type = 2;
                msg.try_level = GameContext.ClientHandler.HuntLevel;
                msg.buff = 1f < BuffManager.Instance.BuffRate ? 1 : 0;
                GameContext.LoginNetwork.Send(msg);
                break;
        }
    }

    /// <summary>
    /// Only Finished starts the ice dungeon auto session. Skipped leaves the player on the result
    /// screen silently, and Failed shows a message instead.
    /// </summary>
    private void OnIceDungeonAdResult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                AddItemToInventory();
                BuffManager.Instance.BuffTimer.Reset();
                AutoPlayManager.Instance.PlayIceDungeon();
                UiPanel.Show("LoadingPanel");
                Send_Msg_C_PlayIceDungeon msg = new Send_Msg_C_PlayIceDungeon();
                msg.type = 2;
                msg.try_level = GameContext.ClientHandler.IceDungeonLevel;
                msg.buff = 1f < BuffManager.Instance.BuffRate ? 1 : 0;
                GameContext.LoginNetwork.Send(msg);
                break;
            case ShowResult.Skipped:
                break;
            case ShowResult.Failed:
                MessagePopup.SimpleMsg("#MSG_UNITYADSOFF", true);
                break;
        }
    }

    /// <summary>
    /// Replays the same level in the current mode. Finished and Failed proceed, and any other
    /// outcome drops the request. All requests except the legend and rank dungeon ones carry type
    /// 1. Replay calls it directly with Finished for the non-auto boss path, so no ad is involved
    /// there.
    /// </summary>
    private void _ReplayAdResult(ShowResult result)
    {
        if (result != ShowResult.Finished && result != ShowResult.Failed)
        {
            return;
        }

        if (GameContext.ClientHandler.IsHuntMode())
        {
            Send_Msg_C_PlayHuntMode msg = new Send_Msg_C_PlayHuntMode();
            msg.type = 1;
            msg.try_level = GameContext.ClientHandler.HuntLevel;
            msg.buff = 1f < BuffManager.Instance.BuffRate ? 1 : 0;
            GameContext.LoginNetwork.Send(msg);
        }
        else if (GameContext.ClientHandler.IsIceDungeon())
        {
            Send_Msg_C_PlayIceDungeon msg = new Send_Msg_C_PlayIceDungeon();
            msg.type = 1;
            msg.try_level = GameContext.ClientHandler.IceDungeonLevel;
            msg.buff = 1f < BuffManager.Instance.BuffRate ? 1 : 0;
            GameContext.LoginNetwork.Send(msg);
        }
        else if (GameContext.ClientHandler.IsBossMode())
        {
            Send_Msg_C_PlayBossMode msg = new Send_Msg_C_PlayBossMode();
            msg.type = 1;
            msg.key = GameContext.Options.KeyCount;
            msg.try_level = GameContext.ClientHandler.BossSpawnLimit;
            msg.gold = GameContext.Options.CoinCount;
            msg.buff = 1f < BuffManager.Instance.BuffRate ? 1 : 0;
            GameContext.LoginNetwork.Send(msg);
        }
        else if (GameContext.ClientHandler.IsLegendMode())
        {
            Send_Msg_C_PlayLegendMode msg = new Send_Msg_C_PlayLegendMode();
            msg.try_level = (int)GameContext.ClientHandler.RoomKindProperty;
            msg.key = GameContext.Options.KeyCount;
            msg.gold = GameContext.Options.CoinCount;
            msg.legend_key = GameContext.Options.LegendKeyCount;
            msg.buff = 1f < BuffManager.Instance.BuffRate ? 1 : 0;
            GameContext.LoginNetwork.Send(msg);
        }
        else if (GameContext.ClientHandler.IsRankDungeon())
        {
            Send_Msg_C_PlayRankDungeon msg = new Send_Msg_C_PlayRankDungeon();
            msg.try_level = GameContext.ClientHandler.RankDungeonInfo.Level;
            msg.buff = 1f < BuffManager.Instance.BuffRate ? 1 : 0;
            GameContext.LoginNetwork.Send(msg);
        }
    }

    /// <summary>
    /// Sends the level now stored for the mode. NextPlay and BackPlay change that level before
    /// CheckShowAd, so this sends the new level. Any mode that is neither boss nor ice dungeon is
    /// sent as a hunt request.
    /// </summary>
    private void _NextPlayAdResult(ShowResult result)
    {
        if (result != ShowResult.Finished && result != ShowResult.Failed)
        {
            return;
        }

        if (GameContext.ClientHandler.IsBossMode())
        {
            Send_Msg_C_PlayBossMode msg = new Send_Msg_C_PlayBossMode();
            msg.type = 1;
            msg.key = GameContext.Options.KeyCount;
            msg.try_level = GameContext.ClientHandler.BossSpawnLimit;
            msg.gold = GameContext.Options.CoinCount;
            msg.buff = 1f < BuffManager.Instance.BuffRate ? 1 : 0;
            GameContext.LoginNetwork.Send(msg);
        }
        else if (GameContext.ClientHandler.IsIceDungeon())
        {
            Send_Msg_C_PlayIceDungeon msg = new Send_Msg_C_PlayIceDungeon();
            msg.type = 1;
            msg.try_level = GameContext.ClientHandler.IceDungeonLevel;
            msg.buff = 1f < BuffManager.Instance.BuffRate ? 1 : 0;
            GameContext.LoginNetwork.Send(msg);
        }
        else
        {
            Send_Msg_C_PlayHuntMode msg = new Send_Msg_C_PlayHuntMode();
            msg.type = 1;
            msg.try_level = GameContext.ClientHandler.HuntLevel;
            msg.buff = 1f < BuffManager.Instance.BuffRate ? 1 : 0;
            GameContext.LoginNetwork.Send(msg);
        }
    }

    /// <summary>
    /// Starts the same level again if the mode's requirements are met, returning false after
    /// showing why when they are not. It returns true when a request was started, and also when no
    /// mode branch matched.
    /// </summary>
    public bool Replay(bool a = false)
    {
        // Items not yet sent must fit in the free slots. Example: 3 empty slots, 8 stacks and 5
        // sent give 3 <= 3, which is refused. With 4 empty slots it proceeds.
        if (ItemInventory.Instance.GetEmptyCnt() <= GameContext.ClientHandler.RunStats.stacks.Count - GameContext.ClientHandler.RunStats.SentItemCount)
        {
            MessagePopup.SimpleMsg("#MSG_BECAUSE_OF_INVENFULL", true);
            return false;
        }

        if (GameContext.ClientHandler.IsHuntMode())
        {
            AddItemToInventory();
            BuffManager.Instance.BuffTimer.Reset();
            UiPanel.Show("LoadingPanel");
            MonetizationManager.Instance.CheckShowAd(new Action<ShowResult>(_ReplayAdResult), 1);
        }
        else if (GameContext.ClientHandler.IsIceDungeon())
        {
            if (!IceDungeonPanel.CheckIceDungeon())
            {
                MessagePopup.SimpleMsg("#MSG_ICEDUNGEON_FULL_PLAY_CNT", true);
                return false;
            }
            AddItemToInventory();
            BuffManager.Instance.BuffTimer.Reset();
            UiPanel.Show("LoadingPanel");
            MonetizationManager.Instance.CheckShowAd(new Action<ShowResult>(_ReplayAdResult), 1);
        }
        else if (GameContext.ClientHandler.IsBossMode())
        {
            // Both values of the parameter need at least 5 keys. The parameter only changes how
            // the request is sent after the keys are checked.
            if (a)
            {
                if (GameContext.Options.KeyCount < 5)
                {
                    MessagePopup.SimpleMsg("#MSG_NEEDKEY", new MessagePopup.ChoiceCallback(OnAskQuitResult), true);
                    return false;
                }
            }
            else if (GameContext.Options.KeyCount < 5)
            {
                MessagePopup.SimpleMsg("#MSG_NEEDKEY", new MessagePopup.ChoiceCallback(OnAskQuitResult), true);
                return false;
            }

            AddItemToInventory();
            BuffManager.Instance.BuffTimer.Reset();
            // With the parameter true, a type 4 boss request is sent at once with no loading panel
            // or ad step. Otherwise an ad point is added and _ReplayAdResult runs immediately as
            // if an ad had finished.
            if (a)
            {
                Send_Msg_C_PlayBossMode msg = new Send_Msg_C_PlayBossMode();
                msg.type = 4;
                msg.key = GameContext.Options.KeyCount;
                msg.try_level = GameContext.ClientHandler.BossSpawnLimit;
                msg.gold = GameContext.Options.CoinCount;
                msg.buff = 1f < BuffManager.Instance.BuffRate ? 1 : 0;
                GameContext.LoginNetwork.Send(msg);
            }
            else
            {
                UiPanel.Show("LoadingPanel");
                MonetizationManager.Instance.IncreaseAdPoint(1);
                _ReplayAdResult(ShowResult.Finished);
            }
        }
        else if (GameContext.ClientHandler.IsLegendMode())
        {
            // A secret room needs 5 legend keys. Any other legend room needs 250000 coins and 20
            // keys, and the coin check comes first.
            if (GameContext.ClientHandler.IsSecretRoom())
            {
                if (GameContext.Options.LegendKeyCount < 5)
                {
                    MessagePopup.SimpleMsg("#MSG_NEEDSECRETKEY", true);
                    return false;
                }
            }
            else
            {
                if (GameContext.Options.CoinCount < 250000L)
                {
                    MessagePopup.SimpleMsg("#MSG_CHECK_GOLD", new MessagePopup.ChoiceCallback(OnAskQuitResult), true);
                    return false;
                }
                if (GameContext.Options.KeyCount < 20)
                {
                    MessagePopup.SimpleMsg("#MSG_NEEDKEY", new MessagePopup.ChoiceCallback(OnAskQuitResult), true);
                    return false;
                }
            }
            AddItemToInventory();
            BuffManager.Instance.BuffTimer.Reset();
            UiPanel.Show("LoadingPanel");
            // Legend replays pass 2 to CheckShowAd, hunt and ice pass 1, and rank dungeon passes
            // 0.
            MonetizationManager.Instance.CheckShowAd(new Action<ShowResult>(_ReplayAdResult), 2);
        }
        else if (GameContext.ClientHandler.IsRankDungeon())
        {
            // A closed season, one whose EndTime is already past, or one whose StartTime is still
            // ahead all show the same center message and refuse.
            if (GameContext.ClientHandler.RankDungeonInfo.IsClosed || GameContext.ClientHandler.RankDungeonInfo.EndTime < GameContext.UniversalTimeToUnixTimeStamp())
            {
                EventDispatcher.Instance.FireEvent(true, "EVENT_AddCenterMsg", "#MSG_RANKDUNGEON_NEXT");
                return false;
            }
            if (GameContext.UniversalTimeToUnixTimeStamp() < GameContext.ClientHandler.RankDungeonInfo.StartTime)
            {
                EventDispatcher.Instance.FireEvent(true, "EVENT_AddCenterMsg", "#MSG_RANKDUNGEON_NEXT");
                return false;
            }
            if (!RankDungeonPanel.CheckRankDungeon())
            {
                MessagePopup.SimpleMsg("#MSG_ICEDUNGEON_FULL_PLAY_CNT", true);
                return false;
            }
            AddItemToInventory();
            BuffManager.Instance.BuffTimer.Reset();
            UiPanel.Show("LoadingPanel");
            MonetizationManager.Instance.CheckShowAd(new Action<ShowResult>(_ReplayAdResult), 0);
        }
        return true;
    }

    /// <summary>
    /// Moves one level up in the current mode. The stored level is raised before the flush and the
    /// request, so _NextPlayAdResult sends the new level. It returns false after showing a popup
    /// whenever a limit blocks the move.
    /// </summary>
    public bool NextPlay()
    {
        if (ItemInventory.Instance.GetEmptyCnt() <= GameContext.ClientHandler.RunStats.stacks.Count - GameContext.ClientHandler.RunStats.SentItemCount)
        {
            MessagePopup.SimpleMsg("#MSG_BECAUSE_OF_INVENFULL", true);
            return false;
        }

        if (GameContext.ClientHandler.IsBossMode())
        {
            // Boss levels stop at 67, so a BossSpawnLimit of 67 or more cannot go up.
            if (67 <= GameContext.ClientHandler.BossSpawnLimit)
            {
                MessagePopup.SimpleMsg("#MSG_MAX_LEVEL", true);
                return false;
            }
            // The +1 on both sides cancels, so the rule is ChatLevel < BossSpawnLimit. Example:
            // ChatLevel 10 with BossSpawnLimit 11 is blocked, while ChatLevel 11 passes and moves
            // to 12.
            if (GameContext.Options.ChatLevel + 1 < GameContext.ClientHandler.BossSpawnLimit + 1)
            {
                MessagePopup.SimpleMsg("#MSG_AFTERCLEARLEVEL", true);
                return false;
            }
            if (GameContext.Options.KeyCount < 5)
            {
                MessagePopup.SimpleMsg("#MSG_NEEDKEY", new MessagePopup.ChoiceCallback(OnAskQuitResult), true);
                return false;
            }
            GameContext.ClientHandler.BossSpawnLimit++;
            AddItemToInventory();
            BuffManager.Instance.BuffTimer.Reset();
            UiPanel.Show("LoadingPanel");
            MonetizationManager.Instance.CheckShowAd(new Action<ShowResult>(_NextPlayAdResult), 1);
        }
        else if (GameContext.ClientHandler.IsIceDungeon())
        {
            // Ice dungeon levels stop at 21. The next check blocks when IceDungeonLevel is already
            // above NotifyLevel. Example: NotifyLevel 5 with IceDungeonLevel 6 gives 6 <= 6, which
            // is blocked.
            if (21 <= GameContext.ClientHandler.IceDungeonLevel)
            {
                MessagePopup.SimpleMsg("#MSG_MAX_LEVEL", true);
                return false;
            }
            if (GameContext.Options.NotifyLevel + 1 <= GameContext.ClientHandler.IceDungeonLevel)
            {
                MessagePopup.SimpleMsg("#MSG_AFTERCLEARLEVEL", true);
                return false;
            }
            if (!IceDungeonPanel.CheckIceDungeon())
            {
                MessagePopup.SimpleMsg("#MSG_ICEDUNGEON_FULL_PLAY_CNT", true);
                return false;
            }
            GameContext.ClientHandler.IceDungeonLevel++;
            AddItemToInventory();
            BuffManager.Instance.BuffTimer.Reset();
            UiPanel.Show("LoadingPanel");
            MonetizationManager.Instance.CheckShowAd(new Action<ShowResult>(_NextPlayAdResult), 1);
        }
        else
        {
            // Hunt is the fallback for every other mode. Levels stop at 102.
            if (102 <= GameContext.ClientHandler.HuntLevel)
            {
                MessagePopup.SimpleMsg("#MSG_MAX_LEVEL", true);
                return false;
            }
            int nextLevel = GameContext.ClientHandler.HuntLevel + 1;
            // Example: ChestCount 40 allows nextLevel up to 41. With HuntLevel 41, nextLevel 42 >
            // 41 shows the error popup.
            if (GameContext.Options.ChestCount + 1 < nextLevel)
            {
                MessagePopup.SimpleMsg("#MSG_ERROR", true);
                return false;
            }
            // Applies only while ChatLevel is below 67. The level shown is nextLevel - 10, capped
            // at 67. Example: ChatLevel 20 with nextLevel 31 gives 30 < 31, which is blocked and
            // shows 21. With nextLevel 80 it shows 67 instead of 70.
            if (GameContext.Options.ChatLevel < 67 && GameContext.Options.ChatLevel + 10 < nextLevel)
            {
                if (67 < nextLevel - 10)
                {
                    MessagePopup.SimpleMsgWithoutLocalize(string.Format(GameContext.GetLocalizeString("#MSG_STARTAFTERHUNTLEVEL"), 67), true);
                }
                else
                {
                    MessagePopup.SimpleMsgWithoutLocalize(string.Format(GameContext.GetLocalizeString("#MSG_STARTAFTERHUNTLEVEL"), nextLevel - 10), true);
                }
                return false;
            }
            GameContext.ClientHandler.HuntLevel++;
            AddItemToInventory();
            BuffManager.Instance.BuffTimer.Reset();
            UiPanel.Show("LoadingPanel");
            MonetizationManager.Instance.CheckShowAd(new Action<ShowResult>(_NextPlayAdResult), 1);
        }
        return true;
    }

    /// <summary>
    /// Mirror of NextPlay that lowers the level by one with a floor of 1. It reuses
    /// _NextPlayAdResult, which sends whatever level is now stored. Boss mode still needs 5 keys,
    /// ice dungeon still needs a free play count, and hunt has no other check.
    /// </summary>
    public bool BackPlay()
    {
        if (ItemInventory.Instance.GetEmptyCnt() <= GameContext.ClientHandler.RunStats.stacks.Count - GameContext.ClientHandler.RunStats.SentItemCount)
        {
            MessagePopup.SimpleMsg("#MSG_BECAUSE_OF_INVENFULL", true);
            return false;
        }

        if (GameContext.ClientHandler.IsBossMode())
        {
            if (GameContext.ClientHandler.BossSpawnLimit <= 1)
            {
                MessagePopup.SimpleMsg("#MSG_MIN_LEVEL", true);
                return false;
            }
            if (GameContext.Options.KeyCount < 5)
            {
                MessagePopup.SimpleMsg("#MSG_NEEDKEY", new MessagePopup.ChoiceCallback(OnAskQuitResult), true);
                return false;
            }
            GameContext.ClientHandler.BossSpawnLimit--;
            AddItemToInventory();
            BuffManager.Instance.BuffTimer.Reset();
            UiPanel.Show("LoadingPanel");
            MonetizationManager.Instance.CheckShowAd(new Action<ShowResult>(_NextPlayAdResult), 1);
        }
        else if (GameContext.ClientHandler.IsIceDungeon())
        {
            if (GameContext.ClientHandler.IceDungeonLevel <= 1)
            {
                MessagePopup.SimpleMsg("#MSG_MIN_LEVEL", true);
                return false;
            }
            if (!IceDungeonPanel.CheckIceDungeon())
            {
                MessagePopup.SimpleMsg("#MSG_ICEDUNGEON_FULL_PLAY_CNT", true);
                return false;
            }
            GameContext.ClientHandler.IceDungeonLevel--;
            AddItemToInventory();
            BuffManager.Instance.BuffTimer.Reset();
            UiPanel.Show("LoadingPanel");
            MonetizationManager.Instance.CheckShowAd(new Action<ShowResult>(_NextPlayAdResult), 1);
        }
        else
        {
            if (GameContext.ClientHandler.HuntLevel <= 1)
            {
                MessagePopup.SimpleMsg("#MSG_MIN_LEVEL", true);
                return false;
            }
            GameContext.ClientHandler.HuntLevel--;
            AddItemToInventory();
            BuffManager.Instance.BuffTimer.Reset();
            UiPanel.Show("LoadingPanel");
            MonetizationManager.Instance.CheckShowAd(new Action<ShowResult>(_NextPlayAdResult), 1);
        }
        return true;
    }

    /// <summary>
    /// Waits for the end of the frame so rendering is complete before ReadPixels copies the whole
    /// screen from the active render target. The RGB24 texture has no mipmaps, Apply uploads the
    /// pixels, and the texture is then handed to MonetizationManager.
    /// </summary>
    private IEnumerator PostFBScreenshot()
    {
        yield return new WaitForEndOfFrame();

        int width = Screen.width;
        int height = Screen.height;
        Texture2D tex = new Texture2D(width, height, TextureFormat.RGB24, false);
        tex.ReadPixels(new Rect(0f, 0f, (float)width, (float)height), 0, 0);
        tex.Apply();
        MonetizationManager.Instance.PostNativeScreenshot(tex);
    }

    /// <summary>
    /// The reveal sequence started by OnParam. It clears every display, fills the slots, shows the
    /// title and clear text, animates experience and level-ups (changing RewardStage and
    /// GemBalance), shows the totals, sends the per-mode result message, saves, and finally shows
    /// the panels and buttons. Short waits between steps pace the reveal.
    /// </summary>
    private IEnumerator CoResult()
    {
        ClearLabel.text = string.Empty;
        PlayTimeLabel.text = string.Empty;
        DamageLabel.text = string.Empty;
        GoldLabel.text = string.Empty;
        KeyLabel.text = string.Empty;
        HerbLabel.text = string.Empty;
        ShardLabel.text = string.Empty;
        LevelUpObject.gameObject.SetActive(false);
        LevelLabel.text = string.Empty;
        ExpPercentLabel.text = string.Empty;
        ExpBar.width = 0;
        GoldBonusLabel.gameObject.SetActive(false);
        ExpBonusLabel.gameObject.SetActive(false);
        KeyBonusLabel.gameObject.SetActive(false);
        PerMinuteLabel.text = string.Empty;
        PerRoundLabel.text = string.Empty;
        StreakLabel.text = string.Empty;
        ProgressPercentLabel.text = string.Empty;
        // Everything is hidden first so that a restart from OnParam begins from a blank screen and
        // not from the previous result.
        TabColliderPanel.SetActive(false);
        RootPanel.SetActive(false);
        FooterPanel.SetActive(false);
        ButtonsPanel.SetActive(false);
        TitleLabel.gameObject.SetActive(false);
        ClearLabel.gameObject.SetActive(false);
        MoneyLabel.gameObject.SetActive(false);
        TabsRowPanel.SetActive(false);
        RewardPanel.SetActive(false);

        // Defense, rank dungeon and event runs open on the Materials tab, and every other mode
        // opens on Items. The chosen tab decides which list the later slot loop reads.
        if (GameContext.ClientHandler.IsDefenseMode())
        {
            HuntTabPanel.SetActive(false);
            DefenseTabPanel.SetActive(true);
            GemIcon.gameObject.SetActive(false);
            KeyIcon.gameObject.SetActive(false);

            SetTab(TabType.Materials);
        }
        else if (GameContext.ClientHandler.IsRankDungeon() || GameContext.ClientHandler.IsEventMode())
        {
            HuntTabPanel.SetActive(true);
            DefenseTabPanel.SetActive(false);

            SetTab(TabType.Materials);
        }
        else
        {
            HuntTabPanel.SetActive(true);
            DefenseTabPanel.SetActive(false);

            SetTab(TabType.Items);
        }

        // All slots are emptied before the first wait, so no slot content from a previous showing
        // appears during the reveal.
        for (int i = 0; i < ItemList.Count; i++)
        {
            ItemList[i].SetInfo(nTab, null);
        }

        yield return new WaitForSeconds(0.2f);

        // In hunt, ice, boss and rank dungeon modes a locked RunStats means TIME OVER, and the
        // result sound plays only on the CLEAR path.
        if (GameContext.ClientHandler.IsHuntMode() || GameContext.ClientHandler.IsIceDungeon() || GameContext.ClientHandler.IsBossMode() || GameContext.ClientHandler.IsRankDungeon())
        {
            if (GameContext.ClientHandler.RunStats.IsLocked)
            {
                TitleLabel.text = "TIME OVER";
                TitleLabel.color = new Color(1f, 0.33f, 0f);
            }
            else
            {
                SoundManager.Instance.PlaySND("GameResult", 0f);

                TitleLabel.text = "CLEAR";
                TitleLabel.color = new Color(0.33f, 1f, 0f);
            }
        }
        else if (GameContext.ClientHandler.IsLegendMode())
        {
            // Legend mode has three outcomes: locked shows TIME OVER, IsLegendClear shows CLEAR,
            // and anything else shows DEAD.
            if (GameContext.ClientHandler.RunStats.IsLocked)
            {
                TitleLabel.text = "TIME OVER";
                TitleLabel.color = new Color(1f, 0.33f, 0f);
            }
            else if (GameContext.ClientHandler.IsLegendClear())
            {
                SoundManager.Instance.PlaySND("GameResult", 0f);

                TitleLabel.text = "CLEAR";
                TitleLabel.color = new Color(0.33f, 1f, 0f);
            }
            else
            {
                TitleLabel.text = "DEAD";
                TitleLabel.color = new Color(1f, 0.33f, 0f);
            }
        }
        else if (GameContext.ClientHandler.IsDefenseMode())
        {
            // Defense mode uses RunStats.IsActive to choose between CLEAR and DEAD.
            if (GameContext.ClientHandler.RunStats.IsActive)
            {
                SoundManager.Instance.PlaySND("GameResult", 0f);

                TitleLabel.text = "CLEAR";
                TitleLabel.color = new Color(0.33f, 1f, 0f);
            }
            else
            {
                TitleLabel.text = "DEAD";
                TitleLabel.color = new Color(1f, 0.33f, 0f);
            }
        }
        else if (GameContext.ClientHandler.IsEventMode())
        {
            SoundManager.Instance.PlaySND("GameResult", 0f);

            TitleLabel.text = "Halloween Event";
            TitleLabel.color = new Color(1f, 0.5f, 1f);
        }

        TitleLabel.gameObject.SetActive(true);
        // Resetting the tween before playing it makes the fade run again on every showing.
        TitleLabel.GetComponent<TweenAlpha>().ResetToBeginning();
        TitleLabel.GetComponent<TweenAlpha>().PlayForward();

        yield return new WaitForSeconds(0.2f);

        ClearLabel.gameObject.SetActive(true);
        ClearLabel.GetComponent<TweenAlpha>().ResetToBeginning();
        ClearLabel.GetComponent<TweenAlpha>().PlayForward();

        if (GameContext.ClientHandler.IsHuntMode())
        {
            ClearLabel.text = string.Format(GameContext.GetLocalizeString("#RESULTPANEL_CLEARHUNT"), GameContext.ClientHandler.HuntLevel);
        }
        else if (GameContext.ClientHandler.IsIceDungeon())
        {
            // The ice dungeon text is formatted with the level, DungeonCount and the literal 100
            // as its three arguments.
            ClearLabel.text = string.Format(GameContext.GetLocalizeString("#RESULTPANEL_CLEARICEDUNGEON"), GameContext.ClientHandler.IceDungeonLevel, GameContext.Options.DungeonCount, 100);
        }
        else if (GameContext.ClientHandler.IsBossMode())
        {
            ClearLabel.text = string.Format(GameContext.GetLocalizeString("#RESULTPANEL_CLEARBOSS"), GameContext.ClientHandler.BossSpawnLimit);
        }
        else if (GameContext.ClientHandler.IsLegendMode())
        {
            // A cleared legend run reports LegendStage, and an uncleared one reports LegendStage -
            // 1.
            if (GameContext.ClientHandler.IsLegendClear())
            {
                ClearLabel.text = string.Format(GameContext.GetLocalizeString("#RESULTPANEL_CLEARLEGEND"), GameDataTables.Instance.GetLegendModeString(GameContext.ClientHandler.RoomKindProperty), GameContext.ClientHandler.LegendStage);
            }
            else
            {
                ClearLabel.text = string.Format(GameContext.GetLocalizeString("#RESULTPANEL_CLEARLEGEND"), GameDataTables.Instance.GetLegendModeString(GameContext.ClientHandler.RoomKindProperty), (GameContext.ClientHandler.LegendStage - 1));
            }
        }
        else if (GameContext.ClientHandler.IsDefenseMode())
        {
            // The defense text shows TotalDefenseCount minus one, together with PKCount.
            ClearLabel.text = string.Format(GameContext.GetLocalizeString("#RESULTPANEL_CLEARDEFENSE"), (GameContext.ClientHandler.RunStats.TotalDefenseCount - 1), GameContext.ClientHandler.RunStats.PKCount);
        }
        else if (GameContext.ClientHandler.IsRankDungeon())
        {
            ClearLabel.text = string.Format(GameContext.GetLocalizeString("#RESULTPANEL_CLEARRANKDUNGEON"), GameContext.ClientHandler.RankDungeonInfo.Level, GameContext.Options.HeroSlot, 10);
        }

        yield return new WaitForSeconds(0.05f);

        // Defense mode shows counts on the icons and not item slots, and ItemDescLabel is left
        // empty.
        if (GameContext.ClientHandler.IsDefenseMode())
        {
            if (0 < GameContext.ClientHandler.RunStats.Range)
            {
                GemIcon.gameObject.SetActive(true);
                GemLabel.text = "x " + GameContext.ClientHandler.RunStats.Range;
                SoundManager.Instance.PlaySND("Gem", 0f);
            }
            else
            {
                GemIcon.gameObject.SetActive(false);
            }
            yield return new WaitForSeconds(0.1f);

            if (0 < GameContext.ClientHandler.RunStats.EventContainerCount)
            {
                KeyIcon.gameObject.SetActive(true);
                KeyCountLabel.text = "x " + GameContext.ClientHandler.RunStats.EventContainerCount;
                SoundManager.Instance.PlaySND("Key", 0f);
            }
            else
            {
                KeyIcon.gameObject.SetActive(false);
            }

            ItemDescLabel.text = string.Empty;
        }
        else if (GameContext.ClientHandler.IsRankDungeon() || GameContext.ClientHandler.IsEventMode())
        {
            // Material slots are filled one at a time with a sound and a short wait each. Empty
            // trailing slots are cleared without waiting. Only rank dungeon shows the item
            // description.
            ItemInventory.Item item = null;
            for (int i = 0; i < ItemList.Count; i++)
            {
                if (i < GameContext.ClientHandler.RunStats.MaterialList.Count)
                {
                    item = GameContext.ClientHandler.RunStats.MaterialList[i];
                    ItemList[i].SetInfo(nTab, item);
                    SoundManager.Instance.PlaySND("Armor", 0f);

                    yield return new WaitForSeconds(0.05f);
                }
                else
                {
                    item = null;
                    ItemList[i].SetInfo(nTab, item);
                }
            }
            if (GameContext.ClientHandler.IsRankDungeon())
            {
                ItemDescLabel.text = GameContext.GetLocalizeString("#MSG_RESULTITEM_DESC");
            }
            else
            {
                ItemDescLabel.text = string.Empty;
            }
        }
        else
        {
            // Item slots are filled from stacks. Flagged entries switch to the sell presentation
            // and skip the sound. Every filled slot still waits 0.05 s.
            ItemInventory.Item item2 = null;
            for (int i = 0; i < ItemList.Count; i++)
            {
                if (i < GameContext.ClientHandler.RunStats.stacks.Count)
                {
                    item2 = GameContext.ClientHandler.RunStats.stacks[i];
                    ItemList[i].SetInfo(nTab, item2);

                    if (GameContext.ClientHandler.RunStats.flags[i])
                    {
                        ItemList[i].SetSellItem();
                    }
                    else
                    {
                        SoundManager.Instance.PlaySND("Armor", 0f);
                    }

                    yield return new WaitForSeconds(0.05f);
                }
                else
                {
                    item2 = null;
                    ItemList[i].SetInfo(nTab, item2);
                }
            }
            ItemDescLabel.text = GameContext.GetLocalizeString("#MSG_RESULTITEM_DESC");
        }

        yield return new WaitForSeconds(0.05f);

        SoundManager.Instance.PlaySND("Money", 0f);

        // Stock is shown separately here. The hunt, ice, boss, legend and rank result messages
        // later add it to Durability as gold.
        MoneyLabel.text = GameContext.ClientHandler.RunStats.Stock.ToString("#,0");
        MoneyLabel.gameObject.SetActive(true);

        yield return new WaitForSeconds(0.05f);

        // The experience bonus label appears only for a positive Friction. A value of 0.25 shows
        // "EXP\n+25%".
        if (0f < GameContext.ClientHandler.RunStats.Friction)
        {
            ExpBonusLabel.text = "EXP\n+" + GameContext.ClientHandler.RunStats.Friction.ToString("#0.#%");
            ExpBonusLabel.gameObject.SetActive(true);
        }

        // StoneCount already includes this run's experience, so subtracting RunStats.Level gives
        // endExp, the total before the run. RewardStage still holds the old level and is advanced
        // by the loop below, which makes the change persistent once SaveGameInfo runs.
        int startLevel = GameContext.Options.RewardStage;
        long startExp = GameContext.Options.StoneCount;
        long endExp = GameContext.Options.StoneCount - GameContext.ClientHandler.RunStats.Level;
        long endLevelMaxExp = 0;
        ProtectedInt iCount = new ProtectedInt(0);
        ProtectedInt iLevelCnt = new ProtectedInt(0);
        float pct = 0f;
        long startLevelMaxExp = 0;
        int iTotalLevelUpReward = 0;
        ProtectedInt iReward = new ProtectedInt(0);
        float timer = 0f;
        float per_end = 0f;

        // Each pass handles one level: either a partial fill that ends the loop, or a full
        // level-up that repeats. The loop stops at level 650.
        while (GameContext.Options.RewardStage < 650)
        {
            startLevelMaxExp = GameDataTables.Instance.GetPlayerMaxExp(GameContext.Options.RewardStage - 1);
            endLevelMaxExp = GameDataTables.Instance.GetPlayerMaxExp(GameContext.Options.RewardStage);

            // The total lies inside this level, so the bar fills to pct and the loop ends.
            // Example: GetPlayerMaxExp gives 100 for the previous level and 200 for this one, and
            // startExp is 150, so pct = 50 / 100 = 0.5 and the bar ends at width 128.
            if (startExp < endLevelMaxExp)
            {
                pct = (float)(startExp - startLevelMaxExp) / (float)(endLevelMaxExp - startLevelMaxExp);
                // With no level-up, per_end is the fraction gained this run. Example: endExp 120
                // gives 20 / 100 = 0.2, so per_end = 0.5 - 0.2 = 0.3 and the label shows "+ 30%".
                if (iCount.Value == 0)
                {
                    per_end = (float)(endExp - startLevelMaxExp) / (float)(endLevelMaxExp - startLevelMaxExp);
                    per_end = pct - per_end;
                }
                else
                {
                    per_end += pct;
                }

                timer = 0.0f;
                ExpBar.width = 0;
                // timer grows by real seconds, so a fill to pct takes about pct seconds. The final
                // width and text are set after the loop because timer overshoots.
                while (timer < pct)
                {
                    timer += Time.deltaTime;
                    ExpBar.width = (int)(MAX_SLIDER * timer);
                    ExpPercentLabel.text = timer.ToString("#0.###%");

                    yield return new WaitForFixedUpdate();
                }

                ExpBar.width = (int)(MAX_SLIDER * pct);
                LevelLabel.text = "Lv." + GameContext.Options.RewardStage.ToString("#0");
                ExpPercentLabel.text = pct.ToString("#0.###%");
                break;
            }
            else
            {
                // The total is past this level. The first level-up adds the part of the old level
                // that was still missing, each later one adds a whole level, and the final partial
                // pass adds pct.
                if (iCount.Value == 0)
                {
                    per_end = (float)(endExp - startLevelMaxExp) / (float)(endLevelMaxExp - startLevelMaxExp);
                    per_end = 1f - per_end;
                }
                else
                {
                    per_end += 1.0f;
                }

                iCount.Value++;
                GameContext.Options.RewardStage++;

                // Level-ups that reach level 600 or less are counted for gem rewards. Example:
                // from level 599, gaining two levels counts only the step to 600, so iLevelCnt is
                // 1.
                if (GameContext.Options.RewardStage <= 600)
                {
                    iLevelCnt.Value++;
                }

                timer = 0.0f;
                ExpBar.width = 0;
                // Speeded up by four, so each full level takes about 0.25 s.
                while (timer < 1f)
                {
                    timer += Time.deltaTime * 4f;

                    if (1f < timer)
                    {
                        ExpBar.width = (int)MAX_SLIDER;
                    }
                    else
                    {
                        ExpBar.width = (int)(MAX_SLIDER * timer);
                    }
                    ExpPercentLabel.text = timer.ToString("#0.###%");

                    yield return new WaitForEndOfFrame();
                }

                LevelLabel.text = "Lv." + GameContext.Options.RewardStage.ToString("#0");
            }
        }

        ProgressPercentLabel.text = "+ " + per_end.ToString("#0.###%");
        // At the 650 cap the loop exits without a partial pass, so the bar and labels are forced
        // to full here.
        if (650 <= GameContext.Options.RewardStage)
        {
            ExpBar.width = (int)MAX_SLIDER;
            LevelLabel.text = "Lv." + GameContext.Options.RewardStage.ToString("#0");
            ExpPercentLabel.text = "100%";
        }

        if (0 < iCount.Value)
        {
            LevelUpObject.gameObject.SetActive(true);
            for (int i = 0; i < iLevelCnt.Value; i++)
            {
                // Rewards are looked up from the starting level upward. Example: startLevel 12
                // with two counted level-ups adds the rewards for 12 and 13 to GemBalance.
                iReward.Value = GameDataTables.Instance.GetLevelUpReward(startLevel + i);
                iTotalLevelUpReward += iReward.Value;
                GameContext.Options.GemBalance += iReward.Value;
            }

            // During auto play the level-up panel gets true and the reward popup gets 3.0. Outside
            // auto play they get false and 0.
            if (AutoPlayManager.Instance.isRunning)
            {
                UiPanel.Show("LevelUpEffectPanel", GameContext.Options.RewardStage, true, null);
                if (0 < iTotalLevelUpReward)
                {
                    MessagePopup.SimpleRewardMsg("#MSG_LEVELUP", 1, iTotalLevelUpReward, 3.0f);
                }
            }
            else
            {
                UiPanel.Show("LevelUpEffectPanel", GameContext.Options.RewardStage, false, null);
                if (0 < iTotalLevelUpReward)
                {
                    MessagePopup.SimpleRewardMsg("#MSG_LEVELUP", 1, iTotalLevelUpReward, 0f);
                }
            }
        }

        EventDispatcher.Instance.FireEvent(false, "EVENT_UpdateLevel");

        yield return new WaitForSeconds(0.05f);

        // RunStats.Height is read as seconds of play time and shown as hours, minutes and seconds.
        TimeSpan playTime = TimeSpan.FromSeconds((double)GameContext.ClientHandler.RunStats.Height);
        PlayTimeLabel.text = playTime.Hours.ToString("#00") + ":" + playTime.Minutes.ToString("#00") + ":" + playTime.Seconds.ToString("#00");

        yield return new WaitForSeconds(0.05f);

        // The level-up gems are added to the displayed gem total. The custom format " (+0)"
        // appends MonthlyGem, for example " (+12)".
        DamageLabel.text = (GameContext.ClientHandler.RunStats.Rank + iTotalLevelUpReward).ToString("#,0") + GameContext.ClientHandler.RunStats.MonthlyGem.ToString(" (+0)");

        yield return new WaitForSeconds(0.1f);

        // The gold bonus label appears only for a positive Spread. In hunt mode it also shows
        // Reach as a flat amount.
        if (0f < GameContext.ClientHandler.RunStats.Spread)
        {
            GoldBonusLabel.text = "GOLD\n+" + GameContext.ClientHandler.RunStats.Spread.ToString("#0.#%");
            if (GameContext.ClientHandler.IsHuntMode())
            {
                GoldBonusLabel.text = GoldBonusLabel.text + "\n+" + GameContext.ClientHandler.RunStats.Reach.ToString("#,0");
            }
            GoldBonusLabel.gameObject.SetActive(true);
        }

        GoldLabel.text = GameContext.ClientHandler.RunStats.Durability.ToString("#,0");

        yield return new WaitForSeconds(0.05f);

        if (0f < GameContext.ClientHandler.RunStats.Gravity)
        {
            KeyBonusLabel.text = "KEY\n+" + GameContext.ClientHandler.RunStats.Gravity.ToString("#0.#%");
            KeyBonusLabel.gameObject.SetActive(true);
        }

        // Keys and herbs use the same pattern: the run amount, then the monthly extra in brackets.
        KeyLabel.text = GameContext.ClientHandler.RunStats.Capacity.ToString("#,0") + GameContext.ClientHandler.RunStats.MonthlyKey.ToString(" (+0)");

        yield return new WaitForSeconds(0.05f);

        HerbLabel.text = GameContext.ClientHandler.RunStats.Ammo.ToString("#,0") + GameContext.ClientHandler.RunStats.MonthlyHerb.ToString(" (+0)");

        yield return new WaitForSeconds(0.05f);

        ShardLabel.text = GameContext.ClientHandler.RunStats.Range.ToString("#,0");

        yield return new WaitForSeconds(0.05f);

        // Height is checked against zero before dividing, so a zero-length run shows 0.
        // TotalDamage / Height is shown as the per-minute figure.
        if (GameContext.ClientHandler.RunStats.Height == 0f)
        {
            PerMinuteLabel.text = "0";
        }
        else
        {
            PerMinuteLabel.text = (GameContext.ClientHandler.RunStats.TotalDamage / GameContext.ClientHandler.RunStats.Height).ToString("#,0");
        }

        yield return new WaitForSeconds(0.05f);

        // The per-round figure divides TotalDamage by ComboCount as floats, and a count of 0 shows
        // 0 instead.
        if (GameContext.ClientHandler.RunStats.ComboCount == 0)
        {
            PerRoundLabel.text = "0";
        }
        else
        {
            PerRoundLabel.text = ((float)GameContext.ClientHandler.RunStats.TotalDamage / (float)GameContext.ClientHandler.RunStats.ComboCount).ToString("#,0");
        }

        yield return new WaitForSeconds(0.05f);

        if (0 < GameContext.ClientHandler.RunStats.MaxDamage)
        {
            StreakLabel.text = GameContext.ClientHandler.RunStats.MaxDamage.ToString("#,0");
        }
        else
        {
            StreakLabel.text = "0";
        }

        // The tabs become clickable only after every value has been shown, so OnClickTab cannot
        // refill the slots while the reveal loop is still writing them.
        SetTabColliderActive(true);

        GameContext.ClientHandler.SendPlayInfo();

        // Reset before the per-mode loops count again. The counts built below are what
        // AddItemToInventory later skips.
        GameContext.ClientHandler.RunStats.SentItemCount = 0;

        if (GameContext.ClientHandler.IsDefenseMode())
        {
            Send_Msg_C_RandomDungeonResult msg10 = new Send_Msg_C_RandomDungeonResult();
            msg10.progress_time = GameContext.ClientHandler.RunStats.ProcessTime;
            // A zero ProcessTime is raised to 1 whenever Height shows that some time passed. The
            // same adjustment is repeated in every result message below.
            if (msg10.progress_time == 0 && 0f < GameContext.ClientHandler.RunStats.Height)
            {
                msg10.progress_time = 1;
            }

            msg10.exp = GameContext.ClientHandler.RunStats.Level;
            msg10.gem = GameContext.ClientHandler.RunStats.Rank + iTotalLevelUpReward;
            msg10.gold = GameContext.ClientHandler.RunStats.Durability;
            msg10.key = GameContext.ClientHandler.RunStats.Capacity;
            msg10.herb = GameContext.ClientHandler.RunStats.Ammo;
            msg10.shard = GameContext.ClientHandler.RunStats.Range;
            msg10.legend_key = GameContext.ClientHandler.RunStats.EventContainerCount;
            // Defense results use mode_type 5 and pass TotalDefenseCount, PKCount and MaxCombo in
            // params, in that order.
            msg10.mode_type = 5;
            msg10.@params.Add(GameContext.ClientHandler.RunStats.TotalDefenseCount);
            msg10.@params.Add(GameContext.ClientHandler.RunStats.PKCount);
            msg10.@params.Add(GameContext.ClientHandler.RunStats.MaxCombo);
            GameContext.LoginNetwork.Send(msg10);
        }
        else if (GameContext.ClientHandler.IsEventMode())
        {
            // Event results use mode_type 9 and send zero for everything except shards and
            // materials.
            Send_Msg_C_RandomDungeonResult msg11 = new Send_Msg_C_RandomDungeonResult();
            msg11.progress_time = GameContext.ClientHandler.RunStats.ProcessTime;
            if (msg11.progress_time == 0 && 0f < GameContext.ClientHandler.RunStats.Height)
            {
                msg11.progress_time = 1;
            }

            msg11.exp = 0;
            msg11.gem = 0;
            msg11.gold = 0;
            msg11.key = 0;
            msg11.herb = 0;
            msg11.shard = GameContext.ClientHandler.RunStats.Range;
            msg11.legend_key = 0;
            msg11.mode_type = 9;
            msg11.@params.Add(0);
            msg11.@params.Add(0);
            msg11.@params.Add(0);
            Default_MaterialInfo mat = null;
            // At most ten materials are sent, which matches the number of slots.
            for (int i = 0; i < GameContext.ClientHandler.RunStats.MaterialList.Count && i < 10; i++)
            {
                mat = new Default_MaterialInfo();
                mat.index = GameContext.ClientHandler.RunStats.MaterialList[i].Index;
                mat.count = GameContext.ClientHandler.RunStats.MaterialList[i].Durability;
                msg11.materials.Add(mat);
            }
            GameContext.LoginNetwork.Send(msg11);
        }
        else if (GameContext.ClientHandler.IsIceDungeon())
        {
            Send_Msg_C_IceDungeonResult msg2 = new Send_Msg_C_IceDungeonResult();
            msg2.progress_time = GameContext.ClientHandler.RunStats.ProcessTime;
            if (msg2.progress_time == 0 && 0f < GameContext.ClientHandler.RunStats.Height)
            {
                msg2.progress_time = 1;
            }

            msg2.exp = GameContext.ClientHandler.RunStats.Level;
            msg2.gem = GameContext.ClientHandler.RunStats.Rank + iTotalLevelUpReward;
            msg2.gold = GameContext.ClientHandler.RunStats.Durability + GameContext.ClientHandler.RunStats.Stock;
            msg2.key = GameContext.ClientHandler.RunStats.Capacity;
            msg2.herb = GameContext.ClientHandler.RunStats.Ammo;
            msg2.shard = GameContext.ClientHandler.RunStats.Range;
            msg2.item_cnt = GameContext.ClientHandler.RunStats.stacks.Count;
            msg2.try_level = GameContext.ClientHandler.IceDungeonLevel;
            msg2.clear = GameContext.ClientHandler.RunStats.IsActive;
            msg2.reason = GameContext.ClientHandler.RunStats.Phase;
            msg2.revive = GameContext.ClientHandler.RunStats.ReviveCount;
            Default_EquipmentInfo iinfo = null;
            // Indices below MailCount are counted in SentItemCount. Flagged entries are counted
            // but left out of equipment_list. Example: MailCount 5 with 8 stacks counts 5, so
            // AddItemToInventory later sends nothing unless MailCount grows.
            for (int i = 0; i < GameContext.Options.MailCount; i++)
            {
                if (i < GameContext.ClientHandler.RunStats.stacks.Count)
                {
                    GameContext.ClientHandler.RunStats.SentItemCount++;

                    if (GameContext.ClientHandler.RunStats.flags[i])
                    {
                        continue;
                    }

                    iinfo = new Default_EquipmentInfo();
                    iinfo.index = GameContext.ClientHandler.RunStats.stacks[i].Index;
                    iinfo.grade = (int)GameContext.ClientHandler.RunStats.stacks[i].Grade;
                    iinfo.main_attr = GameContext.ClientHandler.RunStats.stacks[i].GetMainAttrBinary();
                    iinfo.attr = GameContext.ClientHandler.RunStats.stacks[i].GetAttrBinary();
                    iinfo.legend_attr = GameContext.ClientHandler.RunStats.stacks[i].GetLegendAttrBinary();
                    iinfo.main_attr_type = GameContext.ClientHandler.RunStats.stacks[i].GetMainAttrType();
                    iinfo.main_attr_value = GameContext.ClientHandler.RunStats.stacks[i].GetMainAttrValue();
                    msg2.equipment_list.Add(iinfo);
                }
                else
                {
                    break;
                }
            }
            GameContext.LoginNetwork.Send(msg2);
        }
        else if (GameContext.ClientHandler.IsHuntMode())
        {
            Send_Msg_C_NormalDungeonResult msg3 = new Send_Msg_C_NormalDungeonResult();
            msg3.progress_time = GameContext.ClientHandler.RunStats.ProcessTime;
            if (msg3.progress_time == 0 && 0f < GameContext.ClientHandler.RunStats.Height)
            {
                msg3.progress_time = 1;
            }

            msg3.exp = GameContext.ClientHandler.RunStats.Level;
            msg3.gem = GameContext.ClientHandler.RunStats.Rank + iTotalLevelUpReward;
            msg3.gold = GameContext.ClientHandler.RunStats.Durability + GameContext.ClientHandler.RunStats.Stock;
            msg3.key = GameContext.ClientHandler.RunStats.Capacity;
            msg3.herb = GameContext.ClientHandler.RunStats.Ammo;
            msg3.shard = GameContext.ClientHandler.RunStats.Range;
            msg3.item_cnt = GameContext.ClientHandler.RunStats.stacks.Count;
            msg3.try_level = GameContext.ClientHandler.HuntLevel;
            msg3.clear = GameContext.ClientHandler.RunStats.IsActive;
            msg3.reason = GameContext.ClientHandler.RunStats.Phase;
            msg3.revive = GameContext.ClientHandler.RunStats.ReviveCount;
            Default_EquipmentInfo hinfo = null;
            for (int i = 0; i < GameContext.Options.MailCount; i++)
            {
                if (i < GameContext.ClientHandler.RunStats.stacks.Count)
                {
                    GameContext.ClientHandler.RunStats.SentItemCount++;

                    if (GameContext.ClientHandler.RunStats.flags[i])
                    {
                        continue;
                    }

                    hinfo = new Default_EquipmentInfo();
                    hinfo.index = GameContext.ClientHandler.RunStats.stacks[i].Index;
                    hinfo.grade = (int)GameContext.ClientHandler.RunStats.stacks[i].Grade;
                    hinfo.main_attr = GameContext.ClientHandler.RunStats.stacks[i].GetMainAttrBinary();
                    hinfo.attr = GameContext.ClientHandler.RunStats.stacks[i].GetAttrBinary();
                    hinfo.legend_attr = GameContext.ClientHandler.RunStats.stacks[i].GetLegendAttrBinary();
                    hinfo.main_attr_type = GameContext.ClientHandler.RunStats.stacks[i].GetMainAttrType();
                    hinfo.main_attr_value = GameContext.ClientHandler.RunStats.stacks[i].GetMainAttrValue();
                    msg3.equipment_list.Add(hinfo);
                }
                else
                {
                    break;
                }
            }
            GameContext.LoginNetwork.Send(msg3);
        }
        else if (GameContext.ClientHandler.IsBossMode())
        {
            Send_Msg_C_BossDungeonResult msg4 = new Send_Msg_C_BossDungeonResult();
            msg4.progress_time = GameContext.ClientHandler.RunStats.ProcessTime;
            if (msg4.progress_time == 0 && 0f < GameContext.ClientHandler.RunStats.Height)
            {
                msg4.progress_time = 1;
            }

            msg4.exp = GameContext.ClientHandler.RunStats.Level;
            msg4.gem = GameContext.ClientHandler.RunStats.Rank + iTotalLevelUpReward;
            msg4.gold = GameContext.ClientHandler.RunStats.Durability + GameContext.ClientHandler.RunStats.Stock;
            msg4.key = GameContext.ClientHandler.RunStats.Capacity;
            msg4.herb = GameContext.ClientHandler.RunStats.Ammo;
            msg4.shard = GameContext.ClientHandler.RunStats.Range;
            msg4.item_cnt = GameContext.ClientHandler.RunStats.stacks.Count;
            msg4.try_level = GameContext.ClientHandler.BossSpawnLimit;
            msg4.clear = GameContext.ClientHandler.RunStats.IsActive;
            msg4.reason = GameContext.ClientHandler.RunStats.Phase;
            msg4.revive = GameContext.ClientHandler.RunStats.ReviveCount;
            Default_EquipmentInfo binfo = null;
            for (int i = 0; i < GameContext.Options.MailCount; i++)
            {
                if (i < GameContext.ClientHandler.RunStats.stacks.Count)
                {
                    GameContext.ClientHandler.RunStats.SentItemCount++;

                    if (GameContext.ClientHandler.RunStats.flags[i])
                    {
                        continue;
                    }

                    binfo = new Default_EquipmentInfo();
                    binfo.index = GameContext.ClientHandler.RunStats.stacks[i].Index;
                    binfo.grade = (int)GameContext.ClientHandler.RunStats.stacks[i].Grade;
                    binfo.main_attr = GameContext.ClientHandler.RunStats.stacks[i].GetMainAttrBinary();
                    binfo.attr = GameContext.ClientHandler.RunStats.stacks[i].GetAttrBinary();
                    binfo.legend_attr = GameContext.ClientHandler.RunStats.stacks[i].GetLegendAttrBinary();
                    binfo.main_attr_type = GameContext.ClientHandler.RunStats.stacks[i].GetMainAttrType();
                    binfo.main_attr_value = GameContext.ClientHandler.RunStats.stacks[i].GetMainAttrValue();
                    msg4.equipment_list.Add(binfo);
                }
                else
                {
                    break;
                }
            }
            GameContext.LoginNetwork.Send(msg4);
        }
        else if (GameContext.ClientHandler.IsLegendMode())
        {
            // Legend results send try_level from RoomKindProperty and wave from LegendStage. They
            // have no clear or revive fields, and they include both equipment and up to ten
            // materials.
            Send_Msg_C_LegendDungeonResult msg5 = new Send_Msg_C_LegendDungeonResult();
            msg5.progress_time = GameContext.ClientHandler.RunStats.ProcessTime;
            if (msg5.progress_time == 0 && 0f < GameContext.ClientHandler.RunStats.Height)
            {
                msg5.progress_time = 1;
            }

            msg5.exp = GameContext.ClientHandler.RunStats.Level;
            msg5.gem = GameContext.ClientHandler.RunStats.Rank + iTotalLevelUpReward;
            msg5.gold = GameContext.ClientHandler.RunStats.Durability + GameContext.ClientHandler.RunStats.Stock;
            msg5.key = GameContext.ClientHandler.RunStats.Capacity;
            msg5.herb = GameContext.ClientHandler.RunStats.Ammo;
            msg5.shard = GameContext.ClientHandler.RunStats.Range;
            msg5.item_cnt = GameContext.ClientHandler.RunStats.stacks.Count;
            msg5.try_level = (int)GameContext.ClientHandler.RoomKindProperty;
            msg5.wave = GameContext.ClientHandler.LegendStage;
            msg5.reason = GameContext.ClientHandler.RunStats.Phase;
            Default_EquipmentInfo linfo = null;
            for (int i = 0; i < GameContext.Options.MailCount; i++)
            {
                if (i < GameContext.ClientHandler.RunStats.stacks.Count)
                {
                    GameContext.ClientHandler.RunStats.SentItemCount++;

                    if (GameContext.ClientHandler.RunStats.flags[i])
                    {
                        continue;
                    }

                    linfo = new Default_EquipmentInfo();
                    linfo.index = GameContext.ClientHandler.RunStats.stacks[i].Index;
                    linfo.grade = (int)GameContext.ClientHandler.RunStats.stacks[i].Grade;
                    linfo.main_attr = GameContext.ClientHandler.RunStats.stacks[i].GetMainAttrBinary();
                    linfo.attr = GameContext.ClientHandler.RunStats.stacks[i].GetAttrBinary();
                    linfo.legend_attr = GameContext.ClientHandler.RunStats.stacks[i].GetLegendAttrBinary();
                    linfo.main_attr_type = GameContext.ClientHandler.RunStats.stacks[i].GetMainAttrType();
                    linfo.main_attr_value = GameContext.ClientHandler.RunStats.stacks[i].GetMainAttrValue();
                    msg5.equipment_list.Add(linfo);
                }
                else
                {
                    break;
                }
            }
            Default_MaterialInfo minfo = null;
            for (int i = 0; i < GameContext.ClientHandler.RunStats.MaterialList.Count && i < 10; i++)
            {
                minfo = new Default_MaterialInfo();
                minfo.index = GameContext.ClientHandler.RunStats.MaterialList[i].Index;
                minfo.count = GameContext.ClientHandler.RunStats.MaterialList[i].Durability;
                msg5.materials.Add(minfo);
            }
            GameContext.LoginNetwork.Send(msg5);
        }
        else if (GameContext.ClientHandler.IsRankDungeon())
        {
            // Rank dungeon results send materials but no equipment, although item_cnt still
            // reports the stack count.
            Send_Msg_C_RankDungeonResult msg6 = new Send_Msg_C_RankDungeonResult();
            msg6.progress_time = GameContext.ClientHandler.RunStats.ProcessTime;
            if (msg6.progress_time == 0 && 0f < GameContext.ClientHandler.RunStats.Height)
            {
                msg6.progress_time = 1;
            }

            msg6.exp = GameContext.ClientHandler.RunStats.Level;
            msg6.gem = GameContext.ClientHandler.RunStats.Rank + iTotalLevelUpReward;
            msg6.gold = GameContext.ClientHandler.RunStats.Durability + GameContext.ClientHandler.RunStats.Stock;
            msg6.key = GameContext.ClientHandler.RunStats.Capacity;
            msg6.herb = GameContext.ClientHandler.RunStats.Ammo;
            msg6.shard = GameContext.ClientHandler.RunStats.Range;
            msg6.legend_key = GameContext.ClientHandler.RunStats.EventContainerCount;
            msg6.item_cnt = GameContext.ClientHandler.RunStats.stacks.Count;
            msg6.try_level = GameContext.ClientHandler.RankDungeonInfo.Level;
            msg6.clear = GameContext.ClientHandler.RunStats.IsActive;
            msg6.reason = GameContext.ClientHandler.RunStats.Phase;
            msg6.revive = GameContext.ClientHandler.RunStats.ReviveCount;
            Default_MaterialInfo minfo2 = null;
            for (int i = 0; i < GameContext.ClientHandler.RunStats.MaterialList.Count && i < 10; i++)
            {
                minfo2 = new Default_MaterialInfo();
                minfo2.index = GameContext.ClientHandler.RunStats.MaterialList[i].Index;
                minfo2.count = GameContext.ClientHandler.RunStats.MaterialList[i].Durability;
                msg6.materials.Add(minfo2);
            }
            GameContext.LoginNetwork.Send(msg6);
        }

        // Saves after the result message, which stores the RewardStage and GemBalance changes made
        // above.
        GameContext.Options.SaveGameInfo();

        yield return new WaitForSeconds(0.05f);

        RootPanel.SetActive(true);
        FooterPanel.SetActive(true);

        // Hunt, ice dungeon and boss show tabs, buttons and rewards. Defense and event hide the
        // footer that was just turned on. Legend and rank dungeon show only the root and footer.
        if (GameContext.ClientHandler.IsHuntMode() || GameContext.ClientHandler.IsIceDungeon())
        {
            TabsRowPanel.SetActive(true);
            ButtonsPanel.SetActive(true);
            RewardPanel.SetActive(true);
        }
        else if (GameContext.ClientHandler.IsBossMode())
        {
            TabsRowPanel.SetActive(true);
            ButtonsPanel.SetActive(true);
            RewardPanel.SetActive(true);
        }
        else if (GameContext.ClientHandler.IsDefenseMode() || GameContext.ClientHandler.IsEventMode())
        {
            FooterPanel.SetActive(false);
        }

        // When IsOverDay reports a day passed for DiamondCount, a player info update request is
        // sent.
        if (GameDataTables.Instance.IsOverDay(GameContext.Options.DiamondCount, 1))
        {
            Send_Msg_C_UpdatePlayerInfo msgLast = new Send_Msg_C_UpdatePlayerInfo();
            GameContext.LoginNetwork.Send(msgLast);
        }

        // Outside auto play, and only when the ScreenSystemSetting option is set, the device's
        // sleep timeout goes back to the system setting.
        if (AutoPlayManager.Instance.isRunning == false && GameContext.Options.ScreenSystemSetting)
        {
            Screen.sleepTimeout = SleepTimeout.SystemSetting;
        }
    }
}
