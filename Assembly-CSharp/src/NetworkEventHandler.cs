/*
 * Reacts to connection events and server replies for the game client. Each callback reads a
 * reply's ret code, writes the results into GameContext.Options, ItemInventory and the other
 * singletons, and then tells the UI through EventDispatcher events or popups. During login, the
 * replies for login, player info, upgrade stats, items, materials, skills, characteristics,
 * tickets and date contents each report a ConnectionController step, and each of these load
 * replies except login quits the application when it fails. In the Game scene a dropped connection
 * is retried through ClientHandler.TryConnect, and the session is restored with a RestoreSession
 * request built from the IDs stored at login. The shared GameContext.IsConnected flag and the
 * ReconnectCount marker decide in ProcessDisconnect whether a drop is retried or ends in a popup
 * whose answer reloads the Logo scene or quits.
 */
using UnityEngine;
using System.Collections.Generic;

using meldelin;
using MessageDef;
using static ItemInventory;
using UnityEngine.Advertisements;

using UnityEngine.SceneManagement;

/// <summary>
/// Overrides the listener's connection callbacks and has one Recv overload per reply message type.
/// No handler throws on a bad ret: each one shows a popup, quits, does nothing, or calls
/// LoginNetwork.Shutdown. Several handlers set IsConnected to true before Shutdown, and in the Game
/// scene ProcessDisconnect reads that flag to show the disconnect popup instead of calling
/// TryConnect.
/// </summary>
public class NetworkEventHandler : INetworkEventListener
{
    /// <summary>
    /// What happens depends on the active scene name. In Logo, a connection finishes the Connecting
    /// step of the login sequence. In Game it counts as a reconnect, so the session is restored.
    /// Any other scene does nothing here.
    /// </summary>
    public override void OnConnect()
    {
        if (SceneManager.GetActiveScene().name.CompareTo("Logo") == 0)
        {
            ConnectionController.Instance.CompletedStep(ConnectionController.ProgressStep.Connecting);
        }
        else if (SceneManager.GetActiveScene().name.CompareTo("Game") == 0)
        {
            GameContext.ClientHandler.OnConnect();

            // The restore request carries the IDs that the login reply saved: PlayerId, GameId as
            // machine_id, and StartTime, which Recv(Recv_Msg_C_Login) set from the login's
            // session_id. The server's answer is handled by Recv(Recv_Msg_C_RestoreSession).
            Send_Msg_C_RestoreSession msg = new Send_Msg_C_RestoreSession();
            msg.player_id = GameContext.Options.PlayerId;
            msg.machine_id = GameContext.Options.GameId;
            msg.session_id = GameContext.Options.StartTime;
            GameContext.LoginNetwork.Send(msg);
        }
    }

    /// <summary>
    /// Delegates to ProcessDisconnect, which chooses between retrying and showing a popup.
    /// </summary>
    public override void OnDisconnect()
    {
        ProcessDisconnect();
    }

    /// <summary>
    /// In the Game scene a timeout is acted on only when ClientHandler uses the real-time network.
    /// If TryConnect returns false, the loading panel is hidden, the context is marked disconnected
    /// and the player is asked what to do. If TryConnect returns true, nothing more happens here.
    /// When the real-time network is off, a Game-scene timeout is ignored.
    /// </summary>
    public override void OnConnectTimeout()
    {
        if (SceneManager.GetActiveScene().name.CompareTo("Game") == 0)
        {
            if (GameContext.ClientHandler.UseRealTimeNetwork == true)
            {
                if (GameContext.ClientHandler.TryConnect() == false)
                {
                    UiPanel.Hide("LoadingPanel");
                    GameContext.OnDisconnect();
                    MessagePopup.SimpleYesNoMsg("#MSG_DISCONNECT", OnAskDisconnect);
                }
            }
        }
        else
        {
            // Outside the Game scene, for example in Logo during login, no retry is made and the
            // timeout popup is shown at once. Its answer goes to OnAskDisconnect.
            UiPanel.Hide("LoadingPanel");
            GameContext.OnDisconnect();

            MessagePopup.SimpleYesNoMsg("#MSG_CONNECT_TIMEOUT", OnAskDisconnect);
        }
    }

    /// <summary>
    /// Unlike OnConnectTimeout, this does not check the scene and never reads the error code
    /// _iValue. Only the real-time network setting decides whether a reconnect is tried.
    /// </summary>
    public override void OnError(int _iValue)
    {
        if (GameContext.ClientHandler.UseRealTimeNetwork == true)
        {
            if (GameContext.ClientHandler.TryConnect() == false)
            {
                UiPanel.Hide("LoadingPanel");
                GameContext.OnDisconnect();
                MessagePopup.SimpleYesNoMsg("#MSG_DISCONNECT", OnAskDisconnect);
            }
        }
    }

    public override void OnShutdown()
    {
    }

    /// <summary>
    /// Popup callback that quits whatever button value it receives. It is used for login errors and
    /// for the server time check.
    /// </summary>
    void OnQuitUnknownID(int _iValue)
    {
        Application.Quit();
    }

    #region msg from server

    /// <summary>
    /// Login reply. ret 0 finishes the Login step once the account and server time are set. Each
    /// listed error code shows its own message, and any unlisted code shows the unknown-ID message.
    /// Every non-zero path ends in a popup whose callback quits the application or, for ret 1001,
    /// shows the update prompt, which also quits.
    /// </summary>
    public override void Recv(Recv_Msg_C_Login kMsg) 
    {
        if(kMsg.ret == 0)
        {
            // A stored PlayerId of 0 is treated as a new account, so the IDs from the reply are
            // adopted, but only when AddAccount returns true. If it returns false, the stored
            // PlayerId stays 0 and login still continues below.
            if (GameContext.Options.PlayerId == 0L)
            {
                //새계정.
                if (GameContext.Options.AddAccount(kMsg.player_id, kMsg.machine_id) == true)
                {
                    GameContext.Options.PlayerId = kMsg.player_id;
                    GameContext.Options.GameId = kMsg.machine_id;
                    // When IsKorServer is true, the ID is also written to KorPlayerId. Save
                    // persists the options only on this new-account path.
                    if (GameContext.IsKorServer())
                    {
                        GameContext.Options.KorPlayerId = kMsg.player_id;
                    }
                    GameContext.Options.Save();
                }
            }

            // StartTime is set before the time check, so the session ID is stored even if the
            // check then quits. OnConnect later sends it as session_id to restore the session.
            GameContext.Options.StartTime = kMsg.session_id;
            // If SetServerTime rejects the server time, a date-error popup quits the game and the
            // Login step is never completed.
            if (GameContext.SetServerTime(kMsg.server_time) == false)
            {
                MessagePopup.SimpleMsg("#MSG_DATEERROR", OnQuitUnknownID, true);
                return;
            }

            ConnectionController.Instance.CompletedStep(ConnectionController.ProgressStep.Login);
        }
        else if (kMsg.ret == 1050)
        {
            // The player ID is formatted with "#,0", which groups the digits; 1234567 becomes
            // 1,234,567 in a culture that uses a comma as group separator. The popup's callback
            // quits.
            MessagePopup.SimpleMsg(GameContext.GetLocalizeString("#MSG_BLOCKEDID") + "\n( UH" + GameContext.Options.PlayerId.ToString("#,0") + " )", OnQuitUnknownID, true);
        }
        else if (kMsg.ret == 1056)
        {
            MessagePopup.SimpleMsg(GameContext.GetLocalizeString("#MSG_HARDJOB"), OnQuitUnknownID, true);
        }
        else if (kMsg.ret == 1001)
        {
            // ret 1001 leads to the update prompt instead of a plain message; see
            // OnResultAskUpdateNewVersion.
            AskUpdateNewVersion();
        }
        else if (kMsg.ret == 1059)
        {
            //점검중
            MessagePopup.SimpleMsg("#MSG_MAINTENANCE", OnMaintenance, true);
        }
        else
        {
            // Any ret not handled above ends here, with the same player ID suffix as the
            // blocked-ID message.
            MessagePopup.SimpleMsg(GameContext.GetLocalizeString("#MSG_UNKNOWNID") + "\n( UH" + GameContext.Options.PlayerId.ToString("#,0") + " )", OnQuitUnknownID, true);
        }
    }

    /// <summary>
    /// Shows an OK-only panel whose result goes to OnResultAskUpdateNewVersion. The text is looked
    /// up through GetLocalizeString before it is shown.
    /// </summary>
    void AskUpdateNewVersion()
    {
        MessagePopup.MsgData kDataAlert = new MessagePopup.MsgData();
        kDataAlert.Text = GameContext.GetLocalizeString("#ASK_UPDATE_NEWVERSION");
        kDataAlert.ButtonModeValue = MessagePopup.ButtonMode.OkOnly;
        kDataAlert.Callback = OnResultAskUpdateNewVersion;
        UiPanel.Show("MsgPanel", kDataAlert, null, null);
    }

    /// <summary>
    /// A result of 0 opens the store page first. Every result, including 0, then quits the
    /// application.
    /// </summary>
    void OnResultAskUpdateNewVersion(int _iValue)
    {
        if (_iValue == 0)
        {
            Application.OpenURL("market://details?id=com.example.unknownhero");
        }

        Application.Quit();
    }

    /// <summary>
    /// On failure only Shutdown is called and IsConnected is left unchanged, unlike the 3_0_37
    /// variant. If the drop then reaches ProcessDisconnect in the Game scene, it may try TryConnect
    /// instead of showing the popup.
    /// </summary>
    public override void Recv(Recv_Msg_C_GameResult kMsg) 
    {
        if(kMsg.ret == 0)
        {
            EventDispatcher.Instance.FireEvent(true, "EVENT_NotifyGameResult");
        }
        else
        {
            GameContext.LoginNetwork.Shutdown();
        }
    }

