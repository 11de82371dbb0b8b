/*
 * Declares protobuf-net request and response contracts for currency updates and for changes to
 * stats, characteristics, passives, skills and nickname. Many Send types carry gem, gold and herb
 * amounts beside their target fields, and most Recv types return only an int ret at tag 1. Fields
 * are matched on the wire by tag number, so the two halves of a pair can use one name at different
 * tags without conflict, as characteristic does at tag 1 in Send_Msg_C_AddCharacteristic and at
 * tag 2 in Recv_Msg_C_AddCharacteristic.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace MessageDef;

/// <summary>
/// gold, gem, key and herb use the same types as in Recv_Msg_C_GetPlayerInfo (a long gold and ints
/// for the rest) but sit at tags 2 to 5 instead of 6 to 9. Values therefore copy across by name,
/// not by tag.
/// </summary>
[ProtoContract] public class Recv_Msg_C_UpdateMoney
{
    [ProtoMember(1)] public int ret;
    [ProtoMember(2)] public long gold;
    [ProtoMember(3)] public int gem;
    [ProtoMember(4)] public int key;
    [ProtoMember(5)] public int herb;
}

[ProtoContract] public class Send_Msg_C_SetStatSet
{
    [ProtoMember(1)] public int stat_set;
}

[ProtoContract] public class Send_Msg_C_SetClassSet
{
    [ProtoMember(1)] public int class_set;
}

[ProtoContract] public class Send_Msg_C_SetEquipSet
{
    [ProtoMember(1)] public int equip_set;
}

/// <summary>
/// gold is the only long here. A zero cnt or amount is not written and reads back as zero.
/// </summary>
[ProtoContract] public class Send_Msg_C_UpgradeStats
{
    [ProtoMember(1)] public int type;
    [ProtoMember(2)] public int cnt;
    [ProtoMember(3)] public int gem;
    [ProtoMember(4)] public long gold;
    [ProtoMember(5)] public int herb;
}

[ProtoContract] public class Recv_Msg_C_UpgradeStats
{
    [ProtoMember(1)] public int ret;
}

[ProtoContract] public class Send_Msg_C_MainStatRedistribution
{
    [ProtoMember(1)] public int gem;
}

[ProtoContract] public class Recv_Msg_C_MainStatRedistribution
{
    [ProtoMember(1)] public int ret;
}

/// <summary>
/// The four values at tags 1 to 4 follow the same str, dex, int, stm order as us_str to us_stm,
/// which sit at tags 6 to 9 in Recv_Msg_C_GetUpgradeStats.UpgradeStatInfo.
/// </summary>
[ProtoContract] public class Send_Msg_C_MainStatRedistributionConfirm
{
    [ProtoMember(1)] public int str;
    [ProtoMember(2)] public int dex;
    [ProtoMember(3)] public int @int;
    [ProtoMember(4)] public int stm;
}

[ProtoContract] public class Recv_Msg_C_MainStatRedistributionConfirm
{
    [ProtoMember(1)] public int ret;
}

[ProtoContract] public class Send_Msg_C_SpecialStatRedistribution
{
    [ProtoMember(1)] public int gem;
}

[ProtoContract] public class Recv_Msg_C_SpecialStatRedistribution
{
    [ProtoMember(1)] public int ret;
}

/// <summary>
/// These fields share names with us_hand_damage and us_damage_extinction, which are tags 10 and 11
/// of UpgradeStatInfo; here they are tags 1 and 2.
/// </summary>
[ProtoContract] public class Send_Msg_C_SpecialStatRedistributionConfirm
{
    [ProtoMember(1)] public int hand_damage;
    [ProtoMember(2)] public int damage_extinction;
}

[ProtoContract] public class Recv_Msg_C_SpecialStatRedistributionConfirm
{
    [ProtoMember(1)] public int ret;
}

[ProtoContract] public class Send_Msg_C_AddCharacteristic
{
    [ProtoMember(1)] public int characteristic;
    [ProtoMember(2)] public int gem;
}

[ProtoContract] public class Recv_Msg_C_AddCharacteristic
{
    [ProtoMember(1)] public int ret;
    [ProtoMember(2)] public int characteristic;
}

[ProtoContract] public class Send_Msg_C_SetCharacteristic
{
    [ProtoMember(1)] public int characteristic;
    [ProtoMember(2)] public int new_characteristic;
}

[ProtoContract] public class Recv_Msg_C_SetCharacteristic
{
    [ProtoMember(1)] public int ret;
}

[ProtoContract] public class Send_Msg_C_ChangeCharacteristic
{
    [ProtoMember(1)] public int characteristic;
    [ProtoMember(2)] public int gem;
}

[ProtoContract] public class Recv_Msg_C_ChangeCharacteristic
{
    [ProtoMember(1)] public int ret;
    [ProtoMember(2)] public int gem;
}

[ProtoContract] public class Send_Msg_C_UpgradeCharacteristic
{
    [ProtoMember(1)] public int characteristic;
    [ProtoMember(2)] public int tier;
    [ProtoMember(3)] public int exp;
    /// <summary>
    /// A false tier_up is not written. The response sends back its own tier_up at tag 3 and a
    /// separate success flag at tag 4.
    /// </summary>
    [ProtoMember(4)] public bool tier_up;
    [ProtoMember(5)] public long gold;
    [ProtoMember(6)] public int herb;
}

[ProtoContract] public class Recv_Msg_C_UpgradeCharacteristic
{
    [ProtoMember(1)] public int ret;
    [ProtoMember(2)] public int characteristic;
    [ProtoMember(3)] public bool tier_up;
    [ProtoMember(4)] public bool success;
    [ProtoMember(5)] public int tier;
}

[ProtoContract] public class Send_Msg_C_SelectPassive
{
    [ProtoMember(1)] public int characteristic;
    [ProtoMember(2)] public int selected_cnt;
    [ProtoMember(3)] public int passive;
}

[ProtoContract] public class Recv_Msg_C_SelectPassive
{
    [ProtoMember(1)] public int ret;
}

[ProtoContract] public class Send_Msg_C_ResetPassive
{
    [ProtoMember(1)] public int characteristic;
    [ProtoMember(2)] public int gem;
}

[ProtoContract] public class Recv_Msg_C_ResetPassive
{
    [ProtoMember(1)] public int ret;
}

/// <summary>
/// skill_id and sacrifice_skill_id are longs, the same width as SkillInfo.id in
/// Recv_Msg_C_GetSkills. A zero sacrifice_skill_id is not written and reads back as zero.
/// </summary>
[ProtoContract] public class Send_Msg_C_UpgradeSkill
{
    [ProtoMember(1)] public int type;
    [ProtoMember(2)] public long skill_id;
    [ProtoMember(3)] public long sacrifice_skill_id;
    [ProtoMember(4)] public int gem;
    [ProtoMember(5)] public long gold;
    [ProtoMember(6)] public int herb;
}

[ProtoContract] public class Recv_Msg_C_UpgradeSkill
{
    [ProtoMember(1)] public int ret;
    [ProtoMember(2)] public bool success;
}

[ProtoContract] public class Send_Msg_C_CheckNickname
{
    /// <summary>
    /// protobuf-net writes strings as length-prefixed UTF-8. A null nickname is not written and
    /// arrives as null, while an empty string is written with length 0 and arrives as empty.
    /// </summary>
    [ProtoMember(1)] public string nickname;
}

[ProtoContract] public class Recv_Msg_C_CheckNickname
{
    [ProtoMember(1)] public int ret;
}

[ProtoContract] public class Send_Msg_C_ChangeNickname
{
    [ProtoMember(1)] public string nickname;
    [ProtoMember(2)] public int gem;
}

/// <summary>
/// The response carries both nickname and gem, at tags 2 and 3, after ret.
/// </summary>
[ProtoContract] public class Recv_Msg_C_ChangeNickname
{
    [ProtoMember(1)] public int ret;
    [ProtoMember(2)] public string nickname;
    [ProtoMember(3)] public int gem;
}
