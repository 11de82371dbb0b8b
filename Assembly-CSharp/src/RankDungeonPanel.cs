/*
 * Drives the ranked dungeon screen. It shows the boss, chosen depth, boss skills, banned items and
 * skills, element and crowd-control rules, a server rank list, fixed reward rows and shop rows,
 * and it starts a run. Most values are read from and written to the shared
 * GameContext.ClientHandler.RankDungeonInfo. The depth buttons and the randomize button change it,
 * and UpdateState redraws from it. Enabling the panel redraws and asks the server for conditions.
 * The condition event redraws again and may request the rank list, whose reply fills the pooled
 * rank rows. OnClickPlayBtn checks its conditions in order and only then sends the start message.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class RankDungeonPanel : UiPanel
{
    public CharacterAppearance BossView;
    public UILabel LevelLabel;
    public UISprite[] BossSkillSlots;
    public UISprite[] RestrictionItemSlots;
    public UISprite[] RestrictionSkillSlots;
    public UILabel TimeLabel;
    public UILabel AttackElemLabel;
    public UILabel ImmuneElemLabel;
    public UILabel CcImmuneLabel;
    public UILabel WeakElemLabel;
    public UILabel RageLabel;
    public UIScrollView RankScrollView;
    public UIGrid RankGrid;
    public UILabel StatusLabel;
    public UILabel TitleLabel;

    public GameObject BattlePanel;
    public GameObject RewardPanel;
    public UIGrid RewardGrid;
    public UIGrid ItemGrid;

    private enum ViewState
    {
        Main = 1,
        Reward = 2,
    }

    /// <summary>
    /// Picks which half of the panel UpdateState shows; only OnClickTab changes it.
    /// </summary>
    private ViewState viewState = ViewState.Main;
    /// <summary>
    /// Pool of 50 rank rows built once in Awake, so the rank list never shows more than 50 entries.
    /// </summary>
    private List<RankInfoPanel> rankItems = new List<RankInfoPanel>();
    private List<MessageDef.Recv_Msg_C_GetRankList.NormalDungeonInfo> rankList = new List<MessageDef.Recv_Msg_C_GetRankList.NormalDungeonInfo>();
    public RankInfoPanel MyRankItem;
    /// <summary>
    /// Time.time after which SendGetRankInfo may send again; starting at 0 lets the first request
    /// through at once.
    /// </summary>
    private float rankRequestTime;
    /// <summary>
    /// Mode used for the last rank request; a different current Mode skips the 60 second wait.
    /// </summary>
    private int rankRequestMode;
    /// <summary>
    /// Scratch fields reused by UpdateState and OnClickPlayBtn for table lookups; they hold no
    /// state between calls.
    /// </summary>
    private CharacterStats selectedStats;
    private ItemData selectedItem;
    private int selectedId;

    /// <summary>
    /// Turns a held button into repeated steps. Run is called every frame, but GetPressCnt lets a
    /// step through only every 0.15 s, and the step size grows the longer the button is held.
    /// </summary>
    private class PressRepeater
    {
        float start_time = 0f;
        float press_time = 0f;
        public delegate void PressCallback();
        public PressCallback Callback;

        /// <summary>
        /// Returns 0 if under 0.15 s has passed since the last accepted step. Otherwise it returns
        /// 1 plus 3 for each whole second since the first step. The cast comes before the multiply,
        /// so it rises in jumps: 1 at first, 4 after 1.x s, 7 after 2.x s.
        /// </summary>
        public int GetPressCnt()
        {
            if (0.15f <= (Time.time - press_time))
            {
                press_time = Time.time;
                // The first accepted step sets the hold start, and Reset clears it to 0 again.
                if (start_time == 0)
                {
                    start_time = Time.time;
                }
                return 1 + (int)(Time.time - start_time) * 3;
            }
            return 0;
        }

        /// <summary>
        /// Clearing Callback stops Run from repeating the handler, so releasing the button ends the
        /// repeat.
        /// </summary>
        public void Reset()
        {
            start_time = 0;
            press_time = 0;
            Callback = null;
        }

        public void Run()
        {
            if (null != Callback)
            {
                Callback();
            }
        }
    }
    /// <summary>
    /// One repeater is shared by the up and down buttons; whichever handler runs first while
    /// Callback is empty becomes the repeated one.
    /// </summary>
    private PressRepeater pressRepeater = new PressRepeater();

    /// <summary>
    /// Builds all child rows once: the pooled rank rows, nine reward rows and the shop rows. It
    /// then subscribes to the two server events that drive the refresh flow.
    /// </summary>
    public override void Awake()
    {
        base.Awake();

        GameObject obj = ResourceLoader.Instance.Load<GameObject>("Prefabs/RankDungeonPanelItem", false);
        GameObject res = null;

        // The rank rows start hidden; UpdateRank shows only as many as the server list has.
        for (int i = 0; i < 50; ++i)
        {
            res = GameObject.Instantiate(obj) as GameObject;
            res.transform.parent = RankGrid.transform;
            res.transform.localScale = Vector3.one;
            rankItems.Add(res.GetComponent<RankInfoPanel>());
            res.SetActive(false);
        }
        RankGrid.Reposition();
        RankScrollView.ResetPosition();

        // Nine reward rows are built from one prefab, each with fixed arguments in this order;
        // changing a row means editing its Init call.
        obj = ResourceLoader.Instance.Load<GameObject>("Prefabs/RankDungeonPanelRewardItem", false);

        res = GameObject.Instantiate(obj) as GameObject;
        res.transform.parent = RewardGrid.transform;
        res.transform.localScale = Vector3.one;
        res.GetComponent<TooltipPanel>().Init(1, 0, 31, 1400, GameDataTables.Instance.GetPlayerLevelColor(600));
        res = GameObject.Instantiate(obj) as GameObject;
        res.transform.parent = RewardGrid.transform;
        res.transform.localScale = Vector3.one;
        res.GetComponent<TooltipPanel>().Init(2, 0, 31, 1000, GameDataTables.Instance.GetPlayerLevelColor(550));
        res = GameObject.Instantiate(obj) as GameObject;
        res.transform.parent = RewardGrid.transform;
        res.transform.localScale = Vector3.one;
        res.GetComponent<TooltipPanel>().Init(3, 0, 31, 800, GameDataTables.Instance.GetPlayerLevelColor(500));
        res = GameObject.Instantiate(obj) as GameObject;
        res.transform.parent = RewardGrid.transform;
        res.transform.localScale = Vector3.one;
        res.GetComponent<TooltipPanel>().Init(4, 10, 31, 600, GameDataTables.Instance.GetPlayerLevelColor(400));
        res = GameObject.Instantiate(obj) as GameObject;
        res.transform.parent = RewardGrid.transform;
        res.transform.localScale = Vector3.one;
        res.GetComponent<TooltipPanel>().Init(11, 30, 31, 500, GameDataTables.Instance.GetPlayerLevelColor(300));
        res = GameObject.Instantiate(obj) as GameObject;
        res.transform.parent = RewardGrid.transform;
        res.transform.localScale = Vector3.one;
        res.GetComponent<TooltipPanel>().Init(31, 50, 31, 400, GameDataTables.Instance.GetPlayerLevelColor(200));
        res = GameObject.Instantiate(obj) as GameObject;
        res.transform.parent = RewardGrid.transform;
        res.transform.localScale = Vector3.one;
        res.GetComponent<TooltipPanel>().Init(51, 100, 31, 300, GameDataTables.Instance.GetPlayerLevelColor(100));
        res = GameObject.Instantiate(obj) as GameObject;
        res.transform.parent = RewardGrid.transform;
        res.transform.localScale = Vector3.one;
        res.GetComponent<TooltipPanel>().Init(101, 500, 31, 200, GameDataTables.Instance.GetPlayerLevelColor(0));
        res = GameObject.Instantiate(obj) as GameObject;
        res.transform.parent = RewardGrid.transform;
        res.transform.localScale = Vector3.one;
        res.GetComponent<TooltipPanel>().Init(501, 1000, 31, 100, GameDataTables.Instance.GetPlayerLevelColor(0));
        RewardGrid.Reposition();

        obj = ResourceLoader.Instance.Load<GameObject>("Prefabs/CashShopPanelItem", false);

        // Only entries whose Stone equals 900002 get a shop row; every other entry is skipped.
        foreach (var item in GameDataTables.Instance.BgmTracksById)
        {
            if (item.Value.Stone != 900002)
            {
                continue;
            }
            res = GameObject.Instantiate(obj) as GameObject;
            res.transform.parent = ItemGrid.transform;
            res.transform.localScale = Vector3.one;
            res.GetComponent<ChestPurchasePanel>().Init(item.Value);
        }
        ItemGrid.Reposition();

        EventDispatcher.Instance.AddListener("EVENT_NotifyGetRankDungeonCondition", new VoidCallback(OnNotifyGetRankDungeonCondition));
        EventDispatcher.Instance.AddListener("EVENT_GetRank", new ValueCallback<object>(OnGetRank));
    }

    /// <summary>
    /// Unsubscribes from the same two events that Awake subscribed to.
    /// </summary>
    public override void OnDestroy()
    {
        base.OnDestroy();
        EventDispatcher.Instance.RemoveListener("EVENT_NotifyGetRankDungeonCondition", new VoidCallback(OnNotifyGetRankDungeonCondition));
        EventDispatcher.Instance.RemoveListener("EVENT_GetRank", new ValueCallback<object>(OnGetRank));
    }

    /// <summary>
    /// Each time the panel opens, it draws local data first, then the status label shows the
    /// waiting text until the condition reply arrives.
    /// </summary>
    private void OnEnable()
    {
        UpdateState();
        SendGetConditionInfo();
    }

    /// <summary>
    /// Calling Run every frame keeps the depth stepping while a button is held; GetPressCnt holds
    /// back the frames that come too soon.
    /// </summary>
    private void Update()
    {
        if (IsEscape())
        {
            OnClickCloseBtn();
        }
        pressRepeater.Run();
    }

    /// <summary>
    /// The first accepted press registers this method as the repeat callback, so later frames call
    /// it through Run. Depth is capped at 99: for example, depth 97 with a step of 4 gives 101, so
    /// it is set to 99.
    /// </summary>
    public void OnPressLevelUp()
    {
        int cnt = pressRepeater.GetPressCnt();
        if (0 < cnt)
        {
            if (null == pressRepeater.Callback)
            {
                pressRepeater.Callback = OnPressLevelUp;
            }

            SoundManager.Instance.PlaySND("ButtonClick");
            if (99 < (GameContext.ClientHandler.RankDungeonInfo.Depth + cnt))
            {
                GameContext.ClientHandler.RankDungeonInfo.Depth = 99;
            }
            else
            {
                GameContext.ClientHandler.RankDungeonInfo.Depth += cnt;
            }
            UpdateState();
        }
    }

    /// <summary>
    /// Called on release; it stops the repeat and restarts the step size at 1 for the next hold.
    /// </summary>
    public void OnReleaseLevelUp()
    {
        pressRepeater.Reset();
    }

    /// <summary>
    /// Mirror of OnPressLevelUp with a lower bound of 31: depth 33 with a step of 4 would be 29, so
    /// it is set to 31.
    /// </summary>
    public void OnPressLevelDown()
    {
        int cnt = pressRepeater.GetPressCnt();
        if (0 < cnt)
        {
            if (null == pressRepeater.Callback)
            {
                pressRepeater.Callback = OnPressLevelDown;
            }

            SoundManager.Instance.PlaySND("ButtonClick");
            if ((GameContext.ClientHandler.RankDungeonInfo.Depth - cnt) < 31)
            {
                GameContext.ClientHandler.RankDungeonInfo.Depth = 31;
            }
            else
            {
                GameContext.ClientHandler.RankDungeonInfo.Depth -= cnt;
            }
            UpdateState();
        }
    }

    public void OnReleseLevelDown()
    {
        pressRepeater.Reset();
    }

    /// <summary>
    /// Row i gets rank i + 1 from the order of rankList; rows past the list length are hidden.
    /// </summary>
    void UpdateRank()
    {
        for (int i = 0; i < rankItems.Count; ++i)
        {
            if (i < rankList.Count)
            {
                rankItems[i].SetRankDungeon(i + 1, rankList[i].player_id, rankList[i].name, rankList[i].level, rankList[i].dungeon_level, rankList[i].progress_time);
                rankItems[i].gameObject.SetActive(true);
            }
            else
            {
                rankItems[i].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Sends at most once every 60 s unless the Mode has changed. For example, a send at t = 100
    /// blocks repeats until t = 160. Request type 11 is the only reply type that OnGetRank copies
    /// into rankList.
    /// </summary>
    void SendGetRankInfo()
    {
        if (rankRequestTime < Time.time || rankRequestMode != GameContext.ClientHandler.RankDungeonInfo.Mode)
        {
            rankRequestMode = GameContext.ClientHandler.RankDungeonInfo.Mode;
            rankRequestTime = Time.time + 60;
            MessageDef.Send_Msg_C_GetRankList info = new MessageDef.Send_Msg_C_GetRankList();
            info.type = 11;
            GameContext.LoginNetwork.Send(info);
        }
    }

    /// <summary>
    /// The reply is not handled here; it comes back as EVENT_NotifyGetRankDungeonCondition.
    /// </summary>
    void SendGetConditionInfo()
    {
        StatusLabel.text = GameContext.GetLocalizeString("#MSG_GET_RANKDUNGEON_CONDITION");
        MessageDef.Send_Msg_C_GetRankDungeonCondition info = new MessageDef.Send_Msg_C_GetRankDungeonCondition();
        GameContext.LoginNetwork.Send(info);
    }

    /// <summary>
    /// Runs when condition data arrives. It redraws with the new RankDungeonInfo, asks for the rank
    /// list and then sets the status text from the season window, using Unix timestamps.
    /// </summary>
    private void OnNotifyGetRankDungeonCondition()
    {
        UpdateState();
        SendGetRankInfo();

        long startTime = GameContext.ClientHandler.RankDungeonInfo.startTick;
        long endTime = GameContext.ClientHandler.RankDungeonInfo.endTick;

        // A finished season, or one past endTick, takes priority over the time window.
        // OnClickPlayBtn uses the same test to refuse a start.
        if (GameContext.ClientHandler.RankDungeonInfo.isFinished
            || GameContext.ClientHandler.RankDungeonInfo.endTick < GameContext.UniversalTimeToUnixTimeStamp())
        {
            StatusLabel.text = string.Format(GameContext.GetLocalizeString("#MSG_RANKDUNGEON_MAINTENANCE"), GameContext.ClientHandler.RankDungeonInfo.Mode);
        }
        else if (GameContext.UniversalTimeToUnixTimeStamp() < GameContext.ClientHandler.RankDungeonInfo.startTick)
        {
            StatusLabel.text = string.Format(GameContext.GetLocalizeString("#MSG_RANKDUNGEON_STARTTIME"), GameContext.UnixTimeStampToLocalTime(startTime).ToString("yyyy-MM-dd(HH:mm:ss)"));
        }
        else
        {
            StatusLabel.text = string.Format(GameContext.GetLocalizeString("#MSG_RANKDUNGEON_PERIOD"), GameContext.ClientHandler.RankDungeonInfo.Mode, GameContext.UnixTimeStampToLocalTime(startTime).ToString("yyyy-MM-dd(HH:mm:ss)"), GameContext.UnixTimeStampToLocalTime(endTime).ToString("yyyy-MM-dd(HH:mm:ss)"));
        }
    }

    /// <summary>
    /// Main view: redraws every label and slot from RankDungeonInfo. Reward view: only switches the
    /// panels, since its rows were filled in Awake.
    /// </summary>
    private void UpdateState()
    {
        if (ViewState.Main == viewState)
        {
            BattlePanel.SetActive(true);
            RewardPanel.SetActive(false);

            BossView.BuildBoss(GameContext.ClientHandler.RankDungeonInfo.Direction);
            LevelLabel.text = GameContext.ClientHandler.RankDungeonInfo.Depth.ToString("#0");

            // A slot is shown only if its index is inside the id list and the id is found in the
            // table. Ids missing from the table, and extra slots, are hidden.
            for (int i = 0; i < BossSkillSlots.Length; ++i)
            {
                if (i < GameContext.ClientHandler.RankDungeonInfo.PendingIds.Count)
                {
                    selectedId = GameContext.ClientHandler.RankDungeonInfo.PendingIds[i];
                    selectedStats = null;
                    if (GameDataTables.Instance.EquipmentById.TryGetValue(selectedId, out selectedStats))
                    {
                        BossSkillSlots[i].gameObject.SetActive(true);
                        BossSkillSlots[i].spriteName = selectedStats.Title;
                        BossSkillSlots[i].color = GameDataTables.Instance.GetIconColor(selectedStats);
                        continue;
                    }
                }
                BossSkillSlots[i].gameObject.SetActive(false);
            }

            // Same slot rule as the boss skills, but the ids are looked up in the item table.
            for (int i = 0; i < RestrictionItemSlots.Length; ++i)
            {
                if (i < GameContext.ClientHandler.RankDungeonInfo.PendingKeys.Count)
                {
                    selectedId = GameContext.ClientHandler.RankDungeonInfo.PendingKeys[i];
                    selectedItem = null;
                    if (GameDataTables.Instance.ItemsById.TryGetValue(selectedId, out selectedItem))
                    {
                        RestrictionItemSlots[i].gameObject.SetActive(true);
                        RestrictionItemSlots[i].spriteName = selectedItem.IconName;
                        RestrictionItemSlots[i].color = GameDataTables.Instance.GetIconColor(selectedItem);
                        continue;
                    }
                }
                RestrictionItemSlots[i].gameObject.SetActive(false);
            }

            for (int i = 0; i < RestrictionSkillSlots.Length; ++i)
            {
                if (i < GameContext.ClientHandler.RankDungeonInfo.PendingTags.Count)
                {
                    selectedId = GameContext.ClientHandler.RankDungeonInfo.PendingTags[i];
                    selectedStats = null;
                    if (GameDataTables.Instance.EquipmentById.TryGetValue(selectedId, out selectedStats))
                    {
                        RestrictionSkillSlots[i].gameObject.SetActive(true);
                        RestrictionSkillSlots[i].spriteName = selectedStats.Title;
                        RestrictionSkillSlots[i].color = GameDataTables.Instance.GetIconColor(selectedStats);
                        continue;
                    }
                }
                RestrictionSkillSlots[i].gameObject.SetActive(false);
            }

            // The limit is fixed at 600 s, so TotalMinutes formats as "10".
            var ts = System.TimeSpan.FromSeconds(600);
            TimeLabel.text = GameContext.GetLocalizeString("#RANKDUNGEONPANEL_LIMITTIME") + " : " + ts.TotalMinutes.ToString("#0") + GameContext.GetLocalizeString("#MINUTE");
            AttackElemLabel.text = GameContext.GetLocalizeString("#RANKDUNGEONPANEL_ATTACKELEM") + " : " + GameDataTables.Instance.GetAttrName(GameContext.ClientHandler.RankDungeonInfo.Active, 0f);
            ImmuneElemLabel.text = GameContext.GetLocalizeString("#RANKDUNGEONPANEL_ATTACKELEMIMMUNE") + " : " + GameDataTables.Instance.GetAttrName(GameContext.ClientHandler.RankDungeonInfo.Paused, 0f);
            CcImmuneLabel.text = GameContext.GetLocalizeString("#RANKDUNGEONPANEL_CCIMMUNE") + " : ";
            // Names are joined with ", " and no trailing comma; three codes give "A, B, C". An
            // empty list leaves only the prefix.
            for (int i = 0; i < GameContext.ClientHandler.RankDungeonInfo.PendingCodes.Count; ++i)
            {
                selectedId = GameContext.ClientHandler.RankDungeonInfo.PendingCodes[i];
                CcImmuneLabel.text += GameDataTables.Instance.GetCrowdControlName(selectedId);
                if (i + 1 < GameContext.ClientHandler.RankDungeonInfo.PendingCodes.Count)
                    CcImmuneLabel.text += ", ";
            }
            WeakElemLabel.text = GameContext.GetLocalizeString("#RANKDUNGEONPANEL_WEAKELEM") + " : " + GameContext.ClientHandler.RankDungeonInfo.Stage;
            // Sharpness is shown as a percentage: 0.35 formats as "35%".
            RageLabel.text = GameContext.GetLocalizeString("#RANKDUNGEONPANEL_RAGEHEALTHRATE") + " : " + string.Format(GameContext.GetLocalizeString("#RANKDUNGEONPANEL_RAGEHEALTHRATE_VALUE"), GameContext.ClientHandler.RankDungeonInfo.Sharpness.ToString("#0%"));
            // After a day change the counter shows 0/10 before CheckRankDungeon has reset it.
            // Otherwise the formats combine as "(" + HeroSlot + "/" + "10)", e.g. "(3/10)".
            if (GameDataTables.Instance.IsOverDay(GameContext.Options.TicketExpire, 1))
            {
                TitleLabel.text = GameContext.GetLocalizeString("#RANKDUNGEONPANEL_TITLE") + "(0/" + 10.ToString("#0)");
            }
            else
            {
                TitleLabel.text = GameContext.GetLocalizeString("#RANKDUNGEONPANEL_TITLE") + GameContext.Options.HeroSlot.ToString("(#0/") + 10.ToString("#0)");
            }
        }
        else if (ViewState.Reward == viewState)
        {
            BattlePanel.SetActive(false);
            RewardPanel.SetActive(true);
        }
    }

    /// <summary>
    /// Tabs are matched by GameObject name. Clicking the tab already shown returns early. Any other
    /// name leaves viewState as it is but still redraws.
    /// </summary>
    public void OnClickTab(GameObject obj)
    {
        SoundManager.Instance.PlaySND("ButtonClick");
        if (obj.name.CompareTo("Default") == 0)
        {
            if (ViewState.Main == viewState)
            {
                return;
            }
            viewState = ViewState.Main;
        }
        else if (obj.name.CompareTo("Reward") == 0)
        {
            if (ViewState.Reward == viewState)
            {
                return;
            }
            viewState = ViewState.Reward;
        }
        UpdateState();
    }

    /// <summary>
    /// The cast throws if another type is passed. The player's own row is updated from every reply,
    /// but rankList is replaced only for type 11.
    /// </summary>
    void OnGetRank(object resObj)
    {
        MessageDef.Recv_Msg_C_GetRankList info = (MessageDef.Recv_Msg_C_GetRankList)resObj;
        if (null == info) { return; }

        MyRankItem.SetRankDungeon(info.my_info.rank, GameContext.Options.PlayerId, GameContext.Options.PlayerName, GameContext.Options.RewardStage, info.my_info.dungeon_level, info.my_info.progress_time);
        if (info.type == 11)
        {
            rankList.Clear();
            for (int i = 0; i < info.normal_dungeon_list.Count; ++i)
            {
                rankList.Add(info.normal_dungeon_list[i]);
            }
        }
        else
        {
            return;
        }
        UpdateRank();
    }

    /// <summary>
    /// Daily play counter: HeroSlot is the count and TicketExpire is checked for a day change. This
    /// returns false only when the count is 10 or more and no day has passed. Otherwise it changes
    /// the count as a side effect, so call it only when a run is really starting. Example: 9 on the
    /// same day becomes 10 and returns true; the next call returns false.
    /// </summary>
    public static bool CheckRankDungeon()
    {
        if (10 <= GameContext.Options.HeroSlot)
        {
            if (!GameDataTables.Instance.IsOverDay(GameContext.Options.TicketExpire, 1))
            {
                return false;
            }
            GameContext.Options.HeroSlot = 0;
        }
        else if (GameDataTables.Instance.IsOverDay(GameContext.Options.TicketExpire, 1))
        {
            GameContext.Options.HeroSlot = 0;
        }
        else
        {
            GameContext.Options.HeroSlot++;
        }
        return true;
    }

    /// <summary>
    /// Checks run in this order, and each failure shows a message and returns. CheckRankDungeon
    /// comes last because it changes the daily counter, so the counter moves only when every other
    /// check has passed.
    /// </summary>
    public void OnClickPlayBtn()
    {
        // Starting is refused while the chosen depth is above GameContext.Options.ChestCount.
        if (GameContext.Options.ChestCount < GameContext.ClientHandler.RankDungeonInfo.Depth)
        {
            MessagePopup.SimpleMsgWithoutLocalize(string.Format(GameContext.GetLocalizeString("#MSG_STARTRANKDUNGEONAFTERHUNTLEVEL"), GameContext.ClientHandler.RankDungeonInfo.Depth), true);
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
        // Any one equipped item listed in PendingKeys blocks the start.
        for (int i = 0; i < GameContext.ClientHandler.RankDungeonInfo.PendingKeys.Count; i++)
        {
            selectedId = GameContext.ClientHandler.RankDungeonInfo.PendingKeys[i];
            if (ItemInventory.Instance.IsEquip(selectedId) == true)
            {
                EventDispatcher.Instance.FireEvent(true, "EVENT_AddCenterMsg", "#MSG_RESTRICTION_ITEM");
                return;
            }
        }

        // The same check for skills listed in PendingTags.
        for (int i = 0; i < GameContext.ClientHandler.RankDungeonInfo.PendingTags.Count; i++)
        {
            selectedId = GameContext.ClientHandler.RankDungeonInfo.PendingTags[i];
            if (ItemInventory.Instance.IsEquipSkill(selectedId) == true)
            {
                EventDispatcher.Instance.FireEvent(true, "EVENT_AddCenterMsg", "#MSG_RESTRICTION_SKILL");
                return;
            }
        }

        if (GameContext.ClientHandler.RankDungeonInfo.isFinished
           || GameContext.ClientHandler.RankDungeonInfo.endTick < GameContext.UniversalTimeToUnixTimeStamp())
        {
            EventDispatcher.Instance.FireEvent(true, "EVENT_AddCenterMsg", "#MSG_RANKDUNGEON_NEXT");
            return;
        }

        // Starting before startTick shows the same message as a finished season.
        if (GameContext.UniversalTimeToUnixTimeStamp() < GameContext.ClientHandler.RankDungeonInfo.startTick)
        {
            EventDispatcher.Instance.FireEvent(true, "EVENT_AddCenterMsg", "#MSG_RANKDUNGEON_NEXT");
            return;
        }

        if (!CheckRankDungeon())
        {
            EventDispatcher.Instance.FireEvent(true, "EVENT_AddCenterMsg", "#MSG_ICEDUNGEON_FULL_PLAY_CNT");
            return;
        }

        SoundManager.Instance.PlaySND("PlayButton");
        UiPanel.Show("LoadingPanel");
        MessageDef.Send_Msg_C_PlayRankDungeon info = new MessageDef.Send_Msg_C_PlayRankDungeon();
        info.try_level = GameContext.ClientHandler.RankDungeonInfo.Depth;
        // Sent as 1 only while DropRate.SpeedMultiplier is above 1.0, otherwise 0.
        info.buff = (1.0f < BuffManager.DropRate.SpeedMultiplier) ? 1 : 0;
        GameContext.LoginNetwork.Send(info);
        // The panel hides itself once the start message is sent; the loading panel stays up.
        Hide();
    }

    /// <summary>
    /// Escape in Update also goes through here, so both ways of closing bring up PadPanel.
    /// </summary>
    public void OnClickCloseBtn()
    {
        SoundManager.Instance.PlaySND("ButtonClick");
        UiPanel.Show("PadPanel");
        Back();
        Hide();
    }

    /// <summary>
    /// Rerolls every condition locally and redraws; nothing is sent to the server here. RandomBoss
    /// plays the click sound a second time.
    /// </summary>
    public void OnClickEtcBtn()
    {
        SoundManager.Instance.PlaySND("ButtonClick");
        RandomBoss();
        RandomBossSkills();
        RandomRestrictionItems();
        RandomRestrictionSkills();

        List<int> e_list = new List<int>();
        e_list.Add(1); e_list.Add(22); e_list.Add(23); e_list.Add(24); e_list.Add(25);
        // The three values are drawn on their own from the same five, so two or all three can
        // match.
        GameContext.ClientHandler.RankDungeonInfo.Active = e_list[Random.Range(0, e_list.Count)];
        GameContext.ClientHandler.RankDungeonInfo.Paused = e_list[Random.Range(0, e_list.Count)];
        GameContext.ClientHandler.RankDungeonInfo.Stage = e_list[Random.Range(0, e_list.Count)];

        e_list.Clear();
        e_list.Add(1); e_list.Add(2); e_list.Add(3); e_list.Add(4); e_list.Add(5); e_list.Add(6);
        e_list.Add(11); e_list.Add(12);
        GameContext.ClientHandler.RankDungeonInfo.PendingCodes.Clear();
        // Three different codes are drawn without replacement from the eight. The last pick is not
        // removed because no further draw follows.
        selectedId = Random.Range(0, e_list.Count);
        GameContext.ClientHandler.RankDungeonInfo.PendingCodes.Add(e_list[selectedId]); e_list.RemoveAt(selectedId);
        selectedId = Random.Range(0, e_list.Count);
        GameContext.ClientHandler.RankDungeonInfo.PendingCodes.Add(e_list[selectedId]); e_list.RemoveAt(selectedId);
        selectedId = Random.Range(0, e_list.Count);
        GameContext.ClientHandler.RankDungeonInfo.PendingCodes.Add(e_list[selectedId]);
        // The float overload of Random.Range includes both ends, so the value lies in [0.2, 0.8].
        GameContext.ClientHandler.RankDungeonInfo.Sharpness = Random.Range(0.2f, 0.8f);
        UpdateState();
    }

    void RandomBoss()
    {
        SoundManager.Instance.PlaySND("ButtonClick");
        // The int overload excludes the upper bound, so Direction falls in 1..66.
        GameContext.ClientHandler.RankDungeonInfo.Direction = Random.Range(1, 67);
    }

    /// <summary>
    /// Copies the table values, then draws entries until four are kept or none remain. Each draw
    /// removes its entry, so none repeats, and entries with Gold == 1 are dropped. Each entry's
    /// Level is stored, and UpdateState looks it up again in the same table.
    /// </summary>
    void RandomBossSkills()
    {
        List<CharacterStats> skill_db = GameDataTables.Instance.EquipmentById.Values.ToList<CharacterStats>();
        int idx = 0;
        GameContext.ClientHandler.RankDungeonInfo.PendingIds.Clear();
        while (0 < skill_db.Count && GameContext.ClientHandler.RankDungeonInfo.PendingIds.Count < 4)
        {
            idx = Random.Range(0, skill_db.Count);
            if (skill_db[idx].Gold == 1)
            {
                skill_db.RemoveAt(idx);
                continue;
            }
            GameContext.ClientHandler.RankDungeonInfo.PendingIds.Add(skill_db[idx].Level);
            skill_db.RemoveAt(idx);
        }
    }

    /// <summary>
    /// Same draw as RandomBossSkills, but entries with Gold == 2 are dropped and the ids go to
    /// PendingTags.
    /// </summary>
    void RandomRestrictionSkills()
    {
        List<CharacterStats> skill_db = GameDataTables.Instance.EquipmentById.Values.ToList<CharacterStats>();
        int idx = 0;
        GameContext.ClientHandler.RankDungeonInfo.PendingTags.Clear();
        while (0 < skill_db.Count && GameContext.ClientHandler.RankDungeonInfo.PendingTags.Count < 4)
        {
            idx = Random.Range(0, skill_db.Count);
            if (skill_db[idx].Gold == 2)
            {
                skill_db.RemoveAt(idx);
                continue;
            }
            GameContext.ClientHandler.RankDungeonInfo.PendingTags.Add(skill_db[idx].Level);
            skill_db.RemoveAt(idx);
        }
    }

    /// <summary>
    /// Always stores five ids, one drawn from each list in this order; UpdateState shows as many as
    /// there are slots.
    /// </summary>
    void RandomRestrictionItems()
    {
        int idx = 0;
        GameContext.ClientHandler.RankDungeonInfo.PendingKeys.Clear();
        idx = Random.Range(0, GameDataTables.Instance.WeaponIds.Count);
        GameContext.ClientHandler.RankDungeonInfo.PendingKeys.Add(GameDataTables.Instance.WeaponIds[idx]);
        idx = Random.Range(0, GameDataTables.Instance.SubWeaponIds.Count);
        GameContext.ClientHandler.RankDungeonInfo.PendingKeys.Add(GameDataTables.Instance.SubWeaponIds[idx]);
        idx = Random.Range(0, GameDataTables.Instance.ArmorItemIds.Count);
        GameContext.ClientHandler.RankDungeonInfo.PendingKeys.Add(GameDataTables.Instance.ArmorItemIds[idx]);
        idx = Random.Range(0, GameDataTables.Instance.AccessoryIds.Count);
        GameContext.ClientHandler.RankDungeonInfo.PendingKeys.Add(GameDataTables.Instance.AccessoryIds[idx]);
        idx = Random.Range(0, GameDataTables.Instance.CostumeIds.Count);
        GameContext.ClientHandler.RankDungeonInfo.PendingKeys.Add(GameDataTables.Instance.CostumeIds[idx]);
    }
}