    /// <summary>
    /// Result reply that also carries equipment. Each entry becomes a new EquipmentItem and is
    /// added to the inventory before the result event fires, so listeners already see the new
    /// items. An empty list still fires the event.
    /// </summary>
    public override void Recv(Recv_Msg_C_GameResult_3_0_37 kMsg)
    {
        if (kMsg.ret == 0)
        {
            EquipmentItem kItem = null;
            for (int i = 0; i < kMsg.equipment_list.Count; ++i)
            {
                kItem = new EquipmentItem();
                kItem.Init(kMsg.equipment_list[i]);
                ItemInventory.Instance.AddItem(kItem, false);
            }

            EventDispatcher.Instance.FireEvent(true, "EVENT_NotifyGameResult");
        }
        else
        {
            // Setting IsConnected to true before Shutdown makes ProcessDisconnect show the
            // disconnect popup instead of retrying.
            GameContext.IsConnected = true;
            GameContext.LoginNetwork.Shutdown();
        }
    }

    /// <summary>
    /// Same flow as the 3_0_37 result: items first, then EVENT_NotifyGameResult. On failure,
    /// IsConnected is marked and the connection is shut down.
    /// </summary>
    public override void Recv(Recv_Msg_C_NormalDungeonResult kMsg) 
    {
        if(kMsg.ret == 0)
        {
            EquipmentItem kItem = null;
            for(int i=0; i<kMsg.equipment_list.Count; ++i)
            {
                kItem = new EquipmentItem();
                kItem.Init(kMsg.equipment_list[i]);
                ItemInventory.Instance.AddItem(kItem, false);
            }

            EventDispatcher.Instance.FireEvent(true, "EVENT_NotifyGameResult");
        }
        else
        {
            GameContext.IsConnected = true;
            GameContext.LoginNetwork.Shutdown();
        }
    }

    /// <summary>
    /// Ice dungeon result. Items are added before the event. On failure, IsConnected is not set
    /// before Shutdown.
    /// </summary>
    public override void Recv(Recv_Msg_C_IceDungeonResult kMsg)
    {
        if (kMsg.ret == 0)
        {
            EquipmentItem kItem = null;
            for (int i = 0; i < kMsg.equipment_list.Count; ++i)
            {
                kItem = new EquipmentItem();
                kItem.Init(kMsg.equipment_list[i]);
                ItemInventory.Instance.AddItem(kItem, false);
            }

            EventDispatcher.Instance.FireEvent(true, "EVENT_NotifyGameResult");
        }
        else
        {
            GameContext.LoginNetwork.Shutdown();
        }
    }
    
    /// <summary>
    /// Login step for equipment. Items are added with AddItemByBinary here, while in-game rewards
    /// use AddItem with false. A failed page quits the application.
    /// </summary>
    public override void Recv(Recv_Msg_C_GetItems kMsg) 
    {
        if(kMsg.ret == 0)
        {
            EquipmentItem kItem = null;
            for(int i=0; i<kMsg.equipment_list.Count; ++i)
            {
                kItem = new EquipmentItem();
                kItem.Init(kMsg.equipment_list[i]);
                ItemInventory.Instance.AddItemByBinary(kItem);
            }

            // Items arrive in pages. Each reply that is not the last asks for the next page, and
            // the GetItems step completes only on the page marked end.
            if (kMsg.end)
            {
                ConnectionController.Instance.CompletedStep(ConnectionController.ProgressStep.GetItems);
            }
            else
            {
                // The follow-up request has no fields set. Each reply is handled by this same
                // method until one arrives with end set.
                Send_Msg_C_GetItems kMsgSend = new Send_Msg_C_GetItems();
                GameContext.LoginNetwork.Send(kMsgSend);
            }
        }
        else
        {
            Application.Quit();
        }
    }

    /// <summary>
    /// Materials load. Unlike GetItems, a reply without end sends no request: the method adds its
    /// materials, and the step waits for a later reply that has end set. Loading passes true as
    /// AddMaterial's third argument, while reward handlers pass false.
    /// </summary>
    public override void Recv(Recv_Msg_C_GetMaterials kMsg)
    {
        if (kMsg.ret == 0)
        {
            for (int i = 0; i < kMsg.materials.Count; ++i)
            {
                ItemInventory.Instance.AddMaterial(kMsg.materials[i].index, kMsg.materials[i].count, true);
            }

            if (kMsg.end)
            {
                ConnectionController.Instance.CompletedStep(ConnectionController.ProgressStep.GetMaterials);
            }
        }
        else
        {
            Application.Quit();
        }
    }

    /// <summary>
    /// Skills load the same way. Each entry becomes a SkillItem added with AddItemByBinary, and the
    /// GetSkills step completes only on a reply with end set.
    /// </summary>
    public override void Recv(Recv_Msg_C_GetSkills kMsg)
    {
        if (kMsg.ret == 0)
        {
            SkillItem kSkill = null;
            for (int i = 0; i < kMsg.skill_list.Count; ++i)
            {
                kSkill = new SkillItem();
                kSkill.Init(kMsg.skill_list[i]);
                ItemInventory.Instance.AddItemByBinary(kSkill);
            }

            if (kMsg.end)
            {
                ConnectionController.Instance.CompletedStep(ConnectionController.ProgressStep.GetSkills);
            }
        }
        else
        {
            Application.Quit();
        }
    }

    /// <summary>
    /// An add_item with item_id above 0 means an item was made. The item is added, a center message
    /// names it with count 1, and EVENT_MakeSetItemResult carries true. An item_id of 0 or less
    /// fires the same event with false and adds nothing.
    /// </summary>
    public override void Recv(Recv_Msg_C_MakeItem kMsg) 
    {
        if(kMsg.ret == 0)
        {
            if (0 < kMsg.add_item.item_id)
            {
                EquipmentItem kItem = new EquipmentItem();
                kItem.Init(kMsg.add_item);
                ItemInventory.Instance.AddItem(kItem, false);

                EventDispatcher.Instance.FireEvent(false, "EVENT_AddCenterInfoMsg", string.Format(GameContext.GetLocalizeString("#MSG_ADD_MATERIAL"), kItem.GetDisplayName(), 1));
                EventDispatcher.Instance.FireEvent(false, "EVENT_MakeSetItemResult", true);
            }
            else
            {
                EventDispatcher.Instance.FireEvent(true, "EVENT_MakeSetItemResult", false);
            }
            
        }
        else
        {
            GameContext.IsConnected = true;
            GameContext.LoginNetwork.Shutdown();
        }
    }

    /// <summary>
    /// Revive and alchemy replies pass the whole message to their listeners, which read the result
    /// fields from it.
    /// </summary>
    public override void Recv(Recv_Msg_C_ItemRevive kMsg)
    {
        if (kMsg.ret == 0)
        {
            EventDispatcher.Instance.FireEvent(false, "EVENT_ItemReviveResult", kMsg);
        }
        else
        {
            GameContext.LoginNetwork.Shutdown();
        }
    }

    public override void Recv(Recv_Msg_C_ItemAlchemy kMsg)
    {
        if (kMsg.ret == 0)
        {
            EventDispatcher.Instance.FireEvent(false, "EVENT_ItemAlchemyResult", kMsg);
        }
        else
        {
            GameContext.LoginNetwork.Shutdown();
        }
    }
    
    /// <summary>
    /// There are two reward shapes. A currency reward applies when reward_type or reward_value is
    /// above 0; otherwise the material list is used. For example, type 0 with value 500 adds 500
    /// coins, type 3 with value 2 adds 2 herbs, and type 0 with value 0 falls through to the
    /// material list. Both paths end with the make-result and money events.
    /// </summary>
    public override void Recv(Recv_Msg_C_MakeMaterial kMsg) 
    {
        if(kMsg.ret == 0)
        {
            if (0 < kMsg.reward_type || 0 < kMsg.reward_value)
            {
                switch (kMsg.reward_type)
                {
                    case 0: GameContext.Options.CoinCount += kMsg.reward_value;
                        EventDispatcher.Instance.FireEvent(false, "EVENT_AddCenterInfoMsg", string.Format(GameContext.GetLocalizeString("#MSG_ADD_MATERIAL"), GameContext.GetLocalizeString("#GOLD"), kMsg.reward_value));
                        break;
                    case 1: GameContext.Options.GemBalance += kMsg.reward_value;
                        EventDispatcher.Instance.FireEvent(false, "EVENT_AddCenterInfoMsg", string.Format(GameContext.GetLocalizeString("#MSG_ADD_MATERIAL"), GameContext.GetLocalizeString("#GEM"), kMsg.reward_value));
                        break;
                    case 2: GameContext.Options.KeyCount += kMsg.reward_value;
                        EventDispatcher.Instance.FireEvent(false, "EVENT_AddCenterInfoMsg", string.Format(GameContext.GetLocalizeString("#MSG_ADD_MATERIAL"), GameContext.GetLocalizeString("#KEY"), kMsg.reward_value));
                        break;
                    case 3: GameContext.Options.HerbCount += kMsg.reward_value;
                        EventDispatcher.Instance.FireEvent(false, "EVENT_AddCenterInfoMsg", string.Format(GameContext.GetLocalizeString("#MSG_ADD_MATERIAL"), GameContext.GetLocalizeString("#HERB"), kMsg.reward_value));
                        break;
						case 16: GameContext.Options.ShardCount += kMsg.reward_value;
                        EventDispatcher.Instance.FireEvent(false, "EVENT_AddCenterInfoMsg", string.Format(GameContext.GetLocalizeString("#MSG_ADD_MATERIAL"), GameContext.GetLocalizeString("#SHARD"), kMsg.reward_value));
                        break;
                    // Unlisted types such as 4 add nothing and show no message, but the result
                    // events below still fire.
                    default:
                        break;
                }
            }
            else
            {
                // Every material is added, but a center message is shown only for indexes found in
                // ItemsById.
                ItemData kInfo = null;
                for (int i = 0; i < kMsg.materials.Count; ++i)
                {
                    ItemInventory.Instance.AddMaterial(kMsg.materials[i].index, kMsg.materials[i].count, false);
                    if (GameDataTables.Instance.ItemsById.TryGetValue(kMsg.materials[i].index, out kInfo) == true)
                    {
                        EventDispatcher.Instance.FireEvent(false, "EVENT_AddCenterInfoMsg", string.Format(GameContext.GetLocalizeString("#MSG_ADD_MATERIAL"), GameDataTables.Instance.GetDisplayName(kInfo), kMsg.materials[i].count));
                    }
                }
            }

            EventDispatcher.Instance.FireEvent(true, "EVENT_MakeMaterialResult", true);
            EventDispatcher.Instance.FireEvent(false, "EVENT_UpdateMoney");
        }
        else
        {
            GameContext.IsConnected = true;
            GameContext.LoginNetwork.Shutdown();
        }
    }
    
