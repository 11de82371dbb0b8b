/*
 * Declares protobuf-net contracts for purchases, ad rewards, the message repository, coupons and
 * account transfer. Several types embed shared Default_ contracts as single nested message fields.
 * These have no initializer, so they are null after deserialization unless the sender set them,
 * and readers must check for null. List fields, by contrast, are present after deserialization and
 * may be empty.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace MessageDef;

[ProtoContract] public class Send_Msg_C_PurchaseGem
{
    [ProtoMember(1)] public int sku;
    /// <summary>
    /// signature and receipt are strings that arrive as null when not set. msg_id is a long at tag
    /// 4.
    /// </summary>
    [ProtoMember(2)] public string signature;
    [ProtoMember(3)] public string receipt;
    [ProtoMember(4)] public long msg_id;
}

/// <summary>
/// sku at tag 2 repeats the request field's name at a different tag. random_gold and random_herb
/// are ints even though gold is a long.
/// </summary>
[ProtoContract] public class Recv_Msg_C_PurchaseGem
{
    [ProtoMember(1)] public int ret;
    [ProtoMember(2)] public int sku;
    [ProtoMember(3)] public long gold;
    [ProtoMember(4)] public int gem;
    [ProtoMember(5)] public int herb;
    [ProtoMember(6)] public int hunt_cnt;
    [ProtoMember(7)] public int random_gold;
    [ProtoMember(8)] public int random_herb;
    [ProtoMember(9)] public Default_TicketInfo ticket;
    [ProtoMember(10)] public Default_DateContentsInfo date_contents;
}

[ProtoContract] public class Send_Msg_C_PurchaseByMaterial
{
    [ProtoMember(1)] public int event_shop_index;
    [ProtoMember(2)] public int random_package_index;
    /// <summary>
    /// item and skill are nested messages; either one is null on the receiving side if it was left
    /// unset.
    /// </summary>
    [ProtoMember(3)] public Default_EquipmentInfo item;
    [ProtoMember(4)] public Default_SkillInfo skill;
}

/// <summary>
/// Each possible reward has its own field. A zero or null field is not written, so the encoded size
/// grows only with the fields that are set.
/// </summary>
[ProtoContract] public class Recv_Msg_C_PurchaseByMaterial
{
    [ProtoMember(1)] public int ret;
    [ProtoMember(2)] public int reward_type;
    [ProtoMember(3)] public long gold;
    [ProtoMember(4)] public int gem;
    [ProtoMember(5)] public int key;
    [ProtoMember(6)] public int herb;
    [ProtoMember(7)] public int shard;
    [ProtoMember(8)] public Default_EquipmentInfo item;
    [ProtoMember(9)] public Default_SkillInfo skill;
    [ProtoMember(10)] public Default_TicketInfo ticket;
    [ProtoMember(11)] public int random_package_index;
    [ProtoMember(12)] public Default_DateContentsInfo date_contents;
}

/// <summary>
/// value and value2 are plain ints at tags 2 and 3, followed by the currency amounts, with gold the
/// only long.
/// </summary>
[ProtoContract] public class Send_Msg_C_ADReward
{
    [ProtoMember(1)] public int ad_type;
    [ProtoMember(2)] public int value;
    [ProtoMember(3)] public int value2;
    [ProtoMember(4)] public int gem;
    [ProtoMember(5)] public long gold;
    [ProtoMember(6)] public int key;
    [ProtoMember(7)] public int herb;
}

[ProtoContract] public class Recv_Msg_C_ADReward
{
    [ProtoMember(1)] public int ret;
}

[ProtoContract] public class Send_Msg_C_GetRepository { }

[ProtoContract] public class Recv_Msg_C_GetRepository
{
    /// <summary>
    /// expire_time and id are longs, while attach_type and attach_value are ints. A null desc is
    /// not written.
    /// </summary>
    [ProtoContract] public class RepositoryMsgInfo
    {
        [ProtoMember(1)] public long id;
        [ProtoMember(2)] public string desc;
        [ProtoMember(3)] public int attach_type;
        [ProtoMember(4)] public int attach_value;
        [ProtoMember(5)] public long expire_time;
    }
    [ProtoMember(1)] public int ret;
    [ProtoMember(2)] public List<RepositoryMsgInfo> msg_list = new List<RepositoryMsgInfo>();
}

/// <summary>
/// id comes at tag 1, followed by five amounts at tags 2 to 6, with gold the only long.
/// </summary>
[ProtoContract] public class Send_Msg_C_DelMsg
{
    [ProtoMember(1)] public long id;
    [ProtoMember(2)] public int gem;
    [ProtoMember(3)] public long gold;
    [ProtoMember(4)] public int key;
    [ProtoMember(5)] public int herb;
    [ProtoMember(6)] public int shard;
}

[ProtoContract] public class Recv_Msg_C_DelMsg
{
    [ProtoMember(1)] public int ret;
    [ProtoMember(2)] public List<Default_MaterialInfo> materials = new List<Default_MaterialInfo>();
}

[ProtoContract] public class Send_Msg_C_CouponReward
{
    [ProtoMember(1)] public string coupon;
}

[ProtoContract] public class Recv_Msg_C_CouponReward
{
    [ProtoMember(1)] public int ret;
}

/// <summary>
/// player_id and machine_id are longs at tags 1 and 2 here but at tags 2 and 3 in
/// Recv_Msg_C_GetTransferAccount.
/// </summary>
[ProtoContract] public class Send_Msg_C_AddTransferAccount
{
    [ProtoMember(1)] public long player_id;
    [ProtoMember(2)] public long machine_id;
}

[ProtoContract] public class Recv_Msg_C_AddTransferAccount
{
    [ProtoMember(1)] public int ret;
    /// <summary>
    /// transfer_id is a long, the same type that Send_Msg_C_GetTransferAccount sends at tag 1.
    /// </summary>
    [ProtoMember(2)] public long transfer_id;
}

[ProtoContract] public class Send_Msg_C_GetTransferAccount
{
    [ProtoMember(1)] public long transfer_id;
}

[ProtoContract] public class Recv_Msg_C_GetTransferAccount
{
    [ProtoMember(1)] public int ret;
    [ProtoMember(2)] public long player_id;
    [ProtoMember(3)] public long machine_id;
}

/// <summary>
/// This type is empty and encodes to zero bytes.
/// </summary>
[ProtoContract] public class Recv_Msg_C_SetTransferAccount { }
