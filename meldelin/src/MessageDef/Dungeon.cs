/*
 * Declares protobuf-net messages for dungeon runs. Each mode has a Send_Msg_C_Play* request and
 * reply to start it and a *DungeonResult request and reply to finish it; revive, random buff, the
 * gear and play reports and the Hack message sit alongside. Result requests open with the same
 * fields (progress_time, exp, gem, gold, key, herb, shard), but later tags differ by mode, so each
 * must be filled by its own tags. Every list starts empty, so a reply that omits one still yields
 * an empty list rather than null.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace MessageDef;

/// <summary>
/// The plain GameResult reply carries only ret.
/// </summary>
[ProtoContract] public class Recv_Msg_C_GameResult
{
    [ProtoMember(1)] public int ret;
}

/// <summary>
/// A second GameResult reply shape that adds an equipment list to ret.
/// </summary>
[ProtoContract] public class Recv_Msg_C_GameResult_3_0_37
{
    /// <summary>
    /// Its own nested type, not Default_EquipmentInfo: the same first six tags, but no
    /// main_attr_type or main_attr_value.
    /// </summary>
    [ProtoContract] public class EquipmentInfo
    {
        [ProtoMember(1)] public long item_id;
        [ProtoMember(2)] public int index;
        [ProtoMember(3)] public int grade;
        [ProtoMember(4)] public byte[] main_attr;
        [ProtoMember(5)] public byte[] attr;
        [ProtoMember(6)] public byte[] legend_attr;
    }
    [ProtoMember(1)] public int ret;
    [ProtoMember(2)] public List<EquipmentInfo> equipment_list = new List<EquipmentInfo>();
}

[ProtoContract] public class Send_Msg_C_PlayHuntMode
{
    /// <summary>
    /// Hunt requests send no currency, only type, try_level and buff.
    /// </summary>
    [ProtoMember(1)] public int type;
    [ProtoMember(2)] public int try_level;
    [ProtoMember(3)] public int buff;
}

[ProtoContract] public class Recv_Msg_C_PlayHuntMode
{
    [ProtoMember(1)] public int ret;
}

[ProtoContract] public class Send_Msg_C_PlayBossMode
{
    [ProtoMember(1)] public int type;
    /// <summary>
    /// Boss and legend starts also send key and gold, and their replies carry key and gold fields
    /// back.
    /// </summary>
    [ProtoMember(2)] public int key;
    [ProtoMember(3)] public int try_level;
    [ProtoMember(4)] public long gold;
    [ProtoMember(5)] public int buff;
}

[ProtoContract] public class Recv_Msg_C_PlayBossMode
{
    [ProtoMember(1)] public int ret;
    [ProtoMember(2)] public int key;
    [ProtoMember(3)] public long gold;
}

[ProtoContract] public class Send_Msg_C_PlayLegendMode
{
    /// <summary>
    /// try_level is tag 1 here, while the hunt and boss requests put it at tags 2 and 3.
    /// </summary>
    [ProtoMember(1)] public int try_level;
    [ProtoMember(2)] public int key;
    [ProtoMember(3)] public long gold;
    [ProtoMember(4)] public int legend_key;
    [ProtoMember(5)] public int buff;
}

[ProtoContract] public class Recv_Msg_C_PlayLegendMode
{
    [ProtoMember(1)] public int ret;
    [ProtoMember(2)] public int key;
    [ProtoMember(3)] public long gold;
    [ProtoMember(4)] public int legend_key;
}

[ProtoContract] public class Send_Msg_C_PlayIceDungeon
{
    [ProtoMember(1)] public int type;
    [ProtoMember(2)] public int try_level;
    [ProtoMember(3)] public int buff;
}

[ProtoContract] public class Recv_Msg_C_PlayIceDungeon
{
    [ProtoMember(1)] public int ret;
    /// <summary>
    /// The ice and rank dungeon replies carry start_time and cnt instead of currency fields.
    /// </summary>
    [ProtoMember(2)] public long start_time;
    [ProtoMember(3)] public int cnt;
}

[ProtoContract] public class Send_Msg_C_PlayRandomDungeon
{
    [ProtoMember(1)] public int type;
    [ProtoMember(2)] public int mode_type;
    [ProtoMember(3)] public long gold;
    [ProtoMember(4)] public int key;
    /// <summary>
    /// The only start request that sends a gem amount, next to gold and key.
    /// </summary>
    [ProtoMember(5)] public int gem;
    [ProtoMember(6)] public int buff;
}

[ProtoContract] public class Recv_Msg_C_PlayRandomDungeon
{
    [ProtoMember(1)] public int ret;
    [ProtoMember(2)] public int key;
    [ProtoMember(3)] public long gold;
    [ProtoMember(4)] public int gem;
    /// <summary>
    /// An embedded message: it is null when the reply leaves tag 5 out, so check it before use.
    /// </summary>
    [ProtoMember(5)] public Default_DateContentsInfo date_contents;
    [ProtoMember(6)] public int mode_type;
}

[ProtoContract] public class Send_Msg_C_PlayRankDungeon
{
    [ProtoMember(1)] public int try_level;
    [ProtoMember(2)] public int buff;
}

[ProtoContract] public class Recv_Msg_C_PlayRankDungeon
{
    [ProtoMember(1)] public int ret;
    [ProtoMember(2)] public long start_time;
    [ProtoMember(3)] public int cnt;
}

/// <summary>
/// Tags 1 to 13 match Send_Msg_C_IceDungeonResult and Send_Msg_C_BossDungeonResult field for field,
/// so the three encode identically apart from their message type.
/// </summary>
[ProtoContract] public class Send_Msg_C_NormalDungeonResult
{
    [ProtoMember(1)] public int progress_time;
    [ProtoMember(2)] public long exp;
    [ProtoMember(3)] public int gem;
    [ProtoMember(4)] public long gold;
    [ProtoMember(5)] public int key;
    [ProtoMember(6)] public int herb;
    [ProtoMember(7)] public int shard;
    [ProtoMember(8)] public int item_cnt;
    [ProtoMember(9)] public int try_level;
    /// <summary>
    /// Under protobuf-net's default handling a false value is not written, so the receiver sees
    /// false whether it was set or left unset; zero numbers behave the same way.
    /// </summary>
    [ProtoMember(10)] public bool clear;
    [ProtoMember(11)] public int reason;
    [ProtoMember(12)] public int revive;
    [ProtoMember(13)] public List<Default_EquipmentInfo> equipment_list = new List<Default_EquipmentInfo>();
}

[ProtoContract] public class Recv_Msg_C_NormalDungeonResult
{
    [ProtoMember(1)] public int ret;
    /// <summary>
    /// Result replies use Default_EquipmentInfo, which carries item_id, main_attr_type and
    /// main_attr_value.
    /// </summary>
    [ProtoMember(2)] public List<Default_EquipmentInfo> equipment_list = new List<Default_EquipmentInfo>();
}

[ProtoContract] public class Send_Msg_C_IceDungeonResult
{
    [ProtoMember(1)] public int progress_time;
    [ProtoMember(2)] public long exp;
    [ProtoMember(3)] public int gem;
    [ProtoMember(4)] public long gold;
    [ProtoMember(5)] public int key;
    [ProtoMember(6)] public int herb;
    [ProtoMember(7)] public int shard;
    [ProtoMember(8)] public int item_cnt;
    [ProtoMember(9)] public int try_level;
    [ProtoMember(10)] public bool clear;
    [ProtoMember(11)] public int reason;
    [ProtoMember(12)] public int revive;
    [ProtoMember(13)] public List<Default_EquipmentInfo> equipment_list = new List<Default_EquipmentInfo>();
}

[ProtoContract] public class Recv_Msg_C_IceDungeonResult
{
    [ProtoMember(1)] public int ret;
    [ProtoMember(2)] public List<Default_EquipmentInfo> equipment_list = new List<Default_EquipmentInfo>();
}

[ProtoContract] public class Send_Msg_C_BossDungeonResult
{
    [ProtoMember(1)] public int progress_time;
    [ProtoMember(2)] public long exp;
    [ProtoMember(3)] public int gem;
    [ProtoMember(4)] public long gold;
    [ProtoMember(5)] public int key;
    [ProtoMember(6)] public int herb;
    [ProtoMember(7)] public int shard;
    [ProtoMember(8)] public int item_cnt;
    [ProtoMember(9)] public int try_level;
    [ProtoMember(10)] public bool clear;
    [ProtoMember(11)] public int reason;
    [ProtoMember(12)] public int revive;
    [ProtoMember(13)] public List<Default_EquipmentInfo> equipment_list = new List<Default_EquipmentInfo>();
}

[ProtoContract] public class Recv_Msg_C_BossDungeonResult
{
    [ProtoMember(1)] public int ret;
    [ProtoMember(2)] public List<Default_EquipmentInfo> equipment_list = new List<Default_EquipmentInfo>();
}

[ProtoContract] public class Send_Msg_C_LegendDungeonResult
{
    [ProtoMember(1)] public int progress_time;
    [ProtoMember(2)] public long exp;
    [ProtoMember(3)] public int gem;
    [ProtoMember(4)] public long gold;
    [ProtoMember(5)] public int key;
    [ProtoMember(6)] public int herb;
    [ProtoMember(7)] public int shard;
    [ProtoMember(8)] public int item_cnt;
    [ProtoMember(9)] public int try_level;
    /// <summary>
    /// wave takes tag 10 where the other results have clear, and this request has no revive field.
    /// </summary>
    [ProtoMember(10)] public int wave;
    [ProtoMember(11)] public int reason;
    [ProtoMember(12)] public List<Default_EquipmentInfo> equipment_list = new List<Default_EquipmentInfo>();
    /// <summary>
    /// Unlike the normal, ice and boss results, legend results also send materials.
    /// </summary>
    [ProtoMember(13)] public List<Default_MaterialInfo> materials = new List<Default_MaterialInfo>();
}

[ProtoContract] public class Recv_Msg_C_LegendDungeonResult
{
    [ProtoMember(1)] public int ret;
    [ProtoMember(2)] public List<Default_EquipmentInfo> equipment_list = new List<Default_EquipmentInfo>();
    [ProtoMember(3)] public List<Default_MaterialInfo> materials = new List<Default_MaterialInfo>();
}

[ProtoContract] public class Send_Msg_C_RankDungeonResult
{
    [ProtoMember(1)] public int progress_time;
    [ProtoMember(2)] public long exp;
    [ProtoMember(3)] public int gem;
    [ProtoMember(4)] public long gold;
    [ProtoMember(5)] public int key;
    [ProtoMember(6)] public int herb;
    [ProtoMember(7)] public int shard;
    /// <summary>
    /// legend_key at tag 8 pushes item_cnt and every later field one tag past the normal result's
    /// layout.
    /// </summary>
    [ProtoMember(8)] public int legend_key;
    [ProtoMember(9)] public int item_cnt;
    [ProtoMember(10)] public int try_level;
    [ProtoMember(11)] public bool clear;
    [ProtoMember(12)] public int reason;
    [ProtoMember(13)] public int revive;
    /// <summary>
    /// The rank request sends materials but no equipment_list, while its reply defines both.
    /// </summary>
    [ProtoMember(14)] public List<Default_MaterialInfo> materials = new List<Default_MaterialInfo>();
}

[ProtoContract] public class Recv_Msg_C_RankDungeonResult
{
    [ProtoMember(1)] public int ret;
    [ProtoMember(2)] public List<Default_EquipmentInfo> equipment_list = new List<Default_EquipmentInfo>();
    [ProtoMember(3)] public List<Default_MaterialInfo> materials = new List<Default_MaterialInfo>();
}

[ProtoContract] public class Send_Msg_C_RandomDungeonResult
{
    [ProtoMember(1)] public int progress_time;
    [ProtoMember(2)] public long exp;
    [ProtoMember(3)] public int gem;
    [ProtoMember(4)] public long gold;
    [ProtoMember(5)] public int key;
    [ProtoMember(6)] public int herb;
    [ProtoMember(7)] public int shard;
    /// <summary>
    /// No try_level, clear, reason or revive here; mode_type at tag 9 and params at tag 11 take
    /// their place.
    /// </summary>
    [ProtoMember(8)] public int legend_key;
    [ProtoMember(9)] public int mode_type;
    [ProtoMember(10)] public List<Default_MaterialInfo> materials = new List<Default_MaterialInfo>();
    /// <summary>
    /// The @ is needed because params is a C# keyword; the list is created empty so it is never
    /// null after construction.
    /// </summary>
    [ProtoMember(11)] public List<int> @params = new List<int>();
}

[ProtoContract] public class Recv_Msg_C_RandomDungeonResult
{
    [ProtoMember(1)] public int ret;
    [ProtoMember(2)] public List<Default_MaterialInfo> materials = new List<Default_MaterialInfo>();
}

[ProtoContract] public class Send_Msg_C_RandomBuff
{
    /// <summary>
    /// Only a gold amount is sent, and the reply holds ret alone.
    /// </summary>
    [ProtoMember(1)] public long gold;
}

[ProtoContract] public class Recv_Msg_C_RandomBuff
{
    [ProtoMember(1)] public int ret;
}

[ProtoContract] public class Send_Msg_C_Revive
{
    [ProtoMember(1)] public int type;
    [ProtoMember(2)] public int gem;
}

[ProtoContract] public class Recv_Msg_C_Revive
{
    [ProtoMember(1)] public int ret;
}

[ProtoContract] public class Send_Msg_C_EquipInfo
{
    /// <summary>
    /// The first eleven tags are int stat values; slot item ids follow at tags 12 to 19 as longs.
    /// </summary>
    [ProtoMember(1)] public int us_str;
    [ProtoMember(2)] public int us_dex;
    [ProtoMember(3)] public int us_int;
    [ProtoMember(4)] public int us_stm;
    [ProtoMember(5)] public int us_crit_chance_level;
    [ProtoMember(6)] public int us_crit_damage_level;
    [ProtoMember(7)] public int us_skill_crit_chance_level;
    [ProtoMember(8)] public int us_skill_damage_level;
    [ProtoMember(9)] public int us_health_up_level;
    [ProtoMember(10)] public int us_hand_damage;
    [ProtoMember(11)] public int us_damage_extinction;
    [ProtoMember(12)] public long weapon_id;
    [ProtoMember(13)] public long shield_id;
    [ProtoMember(14)] public long helm_id;
    [ProtoMember(15)] public long armor_id;
    [ProtoMember(16)] public long glove_id;
    [ProtoMember(17)] public long boots_id;
    [ProtoMember(18)] public long necklace_id;
    [ProtoMember(19)] public long costume_id;
    /// <summary>
    /// Three skill ids, then three groups of characteristic, selected_cnt and passive at tags 23 to
    /// 31, one group per numbered suffix.
    /// </summary>
    [ProtoMember(20)] public long skill_id_1;
    [ProtoMember(21)] public long skill_id_2;
    [ProtoMember(22)] public long skill_id_3;
    [ProtoMember(23)] public int characteristic_1;
    [ProtoMember(24)] public int selected_cnt_1;
    [ProtoMember(25)] public int passive_1;
    [ProtoMember(26)] public int characteristic_2;
    [ProtoMember(27)] public int selected_cnt_2;
    [ProtoMember(28)] public int passive_2;
    [ProtoMember(29)] public int characteristic_3;
    [ProtoMember(30)] public int selected_cnt_3;
    [ProtoMember(31)] public int passive_3;
}

[ProtoContract] public class Send_Msg_C_PlayInfo
{
    [ProtoMember(1)] public int attack;
    [ProtoMember(2)] public int defense;
    [ProtoMember(3)] public int health;
    [ProtoMember(4)] public int random_buff;
    [ProtoMember(5)] public int damage_per_sec;
    [ProtoMember(6)] public int damage_per_cnt;
    /// <summary>
    /// boss_health is a long while health is an int, so only boss values can go past the int range.
    /// </summary>
    [ProtoMember(7)] public long boss_health;
    [ProtoMember(8)] public int dungeon_type;
    [ProtoMember(9)] public int dungeon_level;
    [ProtoMember(10)] public int dungeon_wave;
    [ProtoMember(11)] public bool clear;
    /// <summary>
    /// These four bools are separate flags, and under protobuf-net's defaults each is written only
    /// when true.
    /// </summary>
    [ProtoMember(12)] public bool gold_buff;
    [ProtoMember(13)] public bool exp_buff;
    [ProtoMember(14)] public bool key_buff;
    [ProtoMember(15)] public bool speed_buff;
}

[ProtoContract] public class Send_Msg_C_Hack
{
    /// <summary>
    /// Four generic slots whose meaning depends on type; StageController.SendMomo takes arguments
    /// with the same names and types.
    /// </summary>
    [ProtoMember(1)] public int type;
    [ProtoMember(2)] public int value;
    [ProtoMember(3)] public float param1;
    [ProtoMember(4)] public float param2;
}
