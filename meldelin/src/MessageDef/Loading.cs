/*
 * Declares protobuf-net message contracts for the login and session handshake and for the initial
 * bulk reads of player state, mostly as Send_ and Recv_ pairs. Each type is a plain field bag.
 * protobuf-net matches fields on the wire by their ProtoMember tag, not by name, so a field can be
 * renamed but its tag and wire type must stay the same on both ends. List fields are created in
 * their initializers, so after deserialization they are empty rather than null when nothing was
 * sent. Most Recv_Msg_C types put an int ret at tag 1, while the pushed Recv_Msg_S types and
 * Recv_Msg_C_GMCommand do not.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace MessageDef;

/// <summary>
/// protobuf-net does not write an int that is zero, so with dummy left at zero this message encodes
/// to no bytes at all.
/// </summary>
[ProtoContract] public class Send_eMI_C_KeepAlive
{
    [ProtoMember(1)] public int dummy;
}

/// <summary>
/// player_id and machine_id are longs at tags 3 and 4 here, at tags 2 and 3 in Recv_Msg_C_Login,
/// and at tags 1 and 2 in Send_Msg_C_RestoreSession, so none of these types can decode another's
/// bytes.
/// </summary>
[ProtoContract] public class Send_Msg_C_Login
{
    [ProtoMember(1)] public int platform;
    [ProtoMember(2)] public int version;
    [ProtoMember(3)] public long player_id;
    [ProtoMember(4)] public long machine_id;
}

[ProtoContract] public class Recv_Msg_C_Login
{
    [ProtoMember(1)] public int ret;
    [ProtoMember(2)] public long player_id;
    [ProtoMember(3)] public long machine_id;
    /// <summary>
    /// session_id is a long at tag 4 here, and Send_Msg_C_RestoreSession carries a long session_id
    /// at tag 3 beside the same two ids.
    /// </summary>
    [ProtoMember(4)] public long session_id;
    [ProtoMember(5)] public long server_time;
}

[ProtoContract] public class Send_Msg_C_RestoreSession
{
    [ProtoMember(1)] public long player_id;
    [ProtoMember(2)] public long machine_id;
    [ProtoMember(3)] public long session_id;
}

[ProtoContract] public class Recv_Msg_C_RestoreSession
{
    [ProtoMember(1)] public int ret;
}

/// <summary>
/// An empty contract still needs [ProtoContract] for protobuf-net to accept it. It encodes to zero
/// bytes, and any fields a peer does send are skipped on read.
/// </summary>
[ProtoContract] public class Send_Msg_C_GetPlayerInfo { }

/// <summary>
/// Tags 1 to 42 run without gaps, so a new field needs a number above 42; reusing a tag would make
/// older peers decode it into the wrong field. Tags 1 to 15 take a one-byte field key and tags 16
/// and up take two: ad_gem_time at tag 16 has the key 16 &lt;&lt; 3 = 128, which needs a second
/// varint byte.
/// </summary>
[ProtoContract] public class Recv_Msg_C_GetPlayerInfo
{
    [ProtoMember(1)] public int ret;
    [ProtoMember(2)] public string nickname;
    [ProtoMember(3)] public int first_nickname;
    [ProtoMember(4)] public int level;
    [ProtoMember(5)] public long exp;
    /// <summary>
    /// gold is a long while gem, key and herb are ints. All four are varints on the wire, so
    /// narrowing gold to int would keep the wire type, but a value above 2,147,483,647 would no
    /// longer fit.
    /// </summary>
    [ProtoMember(6)] public long gold;
    [ProtoMember(7)] public int gem;
    [ProtoMember(8)] public int key;
    [ProtoMember(9)] public int herb;
    [ProtoMember(10)] public int inven_cnt;
    [ProtoMember(11)] public int trophy_cnt;
    [ProtoMember(12)] public int boss_mode_level;
    [ProtoMember(13)] public int hunt_mode_level;
    [ProtoMember(14)] public int noads;
    [ProtoMember(15)] public int hunt_cnt;
    [ProtoMember(16)] public long ad_gem_time;
    [ProtoMember(17)] public int ad_gold_cnt;
    [ProtoMember(18)] public long ad_gold_time;
    [ProtoMember(19)] public long ad_weapon_time;
    [ProtoMember(20)] public long ad_protectivegear_time;
    [ProtoMember(21)] public long ad_expup_time;
    [ProtoMember(22)] public long ad_goldup_time;
    [ProtoMember(23)] public long ad_itemdropup_time;
    [ProtoMember(24)] public long speedupbygem_time;
    [ProtoMember(25)] public long speedup_time;
    [ProtoMember(26)] public long attendance_time;
    [ProtoMember(27)] public int attendance_day;
    [ProtoMember(28)] public long regularly_attendance_time;
    [ProtoMember(29)] public int regularly_attendance_day;
    [ProtoMember(30)] public int regularly_attendance_reward_day;
    [ProtoMember(31)] public int shard;
    [ProtoMember(32)] public int legend_key;
    [ProtoMember(33)] public long random_dungeon_time;
    [ProtoMember(34)] public int random_dungeon_cnt;
    [ProtoMember(35)] public int equip_set;
    [ProtoMember(36)] public int class_set;
    [ProtoMember(37)] public long ice_dungeon_time;
    [ProtoMember(38)] public int ice_dungeon_cnt;
    [ProtoMember(39)] public int ice_dungeon_level;
    [ProtoMember(40)] public long rank_dungeon_time;
    [ProtoMember(41)] public int rank_dungeon_cnt;
    [ProtoMember(42)] public int stat_set;
}

[ProtoContract] public class Send_Msg_C_GetUpgradeStats { }

[ProtoContract] public class Recv_Msg_C_GetUpgradeStats
{
    /// <summary>
    /// A nested contract numbers its tags independently of the enclosing type, so set at tag 1 here
    /// does not clash with ret at tag 1 outside.
    /// </summary>
    [ProtoContract] public class UpgradeStatInfo
    {
        [ProtoMember(1)] public int set;
        [ProtoMember(2)] public int main_stat_level;
        [ProtoMember(3)] public int us_special_stat_level;
        [ProtoMember(4)] public int redistribution;
        [ProtoMember(5)] public int us_special_stat_redistribution;
        [ProtoMember(6)] public int us_str;
        [ProtoMember(7)] public int us_dex;
        [ProtoMember(8)] public int us_int;
        [ProtoMember(9)] public int us_stm;
        [ProtoMember(10)] public int us_hand_damage;
        [ProtoMember(11)] public int us_damage_extinction;
        [ProtoMember(12)] public int us_critical_chance;
        [ProtoMember(13)] public int us_critical_damage;
        [ProtoMember(14)] public int us_skill_critical_chance;
        [ProtoMember(15)] public int us_skill_damage;
        [ProtoMember(16)] public int us_hp_up;
    }
    [ProtoMember(1)] public int ret;
    /// <summary>
    /// protobuf-net appends decoded elements into this pre-built list. An empty list is not
    /// written, and the reader then gets an empty list, not null.
    /// </summary>
    [ProtoMember(2)] public List<UpgradeStatInfo> upgradeStats = new List<UpgradeStatInfo>();
}

[ProtoContract] public class Send_Msg_C_GetItems { }

[ProtoContract] public class Recv_Msg_C_GetItems
{
    /// <summary>
    /// This type shares its name with Recv_Msg_S_ItemNews.EquipmentInfo but has a different layout.
    /// Here index is tag 2 and grade is tag 7, while there index is tag 1 and grade is tag 2, so
    /// the two cannot decode each other's bytes.
    /// </summary>
    [ProtoContract] public class EquipmentInfo
    {
        [ProtoMember(1)] public long id;
        [ProtoMember(2)] public int index;
        [ProtoMember(3)] public bool item_new;
        [ProtoMember(4)] public bool item_lock;
        [ProtoMember(5)] public int collection;
        /// <summary>
        /// equip_set is a list of ints here but a single int at tag 35 in Recv_Msg_C_GetPlayerInfo,
        /// so the two are not assignable to each other.
        /// </summary>
        [ProtoMember(6)] public List<int> equip_set = new List<int>();
        [ProtoMember(7)] public int grade;
        /// <summary>
        /// These attribute fields are raw length-delimited bytes that protobuf-net does not look
        /// inside. Because they have no initializer, an absent one reads back as null, not as an
        /// empty array.
        /// </summary>
        [ProtoMember(8)] public byte[] main_attr;
        [ProtoMember(9)] public byte[] attr;
        [ProtoMember(10)] public byte[] legend_attr;
    }
    [ProtoMember(1)] public int ret;
    /// <summary>
    /// A false bool is not written, so a reader cannot tell an explicit false from an absent field;
    /// both come back as false.
    /// </summary>
    [ProtoMember(2)] public bool end;
    [ProtoMember(3)] public List<EquipmentInfo> equipment_list = new List<EquipmentInfo>();
}

[ProtoContract] public class Send_Msg_C_GetMaterials { }

[ProtoContract] public class Recv_Msg_C_GetMaterials
{
    [ProtoMember(1)] public int ret;
    [ProtoMember(2)] public bool end;
    [ProtoMember(3)] public List<Default_MaterialInfo> materials = new List<Default_MaterialInfo>();
}

[ProtoContract] public class Send_Msg_C_GetSkills { }

[ProtoContract] public class Recv_Msg_C_GetSkills
{
    [ProtoContract] public class SkillInfo
    {
        [ProtoMember(1)] public long id;
        [ProtoMember(2)] public int index;
        [ProtoMember(3)] public bool item_new;
        [ProtoMember(4)] public bool item_lock;
        [ProtoMember(5)] public List<int> equip_set = new List<int>();
        [ProtoMember(6)] public int level;
    }
    [ProtoMember(1)] public int ret;
    [ProtoMember(2)] public bool end;
    [ProtoMember(3)] public List<SkillInfo> skill_list = new List<SkillInfo>();
}

[ProtoContract] public class Send_Msg_C_GetCharacteristics { }

[ProtoContract] public class Recv_Msg_C_GetCharacteristics
{
    [ProtoContract] public class CharacteristicInfo
    {
        [ProtoMember(1)] public int index;
        [ProtoMember(2)] public int tier;
        [ProtoMember(3)] public int exp;
        [ProtoMember(4)] public int change;
        /// <summary>
        /// Repeated ints are written unpacked, one key per element, so three entries in passive
        /// cost three keys plus three varints.
        /// </summary>
        [ProtoMember(5)] public List<int> selected_cnt = new List<int>();
        [ProtoMember(6)] public List<int> passive = new List<int>();
    }
    [ProtoMember(1)] public int ret;
    [ProtoMember(2)] public List<CharacteristicInfo> characteristics = new List<CharacteristicInfo>();
}

[ProtoContract] public class Send_Msg_C_GetTickets { }

[ProtoContract] public class Recv_Msg_C_GetTickets
{
    [ProtoMember(1)] public int ret;
    [ProtoMember(2)] public List<Default_TicketInfo> tickets = new List<Default_TicketInfo>();
}

[ProtoContract] public class Send_Msg_C_GetDateContents { }

[ProtoContract] public class Recv_Msg_C_GetDateContents
{
    [ProtoMember(1)] public int ret;
    [ProtoMember(2)] public List<Default_DateContentsInfo> date_contents = new List<Default_DateContentsInfo>();
}

[ProtoContract] public class Send_Msg_C_UpdatePlayerInfo { }

[ProtoContract] public class Recv_Msg_C_UpdatePlayerInfo
{
    [ProtoMember(1)] public int ret;
    [ProtoMember(2)] public long regularly_attendance_time;
    [ProtoMember(3)] public int regularly_attendance_day;
}

/// <summary>
/// This type has no ret. Its tag 1 is the length-delimited materials list, not an int.
/// </summary>
[ProtoContract] public class Recv_Msg_S_GiveItems
{
    [ProtoMember(1)] public List<Default_MaterialInfo> materials = new List<Default_MaterialInfo>();
}

[ProtoContract] public class Recv_Msg_S_EventBuffs
{
    [ProtoMember(1)] public List<int> buffs = new List<int>();
}

/// <summary>
/// cmd sits at tag 1, where other Recv_Msg_C types keep ret. float_value is encoded as four fixed
/// bytes, while int32_value is a varint.
/// </summary>
[ProtoContract] public class Recv_Msg_C_GMCommand
{
    [ProtoMember(1)] public int cmd;
    [ProtoMember(2)] public float float_value;
    [ProtoMember(3)] public int int32_value;
}
