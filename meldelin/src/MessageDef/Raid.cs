/*
 * Declares protobuf-net contracts for raid traffic: login, zone entry, player info exchange, and
 * updates of positions, health, spawned objects and actions. Positions, directions, health and
 * stats are floats, each encoded as four fixed bytes, and every net_id is a long. Several Recv
 * types are empty and encode to zero bytes. Recv_Msg_S_Raid_UpdateState bundles a list of player
 * ids with lists of player, object and action records, and each list is empty when nothing was
 * sent.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace MessageDef;

[ProtoContract] public class Send_Msg_C_Raid_Login
{
    [ProtoMember(1)] public long player_id;
    [ProtoMember(2)] public long machine_id;
}

[ProtoContract] public class Recv_Msg_C_Raid_Login
{
    [ProtoMember(1)] public int ret;
    [ProtoMember(2)] public long net_id;
}

/// <summary>
/// nickname, level, items and stats sit at tags 1 to 4 here. Recv_Msg_C_Raid_GetPlayerInfo carries
/// the same four fields at tags 3 to 6, after ret and net_id, so their tags are shifted by two
/// between the types.
/// </summary>
[ProtoContract] public class Send_Msg_C_Raid_SetPlayerInfo
{
    [ProtoMember(1)] public string nickname;
    [ProtoMember(2)] public int level;
    [ProtoMember(3)] public List<int> items = new List<int>();
    /// <summary>
    /// Written unpacked, each float takes a one-byte key plus four bytes, so ten stats cost 50
    /// bytes.
    /// </summary>
    [ProtoMember(4)] public List<float> stats = new List<float>();
}

[ProtoContract] public class Recv_Msg_C_Raid_SetPlayerInfo { }

[ProtoContract] public class Send_Msg_C_Raid_EnterZone
{
    [ProtoMember(1)] public int zone_id;
}

[ProtoContract] public class Recv_Msg_C_Raid_EnterZone
{
    [ProtoMember(1)] public int ret;
}

[ProtoContract] public class Send_Msg_C_Raid_GetPlayerInfo
{
    [ProtoMember(1)] public long net_id;
}

[ProtoContract] public class Recv_Msg_C_Raid_GetPlayerInfo
{
    [ProtoMember(1)] public int ret;
    [ProtoMember(2)] public long net_id;
    [ProtoMember(3)] public string nickname;
    [ProtoMember(4)] public int level;
    [ProtoMember(5)] public List<int> items = new List<int>();
    [ProtoMember(6)] public List<float> stats = new List<float>();
}

/// <summary>
/// This type sends only direction_x, with no direction_y, unlike Send_Msg_C_Raid_UpdateObjectInfo,
/// which sends both. Health goes in Send_Msg_C_Raid_UpdateHostPlayerInfo instead.
/// </summary>
[ProtoContract] public class Send_Msg_C_Raid_UpdatePlayerInfo
{
    [ProtoMember(1)] public float pos_x;
    [ProtoMember(2)] public float pos_y;
    [ProtoMember(3)] public float direction_x;
}

[ProtoContract] public class Recv_Msg_C_Raid_UpdatePlayerInfo { }

[ProtoContract] public class Send_Msg_C_Raid_UpdateHostPlayerInfo
{
    [ProtoMember(1)] public float health;
}

[ProtoContract] public class Recv_Msg_C_Raid_UpdateHostPlayerInfo { }

[ProtoContract] public class Send_Msg_C_Raid_UpdateObjectInfo
{
    [ProtoMember(1)] public long net_id;
    [ProtoMember(2)] public float pos_x;
    [ProtoMember(3)] public float pos_y;
    [ProtoMember(4)] public float direction_x;
    [ProtoMember(5)] public float direction_y;
    [ProtoMember(6)] public float health;
}

[ProtoContract] public class Recv_Msg_C_Raid_UpdateObjectInfo { }

[ProtoContract] public class Send_Msg_C_Raid_SpawnObject
{
    /// <summary>
    /// obj_id is at tag 2 here, and all seven fields are present, including direction_y.
    /// </summary>
    [ProtoContract] public class ObjectInfo
    {
        [ProtoMember(1)] public long net_id;
        [ProtoMember(2)] public int obj_id;
        [ProtoMember(3)] public float pos_x;
        [ProtoMember(4)] public float pos_y;
        [ProtoMember(5)] public float direction_x;
        [ProtoMember(6)] public float direction_y;
        [ProtoMember(7)] public float health;
    }
    [ProtoMember(1)] public List<ObjectInfo> spawn_objs = new List<ObjectInfo>();
}

[ProtoContract] public class Recv_Msg_C_Raid_SpawnObject { }

[ProtoContract] public class Send_Msg_C_Raid_FireAction
{
    [ProtoMember(1)] public long net_id;
    [ProtoMember(2)] public int action;
}

[ProtoContract] public class Recv_Msg_C_Raid_FireAction { }

[ProtoContract] public class Recv_Msg_S_Raid_SetHost { }

[ProtoContract] public class Recv_Msg_S_Raid_UpdateState
{
    /// <summary>
    /// Compared with Send_Msg_C_Raid_UpdatePlayerInfo, net_id takes tag 1, pos_x, pos_y and
    /// direction_x move to tags 2 to 4, and health is added at tag 5, so one type cannot be decoded
    /// as the other.
    /// </summary>
    [ProtoContract] public class UpdatePlayerInfo
    {
        [ProtoMember(1)] public long net_id;
        [ProtoMember(2)] public float pos_x;
        [ProtoMember(3)] public float pos_y;
        [ProtoMember(4)] public float direction_x;
        [ProtoMember(5)] public float health;
    }
    /// <summary>
    /// This differs from Send_Msg_C_Raid_SpawnObject.ObjectInfo: owner_net_id takes tag 2, obj_id
    /// moves to tag 3, and there is no direction_y.
    /// </summary>
    [ProtoContract] public class UpdateObjectInfo
    {
        [ProtoMember(1)] public long net_id;
        [ProtoMember(2)] public long owner_net_id;
        [ProtoMember(3)] public int obj_id;
        [ProtoMember(4)] public float pos_x;
        [ProtoMember(5)] public float pos_y;
        [ProtoMember(6)] public float direction_x;
        [ProtoMember(7)] public float health;
    }
    [ProtoContract] public class UpdateActionInfo
    {
        [ProtoMember(1)] public long net_id;
        [ProtoMember(2)] public int action;
    }
    /// <summary>
    /// del_players is a flat list of longs of the same type as the net_id fields, so entries
    /// compare directly with them.
    /// </summary>
    [ProtoMember(1)] public List<long> del_players = new List<long>();
    [ProtoMember(2)] public List<UpdatePlayerInfo> update_players = new List<UpdatePlayerInfo>();
    [ProtoMember(3)] public List<UpdateObjectInfo> update_objs = new List<UpdateObjectInfo>();
    [ProtoMember(4)] public List<UpdateActionInfo> action_objs = new List<UpdateActionInfo>();
}