    /// <summary>
    /// The loading panel is hidden before ret is checked, so it also closes on failure.
    /// </summary>
    public override void Recv(Recv_Msg_C_ChangeItemToToMaterial kMsg)
    {
        UiPanel.Hide("LoadingPanel");
        if(kMsg.ret == 0)
        {
            ItemData kInfo = null;
            for (int i=0; i<kMsg.materials.Count; i++)
            {
                ItemInventory.Instance.AddMaterial(kMsg.materials[i].index, kMsg.materials[i].count, false);
                if (GameDataTables.Instance.ItemsById.TryGetValue(kMsg.materials[i].index, out kInfo) == true)
                {
                    EventDispatcher.Instance.FireEvent(false, "EVENT_AddCenterInfoMsg", string.Format(GameContext.GetLocalizeString("#MSG_ADD_MATERIAL"), GameDataTables.Instance.GetDisplayName(kInfo), kMsg.materials[i].count));
                }
            }

            EventDispatcher.Instance.FireEvent(true, "EVENT_UpdateInventory");
        }
        else
        {

            GameContext.IsConnected = true;
            GameContext.LoginNetwork.Shutdown();
        }
    }
    
    /// <summary>
    /// The two attendance values are stored in DiamondCount and ArenaLevel, the same properties
    /// GetPlayerInfo fills from these reply fields.
    /// </summary>
    public override void Recv(Recv_Msg_C_UpdatePlayerInfo kMsg) 
    {
        if(kMsg.ret == 0)
        {
            GameContext.Options.DiamondCount = kMsg.regularly_attendance_time;
            GameContext.Options.ArenaLevel = kMsg.regularly_attendance_day;
            // PvpLevel, which GetPlayerInfo fills from regularly_attendance_reward_day, is reset
            // to 0 when it exceeds the new ArenaLevel. ArenaLevel 3 with PvpLevel 5 gives PvpLevel
            // 0, while ArenaLevel 5 with PvpLevel 3, or two equal values, keep PvpLevel as it is.
            if(GameContext.Options.ArenaLevel < GameContext.Options.PvpLevel)
            {
                GameContext.Options.PvpLevel = 0;
            }
            EventDispatcher.Instance.FireEvent(true, "EVENT_NotifyAttendance");
        }
        else
        {
            GameContext.LoginNetwork.Shutdown();
        }
    }
    
    /// <summary>
    /// Play requests hide the loading panel first. On success the start event fires; on failure the
    /// connection is shut down without setting IsConnected.
    /// </summary>
    public override void Recv(Recv_Msg_C_PlayHuntMode kMsg) 
    {
        UiPanel.Hide("LoadingPanel");
        if(kMsg.ret == 0)
        {
            EventDispatcher.Instance.FireEvent(true, "EVENT_StartHuntMode");
        }
        else
        {
            GameContext.LoginNetwork.Shutdown();
        }
    }
    
    /// <summary>
    /// The server's totals replace the local key, coin and legend key counts before the start
    /// event, so the mode starts with the server's values.
    /// </summary>
    public override void Recv(Recv_Msg_C_PlayLegendMode kMsg) 
    {
        UiPanel.Hide("LoadingPanel");
        if(kMsg.ret == 0)
        {
            GameContext.Options.KeyCount = kMsg.key;
            GameContext.Options.CoinCount = kMsg.gold;
            GameContext.Options.LegendKeyCount = kMsg.legend_key;

            EventDispatcher.Instance.FireEvent(true, "EVENT_StartLegendMode");
        }
        else
        {
            GameContext.LoginNetwork.Shutdown();
        }
    }

    public override void Recv(Recv_Msg_C_PlayBossMode kMsg)
    {
        UiPanel.Hide("LoadingPanel");
        if (kMsg.ret == 0)
        {
            GameContext.Options.KeyCount = kMsg.key;
            GameContext.Options.CoinCount = kMsg.gold;

            EventDispatcher.Instance.FireEvent(true, "EVENT_StartBossMode");
        }
        else
        {
            GameContext.LoginNetwork.Shutdown();
        }
    }

    /// <summary>
    /// date_contents is optional; when it is present, one date contents entry is updated through
    /// SetDateContentsInfo. mode_type is passed along with the start event.
    /// </summary>
    public override void Recv(Recv_Msg_C_PlayRandomDungeon kMsg)
    {
        UiPanel.Hide("LoadingPanel");
        if (kMsg.ret == 0)
        {
            GameContext.Options.KeyCount = kMsg.key;
            GameContext.Options.CoinCount = kMsg.gold;
            GameContext.Options.GemBalance = kMsg.gem;

            if (kMsg.date_contents != null)
            {
                GameContext.Options.SetDateContentsInfo(kMsg.date_contents);
            }
            
            EventDispatcher.Instance.FireEvent(true, "EVENT_StartDefenseMode", kMsg.mode_type);
        }
        else
        {
            GameContext.LoginNetwork.Shutdown();
        }
    }

    /// <summary>
    /// cnt is stored in HeroSlot on both success and failure. A failure fires no event and keeps
    /// the connection open.
    /// </summary>
    public override void Recv(Recv_Msg_C_PlayRankDungeon kMsg)
    {
        UiPanel.Hide("LoadingPanel");

        if (kMsg.ret == 0)
        {
            GameContext.Options.TicketExpire = kMsg.start_time;
            GameContext.Options.HeroSlot = kMsg.cnt;

            EventDispatcher.Instance.FireEvent(false, "EVENT_StartPlayMode", StageHooks.StagePhase.RankDungeon);
        }
        else
        {
            GameContext.Options.HeroSlot = kMsg.cnt;
        }
    }

    /// <summary>
    /// Same pattern as the rank dungeon: start_time goes to ExpPoints and cnt to DungeonCount, and
    /// cnt is stored even when ret is not 0.
    /// </summary>
    public override void Recv(Recv_Msg_C_PlayIceDungeon kMsg)
    {
        UiPanel.Hide("LoadingPanel");

        if (kMsg.ret == 0)
        {
            GameContext.Options.ExpPoints = kMsg.start_time;
            GameContext.Options.DungeonCount = kMsg.cnt;

            EventDispatcher.Instance.FireEvent(true, "EVENT_StartIceDungeon");
        }
        else
        {
            GameContext.Options.DungeonCount = kMsg.cnt;
        }
    }

    /// <summary>
    /// Boss and legend results add equipment, and the legend and rank results also add materials.
    /// All of this happens before EVENT_NotifyGameResult fires.
    /// </summary>
    public override void Recv(Recv_Msg_C_BossDungeonResult kMsg)
    {
        if (kMsg.ret == 0)
        {
            EquipmentItem kItem = null;
            for (int i = 0; i < kMsg.equipment_list.Count; ++i)
            {
                kItem = new EquipmentItem();
                kItem.Init(kMsg.equipment_list[i]);
                ItemInventory.Instance.AddItem(kItem, false);
            }

            EventDispatcher.Instance.FireEvent(true, "EVENT_NotifyGameResult");
        }
        else
        {
            GameContext.IsConnected = true;
            GameContext.LoginNetwork.Shutdown();
        }
    }

    public override void Recv(Recv_Msg_C_LegendDungeonResult kMsg)
    {
        if (kMsg.ret == 0)
        {
            EquipmentItem kItem = null;
            for (int i = 0; i < kMsg.equipment_list.Count; ++i)
            {
                kItem = new EquipmentItem();
                kItem.Init(kMsg.equipment_list[i]);
                ItemInventory.Instance.AddItem(kItem, false);
            }

            for (int i = 0; i < kMsg.materials.Count; ++i)
            {
                ItemInventory.Instance.AddMaterial(kMsg.materials[i].index, kMsg.materials[i].count, false);
            }

            EventDispatcher.Instance.FireEvent(true, "EVENT_NotifyGameResult");
        }
        else
        {
            GameContext.IsConnected = true;
            GameContext.LoginNetwork.Shutdown();
        }
    }
    
    /// <summary>
    /// Random dungeon result carries only materials. A failure shuts down without setting
    /// IsConnected.
    /// </summary>
    public override void Recv(Recv_Msg_C_RandomDungeonResult kMsg) 
    {
        if(kMsg.ret == 0)
        {
            for (int i = 0; i < kMsg.materials.Count; ++i)
            {
                ItemInventory.Instance.AddMaterial(kMsg.materials[i].index, kMsg.materials[i].count, false);
            }
            
            EventDispatcher.Instance.FireEvent(true, "EVENT_NotifyGameResult");
        }
        else
        {
            GameContext.LoginNetwork.Shutdown();
        }
    }
    
