/*
 * Turns chat-server connection callbacks and received packets into named events fired through
 * EventDispatcher, so that listeners for those event names can show messages, notices and
 * connection state. On connect, a chat login is sent only when the active scene is "Game". If the
 * login reply fails, listeners get false and GameContext.GameNetwork is shut down. Chat messages
 * are routed by message_type and by whether item data is attached.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using meldelin;
using MessageDef;

public class ChatNetworkListener : meldelin.INetworkEventListener
{
    public override void OnShutdown()
    {
    }

    public override void Recv( Recv_Msg_C_MiniGame _Packet )
    {
        // A nonzero ret means the request failed, so only then is a retry-later error shown;
        // success fires nothing.
        if ( 0 != _Packet.ret )
        {
            EventDispatcher.Instance.FireEvent(false, "EVENT_AddErrorMsg", (object)GameContext.GetLocalizeString("#MSG_AGAINLATER"));
        }
    }

    public override void OnError( int a )
    {
    }

    public override void Recv( Recv_Msg_C_LeaveChatChannel _Packet )
    {
        EventDispatcher.Instance.FireEvent(false, "EVENT_AddChatMsg", (object)GameContext.GetLocalizeString("#MSG_CHAT_LEAVECHANNEL"));
    }

    public override void Recv( Recv_Msg_C_LoginForChat _Packet )
    {
        // A ret of 0 means success; any other value reports false and shuts the network down, so a
        // failed chat login does not leave the connection open.
        if ( _Packet.ret == 0 )
        {
            EventDispatcher.Instance.FireEvent(false, "EVENT_NotifyConnectedChatServer", (object)true);
        }
        else
        {
            EventDispatcher.Instance.FireEvent(false, "EVENT_NotifyConnectedChatServer", (object)false);
            GameContext.GameNetwork.Shutdown();
        }
    }

    public override void Recv( Recv_Msg_B_ChatMessage _Packet )
    {
        // Type 1 is a notice and passes only its text. Other messages with a non-empty item array
        // pass the whole packet so listeners can read the attached data. The rest pass only the
        // text; for example, type 0 with two items fires EVENT_AddChatMsgWithData.
        if ( 1 == _Packet.message_type )
        {
            EventDispatcher.Instance.FireEvent(false, "EVENT_AddNoticeMsg", (object)_Packet.message);
        }
        else if ( null != _Packet.item && 0 < _Packet.item.Length )
        {
            EventDispatcher.Instance.FireEvent(false, "EVENT_AddChatMsgWithData", (object)_Packet);
        }
        else
        {
            EventDispatcher.Instance.FireEvent(false, "EVENT_AddChatMsg", (object)_Packet.message);
        }
    }

    public override void OnConnect()
    {
        // 현재 자신이 게임 씬에 있는지 확인
        if ( UnityEngine.SceneManagement.SceneManager.GetActiveScene().name.CompareTo("Game") == 0 )
        {
            // Outside the Game scene a connection sends no login at all.
            Send_Msg_C_LoginForChat packet = new Send_Msg_C_LoginForChat();

            packet.player_id = GameContext.Options.PlayerId;
            packet.machine_id = GameContext.Options.GameId;

            GameContext.GameNetwork.Send(packet);
        }
    }

    public override void OnDisconnect()
    {
        // The busy flag is cleared on every disconnect so it does not stay set once the connection
        // is gone.
        GameContext.PanelHandler.IsBusy = false;
        EventDispatcher.Instance.FireEvent(false, "EVENT_AddChatMsg", (object)GameContext.GetLocalizeString("#MSG_CHAT_DISCONNECTED"));
    }

    private void OnAskDisconnect( int a )
    {
    }

    public override void OnConnectTimeout()
    {
        EventDispatcher.Instance.FireEvent(false, "EVENT_AddChatMsg", (object)GameContext.GetLocalizeString("#MSG_CHAT_TIMEOUT"));
    }

    // used to add a new chat message
    public override void Recv( Recv_Msg_B_NewChatMessage _Packet )
    {
        // Unlike the older chat message handler, every branch here passes the whole packet,
        // notices included.
        if ( 1 == _Packet.message_type )
        {
            // 공지
            EventDispatcher.Instance.FireEvent(false, "EVENT_AddNewNoticeMsg", (object)_Packet);
        }
        else if ( null != _Packet.item && 0 < _Packet.item.Length )
        {
            EventDispatcher.Instance.FireEvent(false, "EVENT_AddNewChatMsgWithData", (object)_Packet);
        }
        else
        {
            EventDispatcher.Instance.FireEvent(false, "EVENT_AddNewChatMsg", (object)_Packet);
        }
    }

    // for chat
    public override void Recv( Recv_Msg_C_EnterChatChannel _Packet )
    {
        if ( 0 == _Packet.ret )
        {
            // when succeded
            EventDispatcher.Instance.FireEvent(false, "EVENT_NotifyEnterChatChannel", (object)true);
            // Returning early means false is fired only when ret is nonzero.
            return;
        }

        EventDispatcher.Instance.FireEvent(false, "EVENT_NotifyEnterChatChannel", (object)false);
    }
}
