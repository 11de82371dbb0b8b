/*
 * Shared protobuf-net records that other messages embed: date counters, item deletions, equipment,
 * materials, skills and tickets.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace MessageDef;

[ProtoContract] public class Default_DateContentsInfo
{
    [ProtoMember(1)] public int type;
    [ProtoMember(2)] public int count;
    [ProtoMember(3)] public long last_time;
}

[ProtoContract] public class Default_DelItem
{
    [ProtoMember(1)] public long id;
}

[ProtoContract] public class Default_EquipmentInfo
{
    [ProtoMember(1)] public long item_id;
    [ProtoMember(2)] public int index;
    [ProtoMember(3)] public int grade;
    /// <summary>
    /// main_attr, attr and legend_attr stay opaque byte arrays; only the main attribute also
    /// travels typed, as main_attr_type and main_attr_value.
    /// </summary>
    [ProtoMember(4)] public byte[] main_attr;
    [ProtoMember(5)] public byte[] attr;
    [ProtoMember(6)] public byte[] legend_attr;
    [ProtoMember(7)] public int main_attr_type;
    [ProtoMember(8)] public float main_attr_value;
}

[ProtoContract] public class Default_MaterialInfo
{
    [ProtoMember(1)] public int index;
    [ProtoMember(2)] public int count;
}

[ProtoContract] public class Default_SkillInfo
{
    [ProtoMember(1)] public long item_id;
    [ProtoMember(2)] public int index;
    [ProtoMember(3)] public int level;
}

[ProtoContract] public class Default_TicketInfo
{
    [ProtoMember(1)] public int type;
    [ProtoMember(2)] public long start_time;
    [ProtoMember(3)] public long expire_time;
}