    public override void Recv(Recv_Msg_C_RankDungeonResult kMsg) 
    {
        if(kMsg.ret == 0)
        {
            EquipmentItem kItem = null;
            for (int i = 0; i < kMsg.equipment_list.Count; ++i)
            {
                kItem = new EquipmentItem();
                kItem.Init(kMsg.equipment_list[i]);
                ItemInventory.Instance.AddItem(kItem, false);
            }

            for (int i = 0; i < kMsg.materials.Count; ++i)
            {
                ItemInventory.Instance.AddMaterial(kMsg.materials[i].index, kMsg.materials[i].count, false);
            }

            EventDispatcher.Instance.FireEvent(true, "EVENT_NotifyGameResult");
        }
        else
        {
            GameContext.IsConnected = true;
            GameContext.LoginNetwork.Shutdown();
        }
    }

    /// <summary>
    /// Rank list failures are ignored: no event and no shutdown.
    /// </summary>
    public override void Recv(Recv_Msg_C_GetRankList kMsg)
    {
        if (kMsg.ret == 0)
        {
            EventDispatcher.Instance.FireEvent(false, "EVENT_GetRank", kMsg);
        }
    }
    
    /// <summary>
    /// Acknowledgement-only reply. Success needs no local change, and any non-zero ret shuts down
    /// the connection.
    /// </summary>
    public override void Recv(Recv_Msg_C_RandomBuff kMsg) 
    {
        if(kMsg.ret != 0)
        {
            GameContext.LoginNetwork.Shutdown();
        }
    }
    
    public override void Recv(Recv_Msg_C_SetNew kMsg) 
    {
        if(kMsg.ret != 0)
        {
            GameContext.LoginNetwork.Shutdown();
        }
    }
    
    public override void Recv(Recv_Msg_C_SetLock kMsg) 
    {
        if(kMsg.ret != 0)
        {
            GameContext.LoginNetwork.Shutdown();
        }
    }
    
    /// <summary>
    /// Success has nothing to apply here. Failure marks IsConnected before shutting down.
    /// </summary>
    public override void Recv(Recv_Msg_C_SellItems kMsg) 
    {
        if(kMsg.ret == 0)
        {
        }
        else
        {
            GameContext.IsConnected = true;
            GameContext.LoginNetwork.Shutdown();
        }
    }
    
    /// <summary>
    /// add_shard is added to the local shard count and also passed to the listener.
    /// </summary>
    public override void Recv(Recv_Msg_C_ItemExtraction kMsg) 
    {
        if(kMsg.ret == 0)
        {
            GameContext.Options.ShardCount += kMsg.add_shard;
            EventDispatcher.Instance.FireEvent(false, "EVENT_ItemExtractionResult", kMsg.add_shard);
        }
        else
        {
            GameContext.LoginNetwork.Shutdown();
        }
    }
    
    /// <summary>
    /// Absolute totals from the server overwrite four currencies. A failed reply changes nothing
    /// and keeps the connection open.
    /// </summary>
    public override void Recv(Recv_Msg_C_UpdateMoney kMsg) 
    {
        if(kMsg.ret == 0)
        {
            GameContext.Options.CoinCount = kMsg.gold;
            GameContext.Options.GemBalance = kMsg.gem;
            GameContext.Options.KeyCount = kMsg.key;
            GameContext.Options.HerbCount = kMsg.herb;
        }
    }
    
    /// <summary>
    /// Each entry applies to the stat set named by its set field, and set 0 also writes DropCount
    /// and ExtraSlot. The redistribution flags are true only when the value is exactly 1, so 2
    /// counts as false. The GetUpgradeStats step completes once after all entries, even when the
    /// list is empty. Failure quits.
    /// </summary>
    public override void Recv(Recv_Msg_C_GetUpgradeStats kMsg) 
    {
        if(kMsg.ret == 0)
        {
            int characteristic = 0;
            for(int i = 0; i < kMsg.upgradeStats.Count; i++)
            {
                characteristic = kMsg.upgradeStats[i].set;
                if (characteristic == 0)
                {
                    GameContext.Options.DropCount = kMsg.upgradeStats[i].main_stat_level;
                    GameContext.Options.ExtraSlot = kMsg.upgradeStats[i].us_special_stat_level;
                }
                StatManager.Instance.SetMainStatRedistribution(characteristic, 1 == kMsg.upgradeStats[i].redistribution);
                StatManager.Instance.SetSpecialStatRedistribution(characteristic, 1 == kMsg.upgradeStats[i].us_special_stat_redistribution);

                StatManager.Instance.AddMainStat(characteristic, EMainStat.STR, kMsg.upgradeStats[i].us_str);
                StatManager.Instance.AddMainStat(characteristic, EMainStat.DEX, kMsg.upgradeStats[i].us_dex);
                StatManager.Instance.AddMainStat(characteristic, EMainStat.INT, kMsg.upgradeStats[i].us_int);
                StatManager.Instance.AddMainStat(characteristic, EMainStat.STM, kMsg.upgradeStats[i].us_stm);

                StatManager.Instance.AddSpecialStat(characteristic, EUS_SpecialStat.US_HAND_DAMAGE, kMsg.upgradeStats[i].us_hand_damage);
                StatManager.Instance.AddSpecialStat(characteristic, EUS_SpecialStat.US_DAMAGE_EXTINCTION, kMsg.upgradeStats[i].us_damage_extinction);

                StatManager.Instance.AddNormalStat(characteristic, ENormalStat.CRITICAL_CHANCE, kMsg.upgradeStats[i].us_critical_chance);
                StatManager.Instance.AddNormalStat(characteristic, ENormalStat.CRITICAL_DAMAGE, kMsg.upgradeStats[i].us_critical_damage);
                StatManager.Instance.AddNormalStat(characteristic, ENormalStat.SKILL_CRITICAL_CHANCE, kMsg.upgradeStats[i].us_skill_critical_chance);
                StatManager.Instance.AddNormalStat(characteristic, ENormalStat.SKILL_DAMAGE, kMsg.upgradeStats[i].us_skill_damage);
                StatManager.Instance.AddNormalStat(characteristic, ENormalStat.HP, kMsg.upgradeStats[i].us_hp_up);
            }

            ConnectionController.Instance.CompletedStep(ConnectionController.ProgressStep.GetUpgradeStats);
        }
        else
        {
            Application.Quit();
        }
    }
    
    public override void Recv(Recv_Msg_C_ChangeAttr kMsg) 
    {
        if(kMsg.ret == 0)
        {
            EventDispatcher.Instance.FireEvent(false, "EVENT_NotifyChangeAttrResult");
        }
        else
        {
            GameContext.IsConnected = true;
            GameContext.LoginNetwork.Shutdown();
        }
    }
    
    /// <summary>
    /// When GetCharacteristic returns null for the reply's characteristic, the reply is dropped:
    /// nothing is marked active and no panel opens.
    /// </summary>
    public override void Recv(Recv_Msg_C_AddCharacteristic kMsg) 
    {
        UiPanel.Hide("LoadingPanel");
        if(kMsg.ret == 0)
        {
            CharacteristicManager.CharacterSlot kInfo = CharacteristicManager.Instance.GetCharacteristic(kMsg.characteristic);
            if (kInfo != null)
            {
                kInfo.IsActive = true;
                UiPanel.Show("CharacteristicEffectPanel", ActionPanel.PanelMode.Open, kInfo.Key, null);
                EventDispatcher.Instance.FireEvent(false, "EVENT_NotifyAddCharacteristic");
            }
        }
        else
        {
            GameContext.LoginNetwork.Shutdown();
        }
    }

    public override void Recv(Recv_Msg_C_SetCharacteristic kMsg) 
    {
        UiPanel.Hide("LoadingPanel");
        if(kMsg.ret == 0)
        {
        }
        else
        {
            GameContext.IsConnected = true;
            GameContext.LoginNetwork.Shutdown();
        }
    }
    
    /// <summary>
    /// Each entry is handed to SetCharacteristic in order, and then the GetCharacteristics step
    /// completes. A failed reply quits.
    /// </summary>
    public override void Recv(Recv_Msg_C_GetCharacteristics kMsg) 
    {
        if(kMsg.ret == 0)
        {
            for(int i=0; i<kMsg.characteristics.Count; i++)
            {
                CharacteristicManager.Instance.SetCharacteristic(kMsg.characteristics[i]);
            }

            ConnectionController.Instance.CompletedStep(ConnectionController.ProgressStep.GetCharacteristics);
        }
        else
        {
            Application.Quit();
        }
    }

    /// <summary>
    /// Only replies that have tier_up set and name a known characteristic do anything. TierUpForNet
    /// runs only when success is true, but the effect panel opens with the success value either
    /// way, so a failed tier-up still shows its result.
    /// </summary>
    public override void Recv(Recv_Msg_C_UpgradeCharacteristic kMsg)
    {
        if (kMsg.ret == 0)
        {
            CharacteristicManager.CharacterSlot kInfo = CharacteristicManager.Instance.GetCharacteristic(kMsg.characteristic);
            if (kInfo != null && kMsg.tier_up == true)
            {
                if (kMsg.success == true)
                {
                    kInfo.TierUpForNet(kMsg.tier);
                }

                UiPanel.Show("CharacteristicEffectPanel", ActionPanel.PanelMode.Close, kInfo.Key, kMsg.success);
            }
        }
        else
        {
            GameContext.LoginNetwork.Shutdown();
        }
    }

    public override void Recv(Recv_Msg_C_UpgradeSkill kMsg)
    {
        if (kMsg.ret == 0)
        {
            EventDispatcher.Instance.FireEvent(true, "EVENT_UpgradeSkillResult", kMsg.success);
        }
        else
        {
            GameContext.LoginNetwork.Shutdown();
        }
    }

