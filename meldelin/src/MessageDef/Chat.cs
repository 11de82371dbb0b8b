/*
 * Declares protobuf-net contracts for chat: logging in, entering and leaving a channel, sending
 * and receiving messages, and a mini-game request. Requests and replies come in Send/Recv pairs,
 * and most replies hold only an int ret. The other side matches fields by the ProtoMember numbers,
 * not by field names or order.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace MessageDef;

[ProtoContract] public class Send_Msg_C_ChatMessage
{
    [ProtoMember(1)] public int message_type;
    [ProtoMember(2)] public string message;
    /// <summary>
    /// item travels as raw bytes with no structure given here; a null array is left out of the
    /// message.
    /// </summary>
    [ProtoMember(3)] public byte[] item;
}

[ProtoContract] public class Recv_Msg_B_ChatMessage
{
    [ProtoMember(1)] public int message_type;
    [ProtoMember(2)] public string message;
    [ProtoMember(3)] public byte[] item;
}

[ProtoContract] public class Send_Msg_C_NewChatMessage
{
    [ProtoMember(1)] public string name;
    [ProtoMember(2)] public int level;
    [ProtoMember(3)] public int rank;
    [ProtoMember(4)] public int message_type;
    [ProtoMember(5)] public string message;
    [ProtoMember(6)] public byte[] item;
}

[ProtoContract] public class Recv_Msg_B_NewChatMessage
{
    [ProtoMember(1)] public string name;
    [ProtoMember(2)] public int level;
    [ProtoMember(3)] public int rank;
    /// <summary>
    /// channel takes tag 4, so message_type, message and item each sit one tag later than in
    /// Send_Msg_C_NewChatMessage.
    /// </summary>
    [ProtoMember(4)] public int channel;
    [ProtoMember(5)] public int message_type;
    [ProtoMember(6)] public string message;
    [ProtoMember(7)] public byte[] item;
    /// <summary>
    /// Created empty so a message without params still yields a list, not null; the @ is needed
    /// because params is a C# keyword.
    /// </summary>
    [ProtoMember(8)] public List<int> @params = new List<int>();
}

[ProtoContract] public class Send_Msg_C_LoginForChat
{
    [ProtoMember(1)] public long player_id;
    [ProtoMember(2)] public long machine_id;
}

[ProtoContract] public class Recv_Msg_C_LoginForChat
{
    [ProtoMember(1)] public int ret;
}

[ProtoContract] public class Send_Msg_C_EnterChatChannel
{
    [ProtoMember(1)] public int channel_id;
}

[ProtoContract] public class Recv_Msg_C_EnterChatChannel
{
    [ProtoMember(1)] public int ret;
}

/// <summary>
/// No members: an empty body, told apart only by its type.
/// </summary>
[ProtoContract] public class Send_Msg_C_LeaveChatChannel { }

[ProtoContract] public class Recv_Msg_C_LeaveChatChannel { }

[ProtoContract] public class Send_Msg_C_MiniGame
{
    [ProtoMember(1)] public string name;
    [ProtoMember(2)] public int param;
}

[ProtoContract] public class Recv_Msg_C_MiniGame
{
    [ProtoMember(1)] public int ret;
}
