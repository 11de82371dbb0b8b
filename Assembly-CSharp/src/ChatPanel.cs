/*
 * Runs an in-game chat window. Awake builds fixed pools of channel buttons, message lines and
 * blocked-name entries, and the panel reuses those objects for every line. Incoming text arrives
 * through EventDispatcher events and is checked against GameContext.Options.BlockedPlayers. It is
 * then written into the next slot of a 100-entry ring and a 2-entry ring, both sorted newest first
 * by SortByNameDesc. Outgoing text goes through OnSubmit, which handles slash commands, applies
 * the channel, ban and rate checks, can append an item taken from GameContext.Loader, and sends
 * over LoginNetwork or GameNetwork. The current ChatMode decides which panel root, clip size and
 * line layout are shown, and every mode change calls UpdateMode and then UpdateState.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class ChatPanel : UiPanel
{
    /// <summary>
    /// The numeric values double as indices into PanelRoots, so Default must stay 0 and Compact 1
    /// for UpdateState and UpdateMode to show the right root. Observer has no root of its own and
    /// uses the Default layout with a smaller clip.
    /// </summary>
    public enum ChatMode
    {
        Default = 0,
        Compact = 1,
        Observer = 2
    }

    /// <summary>
    /// Size of the full message ring. AddMsg writes to slot curChatIndex % 100, so the 101st line
    /// overwrites the first.
    /// </summary>
    public const int MaxMessageSlots = 100;
    /// <summary>
    /// This is both the number of pooled name entries in the block panel and the cap that AddBlock
    /// enforces, so the pool can always show every stored name.
    /// </summary>
    public const int MaxBlockedPlayers = 30;

    public GameObject[] PanelRoots;
    public UIGrid ChannelGrid;
    public UIGrid MessageGrid;
    public UILabel ItemInfoLabel;
    public UIInput ChatInput;
    public UISprite ItemInfoBackground;
    public UIGrid TwoLineGrid;
    public GameObject BlockPanelRoot;
    public UIGrid BlockGrid;
    public UILabel BlockTitleLabel;
    public UILabel ModeLabel;
    public GameObject FullModeRoot;
    public CanvasGroup ClipPanel;

    /// <summary>
    /// Count of lines ever added, never reset. It picks the ring slot and becomes the slot's
    /// GameObject name, so sorting by name puts the newest line first.
    /// </summary>
    int curChatIndex = 0;
    /// <summary>
    /// Selected channel id. 0 means none, 1 has no button but still has a name from GetChannelName,
    /// and 2 and 3 match the buttons created in Awake.
    /// </summary>
    int curChannel = 0;
    /// <summary>
    /// Item offered for linking, read from GameContext.Loader. It is attached to the next sent
    /// message only while needItem is true.
    /// </summary>
    ItemInventory.Item linkItem = null;
    /// <summary>
    /// True when linkItem should go out with the next send. It can be false while linkItem is set,
    /// which shows the touch-to-link prompt instead.
    /// </summary>
    bool needItem = false;
    /// <summary>
    /// Start, in Unix milliseconds, of the current 3-second rate window used by CheckChatMsgTime.
    /// </summary>
    long nextChatTimeFromChatMsg = 0;
    /// <summary>
    /// Number of messages sent inside the current rate window.
    /// </summary>
    int curChannelListIndex = 0;
    /// <summary>
    /// Unix millisecond time until which IsChatBan reports a ban. It is set 10 seconds ahead when
    /// the rate limit trips.
    /// </summary>
    long chatBanTimeFromBackground = 0;
    /// <summary>
    /// Unix millisecond time of the last accepted dice command.
    /// </summary>
    long miniGameCoolTime = 0;
    ChatMode mode = ChatMode.Default;
    /// <summary>
    /// Toggle of the channel-0 button, switched on when the button is created.
    /// </summary>
    UIToggle noChannelButton;

    /// <summary>
    /// Pooled lines for the Default and Observer layouts. fullMsg holds MaxMessageSlots labels, and
    /// simpleMsg holds the two lines of the Compact layout.
    /// </summary>
    List<UILabel> fullMsg = new List<UILabel>();
    List<UILabel> simpleMsg = new List<UILabel>();
    List<PanelLauncher> blockList = new List<PanelLauncher>();
    /// <summary>
    /// Indexed by channel id, with a null placeholder at index 1.
    /// </summary>
    List<GameObject> channel = new List<GameObject>();

    public override void Awake()
    {
        base.Awake();

        // The loop covers ids 0 to 3 but puts a null in place of id 1. Each button's list index
        // and GameObject name therefore equal the channel id that OnClickChannel parses back.
        GameObject goPrefab = ResourceLoader.Instance.Load<GameObject>("Prefabs/ChatPanelChannel", false);
        GameObject newChannelObject = null;
        for (int i = 0; i < 4; ++i)
        {
            if (i == 1)
            {
                channel.Add(null);
                continue;
            }

            newChannelObject = GameObject.Instantiate(goPrefab) as GameObject;
            newChannelObject.transform.parent = ChannelGrid.transform;
            newChannelObject.transform.localScale = Vector3.one;
            newChannelObject.name = i.ToString("#0");
            newChannelObject.GetComponent<ChannelClickRelay>().Controller = this;

            // Id 0 is the no-channel button and starts selected. Ids 2 and 3 get the hero label
            // followed by 1 and 2.
            if (i == 0)
            {
                newChannelObject.GetComponent<UILabel>().Text = GameContext.GetLocalizeString("#CHATPANEL_NOCHANNEL");
                newChannelObject.GetComponent<UIToggle>().IsOn = true;
                noChannelButton = newChannelObject.GetComponent<UIToggle>();
            }
            else
            {
                newChannelObject.GetComponent<UILabel>().Text = GameContext.GetLocalizeString("#CHATPANEL_HERO") + (i - 1);
            }

            channel.Add(newChannelObject);
        }

        // 최대 메시지 개수
        goPrefab = ResourceLoader.Instance.Load<GameObject>("Prefabs/ChatPanelMsg", false);
        // Every slot starts inactive and named by its index. AddMsg activates and renames slots as
        // lines arrive.
        for (int i = 0; i < MaxMessageSlots; ++i)
        {
            newChannelObject = GameObject.Instantiate(goPrefab) as GameObject;
            newChannelObject.transform.parent = MessageGrid.transform;
            newChannelObject.transform.localScale = Vector3.one;
            newChannelObject.name = i.ToString("#0");
            fullMsg.Add(newChannelObject.GetComponent<UILabel>());
            newChannelObject.SetActive(false);
        }
        // MessageGrid and TwoLineGrid sort their children by parsing the names as integers, so
        // every slot must carry a numeric name.
        MessageGrid.CustomSort = SortByNameDesc;

        goPrefab = ResourceLoader.Instance.Load<GameObject>("Prefabs/ChatPanelTwoLineMsg", false);
        for (int i = 0; i < 2; ++i)
        {
            newChannelObject = GameObject.Instantiate(goPrefab) as GameObject;
            newChannelObject.transform.parent = TwoLineGrid.transform;
            newChannelObject.transform.localScale = Vector3.one;
            newChannelObject.name = i.ToString("#0");
            simpleMsg.Add(newChannelObject.GetComponent<UILabel>());
            newChannelObject.SetActive(false);
        }
        TwoLineGrid.CustomSort = SortByNameDesc;

        ChannelGrid.Reposition();
        MessageGrid.Reposition();

        // 블럭 리스트
        goPrefab = ResourceLoader.Instance.Load<GameObject>("Prefabs/ChatPanelBlockName", false);
        // Block entries stay unnamed because BlockGrid uses no custom sort. UpdateBlockList fills
        // and shows them when needed.
        for (int i = 0; i < MaxBlockedPlayers; ++i)
        {
            newChannelObject = GameObject.Instantiate(goPrefab) as GameObject;
            newChannelObject.transform.parent = BlockGrid.transform;
            newChannelObject.transform.localScale = Vector3.one;
            blockList.Add(newChannelObject.GetComponent<PanelLauncher>());
            newChannelObject.SetActive(false);
        }
        BlockGrid.Reposition();
        BlockPanelRoot.SetActive(false);

        {
            // Twelve listeners are registered here. OnDestroy removes the same twelve names, so
            // any event added here needs a matching removal there.
            EventDispatcher.Instance.AddListener("EVENT_AddChatMsg", new ValueCallback<object>(OnAddChatMsg));
            EventDispatcher.Instance.AddListener("EVENT_AddErrorMsg", new ValueCallback<object>(OnAddErrorMsg));
            EventDispatcher.Instance.AddListener("EVENT_AddNoticeMsg", new ValueCallback<object>(OnAddNoticeMsg));
            EventDispatcher.Instance.AddListener("EVENT_AddChatMsgWithData", new ValueCallback<object>(OnAddChatMsgWithData));
            EventDispatcher.Instance.AddListener("EVENT_NotifyConnectedChatServer", new ValueCallback<object>(OnNotifyConnectedChatServer));
            EventDispatcher.Instance.AddListener("EVENT_NotifyEnterChatChannel", new ValueCallback<object>(OnNotifyEnterChatChannel));
            EventDispatcher.Instance.AddListener("EVENT_NotifyCopyItemInfo", new VoidCallback(OnNotifyCopyItemInfo));
            EventDispatcher.Instance.AddListener("EVENT_ChatModeChange", new VoidCallback(OnChatModeChange));
            EventDispatcher.Instance.AddListener("EVENT_AddItemNews", new ValueCallback<object>(OnAddItemNews));
            EventDispatcher.Instance.AddListener("EVENT_AddNewChatMsg", new ValueCallback<object>(OnAddNewChatMsg));
            EventDispatcher.Instance.AddListener("EVENT_AddNewNoticeMsg", new ValueCallback<object>(OnAddNewNoticeMsg));
            EventDispatcher.Instance.AddListener("EVENT_AddNewChatMsgWithData", new ValueCallback<object>(OnAddNewChatMsgWithData));
        }
    }

    public override void OnDestroy()
    {
        base.OnDestroy();

        // Removes the Awake registrations one for one.
        EventDispatcher.Instance.RemoveListener("EVENT_AddChatMsg", new ValueCallback<object>(OnAddChatMsg));
        EventDispatcher.Instance.RemoveListener("EVENT_AddErrorMsg", new ValueCallback<object>(OnAddErrorMsg));
        EventDispatcher.Instance.RemoveListener("EVENT_AddNoticeMsg", new ValueCallback<object>(OnAddNoticeMsg));
        EventDispatcher.Instance.RemoveListener("EVENT_AddChatMsgWithData", new ValueCallback<object>(OnAddChatMsgWithData));
        EventDispatcher.Instance.RemoveListener("EVENT_NotifyConnectedChatServer", new ValueCallback<object>(OnNotifyConnectedChatServer));
        EventDispatcher.Instance.RemoveListener("EVENT_NotifyEnterChatChannel", new ValueCallback<object>(OnNotifyEnterChatChannel));
        EventDispatcher.Instance.RemoveListener("EVENT_NotifyCopyItemInfo", new VoidCallback(OnNotifyCopyItemInfo));
        EventDispatcher.Instance.RemoveListener("EVENT_ChatModeChange", new VoidCallback(OnChatModeChange));
        EventDispatcher.Instance.RemoveListener("EVENT_AddItemNews", new ValueCallback<object>(OnAddItemNews));
        EventDispatcher.Instance.RemoveListener("EVENT_AddNewChatMsg", new ValueCallback<object>(OnAddNewChatMsg));
        EventDispatcher.Instance.RemoveListener("EVENT_AddNewNoticeMsg", new ValueCallback<object>(OnAddNewNoticeMsg));
        EventDispatcher.Instance.RemoveListener("EVENT_AddNewChatMsgWithData", new ValueCallback<object>(OnAddNewChatMsgWithData));
    }

    /// <summary>
    /// Each time the panel is shown it goes back to Default mode and picks up whatever item
    /// GameContext.Loader holds. That item is marked as linked, so the next send carries it. It
    /// also asks PanelHandler to connect to the chat server.
    /// </summary>
    void OnEnable()
    {
        this.mode = ChatMode.Default;
        UpdateMode();
        UpdateState();
        needItem = null != GameContext.Loader;
        linkItem = GameContext.Loader;
        UpdateItemLink();

        // 연결 체크
        GameContext.PanelHandler.TryConnectToChatServer();
    }

    /// <summary>
    /// Send path for the input field. Checks run in order: player name, empty text, slash commands,
    /// then for plain text the nickname, channel, connection, ban and rate checks. Any early return
    /// leaves the typed text in the field; only a completed send and the /save, /load and
    /// /condition commands clear it. Slash commands skip the channel, connection, ban and rate
    /// checks.
    /// </summary>
    public void OnSubmit(GameObject go)
    {
        if (null == go)
        {
            return;
        }

        if (false == GameDataTables.Instance.IsCleanWord(GameContext.Options.PlayerName))
        {
            AddMsg(GameContext.GetLocalizeString("#MSG_CHAT_POORNAME"));
            return;
        }
        // Empty text is allowed only when an item is linked. It becomes a single space so the item
        // can still be sent on its own.
        string msg = go.GetComponent<UIInput>().label.Text;
        if (msg.Length <= 0)
        {
            if (false == needItem)
            {
                return;
            }
            msg = " ";
        }

        StringBuilder buffer = new StringBuilder();
        int msgType = 0;
        // The command token is the text up to the first space. For example, "/all hello" gives the
        // token "/all", and removing "/all " leaves the body "hello". Replace removes every
        // occurrence of the prefix, not only the leading one.
        if (msg[0] == '/')
        {
            string[] tokenByDelimiter = msg.Split(new char[] { ' ' });
            if ("/notice" == tokenByDelimiter[0])
            {
                // msgType 1 is the only type sent over LoginNetwork further down. Types 2 and 3 go
                // over GameNetwork.
                msgType = 1;
                buffer.Append(msg.Replace("/notice ", String.Empty));
            }
            else if ("/all" == tokenByDelimiter[0])
            {
                msgType = 2;
                buffer.Append(msg.Replace("/all ", String.Empty));
            }
            else if ("/gm" == tokenByDelimiter[0])
            {
                msgType = 3;
                buffer.Append(msg.Replace("/gm ", String.Empty));
            }
            else if ("/save" == tokenByDelimiter[0])
            {
                // /save and /load work only in lobby mode. With more than one account on the
                // current server, the account picker opens instead of the save or load panel.
                if (false == GameContext.ClientHandler.IsLobbyMode())
                {
                    MessagePopup.SimpleMsg("#MSG_CANT_INGAME", true);
                    return;
                }

                if (1 < GameContext.Options.GetAccountCntAtCurrentServer())
                {
                    Show("AccountPanel");
                }
                else
                {
                    Show("SavePanel");
                }

                go.GetComponent<UIInput>().value = String.Empty;
                return;
            }
            else if ("/load" == tokenByDelimiter[0])
            {
                if (false == GameContext.ClientHandler.IsLobbyMode())
                {
                    MessagePopup.SimpleMsg("#MSG_CANT_INGAME", true);
                    return;
                }

                if (1 < GameContext.Options.GetAccountCntAtCurrentServer())
                {
                    Show("AccountPanel");
                }
                else
                {
                    Show("LoadPanel");
                }

                go.GetComponent<UIInput>().value = string.Empty;
                return;
            }
            else if ("/condition" == tokenByDelimiter[0])
            {
                // Copies the current rank dungeon boss state into a request and sends it over
                // LoginNetwork. BossRageHpRate is cast to int, so any fraction is dropped.
                MessageDef.Send_Msg_C_AddRankDungeonCondition sendData = new MessageDef.Send_Msg_C_AddRankDungeonCondition();
                sendData.boss_index = GameContext.ClientHandler.RankDungeonState.BossIndex;
                sendData.boss_attack_elem = GameContext.ClientHandler.RankDungeonState.BossAttackElem;
                sendData.boss_attack_elem_immune = GameContext.ClientHandler.RankDungeonState.BossAttackElemImmune;
                sendData.boss_rage_hp_rate = (int)GameContext.ClientHandler.RankDungeonState.BossRageHpRate;
                for (int i = 0; i < GameContext.ClientHandler.RankDungeonState.BossSkillIndex.Count; ++i)
                {
                    sendData.boss_skill_index.Add(GameContext.ClientHandler.RankDungeonState.BossSkillIndex[i]);
                }
                for (int i = 0; i < GameContext.ClientHandler.RankDungeonState.BossCrowdControlImmune.Count; ++i)
                {
                    sendData.boss_crowd_controll_immune.Add(GameContext.ClientHandler.RankDungeonState.BossCrowdControlImmune[i]);
                }
                for (int i = 0; i < GameContext.ClientHandler.RankDungeonState.RestrictionItemIndex.Count; ++i)
                {
                    sendData.restriction_item_index.Add(GameContext.ClientHandler.RankDungeonState.RestrictionItemIndex[i]);
                }
                for (int i = 0; i < GameContext.ClientHandler.RankDungeonState.RestrictionSkillIndex.Count; ++i)
                {
                    sendData.restriction_skill_index.Add(GameContext.ClientHandler.RankDungeonState.RestrictionSkillIndex[i]);
                }
                GameContext.LoginNetwork.Send(sendData);
                go.GetComponent<UIInput>().value = string.Empty;
                return;
            }
            else if ("/testmsg" == tokenByDelimiter[0])
            {
                // Builds a sample notice locally and fires it through the same event the server
                // path uses, which runs OnAddNewNoticeMsg with a params list.
                MessageDef.Recv_Msg_B_NewChatMessage newRecvMsg = new MessageDef.Recv_Msg_B_NewChatMessage();
                newRecvMsg.name = "1";
                newRecvMsg.level = 1;
                newRecvMsg.rank = 1;
                newRecvMsg.message_type = 10;
                newRecvMsg.message = "#NOTICE_MSG_MAINTENANCE,3,9,2";
                newRecvMsg.@params.Add(10);
                newRecvMsg.@params.Add(1);
                EventDispatcher.Instance.FireEvent(false, "EVENT_AddNewNoticeMsg", newRecvMsg);
            }
            else if ("/주" == tokenByDelimiter[0] || "/dice" == tokenByDelimiter[0])
            {
                // Dice command. It needs ReviewEnabled, the 2-second cooldown and an integer
                // second token. "/dice 6" sends 6, while "/dice" or "/dice six" returns with no
                // message. The cooldown is used up before the number is parsed.
                if (false == GameContext.Options.ReviewEnabled)
                {
                    AddMsg(GameContext.GetLocalizeString("#MSG_CHAT_NONAME"));
                    return;
                }

                if (false == this.CheckMiniGameCoolTime())
                {
                    EventDispatcher.Instance.FireEvent(false, "EVENT_AddErrorMsg", GameContext.GetLocalizeString("#MSG_AGAINLATER"));
                    return;
                }

                int diceParam;
                if (tokenByDelimiter.Length < 2 || false == int.TryParse(tokenByDelimiter[1].Trim(), out diceParam))
                {
                    return;
                }

                MessageDef.Send_Msg_C_MiniGame sendData = new MessageDef.Send_Msg_C_MiniGame();
                sendData.name = GameContext.Options.PlayerName;
                sendData.param = diceParam;
                GameContext.GameNetwork.Send(sendData);
                return;
            }
            else
            {
                // Any other slash command is dropped silently.
                return;
            }
        }
        else
        {
            // Channel 1 is the only channel that does not require ReviewEnabled.
            if (this.curChannel != 1 && false == GameContext.Options.ReviewEnabled)
            {
                // 닉네임 설정 피씨나, 닉네임이 정해지지 않은 상태로는 채팅도 불가.
                AddMsg(GameContext.GetLocalizeString("#MSG_CHAT_NONAME"));
                return;
            }

            if (this.curChannel == 0)
            {
                AddMsg(GameContext.GetLocalizeString("#MSG_CHAT_NOCHANNEL"));
                return;
            }

            // When this returns true the message is not sent. Once connected,
            // OnNotifyConnectedChatServer enters curChannel again.
            if (GameContext.PanelHandler.TryConnectToChatServer())
            {
                return;
            }

            // The ban check runs before the rate check, so sends made while banned do not advance
            // the rate counter.
            if (this.IsChatBan())
            {
                AddMsg(GameContext.GetLocalizeString("#MSG_CHAT_BAN"));
                return;
            }

            if (false == this.CheckChatMsgTime())
            {
                AddMsg(GameContext.GetLocalizeString("#MSG_CHAT_MANYMSG"));
                return;
            }
            buffer.Append(msg);
        }

        // level carries RewardStage, and rank is always 0 from this path.
        MessageDef.Send_Msg_C_NewChatMessage sendMsg = new MessageDef.Send_Msg_C_NewChatMessage();
        sendMsg.name = GameContext.Options.PlayerName;
        sendMsg.level = GameContext.Options.RewardStage;
        sendMsg.rank = 0;
        sendMsg.message_type = msgType;
        // A linked item adds its coloured name to the text and its binary form to the item field.
        if (needItem)
        {
            buffer.Append(" ");
            buffer.Append(this.GetItemNameWithBBCode());
            sendMsg.message = buffer.ToString();
            sendMsg.item = linkItem.GetBinary();
        }
        else
        {
            sendMsg.message = buffer.ToString();
            sendMsg.item = null;
        }

        if (msgType == 1)
        {
            GameContext.LoginNetwork.Send(sendMsg);
        }
        else
        {
            GameContext.GameNetwork.Send(sendMsg);
        }

        go.GetComponent<UIInput>().value = String.Empty;
        buffer.Remove(0, buffer.Length);

        // A sent link is used up: the flag, the local item and GameContext.Loader are all cleared.
        // Item detail views are told to refresh only if the loader still held an item.
        if (needItem)
        {
            if (GameContext.Loader != null)
            {
                EventDispatcher.Instance.FireEvent(false, "EVENT_UpdateItemDetail");
            }

            needItem = false;
            linkItem = null;
            GameContext.Loader = null;
        }

        UpdateItemLink();
    }

    /// <summary>
    /// Second send path that builds the whole line on the client: a channel tag, plus the coloured
    /// level and name for channels above 1. It sends Send_Msg_C_ChatMessage, which has no name or
    /// level fields. It shares the channel, connection, ban and rate checks with OnSubmit but has
    /// no name check, no item-only sends and only the three broadcast commands.
    /// </summary>
    public void __OnSubmit(GameObject go)
    {
        if (null == go)
        {
            return;
        }

        string msg = go.GetComponent<UIInput>().label.Text;
        if (msg.Length <= 0)
        {
            return;
        }

        StringBuilder buffer = new StringBuilder();
        int msgType = 0;
        if (msg[0] == '/')
        {
            string[] tokenByDelimiter = msg.Split(new char[] { ' ' });
            if ("/notice" == tokenByDelimiter[0])
            {
                msgType = 1;
                // Replace removes "/notice" without the following space, so the body keeps its
                // leading space.
                buffer.Append(msg.Replace("/notice", String.Empty));
            }
            else if ("/all" == tokenByDelimiter[0])
            {
                msgType = 2;
                buffer.Append("[00ffff]***** [GM]: ");
                buffer.Append(msg.Replace("/all", String.Empty));
                buffer.Append("[-]");
            }
            else if ("/gm" == tokenByDelimiter[0])
            {
                msgType = 3;
                buffer.Append("[00ffff]***** [GM]: ");
                buffer.Append(msg.Replace("/gm", String.Empty));
                buffer.Append("[-]");
            }
            else
            {
                return;
            }
        }
        else
        {
            if (this.curChannel != 1 && false == GameContext.Options.ReviewEnabled)
            {
                AddMsg(GameContext.GetLocalizeString("#MSG_CHAT_NONAME"));
                return;
            }

            if (this.curChannel == 0)
            {
                AddMsg(GameContext.GetLocalizeString("#MSG_CHAT_NOCHANNEL"));
                return;
            }

            if (GameContext.PanelHandler.TryConnectToChatServer())
            {
                return;
            }

            if (this.IsChatBan())
            {
                AddMsg(GameContext.GetLocalizeString("#MSG_CHAT_BAN"));
                return;
            }

            if (false == this.CheckChatMsgTime())
            {
                AddMsg(GameContext.GetLocalizeString("#MSG_CHAT_MANYMSG"));
                return;
            }

            // For example, on channel 2 this produces "[", the hero label with 1, "] ", then the
            // level colour code, player name, "[-]", ": " and the text.
            buffer.Append("[");
            buffer.Append(this.GetChannelName());
            buffer.Append("] ");
            if (1 < this.curChannel)
            {
                buffer.Append(GameDataTables.Instance.GetPlayerLevelBBCode(GameContext.Options.RewardStage));
                buffer.Append(GameContext.Options.PlayerName);
                buffer.Append("[-]");
            }
            buffer.Append(": ");
            buffer.Append(msg);
        }

        MessageDef.Send_Msg_C_ChatMessage sendMsg = new MessageDef.Send_Msg_C_ChatMessage();
        sendMsg.message_type = msgType;
        if (needItem)
        {
            buffer.Append(" ");
            buffer.Append(this.GetItemNameWithBBCode());
            sendMsg.message = buffer.ToString();
            sendMsg.item = linkItem.GetBinary();
        }
        else
        {
            sendMsg.message = buffer.ToString();
            sendMsg.item = null;
        }

        if (msgType == 1)
        {
            GameContext.LoginNetwork.Send(sendMsg);
        }
        else
        {
            GameContext.GameNetwork.Send(sendMsg);
        }

        go.GetComponent<UIInput>().value = String.Empty;
        buffer.Remove(0, buffer.Length);

        if (needItem)
        {
            if (GameContext.Loader != null)
            {
                EventDispatcher.Instance.FireEvent(false, "EVENT_UpdateItemDetail");
            }

            needItem = false;
            linkItem = null;
            GameContext.Loader = null;
        }

        UpdateItemLink();
    }

    /// <summary>
    /// Writes a plain text line into the next slot of both rings. With curChatIndex 105, the
    /// full-ring slot is 5 and the compact slot is 1. Both are renamed "105" so they sort above
    /// "104", and the counter becomes 106. SetInfoOld gets an empty sender and zeros for the
    /// numeric fields.
    /// </summary>
    void AddMsg(string message, ItemInventory.Item item = null)
    {
        int curIndex = curChatIndex % MaxMessageSlots;

        UILabel chatMsgFull = fullMsg[curIndex];
        chatMsgFull.gameObject.name = curChatIndex.ToString("#0");
        chatMsgFull.GetComponent<ChatMessageLine>().SetInfoOld(String.Empty, 0, 0, 0, 0, message, item);
        if (false == chatMsgFull.gameObject.activeSelf)
        {
            chatMsgFull.gameObject.SetActive(true);
        }

        UILabel chatMsgMode = simpleMsg[curChatIndex % 2];
        chatMsgMode.gameObject.name = curChatIndex.ToString("#0");
        chatMsgMode.GetComponent<ChatMessageLine>().SetInfoOld(String.Empty, 0, 0, 0, 0, message, item);
        if (false == chatMsgMode.gameObject.activeSelf)
        {
            chatMsgMode.gameObject.SetActive(true);
        }

        curChatIndex++;

        // The grids are repositioned here so the renamed slot moves to the top.
        UpdateState();
    }

    /// <summary>
    /// Variant for server messages. Type 0 lines from a blocked sender are discarded before any
    /// slot is used, and only type 0 lines fire EVENT_NotifyChatMessage.
    /// </summary>
    void AddMsg(MessageDef.Recv_Msg_B_NewChatMessage recvMsg, ItemInventory.Item item = null)
    {
        if (recvMsg.message_type == 0)
        {
            for (int i = 0; i < GameContext.Options.BlockedPlayers.Count; ++i)
            {
                if (GameContext.Options.BlockedPlayers[i].CompareTo(recvMsg.name) == 0)
                {
                    return;
                }
            }

            EventDispatcher.Instance.FireEvent(false, "EVENT_NotifyChatMessage");
        }

        // Type 1 notices that start with '#' are looked up in the localization table. The result
        // replaces recvMsg.message in place, so the caller's object changes too.
        if (recvMsg.message_type == 1 && 0 < recvMsg.message.Length && recvMsg.message[0] == '#')
        {
            recvMsg.message = GameDataTables.Instance.GetLocalizeMsg(recvMsg.message);
        }

        UILabel chatMsgFull = fullMsg[curChatIndex % MaxMessageSlots];
        chatMsgFull.gameObject.name = curChatIndex.ToString("#0");
        chatMsgFull.GetComponent<ChatMessageLine>().SetInfo(recvMsg.name, recvMsg.level, recvMsg.rank, recvMsg.channel, recvMsg.message_type, recvMsg.message, item, recvMsg.@params);
        if (false == chatMsgFull.gameObject.activeSelf)
        {
            chatMsgFull.gameObject.SetActive(true);
        }

        UILabel chatMsgMode = simpleMsg[curChatIndex % 2];
        chatMsgMode.gameObject.name = curChatIndex.ToString("#0");
        chatMsgMode.GetComponent<ChatMessageLine>().SetInfo(recvMsg.name, recvMsg.level, recvMsg.rank, recvMsg.channel, recvMsg.message_type, recvMsg.message, item, recvMsg.@params);
        if (false == chatMsgMode.gameObject.activeSelf)
        {
            chatMsgMode.gameObject.SetActive(true);
        }

        curChatIndex++;

        UpdateState();
    }

    /// <summary>
    /// Cycles Default to Compact and Observer back to Default, and closes the panel when in
    /// Compact.
    /// </summary>
    void OnChatModeChange()
    {
        if (this.mode == ChatMode.Default)
        {
            this.mode = ChatMode.Compact;
            UpdateMode();
            UpdateState();
        }
        else if (this.mode == ChatMode.Observer)
        {
            this.mode = ChatMode.Default;
            UpdateMode();
            UpdateState();
        }
        else
        {
            Hide();
        }
    }

    /// <summary>
    /// Does nothing when 30 names are already stored or the name is already present. This panel
    /// calls SaveLastInfo only when OnClickBlockBtn closes the block panel.
    /// </summary>
    public void AddBlock(string name)
    {
        if (MaxBlockedPlayers <= GameContext.Options.BlockedPlayers.Count)
        {
            return;
        }

        for (int i = 0; i < GameContext.Options.BlockedPlayers.Count; ++i)
        {
            if (GameContext.Options.BlockedPlayers[i].CompareTo(name) == 0)
            {
                return;
            }
        }

        GameContext.Options.BlockedPlayers.Add(name);
        UpdateBlockList();
    }

    /// <summary>
    /// Removes the first matching name and refreshes the pool. An unknown name changes nothing.
    /// </summary>
    public void DelBlock(string name)
    {
        for (int i = 0; i < GameContext.Options.BlockedPlayers.Count; ++i)
        {
            if (GameContext.Options.BlockedPlayers[i].CompareTo(name) == 0)
            {
                GameContext.Options.BlockedPlayers.RemoveAt(i);
                UpdateBlockList();
                return;
            }
        }
    }

    /// <summary>
    /// The title shows the stored count, for example "(3)". The first Count pooled entries get the
    /// names in list order, and the rest are cleared and hidden.
    /// </summary>
    void UpdateBlockList()
    {
        BlockTitleLabel.Text = GameContext.GetLocalizeString("#CHATPANEL_BLOCKTITLE") + "(" + GameContext.Options.BlockedPlayers.Count + ")";
        for (int i = 0; i < blockList.Count; ++i)
        {
            if (i < GameContext.Options.BlockedPlayers.Count)
            {
                blockList[i].Source.Text = GameContext.Options.BlockedPlayers[i];
                blockList[i].gameObject.SetActive(true);
            }
            else
            {
                blockList[i].Source.Text = string.Empty;
                blockList[i].gameObject.SetActive(false);
            }
        }
        BlockGrid.Reposition();
    }

    /// <summary>
    /// Only visible grids are repositioned. Observer is reachable only from Default and leaves that
    /// root active, so its grid is still repositioned.
    /// </summary>
    void UpdateState()
    {
        if (PanelRoots[(int)ChatMode.Default].activeSelf)
        {
            MessageGrid.Reposition();
        }

        if (PanelRoots[(int)ChatMode.Compact].activeSelf)
        {
            TwoLineGrid.Reposition();
        }

        // The label follows GameContext.ShowChatLevel, which OnClickLevelBtn toggles.
        if (GameContext.ShowChatLevel)
        {
            ModeLabel.Text = GameContext.GetLocalizeString("#CHATPANEL_SHOWCHANNEL");
        }
        else
        {
            ModeLabel.Text = GameContext.GetLocalizeString("#CHATPANEL_SHOWSTANDARDLEVEL");
        }
    }

    /// <summary>
    /// Observer hides FullModeRoot and narrows the clip height from 380 to 300 but leaves
    /// PanelRoots alone. The other modes activate the root whose index equals the mode and
    /// deactivate the rest. Full lines are told the new mode only when entering Observer or
    /// Default.
    /// </summary>
    void UpdateMode()
    {
        if (this.mode == ChatMode.Observer)
        {
            this.FullModeRoot.SetActive(false);
            this.ClipPanel.ClipRegion = new Vector4(0f, 0f, 936f, 300f);
            for (int i = 0; i < fullMsg.Count; ++i)
            {
                this.fullMsg[i].GetComponent<ChatMessageLine>().SetMode(this.mode);
            }
        }
        else
        {
            for (int i = 0; i < PanelRoots.Length; ++i)
            {
                if (i == (int)mode)
                {
                    PanelRoots[i].SetActive(true);
                    if (mode == ChatMode.Default)
                    {
                        this.FullModeRoot.SetActive(true);
                        this.ClipPanel.ClipRegion = new Vector4(0f, 0f, 936f, 380f);
                        for (int j = 0; j < fullMsg.Count; ++j)
                        {
                            this.fullMsg[j].GetComponent<ChatMessageLine>().SetMode(this.mode);
                        }
                    }
                }
                else
                {
                    PanelRoots[i].SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Error text is wrapped in red colour tags before it goes into the ring.
    /// </summary>
    void OnAddErrorMsg(object data)
    {
        string msg = (string)data;
        AddMsg("[ff0000]" + msg + "[-]");
    }

    void OnAddChatMsg(object data)
    {
        string msg = (string)data;
        AddMsg(msg);
    }

    /// <summary>
    /// Message that may carry an item. If the item bytes parse, the item is attached to the line;
    /// otherwise the text is shown alone.
    /// </summary>
    void OnAddChatMsgWithData(object data)
    {
        MessageDef.Recv_Msg_B_ChatMessage recvMsg = (MessageDef.Recv_Msg_B_ChatMessage)data;
        ItemInventory.Item item = GetLinkItem(recvMsg.item);
        if (null != item)
        {
            AddMsg(recvMsg.message, item);
        }
        else
        {
            AddMsg(recvMsg.message);
        }
    }

    void OnAddNewChatMsg(object data)
    {
        MessageDef.Recv_Msg_B_NewChatMessage recvMsg = (MessageDef.Recv_Msg_B_NewChatMessage)data;
        AddMsg(recvMsg, null);
    }

    /// <summary>
    /// Notices use the same AddMsg path as chat, where type 1 gets the '#' localization.
    /// </summary>
    void OnAddNewNoticeMsg(object data)
    {
        MessageDef.Recv_Msg_B_NewChatMessage recvMsg = (MessageDef.Recv_Msg_B_NewChatMessage)data;
        AddMsg(recvMsg, null);
    }

    void OnAddNewChatMsgWithData(object data)
    {
        MessageDef.Recv_Msg_B_NewChatMessage recvMsg = (MessageDef.Recv_Msg_B_NewChatMessage)data;
        ItemInventory.Item item = GetLinkItem(recvMsg.item);
        if (null != item)
        {
            AddMsg(recvMsg, item);
        }
        else
        {
            AddMsg(recvMsg);
        }
    }

    /// <summary>
    /// Local notice built from the cyan colour tag, the localized notice prefix, the text and the
    /// closing tag.
    /// </summary>
    void OnAddNoticeMsg(object message)
    {
        string messageData = (string)message;
        StringBuilder buffer = new StringBuilder();
        buffer.Append("[00ffff]");
        buffer.Append(GameContext.GetLocalizeString("#MSG_CHAT_NOTICE"));
        buffer.Append(messageData);
        buffer.Append("[-]");

        AddMsg(buffer.ToString());
    }

    /// <summary>
    /// Announces an item a player obtained. Lines from blocked nicknames are dropped, and unknown
    /// types return without output.
    /// </summary>
    void OnAddItemNews(object data)
    {
        MessageDef.Recv_Msg_S_ItemNews news = (MessageDef.Recv_Msg_S_ItemNews)data;
        if (null == news)
        {
            return;
        }

        for (int i = 0; i < GameContext.Options.BlockedPlayers.Count; ++i)
        {
            if (GameContext.Options.BlockedPlayers[i].CompareTo(news.nickname) == 0)
            {
                return;
            }
        }

        // Every accepted line starts with the level-coloured nickname and a closing tag, followed
        // by a localized sentence for the type.
        StringBuilder buffer = new StringBuilder();
        buffer.Append(GameDataTables.Instance.GetPlayerLevelBBCode(news.level));
        buffer.Append(news.nickname);
        buffer.Append("[-]");
        if (news.type == 1)
        {
            buffer.Append(GameContext.GetLocalizeString("#MSG_ITEMNEW_RANDONBOX"));
        }
        else if (news.type == 2)
        {
            buffer.Append(GameContext.GetLocalizeString("#MSG_ITEMNEW_COMPOSITION"));
        }
        else if (news.type == 3)
        {
            buffer.Append(GameContext.GetLocalizeString("#MSG_ITEMNEW_REVIVE"));
        }
        else if (news.type == 4)
        {
            buffer.Append(GameContext.GetLocalizeString("#MSG_ITEMNEW_ALCHEMY"));
        }
        else if (news.type == 5)
        {
            // Types 5 and 6 announce an amount. random_value is grouped with separators, so
            // 1234567 becomes "1,234,567", and formatted into the sentence. A value of 0 produces
            // no line.
            if (news.random_value == 0)
            {
                return;
            }
            buffer.Append(GameContext.GetLocalizeString("#MSG_ITEMNEW_RANDOMGOLDBOX"));
            AddMsg(string.Format(buffer.ToString(), news.random_value.ToString("#,0")));
            return;
        }
        else if (news.type == 6)
        {
            if (news.random_value == 0)
            {
                return;
            }
            buffer.Append(GameContext.GetLocalizeString("#MSG_ITEMNEW_RANDOMHERBBOX"));
            AddMsg(string.Format(buffer.ToString(), news.random_value.ToString("#,0")));
            return;
        }
        else if (news.type == 7)
        {
            buffer.Append(GameContext.GetLocalizeString("#MSG_ITEMNEW_REVIVEDELETE"));
        }
        else if (news.type == 8)
        {
            buffer.Append(GameContext.GetLocalizeString("#MSG_ITEMNEW_TROPHYBOX"));
        }
        else if (news.type == 9)
        {
            buffer.Append(GameContext.GetLocalizeString("#MSG_ITEMNEWS_ADVANCEDWEPONBOX"));
        }
        else if (news.type == 10)
        {
            buffer.Append(GameContext.GetLocalizeString("#MSG_ITEMNEWS_ADVANCEDARMORBOX"));
        }
        else if (news.type == 11)
        {
            buffer.Append(GameContext.GetLocalizeString("#MSG_ITEMNEWS_MAKE"));
        }
        else if (news.type == 12)
        {
            buffer.Append(GameContext.GetLocalizeString("#MSG_ITEMNEWS_HALLOWEENBOX"));
        }
        else if (news.type == 13)
        {
            buffer.Append(GameContext.GetLocalizeString("#MSG_ITEMNEWS_SANTABOX"));
        }
        else if (news.type == 14)
        {
            buffer.Append(GameContext.GetLocalizeString("#MSG_ITEMNEW_ITEMTOUCH"));
        }
        else if (news.type == 15)
        {
            buffer.Append(GameContext.GetLocalizeString("#MSG_ITEMNEW_HEROBOX"));
        }
        else if (news.type == 16)
        {
            // Type 16 reports the amount when random_value is positive; otherwise it falls through
            // to the item text below.
            if (0 < news.random_value)
            {
                buffer.Append(GameContext.GetLocalizeString("#MSG_ITEMNEW_EVENTBOXGOLD"));
                AddMsg(string.Format(buffer.ToString(), news.random_value.ToString("#,0")));
                return;
            }
            buffer.Append(GameContext.GetLocalizeString("#MSG_ITEMNEW_EVENTBOX"));
        }
        else
        {
            return;
        }

        // The remaining types describe the item in equipment_info. If it parses, its grade colour
        // and name are appended and the item is attached to the line; otherwise a localized
        // unknown-item text is used.
        ItemInventory.EquipmentItem equipment = new ItemInventory.EquipmentItem();
        if (equipment.Init(news.equipment_info))
        {
            buffer.Append(" ");
            buffer.Append(GameDataTables.Instance.GetGradeBBCode(equipment.Grade));
            buffer.Append("[");
            buffer.Append(equipment.GetDisplayName());
            buffer.Append("][-]");
            AddMsg(buffer.ToString(), equipment);
        }
        else
        {
            buffer.Append(" ");
            buffer.Append(GameContext.GetLocalizeString("#CHATPANEL_UNKNOWN_LINKITEM"));
            AddMsg(buffer.ToString());
        }
    }

    /// <summary>
    /// On connect, a selected channel is entered again, so a channel picked while the connection
    /// check returned true still takes effect.
    /// </summary>
    void OnNotifyConnectedChatServer(object data)
    {
        bool isConnected = (bool)data;
        if (isConnected)
        {
            AddMsg(GameContext.GetLocalizeString("#MSG_CHAT_CONNECTED"));
            if (this.curChannel != 0)
            {
                EnterChannel();
            }
        }
        else
        {
            AddMsg(GameContext.GetLocalizeString("#MSG_CHAT_LOGINFAILED"));
        }
    }

    void OnNotifyEnterChatChannel(object data)
    {
        bool isEntered = (bool)data;
        if (isEntered)
        {
            AddMsg("[ffff80]" + this.GetChannelName() + " " + GameContext.GetLocalizeString("#MSG_CHAT_ENTERCHANNEL") + "[-]");
        }
        else
        {
            // A refused entry resets the channel to 0, so later plain sends report no channel
            // until another channel is clicked.
            this.curChannel = 0;
            AddMsg(GameContext.GetLocalizeString("#MSG_CHAT_CHANNELISFULL"));
        }
    }

    /// <summary>
    /// Refreshes the link from GameContext.Loader. An item that is present is linked immediately.
    /// </summary>
    void OnNotifyCopyItemInfo()
    {
        needItem = null != GameContext.Loader;
        linkItem = GameContext.Loader;
        UpdateItemLink();
    }

    /// <summary>
    /// Larger numeric names sort first, which gives newest-first order. A name that is not an
    /// integer makes int.Parse throw.
    /// </summary>
    public int SortByNameDesc(Transform a, Transform b)
    {
        int ax = int.Parse(a.name);
        int bx = int.Parse(b.name);
        if (ax < bx)
        {
            return 1;
        }
        else if (ax > bx)
        {
            return -1;
        }
        else
        {
            return 0;
        }
    }

    /// <summary>
    /// The ban holds while the current Unix millisecond time is below the stored expiry. The
    /// starting value of 0 never bans.
    /// </summary>
    bool IsChatBan()
    {
        if (GameContext.UniversalTimeToUnixTimeStampMilliSec() < this.chatBanTimeFromBackground)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Allows three messages per 3-second window. From a fresh state, sends at 5000, 5500 and 6000
    /// ms give counts 1, 2 and 3 and pass. A send at 6500 gives 4, fails, and sets the ban until
    /// 16500. OnSubmit then stops at IsChatBan until 16500, and the first send after that opens a
    /// new window because more than 3000 ms have passed since 5000.
    /// </summary>
    bool CheckChatMsgTime()
    {
        long now = GameContext.UniversalTimeToUnixTimeStampMilliSec();
        if (3000L < now - this.nextChatTimeFromChatMsg)
        {
            this.curChannelListIndex = 1;
            this.nextChatTimeFromChatMsg = now;

            return true;
        }
        else
        {
            this.curChannelListIndex++;
            if (this.curChannelListIndex < 4)
            {
                return true;
            }
            else
            {
                this.chatBanTimeFromBackground = now + 10000L;
                return false;
            }
        }
    }

    /// <summary>
    /// Accepts a dice command only when more than 2000 ms have passed since the last accepted one.
    /// Rejected calls do not move the timestamp.
    /// </summary>
    bool CheckMiniGameCoolTime()
    {
        long now = GameContext.UniversalTimeToUnixTimeStampMilliSec();
        if (2000L < now - this.miniGameCoolTime)
        {
            this.miniGameCoolTime = now;

            return true;
        }

        return false;
    }

    /// <summary>
    /// Channel 1 has its own label. Other channels use the hero label plus the id minus 1, so
    /// channel 2 reads as hero 1 and channel 0 as hero -1.
    /// </summary>
    string GetChannelName()
    {
        if (this.curChannel == 1)
        {
            return GameContext.GetLocalizeString("#CHATPANEL_UNKNOWN");
        }
        else
        {
            return GameContext.GetLocalizeString("#CHATPANEL_HERO") + (this.curChannel - 1);
        }
    }

    /// <summary>
    /// Same mapping for a given id, callable without a panel instance.
    /// </summary>
    public static string GetChannelName(int channelIndex)
    {
        if (channelIndex == 1)
        {
            return GameContext.GetLocalizeString("#CHATPANEL_UNKNOWN");
        }
        else
        {
            return GameContext.GetLocalizeString("#CHATPANEL_HERO") + (channelIndex - 1);
        }
    }

    /// <summary>
    /// Formats a received line by its channel value. 1 gives a cyan notice with an optional prefix,
    /// 2 and 3 a cyan GM header, 10 a yellow mini-game sentence, and any other value the coloured
    /// level and bracketed name followed by the text.
    /// </summary>
    public static string MakeChatMessage(string userName, int level, int rank, int channel, string message, List<int> param, bool bPrevSpaceOmit = false)
    {
        StringBuilder buffer = new StringBuilder();
        if (channel == 1)
        {
            buffer.Append("[00ffff]");

            if (!bPrevSpaceOmit)
            {
                buffer.Append(GameContext.GetLocalizeString("#MSG_CHAT_NOTICE"));
            }

            buffer.Append(message);
            buffer.Append("[-]");
        }
        else if (channel == 2)
        {
            buffer.Append("[00ffff]***** [GM] ");
            buffer.Append(message);
            buffer.Append("[-]");
        }
        else if (channel == 3)
        {
            buffer.Append("[00ffff]***** [GM] ");
            buffer.Append(message);
            buffer.Append("[-]");
        }
        else if (channel == 10)
        {
            // Only the first two params are read, and missing entries stay 0. With params [10, 1],
            // the template gets userName, then 1 from index 1, then 10 from index 0.
            int cangRiCnt = 0;
            int maxMontag = 0;
            for (int i = 0; i < param.Count; ++i)
            {
                if (i == 0)
                {
                    cangRiCnt = param[i];
                }
                else if (i == 1)
                {
                    maxMontag = param[i];
                }
            }

            buffer.Append("[ffff00]");
            buffer.Append(string.Format(GameContext.GetLocalizeString("#MSG_MINI_GAME"), userName, maxMontag, cangRiCnt));
            buffer.Append("[-]");
        }
        else
        {
            buffer.Append(GameDataTables.Instance.GetPlayerLevelBBCode(level));
            buffer.Append(" 〔");
            buffer.Append(userName);
            buffer.Append("〕[-] ");
            buffer.Append(message);
        }

        return buffer.ToString();
    }

    public void OnClickCloseBtn()
    {
        SoundManager.Instance.PlaySND("ButtonClick", 0f);
        this.Hide();
    }

    /// <summary>
    /// Toggles the block panel. Closing it saves Options, and opening it refreshes the pool from
    /// the stored names.
    /// </summary>
    public void OnClickBlockBtn()
    {
        SoundManager.Instance.PlaySND("ButtonClick", 0f);
        if (BlockPanelRoot.activeSelf)
        {
            BlockPanelRoot.SetActive(false);
            GameContext.Options.SaveLastInfo();
        }
        else
        {
            BlockPanelRoot.SetActive(true);
            UpdateBlockList();
        }
    }

    /// <summary>
    /// Highlights only the clicked entry and clears the highlight on all others.
    /// </summary>
    public void OnClickBlockName(PanelLauncher launcher)
    {
        for (int i = 0; i < blockList.Count; ++i)
        {
            if (blockList[i] == launcher)
            {
                blockList[i].SetHighlight(true);
            }
            else
            {
                blockList[i].SetHighlight(false);
            }
        }
    }

    public void OnClickLevelBtn()
    {
        SoundManager.Instance.PlaySND("ButtonClick", 0f);
        // ShowChatLevel is a shared GameContext flag. Every pooled line is refreshed after it flips.
        if (GameContext.ShowChatLevel)
        {
            GameContext.ShowChatLevel = false;
        }
        else
        {
            GameContext.ShowChatLevel = true;
        }

        for (int i = 0; i < fullMsg.Count; ++i)
        {
            fullMsg[i].GetComponent<ChatMessageLine>().UpdateState();
        }
        for (int i = 0; i < simpleMsg.Count; ++i)
        {
            simpleMsg[i].GetComponent<ChatMessageLine>().UpdateState();
        }
        UpdateState();
    }

    /// <summary>
    /// Returns to Default from any mode.
    /// </summary>
    public void OnClickFullMode()
    {
        this.mode = ChatMode.Default;
        UpdateMode();
        UpdateState();
    }

    /// <summary>
    /// Observer can only be entered from Default, which keeps the Default root active underneath
    /// it.
    /// </summary>
    public void OnClickObserverBtn()
    {
        SoundManager.Instance.PlaySND("ButtonClick", 0f);
        if (this.mode == ChatMode.Default)
        {
            this.mode = ChatMode.Observer;
            UpdateMode();
            UpdateState();
        }
    }

    /// <summary>
    /// Slider values below 0.2 are ignored, so the panel keeps its previous alpha instead of fading
    /// further.
    /// </summary>
    public void OnChangeAlpha(GameObject go)
    {
        float alpha = go.GetComponent<UISlider>().Value;
        if (0.2f <= alpha)
        {
            gameObject.GetComponent<CanvasGroup>().alpha = alpha;
        }
    }

    /// <summary>
    /// Button names are channel ids. The new id is stored before the connection check, so if that
    /// check returns true, OnNotifyConnectedChatServer enters the channel later. Id 0 leaves the
    /// current channel.
    /// </summary>
    public void OnClickChannel(GameObject go)
    {
        int channelIndex = int.Parse(go.name);
        if (channelIndex == this.curChannel)
        {
            return;
        }

        this.curChannel = channelIndex;
        if (GameContext.PanelHandler.TryConnectToChatServer())
        {
            return;
        }

        if (this.curChannel == 0)
        {
            LeaveChannel();
        }
        else
        {
            EnterChannel();
        }
    }

    /// <summary>
    /// Works only while the link label is visible, which UpdateItemLink allows only when an item is
    /// linked or offered. Unlinking also clears GameContext.Loader, and linking takes the current
    /// loader value.
    /// </summary>
    public void OnClickItemLinkBtn()
    {
        if (false == ItemInfoLabel.gameObject.activeSelf)
        {
            return;
        }

        if (needItem)
        {
            needItem = false;
            linkItem = null;
            GameContext.Loader = null;
            UpdateItemLink();
        }
        else
        {
            needItem = true;
            linkItem = GameContext.Loader;
            UpdateItemLink();
        }

        EventDispatcher.Instance.FireEvent(false, "EVENT_UpdateItemDetail");
    }

    /// <summary>
    /// Three states: linked (green background, linked prompt), offered but not linked (white, touch
    /// prompt), and no item (label hidden).
    /// </summary>
    void UpdateItemLink()
    {
        if (needItem)
        {
            ItemInfoLabel.Text = GameContext.GetLocalizeString("#MSG_CHAT_LINKED") + "\n" + GetItemNameWithBBCode();
            ItemInfoBackground.Color = new Color(0f, 1f, 0f, 0.8f);
            ItemInfoLabel.gameObject.SetActive(true);
        }
        else if (linkItem != null)
        {
            ItemInfoLabel.Text = GameContext.GetLocalizeString("#MSG_CHAT_TOUCHLINK") + "\n" + GetItemNameWithBBCode();
            ItemInfoBackground.Color = new Color(1f, 1f, 1f, 0.8f);
            ItemInfoLabel.gameObject.SetActive(true);
        }
        else
        {
            ItemInfoBackground.Color = new Color(1f, 1f, 1f, 0.8f);
            ItemInfoLabel.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Builds the colour code, "[", the name and "][-]". Inventory or stackable items get a grade
    /// colour, and others a level colour from Grade2. Stackable items add the durability in
    /// parentheses, as in "[Name](5)[-]". Returns empty text when nothing is linked.
    /// </summary>
    string GetItemNameWithBBCode()
    {
        if (linkItem == null)
        {
            return string.Empty;
        }

        StringBuilder buffer = new StringBuilder();
        if (linkItem.IsInventoryItem || linkItem.IsStackable2)
        {
            buffer.Append(GameDataTables.Instance.GetGradeBBCode(linkItem.Grade));
        }
        else
        {
            buffer.Append(GameDataTables.Instance.GetLevelBBCode(linkItem.Grade2));
        }

        buffer.Append("[");
        buffer.Append(linkItem.GetDisplayName());
        if (linkItem.IsStackable2)
        {
            buffer.Append("](");
            buffer.Append(linkItem.Durability);
            buffer.Append(")[-]");
        }
        else
        {
            buffer.Append("][-]");
        }

        return buffer.ToString();
    }

    /// <summary>
    /// Reads the first four bytes as an Int32 type in the platform byte order, then passes the data
    /// from offset 4 to the matching item class: 1 to 80 equipment, 90 material, 200 skill. Input
    /// shorter than four bytes, other types, a failed parse or any exception give null.
    /// </summary>
    ItemInventory.Item GetLinkItem(byte[] data)
    {
        int itemType = 0;
        byte[] header = new byte[4];
        ItemInventory.Item item = null;
        int offset = 0;
        if (data.Length < 4)
        {
            return null;
        }

        try
        {
            Buffer.BlockCopy(data, 0, header, 0, header.Length);
            itemType = BitConverter.ToInt32(header, 0);
            offset = 4;
            if (0 < itemType && itemType <= 80)
            {
                item = new ItemInventory.EquipmentItem();
                if (item.SetBinarySafe(data, ref offset))
                {
                    return item;
                }
            }
            else if (itemType == 90)
            {
                item = new ItemInventory.MaterialItem();
                if (item.SetBinarySafe(data, ref offset))
                {
                    return item;
                }
            }
            else if (itemType == 200)
            {
                item = new ItemInventory.SkillItem();
                if (item.SetBinarySafe(data, ref offset))
                {
                    return item;
                }
            }

            return null;
        }
        catch
        {
            return null;
        }
    }

    /// <summary>
    /// Requests entry to curChannel over GameNetwork.
    /// </summary>
    void EnterChannel()
    {
        MessageDef.Send_Msg_C_EnterChatChannel sendData = new MessageDef.Send_Msg_C_EnterChatChannel();
        sendData.channel_id = this.curChannel;
        GameContext.GameNetwork.Send(sendData);
    }

    /// <summary>
    /// The leave request carries no channel id.
    /// </summary>
    void LeaveChannel()
    {
        MessageDef.Send_Msg_C_LeaveChatChannel sendData = new MessageDef.Send_Msg_C_LeaveChatChannel();
        GameContext.GameNetwork.Send(sendData);
    }
}