    public override void Recv(Recv_Msg_C_SetEquip kMsg) 
    {
        if(kMsg.ret == 0)
        {
        }
        else
        {
            GameContext.LoginNetwork.Shutdown();
        }
    }
    
    /// <summary>
    /// The raw ret is passed unchanged to the listener. This handler never shuts down, whatever the
    /// value.
    /// </summary>
    public override void Recv(Recv_Msg_C_CheckNickname kMsg) 
    {
        EventDispatcher.Instance.FireEvent(false, "EVENT_NotifyCheckNicknameResult", kMsg.ret);
    }
    
    /// <summary>
    /// ReviewEnabled becomes true after a successful rename. GetPlayerInfo sets it from
    /// first_nickname being 1.
    /// </summary>
    public override void Recv(Recv_Msg_C_ChangeNickname kMsg) 
    {
        if(kMsg.ret == 0)
        {   
            GameContext.Options.PlayerName = kMsg.nickname;
            GameContext.Options.GemBalance = kMsg.gem;

            if(GameContext.Options.ReviewEnabled == false)
            {
                GameContext.Options.ReviewEnabled = true;
            }

            EventDispatcher.Instance.FireEvent(false, "EVENT_NotifyUpdateNickname");
            EventDispatcher.Instance.FireEvent(false, "EVENT_UpdateMoney");

        }
        else
        {
            // Every non-zero ret shows the duplication message and reopens the rename panel,
            // whatever the code.
            MessagePopup.SimpleMsg("#MSG_NICKNAME_DUPLICATION", true);
            UiPanel.Show("ChangeNicknamePanel");
        }
    }

    /// <summary>
    /// The purchase state in GameConstants is cleared before ret is read. A failed purchase
    /// therefore also clears it, and nothing else happens beyond closing the loading panel.
    /// </summary>
    public override void Recv(Recv_Msg_C_PurchaseGem kMsg)
    {
        UiPanel.Hide("LoadingPanel");

        GameConstants.PendingCount = 0;
        GameConstants.SessionToken = string.Empty;
        GameConstants.SessionId = string.Empty;
        GameConstants.LastTimestamp = 0L;

        if (kMsg.ret == 0)
        {
            // Each sku branch copies only the server totals it changes and then reports the sku.
            // sku 1 sets HasPendingGift, which GetPlayerInfo otherwise fills from noads being 1.
            if (kMsg.sku == 1)
            {
                GameContext.Options.HasPendingGift = true;
                EventDispatcher.Instance.FireEvent(false, "EVENT_NotifyPurchasedSku", kMsg.sku);
            }
            else if (kMsg.sku == 2)
            {
                GameContext.Options.CoinCount = kMsg.gold;
                GameContext.Options.GemBalance = kMsg.gem;
                EventDispatcher.Instance.FireEvent(false, "EVENT_NotifyPurchasedSku", kMsg.sku);
            }
            else if (
                kMsg.sku == 6 || kMsg.sku == 3
                || kMsg.sku == 4 || kMsg.sku == 8
            )
            {
                GameContext.Options.GemBalance = kMsg.gem;
                EventDispatcher.Instance.FireEvent(false, "EVENT_NotifyPurchasedSku", kMsg.sku);
            }
            else if (kMsg.sku == 5)
            {
                GameContext.Options.GemBalance = kMsg.gem;
                GameContext.Options.HerbCount = kMsg.herb;
                EventDispatcher.Instance.FireEvent(false, "EVENT_NotifyPurchasedSku", kMsg.sku);
            }
            else if (kMsg.sku == 9)
            {
                // Ticket skus 9 and 15 build an Expiration from the reply's ticket and append it.
                // The list is replaced as a whole only by the GetTickets reply.
                Expiration cItem = new Expiration();
                cItem.Duration = kMsg.ticket.type;
                cItem.StartTime.Value = kMsg.ticket.start_time;
                cItem.Deadline.Value = kMsg.ticket.expire_time;
                GameContext.Options.Tickets.Add(cItem);

                EventDispatcher.Instance.FireEvent(false, "EVENT_NotifyPurchasedSku", kMsg.sku);
            }
            else if (kMsg.sku == 10)
            {
                GameContext.Options.ItemSlot = kMsg.hunt_cnt;
                EventDispatcher.Instance.FireEvent(false, "EVENT_NotifyPurchasedSku", kMsg.sku);
            }
            else if (kMsg.sku == 11)
            {
                GameContext.Options.GemBalance = kMsg.gem;
                GameContext.Options.CoinCount = kMsg.gold;

                // The reward popup shows random_gold, while CoinCount takes the new total from
                // gold.
                MessagePopup.SimpleRewardMsg("#MSG_PURCHASEGOLD", 0, kMsg.random_gold, 0f);

                EventDispatcher.Instance.FireEvent(false, "EVENT_NotifyPurchasedSku", kMsg.sku);
            }
            else if (kMsg.sku == 12)
            {
                GameContext.Options.GemBalance = kMsg.gem;
                GameContext.Options.HerbCount = kMsg.herb;

                // Same split for herbs: the popup shows random_herb, and HerbCount takes the total
                // from herb.
                MessagePopup.SimpleRewardMsg("#MSG_GIVEHERB", 3, kMsg.random_herb, 0f);

                EventDispatcher.Instance.FireEvent(false, "EVENT_NotifyPurchasedSku", kMsg.sku);
            }
            else if (kMsg.sku == 15)
            {
                Expiration cItem = new Expiration();
                cItem.Duration = kMsg.ticket.type;
                cItem.StartTime.Value = kMsg.ticket.start_time;
                cItem.Deadline.Value = kMsg.ticket.expire_time;
                GameContext.Options.Tickets.Add(cItem);

                EventDispatcher.Instance.FireEvent(false, "EVENT_NotifyPurchasedSku", kMsg.sku);
            }
            else if (kMsg.sku == 16
                || kMsg.sku == 22
                || kMsg.sku == 23
                || kMsg.sku == 24)
            {
                // skus 16, 22, 23 and 24 change no local values. Any sku not listed in this chain
                // fires no event at all.
                EventDispatcher.Instance.FireEvent(false, "EVENT_NotifyPurchasedSku", kMsg.sku);
            }

            // Date contents are applied for every successful sku, including those with no branch
            // above.
            if (kMsg.date_contents != null)
            {
                GameContext.Options.SetDateContentsInfo(kMsg.date_contents);
            }

        }
    }

    /// <summary>
    /// reward_type picks what to apply. Currency types copy five totals, item types add one
    /// EquipmentItem, 14 adds a SkillItem, 33 and 34 add a ticket, and 35 to 38 use a random
    /// package entry. A failure shows the error popup and keeps the connection open.
    /// </summary>
    public override void Recv(Recv_Msg_C_PurchaseByMaterial kMsg)
    {
        UiPanel.Hide("LoadingPanel");
        if (kMsg.ret == 0)
        {
            if (kMsg.reward_type == 0 
                || kMsg.reward_type == 1 
                || kMsg.reward_type == 2
                || kMsg.reward_type == 3
                || kMsg.reward_type == 16)
            {
                GameContext.Options.CoinCount = kMsg.gold;
                GameContext.Options.GemBalance = kMsg.gem;
                GameContext.Options.KeyCount = kMsg.key;
                GameContext.Options.HerbCount = kMsg.herb;
                GameContext.Options.ShardCount = kMsg.shard;
            }
            else if(kMsg.reward_type == 4
                || kMsg.reward_type == 8
                || kMsg.reward_type == 15 
                || kMsg.reward_type == 29
                || kMsg.reward_type == 30)
            {
                EquipmentItem cItem = new EquipmentItem();
                cItem.Init(kMsg.item);
                ItemInventory.Instance.AddItem(cItem, false);

                EventDispatcher.Instance.FireEvent(true, "EVENT_OpenRandomBox");
            }
            else if (kMsg.reward_type == 14)
            {
                SkillItem kSkill = new SkillItem();
                kSkill.Init(kMsg.skill);
                ItemInventory.Instance.AddItem(kSkill, false);

                EventDispatcher.Instance.FireEvent(true, "EVENT_OpenRandomBox");
            }
            else if (kMsg.reward_type == 33
                || kMsg.reward_type == 34)
            {
                Expiration cItem = new Expiration();
                cItem.Duration = kMsg.ticket.type;
                cItem.StartTime.Value = kMsg.ticket.start_time;
                cItem.Deadline.Value = kMsg.ticket.expire_time;
                GameContext.Options.Tickets.Add(cItem);
            }
            else if (kMsg.reward_type == 35
                || kMsg.reward_type == 36
                || kMsg.reward_type == 37
                || kMsg.reward_type == 38)
            {
                // Random package reward. The package's Delay value selects currency totals (1),
                // one equipment item (2) or a material (3). A missing package, or any other Delay,
                // shows the error popup and returns before date contents and
                // EVENT_NotifyPurchasedByMaterial.
                WaveEntry cRandomPackage = GameDataTables.Instance.GetRandomPackageInfo(kMsg.random_package_index);
                if (cRandomPackage == null)
                {
                    MessagePopup.SimpleMsg("#MSG_ERROR", true);
                    return;
                }

                if (cRandomPackage.Delay == 1)
                {
                    GameContext.Options.CoinCount = kMsg.gold;
                    GameContext.Options.GemBalance = kMsg.gem;
                    GameContext.Options.KeyCount = kMsg.key;
                    GameContext.Options.HerbCount = kMsg.herb;
                    GameContext.Options.ShardCount = kMsg.shard;
                }
                else if (cRandomPackage.Delay == 2)
                {
                    EquipmentItem cItem = new EquipmentItem();
                    cItem.Init(kMsg.item);
                    ItemInventory.Instance.AddItem(cItem, false);
                }
                else if (cRandomPackage.Delay == 3)
                {
                    // The material index and count come from the package entry's Group and Flags,
                    // not from the reply.
                    ItemInventory.Instance.AddMaterial(cRandomPackage.Group, cRandomPackage.Flags, false);
                }
                else
                {
                    MessagePopup.SimpleMsg("#MSG_ERROR", true);
                    return;
                }

                EventDispatcher.Instance.FireEvent(true, "EVENT_OpenRandomBox");
            }

            if (kMsg.date_contents != null)
            {
                GameContext.Options.SetDateContentsInfo(kMsg.date_contents);
            }
            // Every successful reply that reaches this point reports its reward_type, including
            // unlisted types and the ticket types.
            EventDispatcher.Instance.FireEvent(true, "EVENT_NotifyPurchasedByMaterial", kMsg.reward_type);
        }
        else
        {
            MessagePopup.SimpleMsg("#MSG_ERROR", true);
        }
        
    }

