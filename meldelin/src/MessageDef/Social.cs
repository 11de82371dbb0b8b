/*
 * Declares protobuf-net contracts for rankings, rank dungeon conditions, town player lists, other
 * players' info and state, and pushed item news. Recv_Msg_C_GetRankList holds three separately
 * typed lists and a nested my_info, with type at tag 2 beside them. Nothing in these types ties
 * the value of type to a particular list, so a reader should treat each list as possibly empty.
 * Recv_Msg_S_ItemNews carries an equipment record with the same byte[] attribute fields as the
 * inventory record, but with its own tag layout.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace MessageDef;

[ProtoContract] public class Send_Msg_C_GetRankList
{
    [ProtoMember(1)] public int type;
}

[ProtoContract] public class Recv_Msg_C_GetRankList
{
    /// <summary>
    /// LevelInfo, NormalDungeonInfo and ItemInfo all keep player_id, name and level at tags 1 to 3,
    /// so that prefix is laid out the same in each; the fields from tag 4 on differ.
    /// </summary>
    [ProtoContract] public class LevelInfo
    {
        [ProtoMember(1)] public long player_id;
        [ProtoMember(2)] public string name;
        [ProtoMember(3)] public int level;
        [ProtoMember(4)] public long exp;
    }
    [ProtoContract] public class NormalDungeonInfo
    {
        [ProtoMember(1)] public long player_id;
        [ProtoMember(2)] public string name;
        [ProtoMember(3)] public int level;
        [ProtoMember(4)] public int dungeon_level;
        [ProtoMember(5)] public int progress_time;
    }
    [ProtoContract] public class ItemInfo
    {
        [ProtoMember(1)] public long player_id;
        [ProtoMember(2)] public string name;
        [ProtoMember(3)] public int level;
        [ProtoMember(4)] public long item_id;
        [ProtoMember(5)] public int item_index;
        [ProtoMember(6)] public int grade;
        [ProtoMember(7)] public int main_attr_type;
        /// <summary>
        /// main_attr_value is a single float, encoded as four fixed bytes, unlike the raw byte[]
        /// main_attr in the equipment records.
        /// </summary>
        [ProtoMember(8)] public float main_attr_value;
    }
    [ProtoContract] public class MyRankInfo
    {
        [ProtoMember(1)] public int rank;
        [ProtoMember(2)] public int dungeon_level;
        [ProtoMember(3)] public int progress_time;
    }
    [ProtoMember(1)] public int ret;
    [ProtoMember(2)] public int type;
    [ProtoMember(3)] public List<LevelInfo> level_list = new List<LevelInfo>();
    [ProtoMember(4)] public List<NormalDungeonInfo> normal_dungeon_list = new List<NormalDungeonInfo>();
    [ProtoMember(5)] public List<ItemInfo> item_list = new List<ItemInfo>();
    /// <summary>
    /// my_info has no initializer, so it is null when the sender omits it.
    /// </summary>
    [ProtoMember(6)] public MyRankInfo my_info;
}

[ProtoContract] public class Send_Msg_C_GetRankDungeonCondition { }

[ProtoContract] public class Recv_Msg_C_GetRankDungeonCondition
{
    [ProtoMember(1)] public int ret;
    [ProtoMember(2)] public int seq;
    [ProtoMember(3)] public int condition_id;
    [ProtoMember(4)] public int maintenance;
    /// <summary>
    /// start_time and end_time are longs, while every other scalar here is an int.
    /// </summary>
    [ProtoMember(5)] public long start_time;
    [ProtoMember(6)] public long end_time;
    [ProtoMember(7)] public int boss_index;
    [ProtoMember(8)] public int boss_attack_elem;
    [ProtoMember(9)] public int boss_attack_elem_immune;
    [ProtoMember(10)] public int boss_rage_hp_rate;
    [ProtoMember(11)] public List<int> boss_skill_index = new List<int>();
    [ProtoMember(12)] public List<int> boss_crowd_controll_immune = new List<int>();
    [ProtoMember(13)] public List<int> restriction_item_index = new List<int>();
    [ProtoMember(14)] public List<int> restriction_skill_index = new List<int>();
}

/// <summary>
/// These eight fields match tags 7 to 14 of Recv_Msg_C_GetRankDungeonCondition by name and type,
/// but sit at tags 1 to 8. For example, boss_index is tag 1 here and tag 7 there.
/// </summary>
[ProtoContract] public class Send_Msg_C_AddRankDungeonCondition
{
    [ProtoMember(1)] public int boss_index;
    [ProtoMember(2)] public int boss_attack_elem;
    [ProtoMember(3)] public int boss_attack_elem_immune;
    [ProtoMember(4)] public int boss_rage_hp_rate;
    [ProtoMember(5)] public List<int> boss_skill_index = new List<int>();
    [ProtoMember(6)] public List<int> boss_crowd_controll_immune = new List<int>();
    [ProtoMember(7)] public List<int> restriction_item_index = new List<int>();
    [ProtoMember(8)] public List<int> restriction_skill_index = new List<int>();
}

[ProtoContract] public class Send_Msg_C_GetTownPlayers { }

[ProtoContract] public class Recv_Msg_C_GetTownPlayers
{
    [ProtoMember(1)] public int ret;
    /// <summary>
    /// Entries are longs, the same type as the id sent in Send_Msg_C_GetOtherPlayerInfo and
    /// Send_Msg_C_GetOtherPlayerState.
    /// </summary>
    [ProtoMember(2)] public List<long> players = new List<long>();
}

[ProtoContract] public class Send_Msg_C_GetOtherPlayerInfo
{
    [ProtoMember(1)] public long id;
}

[ProtoContract] public class Recv_Msg_C_GetOtherPlayerInfo
{
    [ProtoMember(1)] public int ret;
    [ProtoMember(2)] public long id;
    [ProtoMember(3)] public string nickname;
    [ProtoMember(4)] public int level;
    /// <summary>
    /// items is a list of ints and is empty rather than null when none were sent.
    /// </summary>
    [ProtoMember(5)] public List<int> items = new List<int>();
}

[ProtoContract] public class Send_Msg_C_GetOtherPlayerState
{
    [ProtoMember(1)] public long id;
}

/// <summary>
/// attack, defense and health are ints here, while the raid contracts carry health and stats as
/// floats.
/// </summary>
[ProtoContract] public class Recv_Msg_C_GetOtherPlayerState
{
    [ProtoMember(1)] public int ret;
    [ProtoMember(2)] public long id;
    [ProtoMember(3)] public int level;
    [ProtoMember(4)] public int attack;
    [ProtoMember(5)] public int defense;
    [ProtoMember(6)] public int health;
    [ProtoMember(7)] public int hunt_level;
    [ProtoMember(8)] public int boss_level;
    [ProtoMember(9)] public int try_hunt_level;
    [ProtoMember(10)] public int try_boss_level;
    [ProtoMember(11)] public int try_legend_level;
}

[ProtoContract] public class Recv_Msg_S_ItemNews
{
    /// <summary>
    /// index is tag 1 and grade is tag 2 here. This type has none of the inventory record's id,
    /// lock or equip_set fields, so it cannot be decoded as Recv_Msg_C_GetItems.EquipmentInfo.
    /// </summary>
    [ProtoContract] public class EquipmentInfo
    {
        [ProtoMember(1)] public int index;
        [ProtoMember(2)] public int grade;
        [ProtoMember(3)] public byte[] main_attr;
        [ProtoMember(4)] public byte[] attr;
        [ProtoMember(5)] public byte[] legend_attr;
    }
    [ProtoMember(1)] public int type;
    [ProtoMember(2)] public string nickname;
    [ProtoMember(3)] public int level;
    [ProtoMember(4)] public int random_value;
    /// <summary>
    /// equipment_info has no initializer, so it is null on the receiving side when it was not sent.
    /// </summary>
    [ProtoMember(5)] public EquipmentInfo equipment_info;
}
