/*
 * Declares protobuf-net messages for inventory work: counts, making items and materials,
 * converting items to materials, revive, alchemy, touch, composition, extraction, selling, the
 * new, lock, equip and collection flags, attribute changes and chests. Most requests state their
 * own costs (gold, gem, shard, herb) and the items to delete, and replies return an int ret plus
 * any new item data. Several requests declare their own nested EquipmentInfo or DelItem instead of
 * the shared Default types, so tag layouts differ between request and reply.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace MessageDef;

/// <summary>
/// Trophy and inventory count requests send only a gem amount and get ret back.
/// </summary>
[ProtoContract] public class Send_Msg_C_TrophyCnt
{
    [ProtoMember(1)] public int gem;
}

[ProtoContract] public class Recv_Msg_C_TrophyCnt
{
    [ProtoMember(1)] public int ret;
}

[ProtoContract] public class Send_Msg_C_TrophyItems
{
    /// <summary>
    /// The request's entries have no item_id; the reply's EquipmentInfo puts item_id at tag 1, so
    /// every later field sits one tag higher there.
    /// </summary>
    [ProtoContract] public class EquipmentInfo
    {
        [ProtoMember(1)] public int index;
        [ProtoMember(2)] public int grade;
        [ProtoMember(3)] public byte[] main_attr;
        [ProtoMember(4)] public byte[] attr;
        [ProtoMember(5)] public byte[] legend_attr;
        [ProtoMember(6)] public int main_attr_type;
        [ProtoMember(7)] public float main_attr_value;
    }
    [ProtoMember(1)] public List<EquipmentInfo> equipment_list = new List<EquipmentInfo>();
}

[ProtoContract] public class Recv_Msg_C_TrophyItems
{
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

[ProtoContract] public class Send_Msg_C_MakeItem
{
    [ProtoMember(1)] public int script_index;
    [ProtoMember(2)] public int shard;
    [ProtoMember(3)] public int gem;
    [ProtoMember(4)] public long gold;
    /// <summary>
    /// add_item reuses Default_EquipmentInfo, while deletions come as two lists: items by id and
    /// materials by index and count.
    /// </summary>
    [ProtoMember(5)] public Default_EquipmentInfo add_item;
    [ProtoMember(6)] public List<Default_DelItem> del_items = new List<Default_DelItem>();
    [ProtoMember(7)] public List<Default_MaterialInfo> del_materials = new List<Default_MaterialInfo>();
}

[ProtoContract] public class Recv_Msg_C_MakeItem
{
    [ProtoMember(1)] public int ret;
    /// <summary>
    /// The reply returns add_item in the same shared shape; it is null if tag 2 is absent.
    /// </summary>
    [ProtoMember(2)] public Default_EquipmentInfo add_item;
}

[ProtoContract] public class Send_Msg_C_MakeMaterial
{
    [ProtoMember(1)] public int script_index;
    [ProtoMember(2)] public long gold;
    [ProtoMember(3)] public int gem;
    [ProtoMember(4)] public int shard;
    [ProtoMember(5)] public List<Default_DelItem> del_items = new List<Default_DelItem>();
    [ProtoMember(6)] public List<Default_MaterialInfo> del_materials = new List<Default_MaterialInfo>();
}

[ProtoContract] public class Recv_Msg_C_MakeMaterial
{
    [ProtoMember(1)] public int ret;
    [ProtoMember(2)] public int reward_type;
    [ProtoMember(3)] public int reward_value;
    [ProtoMember(4)] public List<Default_MaterialInfo> materials = new List<Default_MaterialInfo>();
}

[ProtoContract] public class Send_Msg_C_ChangeItemToToMaterial
{
    [ProtoContract] public class ItemInfo
    {
        [ProtoMember(1)] public long item_id;
        [ProtoMember(2)] public int index;
    }
    [ProtoMember(1)] public long gold;
    /// <summary>
    /// Each entry pairs an item_id with its index; only a gold amount accompanies the list.
    /// </summary>
    [ProtoMember(2)] public List<ItemInfo> items = new List<ItemInfo>();
}

[ProtoContract] public class Recv_Msg_C_ChangeItemToToMaterial
{
    [ProtoMember(1)] public int ret;
    [ProtoMember(2)] public List<Default_MaterialInfo> materials = new List<Default_MaterialInfo>();
}

[ProtoContract] public class Send_Msg_C_ItemRevive
{
    /// <summary>
    /// Holds two attribute sets: tags 8 to 12 for one and the cur_ fields, tags 13 to 17, for the
    /// other, each with its own byte arrays, type and value.
    /// </summary>
    [ProtoMember(1)] public int cost_type;
    [ProtoMember(2)] public int gem;
    [ProtoMember(3)] public int herb;
    [ProtoMember(4)] public int shard;
    [ProtoMember(5)] public long item_id;
    [ProtoMember(6)] public int index;
    [ProtoMember(7)] public int grade;
    [ProtoMember(8)] public byte[] main_attr;
    [ProtoMember(9)] public byte[] attr;
    [ProtoMember(10)] public byte[] legend_attr;
    [ProtoMember(11)] public int main_attr_type;
    [ProtoMember(12)] public float main_attr_value;
    [ProtoMember(13)] public byte[] cur_attr;
    [ProtoMember(14)] public byte[] cur_main_attr;
    [ProtoMember(15)] public byte[] cur_legend_attr;
    [ProtoMember(16)] public int cur_main_attr_type;
    [ProtoMember(17)] public float cur_main_attr_value;
    /// <summary>
    /// material is a single embedded Default_MaterialInfo, null unless set.
    /// </summary>
    [ProtoMember(18)] public Default_MaterialInfo material;
}

[ProtoContract] public class Recv_Msg_C_ItemRevive
{
    [ProtoMember(1)] public int ret;
    /// <summary>
    /// success is an int while battr is a bool; both sit beside the returned attribute arrays.
    /// </summary>
    [ProtoMember(2)] public int success;
    [ProtoMember(3)] public bool battr;
    [ProtoMember(4)] public byte[] main_attr;
    [ProtoMember(5)] public byte[] attr;
    [ProtoMember(6)] public byte[] legend_attr;
}

[ProtoContract] public class Send_Msg_C_ItemAlchemy
{
    /// <summary>
    /// Same shape as the trophy request's entry: no id, with index at tag 1.
    /// </summary>
    [ProtoContract] public class EquipmentInfo
    {
        [ProtoMember(1)] public int index;
        [ProtoMember(2)] public int grade;
        [ProtoMember(3)] public byte[] main_attr;
        [ProtoMember(4)] public byte[] attr;
        [ProtoMember(5)] public byte[] legend_attr;
        [ProtoMember(6)] public int main_attr_type;
        [ProtoMember(7)] public float main_attr_value;
    }
    [ProtoMember(1)] public int cost_type;
    [ProtoMember(2)] public int gem;
    [ProtoMember(3)] public int herb;
    [ProtoMember(4)] public int shard;
    [ProtoMember(5)] public long sacrifice_item_id;
    [ProtoMember(6)] public EquipmentInfo equipment_info;
}

[ProtoContract] public class Recv_Msg_C_ItemAlchemy
{
    [ProtoContract] public class EquipmentInfo
    {
        /// <summary>
        /// The id field here is named id, not item_id, though it still takes tag 1.
        /// </summary>
        [ProtoMember(1)] public long id;
        [ProtoMember(2)] public int index;
        [ProtoMember(3)] public int grade;
        [ProtoMember(4)] public byte[] main_attr;
        [ProtoMember(5)] public byte[] attr;
        [ProtoMember(6)] public byte[] legend_attr;
    }
    [ProtoMember(1)] public int ret;
    [ProtoMember(2)] public int success;
    [ProtoMember(3)] public EquipmentInfo equipment_info;
}

[ProtoContract] public class Send_Msg_C_ItemTouch
{
    [ProtoMember(1)] public int gem;
    [ProtoMember(2)] public long item_id;
    /// <summary>
    /// The legend attribute is sent both as bytes and as a typed pair at tags 4 and 5, and the main
    /// attribute likewise at tags 6 to 9.
    /// </summary>
    [ProtoMember(3)] public byte[] legend_attr;
    [ProtoMember(4)] public int legend_attr_type;
    [ProtoMember(5)] public float legend_attr_value;
    [ProtoMember(6)] public byte[] main_attr;
    [ProtoMember(7)] public byte[] attr;
    [ProtoMember(8)] public int main_attr_type;
    [ProtoMember(9)] public float main_attr_value;
    [ProtoMember(10)] public List<Default_MaterialInfo> materials = new List<Default_MaterialInfo>();
}

[ProtoContract] public class Recv_Msg_C_ItemTouch
{
    [ProtoMember(1)] public int ret;
    [ProtoMember(2)] public int success;
    /// <summary>
    /// Only the legend attribute comes back, not the main one.
    /// </summary>
    [ProtoMember(3)] public byte[] legend_attr;
}

[ProtoContract] public class Send_Msg_C_ItemComposition
{
    /// <summary>
    /// The same single long at tag 1 as Default_DelItem, so the two encode identically on the wire.
    /// </summary>
    [ProtoContract] public class DelItem
    {
        [ProtoMember(1)] public long id;
    }
    [ProtoMember(1)] public long gold;
    /// <summary>
    /// A list of floats; an empty list writes nothing.
    /// </summary>
    [ProtoMember(2)] public List<float> chance = new List<float>();
    [ProtoMember(3)] public List<DelItem> del_items = new List<DelItem>();
}

[ProtoContract] public class Recv_Msg_C_ItemComposition
{
    [ProtoMember(1)] public int ret;
}

[ProtoContract] public class Send_Msg_C_SkillComposition
{
    [ProtoContract] public class DelItem
    {
        [ProtoMember(1)] public long id;
    }
    [ProtoMember(1)] public long gold;
    /// <summary>
    /// skill_cnt is sent next to the deletion list, and no other skill data travels.
    /// </summary>
    [ProtoMember(2)] public int skill_cnt;
    [ProtoMember(3)] public List<DelItem> del_items = new List<DelItem>();
}

[ProtoContract] public class Send_Msg_C_ItemExtraction
{
    [ProtoContract] public class DelItem
    {
        [ProtoMember(1)] public long id;
    }
    [ProtoMember(1)] public int type;
    [ProtoMember(2)] public int gem;
    [ProtoMember(3)] public long gold;
    [ProtoMember(4)] public int shard;
    /// <summary>
    /// Extraction states its costs in gem, gold and shard, and the reply returns add_shard
    /// alongside ret.
    /// </summary>
    [ProtoMember(5)] public List<DelItem> del_items = new List<DelItem>();
}

[ProtoContract] public class Recv_Msg_C_ItemExtraction
{
    [ProtoMember(1)] public int ret;
    [ProtoMember(2)] public int add_shard;
}

[ProtoContract] public class Send_Msg_C_SellItems
{
    /// <summary>
    /// Each sold item is named by id and grade, and the gold total travels once for the whole list.
    /// </summary>
    [ProtoContract] public class SellInfo
    {
        [ProtoMember(1)] public long item_id;
        [ProtoMember(2)] public int grade;
    }
    [ProtoMember(1)] public long gold;
    [ProtoMember(2)] public List<SellInfo> items = new List<SellInfo>();
}

/// <summary>
/// A second sell request shape: instead of naming items, it sends category and grade flags plus a
/// list of grade and count pairs, with one item_id.
/// </summary>
[ProtoContract] public class Send_Msg_C_SellItems_3_0_39
{
    [ProtoContract] public class SellInfo
    {
        [ProtoMember(1)] public int grade;
        [ProtoMember(2)] public int cnt;
    }
    [ProtoMember(1)] public long gold;
    [ProtoMember(2)] public long item_id;
    /// <summary>
    /// Nine bool flags at tags 3 to 11; under protobuf-net's defaults only the true ones are
    /// written.
    /// </summary>
    [ProtoMember(3)] public bool weapon;
    [ProtoMember(4)] public bool sub;
    [ProtoMember(5)] public bool protectivegear;
    [ProtoMember(6)] public bool accessory;
    [ProtoMember(7)] public bool normal;
    [ProtoMember(8)] public bool magic;
    [ProtoMember(9)] public bool rare;
    [ProtoMember(10)] public bool ancient;
    [ProtoMember(11)] public bool legend;
    [ProtoMember(12)] public List<SellInfo> sell_list = new List<SellInfo>();
}

[ProtoContract] public class Recv_Msg_C_SellItems
{
    [ProtoMember(1)] public int ret;
}

[ProtoContract] public class Send_Msg_C_SellSkills
{
    [ProtoMember(1)] public long gold;
    /// <summary>
    /// Skills are named by id only, as a list of longs.
    /// </summary>
    [ProtoMember(2)] public List<long> skills = new List<long>();
}

[ProtoContract] public class Send_Msg_C_SetNew
{
    [ProtoMember(1)] public int tab;
}

[ProtoContract] public class Recv_Msg_C_SetNew
{
    [ProtoMember(1)] public int ret;
}

[ProtoContract] public class Send_Msg_C_SetLock
{
    [ProtoMember(1)] public long item_id;
    /// <summary>
    /// item_lock carries the new state; false is the default and is not written.
    /// </summary>
    [ProtoMember(2)] public bool item_lock;
}

[ProtoContract] public class Recv_Msg_C_SetLock
{
    [ProtoMember(1)] public int ret;
}

[ProtoContract] public class Send_Msg_C_SetEquip
{
    [ProtoMember(1)] public long item_id;
    [ProtoMember(2)] public int pos;
    /// <summary>
    /// The main attribute pair travels with pos, the same typed pair used in Default_EquipmentInfo.
    /// </summary>
    [ProtoMember(3)] public int main_attr_type;
    [ProtoMember(4)] public float main_attr_value;
}

[ProtoContract] public class Recv_Msg_C_SetEquip
{
    [ProtoMember(1)] public int ret;
}

[ProtoContract] public class Send_Msg_C_SetCollectionItem
{
    [ProtoMember(1)] public long item_id;
    [ProtoMember(2)] public int collection;
}

[ProtoContract] public class Recv_Msg_C_SetCollectionItem
{
    [ProtoMember(1)] public int ret;
    /// <summary>
    /// The reply repeats item_id and collection in their own fields, next to ret.
    /// </summary>
    [ProtoMember(2)] public long item_id;
    [ProtoMember(3)] public int collection;
}

[ProtoContract] public class Send_Msg_C_InventoryCnt
{
    [ProtoMember(1)] public int gem;
}

[ProtoContract] public class Recv_Msg_C_InventoryCnt
{
    [ProtoMember(1)] public int ret;
}

[ProtoContract] public class Send_Msg_C_ChangeAttr
{
    [ProtoMember(1)] public int type;
    [ProtoMember(2)] public int grade;
    [ProtoMember(3)] public int hold_cnt;
    [ProtoMember(4)] public int gem;
    [ProtoMember(5)] public long gold;
    [ProtoMember(6)] public int herb;
    [ProtoMember(7)] public long sacrifice_item_id;
    [ProtoMember(8)] public long change_item_id;
    /// <summary>
    /// change_item_attr is raw bytes, and the sacrificed and changed items are separate long ids.
    /// </summary>
    [ProtoMember(9)] public byte[] change_item_attr;
    /// <summary>
    /// material is null unless set, like the one in Send_Msg_C_ItemRevive.
    /// </summary>
    [ProtoMember(10)] public Default_MaterialInfo material;
}

[ProtoContract] public class Recv_Msg_C_ChangeAttr
{
    [ProtoMember(1)] public int ret;
}

[ProtoContract] public class Send_Msg_C_OpenChest
{
    [ProtoContract] public class EquipmentInfo
    {
        [ProtoMember(1)] public int index;
        [ProtoMember(2)] public int grade;
        [ProtoMember(3)] public byte[] main_attr;
        [ProtoMember(4)] public byte[] attr;
        [ProtoMember(5)] public byte[] legend_attr;
        [ProtoMember(6)] public int main_attr_type;
        [ProtoMember(7)] public float main_attr_value;
    }
    [ProtoContract] public class SkillInfo
    {
        /// <summary>
        /// Only an index here; skill_info stays null when no skill is sent and is then left out.
        /// </summary>
        [ProtoMember(1)] public int index;
    }
    [ProtoMember(1)] public int type;
    [ProtoMember(2)] public List<EquipmentInfo> equipment_list = new List<EquipmentInfo>();
    [ProtoMember(3)] public SkillInfo skill_info;
}

[ProtoContract] public class Recv_Msg_C_OpenChest
{
    [ProtoMember(1)] public int ret;
    /// <summary>
    /// A list of longs rather than one id, and the reply holds nothing else that ties each id to an
    /// entry sent.
    /// </summary>
    [ProtoMember(2)] public List<long> item_id = new List<long>();
}