    /// <summary>
    /// Date contents are cleared and rebuilt from the list, so entries not in this reply are
    /// dropped. Failure quits.
    /// </summary>
    public override void Recv(Recv_Msg_C_GetDateContents kMsg)
    {
        if (kMsg.ret == 0)
        {
            GameContext.Options.DateContents.Clear();
            for (int i = 0; i < kMsg.date_contents.Count; i++)
            {
                GameContext.Options.SetDateContentsInfo(kMsg.date_contents[i]);
            }

            ConnectionController.Instance.CompletedStep(ConnectionController.ProgressStep.GetDateContents);
        }
        else
        {
            Application.Quit();
        }
    }

    /// <summary>
    /// Every non-zero ret shows the once-per-day transfer message, whatever the code.
    /// </summary>
    public override void Recv(Recv_Msg_C_AddTransferAccount kMsg)
    {
        if (kMsg.ret == 0)
        {
            EventDispatcher.Instance.FireEvent(false, "EVENT_NotifySaveCode", kMsg.transfer_id);
        }
        else
        {
            MessagePopup.SimpleMsg("#MSG_TRANSFERONEDAYONCE", true);
        }
    }

    /// <summary>
    /// Tickets are replaced, not merged. The list is cleared, then one Expiration is built per
    /// entry, with the entry's type as Duration.
    /// </summary>
    public override void Recv(Recv_Msg_C_GetTickets kMsg)
    {
        if (kMsg.ret == 0)
        {
            GameContext.Options.Tickets.Clear();
            Expiration cItem = null;
            for (int i=0; i< kMsg.tickets.Count; i++)
            {
                cItem = new Expiration();
                cItem.Duration = kMsg.tickets[i].type;
                cItem.StartTime.Value = kMsg.tickets[i].start_time;
                cItem.Deadline.Value = kMsg.tickets[i].expire_time;
                GameContext.Options.Tickets.Add(cItem);
            }

            ConnectionController.Instance.CompletedStep(ConnectionController.ProgressStep.GetTickets);
        }
        else
        {
            Application.Quit();
        }
    }

    /// <summary>
    /// Copies the player record into Options one field at a time. Two flags are set by comparing
    /// with 1: first_nickname for ReviewEnabled and noads for HasPendingGift, so any other value
    /// gives false. The PlayRankDungeon, PlayIceDungeon and purchase handlers later overwrite some
    /// of these same properties.
    /// </summary>
    public override void Recv(Recv_Msg_C_GetPlayerInfo kMsg) 
    {
        if(kMsg.ret == 0)
        {
            GameContext.Options.PlayerName = kMsg.nickname;
            GameContext.Options.ReviewEnabled = (1 == kMsg.first_nickname);
            GameContext.Options.RewardStage = kMsg.level;
            GameContext.Options.StoneCount = kMsg.exp;
            GameContext.Options.CoinCount = kMsg.gold;
            GameContext.Options.GemBalance = kMsg.gem;
            GameContext.Options.KeyCount = kMsg.key;
            GameContext.Options.HerbCount = kMsg.herb;
            GameContext.Options.ShopLevel = kMsg.inven_cnt;
            GameContext.Options.MailCount = kMsg.trophy_cnt;

            GameContext.Options.ChatLevel = kMsg.boss_mode_level;
            GameContext.Options.ChestCount = kMsg.hunt_mode_level;

            GameContext.Options.HasPendingGift = (1 == kMsg.noads);
            GameContext.Options.ItemSlot = kMsg.hunt_cnt;

            GameContext.Options.ExpGain = kMsg.ad_gem_time;
            GameContext.Options.MaxHunt = kMsg.ad_gold_cnt;
            GameContext.Options.PurchaseDate = kMsg.ad_gold_time;
            GameContext.Options.TimeAttackCount = kMsg.ad_weapon_time;
            GameContext.Options.MonthlyGems = kMsg.ad_protectivegear_time;
            GameContext.Options.WeeklyCount = kMsg.ad_expup_time;
            GameContext.Options.LastUpdateTime = kMsg.ad_goldup_time;
            GameContext.Options.RuneCount = kMsg.ad_itemdropup_time;
            GameContext.Options.GemCount = kMsg.speedupbygem_time;
            GameContext.Options.DailyCount = kMsg.speedup_time;

            GameContext.Options.Bonus = kMsg.attendance_time;
            GameContext.Options.StoryStage = kMsg.attendance_day;
            GameContext.Options.DiamondCount = kMsg.regularly_attendance_time;
            GameContext.Options.ArenaLevel = kMsg.regularly_attendance_day;
            GameContext.Options.PvpLevel = kMsg.regularly_attendance_reward_day;

            GameContext.Options.ShardCount = kMsg.shard;
            GameContext.Options.LegendKeyCount = kMsg.legend_key;

            GameContext.Options.ArenaPoints = kMsg.random_dungeon_time;
            GameContext.Options.GuideStep = kMsg.random_dungeon_cnt;

            GameContext.Options.EquipSetIndex = kMsg.equip_set;
            GameContext.Options.ClassSetIndex = kMsg.class_set;

            GameContext.Options.ExpPoints = kMsg.ice_dungeon_time;
            GameContext.Options.DungeonCount = kMsg.ice_dungeon_cnt;
            GameContext.Options.NotifyLevel = kMsg.ice_dungeon_level;

            GameContext.Options.TicketExpire = kMsg.rank_dungeon_time;
            GameContext.Options.HeroSlot = kMsg.rank_dungeon_cnt;

            GameContext.Options.StatSetIndex = kMsg.stat_set;

            // Both managers are initialised after the player fields are set and before
            // GetPlayerInfo completes.
            ItemInventory.Instance.Init();
            CharacteristicManager.Instance.Init();

            ConnectionController.Instance.CompletedStep(ConnectionController.ProgressStep.GetPlayerInfo);
        }
        else
        {
            Application.Quit();
        }
    }
    
    public override void Recv(Recv_Msg_C_ChangeCharacteristic kMsg) 
    {
        UiPanel.Hide("LoadingPanel");
        if(kMsg.ret == 0)
        {
            GameContext.Options.GemBalance = kMsg.gem;
        }
        else
        {
            GameContext.IsConnected = true;
            GameContext.LoginNetwork.Shutdown();
        }
    }

    /// <summary>
    /// Redistribution replies act only on failure, which shuts down the connection.
    /// </summary>
    public override void Recv(Recv_Msg_C_MainStatRedistributionConfirm kMsg)
    {
        if (kMsg.ret != 0)
        {
            GameContext.LoginNetwork.Shutdown();
        }
    }

    public override void Recv(Recv_Msg_C_MainStatRedistribution kMsg)
    {
        if (kMsg.ret != 0)
        {
            GameContext.LoginNetwork.Shutdown();
        }
    }

    public override void Recv(Recv_Msg_C_SpecialStatRedistributionConfirm kMsg)
    {
        if (kMsg.ret != 0)
        {
            GameContext.LoginNetwork.Shutdown();
        }
    }

    public override void Recv(Recv_Msg_C_SpecialStatRedistribution kMsg)
    {
        if (kMsg.ret != 0)
        {
            GameContext.LoginNetwork.Shutdown();
        }
    }

    /// <summary>
    /// Town player lists go straight to ClientHandler. Failures are ignored.
    /// </summary>
    public override void Recv(Recv_Msg_C_GetTownPlayers kMsg)
    {
        if (kMsg.ret == 0)
        {
            GameContext.ClientHandler.UpdateTownPlayers(kMsg);
        }
    }

    /// <summary>
    /// A failed info or state lookup removes the player with the reply's id through
    /// DeleteTownPlayer.
    /// </summary>
    public override void Recv(Recv_Msg_C_GetOtherPlayerInfo kMsg)
    {
        if (kMsg.ret == 0)
        {
            GameContext.ClientHandler.UpdateTownPlayerInfo(kMsg);
        }
        else
        {
            GameContext.ClientHandler.DeleteTownPlayer(kMsg.id);
        }
    }
    
    public override void Recv(Recv_Msg_C_GetOtherPlayerState kMsg)
    {
        if (kMsg.ret == 0)
        {
            GameContext.ClientHandler.UpdateTownPlayerState(kMsg);
        }
        else
        {
            GameContext.ClientHandler.DeleteTownPlayer(kMsg.id);
        }
    }
    
    /// <summary>
    /// Answer to the request sent in OnConnect. ret 0 sends the buffered packets and clears
    /// IsConnected. ret 1066 raises EVENT_SendRestoreSession and leaves the loading panel up. Any
    /// other code drops the buffer, sets IsConnected and ends in the disconnect popup.
    /// </summary>
    public override void Recv(Recv_Msg_C_RestoreSession kMsg)
    {
        if(kMsg.ret == 0)
        {
            UiPanel.Hide("LoadingPanel");
            GameContext.LoginNetwork.SendBufferPacket();
            // With IsConnected false, ProcessDisconnect retries through TryConnect the next time
            // the connection drops in the Game scene.
            GameContext.IsConnected = false;
        }
        else if (kMsg.ret == 1066)
        {
            EventDispatcher.Instance.FireEvent(false, "EVENT_SendRestoreSession");
        }
        else
        {
            UiPanel.Hide("LoadingPanel");
            GameContext.LoginNetwork.ClearBufferPacket();
            GameContext.IsConnected = true;
            GameContext.OnDisconnect();
            MessagePopup.SimpleYesNoMsg("#MSG_DISCONNECT", OnAskDisconnect);
        }
    }

    public override void Recv(Recv_Msg_C_UpgradeStats kMsg)
    {
        if (kMsg.ret != 0)
        {
            GameContext.LoginNetwork.Shutdown();
        }
    }

    public override void Recv(Recv_Msg_C_InventoryCnt kMsg)
    {
        if (kMsg.ret != 0)
        {
            GameContext.LoginNetwork.Shutdown();
        }
    }

    /// <summary>
    /// Server push with no ret check. Materials whose index is missing from ItemsById are skipped
    /// entirely. EVENT_UpdateMoney fires once per entry, so three entries raise it three times.
    /// </summary>
    public override void Recv(Recv_Msg_S_GiveItems kMsg) 
    {
        for (int i = 0; i < kMsg.materials.Count; ++i)
        {
            ItemData kInfo = null;
            if (GameDataTables.Instance.ItemsById.TryGetValue(kMsg.materials[i].index, out kInfo) == true)
            {
                ItemInventory.Instance.AddMaterial(kMsg.materials[i].index, kMsg.materials[i].count, false);
                EventDispatcher.Instance.FireEvent(false, "EVENT_AddCenterInfoMsg", string.Format(GameContext.GetLocalizeString("#MSG_ADD_MATERIAL"), GameDataTables.Instance.GetDisplayName(kInfo), kMsg.materials[i].count));

            }
            EventDispatcher.Instance.FireEvent(false, "EVENT_UpdateMoney");
        }
    }

    /// <summary>
    /// Unlike GiveItems, every index is added to the inventory, whether or not it is in the table;
    /// only the message differs. Indexes 900002 and 900003 show their own reward popups, passing 31
    /// and 32 as the second argument. Other known indexes get a center message.
    /// </summary>
    public override void Recv(Recv_Msg_C_DelMsg kMsg)
    {
        if (kMsg.ret == 0)
        {
            for (int i = 0; i < kMsg.materials.Count; ++i)
            {
                if (kMsg.materials[i].index == 900002)
                {
                    MessagePopup.SimpleRewardMsg("#MSG_GIVEMATERIAL_900002", 31, kMsg.materials[i].count, 0f);
                }
                else if (kMsg.materials[i].index == 900003)
                {
                    MessagePopup.SimpleRewardMsg("#MSG_GIVEMATERIAL_900003", 32, kMsg.materials[i].count, 0f);
                }
                else
                {
                    ItemData kInfo = null;
                    if (GameDataTables.Instance.ItemsById.TryGetValue(kMsg.materials[i].index, out kInfo) == true)
                    {
                        EventDispatcher.Instance.FireEvent(false, "EVENT_AddCenterInfoMsg", string.Format(GameContext.GetLocalizeString("#MSG_ADD_MATERIAL"), GameDataTables.Instance.GetDisplayName(kInfo), kMsg.materials[i].count));
                    }
                }
                ItemInventory.Instance.AddMaterial(kMsg.materials[i].index, kMsg.materials[i].count, false);
            }
        }
        else
        {
            GameContext.LoginNetwork.Shutdown();
        }
    }

    /// <summary>
    /// PendingEntries is cleared and refilled from msg_list before the panel is notified. A failed
    /// reply leaves the previous entries untouched.
    /// </summary>
    public override void Recv(Recv_Msg_C_GetRepository kMsg)
    {
        if (kMsg.ret == 0)
        {
            RepositoryPanel.RepositoryEntryData kEntry = null;
            RepositoryPanel.PendingEntries.Clear();
            for (int i = 0; i < kMsg.msg_list.Count; ++i)
            {
                kEntry = new RepositoryPanel.RepositoryEntryData();
                kEntry.Id = kMsg.msg_list[i].id;
                kEntry.Title = kMsg.msg_list[i].desc;
                kEntry.Stock = kMsg.msg_list[i].attach_type;
                kEntry.Rank = kMsg.msg_list[i].attach_value;
                kEntry.Timestamp = kMsg.msg_list[i].expire_time;
                RepositoryPanel.PendingEntries.Add(kEntry);
            }

            EventDispatcher.Instance.FireEvent(false, "EVENT_NotifyRepository");
        }
    }

    /// <summary>
    /// ChestItemIds is cleared before the reply's IDs are added, so it holds only this chest's IDs.
    /// </summary>
    public override void Recv(Recv_Msg_C_OpenChest kMsg)
    {
        if (kMsg.ret == 0)
        {
            GameContext.ClientHandler.ChestItemIds.Clear();
            GameContext.ClientHandler.ChestItemIds.AddRange(kMsg.item_id);
        }
        else
        {
            GameContext.LoginNetwork.Shutdown();
        }
    }

    /// <summary>
    /// ret 0 shows the reward message and plays the Coupon sound. 1037, and any other code, show
    /// their own messages and then reopen coupon entry through CouponMsg.
    /// </summary>
    public override void Recv(Recv_Msg_C_CouponReward kMsg)
    {
        if (kMsg.ret == 0)
        {
            MessagePopup.SimpleMsg("#MSG_COUPONREWARD", false);
            SoundManager.Instance.PlaySND("Coupon", 0f);
        }
        else if (kMsg.ret == 1037)
        {
            MessagePopup.SimpleMsg("#MSG_DONECOUPON", true);
            MessagePopup.CouponMsg();
        }
        else
        {
            MessagePopup.SimpleMsg("#MSG_INCORRECT_COUPON_CODE", true);
            MessagePopup.CouponMsg();
        }
    }

    /// <summary>
    /// UpdateEventBuff is called only after SetEventBuffs has been given this message.
    /// </summary>
    public override void Recv(Recv_Msg_S_EventBuffs kMsg)
    {
        BuffManager.DropRate.SetEventBuffs(kMsg);
        BuffManager.DropRate.UpdateEventBuff();
    }

    public override void Recv(Recv_Msg_C_Revive kMsg)
    {
        if (kMsg.ret != 0)
        {
            GameContext.LoginNetwork.Shutdown();
        }
    }

    /// <summary>
    /// Reset is called first, then the scalar fields are written and the four lists are appended to
    /// entry by entry. Failure shows the error popup without shutting down.
    /// </summary>
    public override void Recv(Recv_Msg_C_GetRankDungeonCondition kMsg)
    {
        if (kMsg.ret == 0)
        {
            GameContext.ClientHandler.RankCondition.Reset();
            GameContext.ClientHandler.RankCondition.Seq = kMsg.seq;
            GameContext.ClientHandler.RankCondition.ConditionId = kMsg.condition_id;
            GameContext.ClientHandler.RankCondition.Maintenance = kMsg.maintenance;
            GameContext.ClientHandler.RankCondition.StartTime = kMsg.start_time;
            GameContext.ClientHandler.RankCondition.EndTime = kMsg.end_time;
            GameContext.ClientHandler.RankCondition.BossIndex = kMsg.boss_index;
            GameContext.ClientHandler.RankCondition.BossAttackElem = kMsg.boss_attack_elem;
            GameContext.ClientHandler.RankCondition.BossAttackElemImmune = kMsg.boss_attack_elem_immune;
            GameContext.ClientHandler.RankCondition.BossRageHpRate = kMsg.boss_rage_hp_rate;

            for (int i = 0; i < kMsg.boss_skill_index.Count; ++i)
            {
                GameContext.ClientHandler.RankCondition.BossSkillIndex.Add(kMsg.boss_skill_index[i]);
            }

            for (int i = 0; i < kMsg.boss_crowd_controll_immune.Count; ++i)
            {
                GameContext.ClientHandler.RankCondition.BossCrowdControllImmune.Add(kMsg.boss_crowd_controll_immune[i]);
            }

            for (int i = 0; i < kMsg.restriction_item_index.Count; ++i)
            {
                GameContext.ClientHandler.RankCondition.RestrictionItemIndex.Add(kMsg.restriction_item_index[i]);
            }

            for (int i = 0; i < kMsg.restriction_skill_index.Count; ++i)
            {
                GameContext.ClientHandler.RankCondition.RestrictionSkillIndex.Add(kMsg.restriction_skill_index[i]);
            }

            EventDispatcher.Instance.FireEvent(false, "EVENT_NotifyGetRankDungeonCondition");
        }
        else
        {
            MessagePopup.SimpleMsg("#MSG_ERROR", true);
        }
    }

    /// <summary>
    /// Trophy items are added with no event fired.
    /// </summary>
    public override void Recv(Recv_Msg_C_TrophyItems kMsg)
    {
        if (kMsg.ret == 0)
        {
            EquipmentItem kItem = null;
            for (int i = 0; i < kMsg.equipment_list.Count; ++i)
            {
                kItem = new EquipmentItem();
                kItem.Init(kMsg.equipment_list[i]);
                ItemInventory.Instance.AddItem(kItem, false);
            }
        }
        else
        {
            GameContext.LoginNetwork.Shutdown();
        }
    }

    public override void Recv(Recv_Msg_C_TrophyCnt kMsg)
    {
        if (kMsg.ret != 0)
        {
            GameContext.LoginNetwork.Shutdown();
        }
    }

    public override void Recv(Recv_Msg_C_ItemComposition kMsg)
    {
        if (kMsg.ret != 0)
        {
            GameContext.LoginNetwork.Shutdown();
        }
    }

    public override void Recv(Recv_Msg_C_ItemTouch kMsg)
    {
        if (kMsg.ret == 0)
        {
            EventDispatcher.Instance.FireEvent(false, "EVENT_TouchResult", kMsg);
        }
        else
        {
            GameContext.LoginNetwork.Shutdown();
        }
    }

    /// <summary>
    /// The collection result is reported either way, as true or false, and failure keeps the
    /// connection open.
    /// </summary>
    public override void Recv(Recv_Msg_C_SetCollectionItem kMsg)
    {
        if (kMsg.ret == 0)
        {
            ItemInventory.Instance.SetCollectionItem(kMsg.item_id, kMsg.collection);
            EventDispatcher.Instance.FireEvent(true, "EVENT_NotifySetCollectionIitem", true);

        }
        else
        {
            EventDispatcher.Instance.FireEvent(true, "EVENT_NotifySetCollectionIitem", false);
        }
    }

    public override void Recv(Recv_Msg_C_SelectPassive kMsg)
    {
        if (kMsg.ret != 0)
        {
            GameContext.LoginNetwork.Shutdown();
        }
    }

    public override void Recv(Recv_Msg_C_ResetPassive kMsg)
    {
        if (kMsg.ret != 0)
        {
            GameContext.LoginNetwork.Shutdown();
        }
    }

    /// <summary>
    /// Server command selected by cmd. 1 quits, 2 and 4 set float values in GameDataTables, 3 sets
    /// an integer value, and 5 shows a popup whose callback is MessagePopup.OnResultQuit. Any other
    /// cmd is ignored, and no ret is checked.
    /// </summary>
    public override void Recv(Recv_Msg_C_GMCommand kMsg)
    {
        if (kMsg.cmd == 1)
        {
            Application.Quit();
        }
        else if (kMsg.cmd == 2)
        {
            GameDataTables.ScaleMultiplier = kMsg.float_value;
        }
        else if (kMsg.cmd == 3)
        {
            GameDataTables.MaxExpCap = kMsg.int32_value;
        }
        else if (kMsg.cmd == 4)
        {
            GameDataTables.BaseLimit = kMsg.float_value;
        }
        else if (kMsg.cmd == 5)
        {
            string codestring = "#MSG_HACK_CHECK";

            // The delegate is created on first use and kept in the static field, so every later
            // cmd 5 reuses the same instance.
            if (m_ResultQuit == null) m_ResultQuit = MessagePopup.OnResultQuit;
            MessagePopup.SimpleMsg(codestring, m_ResultQuit, true);
        }
    }

    /// <summary>
    /// Static, so it is shared by all instances of the handler. It stays null until the first cmd 5
    /// arrives.
    /// </summary>
    static MessagePopup.ChoiceCallback m_ResultQuit;

    /// <summary>
    /// Success needs nothing locally. On failure, ReconnectCount is set to 10009 before Shutdown.
    /// ProcessDisconnect checks for that exact value to show the ad reward disconnect message, then
    /// resets it to 0.
    /// </summary>
    public override void Recv(Recv_Msg_C_ADReward kMsg)
    {
        if (kMsg.ret == 0)
        {

        }
        else
        {
            GameContext.ReconnectCount = 10009;
            GameContext.LoginNetwork.Shutdown();
        }
    }

    /// <summary>
    /// ret 0 with a player_id above 0 switches the stored account. When IsKorServer is false, the
    /// current account is removed first; when it is true, the current account stays and the new ID
    /// also goes to KorPlayerId. ret 0 with a player_id of 0 does nothing.
    /// </summary>
    public override void Recv(Recv_Msg_C_GetTransferAccount kMsg)
    {

        if (kMsg.ret == 0)
        {
            if (0L < kMsg.player_id)
            {
                if (GameContext.IsKorServer() == false)
                {
                    GameContext.Options.RemoveAccount(GameContext.Options.PlayerId, GameContext.Options.GameId);
                }

                if (GameContext.Options.AddAccount(kMsg.player_id, kMsg.machine_id) == true)
                {
                    if (GameContext.IsKorServer() == true)
                    {
                        GameContext.Options.KorPlayerId = kMsg.player_id;
                    }

                    GameContext.Options.Save();

                    // When the popup closes, OnReconnectNewAccount reloads the Logo scene, and
                    // login runs again from there.
                    MessagePopup.SimpleMsg("#MSG_ACCOUNTLOAD_SUCCESS", OnReconnectNewAccount, true);
                }
                else
                {
                    MessagePopup.SimpleMsg("#MSG_TRANSFERSAMEPLAYER", true);
                    return;
                }
            }
        }
        else if (kMsg.ret == 1061)
        {
            MessagePopup.SimpleMsg("#MSG_FREQUENCYREQUEST", true);
        }
        else
        {
            MessagePopup.SimpleMsg("#MSG_NOTHINGTRANSFERID", true);
        }
    }

    #endregion

    #region msg for UI

    /// <summary>
    /// message_type 1 is a notice. Otherwise, a non-empty item array selects the chat event that
    /// carries item data, and a null or empty item array falls through to the plain chat event.
    /// </summary>
    public override void Recv(Recv_Msg_B_NewChatMessage kMsg)
    {
        if (kMsg.message_type == 1)
        {
            EventDispatcher.Instance.FireEvent(false, "EVENT_AddNewNoticeMsg", kMsg);
        }
        else if (kMsg.item != null && 0 < kMsg.item.Length)
        {
            EventDispatcher.Instance.FireEvent(false, "EVENT_AddNewChatMsgWithData", kMsg);
        }
        else
        {
            EventDispatcher.Instance.FireEvent(false, "EVENT_AddNewChatMsg", kMsg);
        }
    }

    /// <summary>
    /// Same split as for new messages, but the notice and plain chat cases pass only kMsg.message,
    /// while the item case passes the whole message.
    /// </summary>
    public override void Recv(Recv_Msg_B_ChatMessage kMsg)
    {
        if (kMsg.message_type == 1)
        {
            EventDispatcher.Instance.FireEvent(false, "EVENT_AddNoticeMsg", kMsg.message);
        }
        else if (kMsg.item != null && 0 < kMsg.item.Length)
        {
            EventDispatcher.Instance.FireEvent(false, "EVENT_AddChatMsgWithData", kMsg);
        }
        else
        {
            EventDispatcher.Instance.FireEvent(false, "EVENT_AddChatMsg", kMsg.message);
        }
    }

    /**
* @brief 아이템변경
*/
    public override void Recv(Recv_Msg_S_ItemNews kMsg)
    {
        // Forwards the whole message. No inventory change is made here.
        EventDispatcher.Instance.FireEvent(false, "EVENT_AddItemNews", kMsg);

        return;
    }

    public override void Recv(Recv_Msg_C_SetTransferAccount kMsg)
    {

    }
    #endregion

    #region UI Callback process

    /// <summary>
    /// Decides what a drop means. In the Game scene, IsConnected being true (set by the failure
    /// handlers above and by a failed restore) shows the popup. ReconnectCount 10009 shows the ad
    /// reward message once. Otherwise TryConnect retries, and the popup appears only if it returns
    /// false. Outside Game, no retry is made.
    /// </summary>
    void ProcessDisconnect()
    {
        if (SceneManager.GetActiveScene().name.CompareTo("Game") == 0)
        {
            if (GameContext.IsConnected == true)
            {
                UiPanel.Hide("LoadingPanel");
                GameContext.OnDisconnect();
                MessagePopup.SimpleYesNoMsg("#MSG_DISCONNECT", OnAskDisconnect);
            }
            else if(GameContext.ReconnectCount == 10009)
            {
                // Resetting to 0 means the ad reward message is shown once; the next drop follows
                // the normal rules.
                GameContext.ReconnectCount = 0;
                MessagePopup.SimpleYesNoMsg("#MSG_DISCONNECT_FOR_ADREWARD", OnAskDisconnect);
            }
            else
            {
                if (GameContext.ClientHandler.TryConnect() == false)
                {
                    UiPanel.Hide("LoadingPanel");
                    GameContext.OnDisconnect();
                    MessagePopup.SimpleYesNoMsg("#MSG_DISCONNECT", OnAskDisconnect);
                }
            }
        }
        else
        {
            // Outside the Game scene the loading panel always closes and one of the two popups is
            // shown. GameContext.OnDisconnect is not called on this path.
            UiPanel.Hide("LoadingPanel");

            if (GameContext.ReconnectCount == 10009)
            {
                GameContext.ReconnectCount = 0;
                MessagePopup.SimpleYesNoMsg("#MSG_DISCONNECT_FOR_ADREWARD", OnAskDisconnect);
                return;
            }
            
            MessagePopup.SimpleYesNoMsg("#MSG_DISCONNECT", OnAskDisconnect);
        }
    }


    /// <summary>
    /// Button values 0 and 1 both reload the Logo scene, where the login sequence starts over. Any
    /// other value quits.
    /// </summary>
    void OnAskDisconnect(int _iValue)
    {
        if(_iValue == 0 || _iValue == 1)
        {
            GameContext.LoadLogoScene();
        }
        else
        {
            Application.Quit();
        }
    }

    void OnReconnectNewAccount(int _iValue)
    {
        GameContext.LoadLogoScene();
    }

    /// <summary>
    /// Opens the community page and then quits, whatever the value.
    /// </summary>
    void OnMaintenance(int _iValue)
    {
        Application.OpenURL("http://community.example/unknownhero");
        Application.Quit();
    }

    #endregion
}
