// Stands in for the game's servers: the one player's state kept in memory and the answer to every
// request the client sends. Requests carry the client's own currency totals; results carry gains.
using System;
using System.Collections.Generic;
using System.Linq;
using MessageDef;

namespace GameServer
{
    public class Item
    {
        public long Id;
        public int Index, Grade, Collection, Level = 1;
        public bool New, Lock, Skill;
        public List<int> EquipSet = new List<int>();
        public byte[] Main = Empty, Attr = Empty, Legend = Empty;
        public static byte[] Empty => new byte[] { 0 };
    }

    public class Game
    {
        // Starting inventory: equipment/material ids from Resources/Scripts/ItemInfo (category = id / 10000),
        // skills from SkillInfo.
        public static readonly int[] StartItems = { 10001, 10002, 200001, 300001, 700001 };
        public static readonly int[] StartSkills = { 1, 2 };
        public static readonly int[] StartMaterials = { 900001, 5 };
        public const int PageSize = 20, BasicMaterial = 900001;
        public static readonly string[] Coupons = { "WELCOME" };

        public long PlayerId, MachineId, SessionId, Exp;
        // Heartbeats heard from the client (eMI_C_KeepAlive, unanswered).
        public int KeepAlives;
        public string Nickname = "";
        public int Level = 1, InvenCnt = 50, TrophyCnt = 5, HuntLevel, BossLevel, IceLevel, HuntCnt, NoAds;
        public int EquipSetNo, ClassSet, StatSet, AttendanceDay, RegularDay, RandomCnt, IceCnt, RankCnt;
        public int RegularRewardDay;
        public long AttendanceTime, RegularTime, RandomTime, IceTime, RankTime;
        public Dictionary<string, long> Money = new Dictionary<string, long> { { "gold", 5000 }, { "gem", 300 }, { "key", 5 }, { "herb", 10 }, { "shard", 0 }, { "legend_key", 0 } };
        public List<Item> Items = new List<Item>();
        public Dictionary<int, int> Materials = new Dictionary<int, int>();
        public Dictionary<int, Recv_Msg_C_GetUpgradeStats.UpgradeStatInfo> Stats = new Dictionary<int, Recv_Msg_C_GetUpgradeStats.UpgradeStatInfo>();
        public Dictionary<int, Recv_Msg_C_GetCharacteristics.CharacteristicInfo> Classes = new Dictionary<int, Recv_Msg_C_GetCharacteristics.CharacteristicInfo>();
        public List<Default_TicketInfo> Tickets = new List<Default_TicketInfo>();
        public List<Default_DateContentsInfo> DateContents = new List<Default_DateContentsInfo>();
        public List<Recv_Msg_C_GetRepository.RepositoryMsgInfo> Mail = new List<Recv_Msg_C_GetRepository.RepositoryMsgInfo>();
        public HashSet<string> UsedCoupons = new HashSet<string>();
        public Dictionary<long, long[]> Transfers = new Dictionary<long, long[]>();
        // Other players standing in town: GetTownPlayers lists their ids, GetOtherPlayerInfo/State answer for them.
        public List<Recv_Msg_C_GetOtherPlayerInfo> TownPlayers = new List<Recv_Msg_C_GetOtherPlayerInfo>();
        // This week's rank dungeon condition: boss 501 of MonsterInfo, no restrictions.
        public Recv_Msg_C_GetRankDungeonCondition RankCondition = new Recv_Msg_C_GetRankDungeonCondition { seq = 1, condition_id = 1, boss_index = 501, start_time = Now - 86400, end_time = Now + 6 * 86400 };
        private long nextId = 1000;
        private int itemPage;
        private readonly Random random = new Random();

        public Game()
        {
            foreach (int index in StartItems)
                Items.Add(new Item { Id = ++nextId, Index = index, New = true, Main = DefaultAttr(index) });
            foreach (int index in StartSkills)
                Items.Add(new Item { Id = ++nextId, Index = index, New = true, Skill = true });
            for (int i = 0; i < StartMaterials.Length; i += 2)
                Materials[StartMaterials[i]] = StartMaterials[i + 1];
            Mail.Add(new Recv_Msg_C_GetRepository.RepositoryMsgInfo { id = ++nextId, desc = "Welcome", attach_type = 1, attach_value = 100, expire_time = Now + 7 * 86400 });
        }

        public static long Now => DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        private int Gem => (int)Money["gem"];
        private long Gold => Money["gold"];

        public void Handle(Server server, Session s, object msg)
        {
            // Currency fields of a request are the client's balances (0 = not sent); of a result, gains.
            bool result = msg.GetType().Name.EndsWith("DungeonResult");
            foreach (var f in msg.GetType().GetFields())
            {
                if (!Money.ContainsKey(f.Name))
                    continue;
                long v = Convert.ToInt64(f.GetValue(msg));
                if (result)
                    Money[f.Name] += v;
                else if (v != 0)
                    Money[f.Name] = v;
            }
            object reply = Answer(server, s, msg);
            if (result)
                LevelUp();
            if (reply != null)
                s.Send(reply);
        }

        private object Answer(Server server, Session s, object msg)
        {
            switch (msg)
            {
                // Loading sequence.
                case Send_Msg_C_Login m:
                    if (m.player_id != 0)
                        PlayerId = m.player_id;
                    else if (PlayerId == 0)
                        PlayerId = 100000 + random.Next(900000);
                    MachineId = m.machine_id != 0 ? m.machine_id : MachineId != 0 ? MachineId : random.Next(1, int.MaxValue);
                    SessionId = random.Next(1, int.MaxValue);
                    itemPage = 0;
                    return new Recv_Msg_C_Login { player_id = PlayerId, machine_id = MachineId, session_id = SessionId, server_time = Now };
                case Send_Msg_C_RestoreSession m:
                    return new Recv_Msg_C_RestoreSession { ret = m.player_id == PlayerId && m.session_id == SessionId ? 0 : 1 };
                case Send_eMI_C_KeepAlive _:
                    KeepAlives++;
                    return null;
                case Send_Msg_C_GetPlayerInfo _:
                    return PlayerInfo();
                case Send_Msg_C_GetUpgradeStats _:
                    Stat(StatSet);
                    Recv_Msg_C_GetUpgradeStats us = new Recv_Msg_C_GetUpgradeStats();
                    us.upgradeStats.AddRange(Stats.Values);
                    return us;
                case Send_Msg_C_GetItems _:
                    List<Item> equips = Items.FindAll(x => !x.Skill);
                    Recv_Msg_C_GetItems items = new Recv_Msg_C_GetItems { end = (itemPage + 1) * PageSize >= equips.Count };
                    items.equipment_list.AddRange(equips.Skip(itemPage * PageSize).Take(PageSize).Select(x => new Recv_Msg_C_GetItems.EquipmentInfo
                    {
                        id = x.Id, index = x.Index, item_new = x.New, item_lock = x.Lock, collection = x.Collection,
                        equip_set = x.EquipSet.ToList(), grade = x.Grade, main_attr = x.Main, attr = x.Attr, legend_attr = x.Legend
                    }));
                    itemPage = items.end ? 0 : itemPage + 1;
                    return items;
                case Send_Msg_C_GetMaterials _:
                    Recv_Msg_C_GetMaterials mats = new Recv_Msg_C_GetMaterials { end = true };
                    mats.materials.AddRange(Materials.Select(x => new Default_MaterialInfo { index = x.Key, count = x.Value }));
                    return mats;
                case Send_Msg_C_GetSkills _:
                    Recv_Msg_C_GetSkills skills = new Recv_Msg_C_GetSkills { end = true };
                    skills.skill_list.AddRange(Items.FindAll(x => x.Skill).Select(x => new Recv_Msg_C_GetSkills.SkillInfo
                    {
                        id = x.Id, index = x.Index, item_new = x.New, item_lock = x.Lock, equip_set = x.EquipSet.ToList(), level = x.Level
                    }));
                    return skills;
                case Send_Msg_C_GetCharacteristics _:
                    Recv_Msg_C_GetCharacteristics cs = new Recv_Msg_C_GetCharacteristics();
                    cs.characteristics.AddRange(Classes.Values);
                    s.Send(cs);
                    // The client has no request for the last two loading steps: they follow unasked.
                    s.Send(GetTickets());
                    return GetDateContents();
                case Send_Msg_C_GetTickets _:
                    return GetTickets();
                case Send_Msg_C_GetDateContents _:
                    return GetDateContents();
                case Send_Msg_C_UpdatePlayerInfo _:
                    if (Kst(RegularTime) != Kst(Now))
                    {
                        RegularTime = Now;
                        RegularDay++;
                    }
                    return new Recv_Msg_C_UpdatePlayerInfo { regularly_attendance_time = RegularTime, regularly_attendance_day = RegularDay };

                // Game modes and results.
                case Send_Msg_C_PlayHuntMode _:
                    return new Recv_Msg_C_PlayHuntMode();
                // Entry costs as the panels check them; the replies carry the totals after paying.
                case Send_Msg_C_PlayBossMode m:
                    // 5 keys a run; the ad run (type 2) is free.
                    if (m.type != 2) Pay("key", 5);
                    return new Recv_Msg_C_PlayBossMode { key = (int)Money["key"], gold = Gold };
                case Send_Msg_C_PlayLegendMode m:
                    // Steps 1..6: 20 keys and 250,000 gold; the secret room (step 7): 5 legend keys.
                    if (m.try_level == 7) Pay("legend_key", 5);
                    else { Pay("key", 20); Pay("gold", 250000); }
                    return new Recv_Msg_C_PlayLegendMode { key = (int)Money["key"], gold = Gold, legend_key = (int)Money["legend_key"] };
                // Daily counts start again each day (KST), as the client's IsOverDay counts days.
                case Send_Msg_C_PlayIceDungeon _:
                    if (Kst(IceTime) != Kst(Now)) IceCnt = 0;
                    IceTime = Now;
                    return new Recv_Msg_C_PlayIceDungeon { start_time = IceTime, cnt = ++IceCnt };
                case Send_Msg_C_PlayRankDungeon _:
                    if (Kst(RankTime) != Kst(Now)) RankCnt = 0;
                    RankTime = Now;
                    return new Recv_Msg_C_PlayRankDungeon { start_time = RankTime, cnt = ++RankCnt };
                case Send_Msg_C_PlayRandomDungeon m:
                    Recv_Msg_C_PlayRandomDungeon rd = new Recv_Msg_C_PlayRandomDungeon { mode_type = m.mode_type };
                    if (m.type == 2)
                    {
                        // The chosen mode for 1,000 gems, three times a day (date contents type 5); no cool time.
                        Pay("gem", 1000);
                        rd.date_contents = CountToday(5);
                    }
                    else
                    {
                        // A random mode for 250,000 gold and 20 keys, then 5 hours of cool time from random_dungeon_time.
                        Pay("gold", 250000);
                        Pay("key", 20);
                        RandomTime = Now;
                        RandomCnt++;
                    }
                    rd.key = (int)Money["key"];
                    rd.gold = Gold;
                    rd.gem = Gem;
                    return rd;
                case Send_Msg_C_NormalDungeonResult m:
                    Exp += m.exp;
                    if (m.clear) HuntLevel = Math.Max(HuntLevel, m.try_level);
                    Recv_Msg_C_NormalDungeonResult nr = new Recv_Msg_C_NormalDungeonResult();
                    nr.equipment_list.AddRange(m.equipment_list.Select(AddItem));
                    return nr;
                case Send_Msg_C_BossDungeonResult m:
                    Exp += m.exp;
                    if (m.clear) BossLevel = Math.Max(BossLevel, m.try_level);
                    Recv_Msg_C_BossDungeonResult br = new Recv_Msg_C_BossDungeonResult();
                    br.equipment_list.AddRange(m.equipment_list.Select(AddItem));
                    return br;
                case Send_Msg_C_IceDungeonResult m:
                    Exp += m.exp;
                    if (m.clear) IceLevel = Math.Max(IceLevel, m.try_level);
                    Recv_Msg_C_IceDungeonResult ir = new Recv_Msg_C_IceDungeonResult();
                    ir.equipment_list.AddRange(m.equipment_list.Select(AddItem));
                    return ir;
                case Send_Msg_C_LegendDungeonResult m:
                    Exp += m.exp;
                    Recv_Msg_C_LegendDungeonResult lr = new Recv_Msg_C_LegendDungeonResult();
                    lr.equipment_list.AddRange(m.equipment_list.Select(AddItem));
                    lr.materials.AddRange(AddMaterials(m.materials, 1));
                    return lr;
                case Send_Msg_C_RankDungeonResult m:
                    Exp += m.exp;
                    Recv_Msg_C_RankDungeonResult rr = new Recv_Msg_C_RankDungeonResult();
                    rr.materials.AddRange(AddMaterials(m.materials, 1));
                    return rr;
                case Send_Msg_C_RandomDungeonResult m:
                    Exp += m.exp;
                    Recv_Msg_C_RandomDungeonResult dr = new Recv_Msg_C_RandomDungeonResult();
                    dr.materials.AddRange(AddMaterials(m.materials, 1));
                    return dr;
                case Send_Msg_C_TrophyCnt _:
                    TrophyCnt++;
                    return new Recv_Msg_C_TrophyCnt();
                case Send_Msg_C_TrophyItems m:
                    Recv_Msg_C_TrophyItems tr = new Recv_Msg_C_TrophyItems();
                    foreach (var e in m.equipment_list)
                    {
                        Item it = NewItem(e.index, e.grade, e.main_attr, e.attr, e.legend_attr);
                        tr.equipment_list.Add(new Recv_Msg_C_TrophyItems.EquipmentInfo { item_id = it.Id, index = it.Index, grade = it.Grade, main_attr = it.Main, attr = it.Attr, legend_attr = it.Legend });
                    }
                    return tr;
                case Send_Msg_C_RandomBuff _:
                    return new Recv_Msg_C_RandomBuff();
                case Send_Msg_C_Revive _:
                    return new Recv_Msg_C_Revive();

                // Items.
                case Send_Msg_C_OpenChest m:
                    Recv_Msg_C_OpenChest oc = new Recv_Msg_C_OpenChest();
                    foreach (var e in m.equipment_list)
                        oc.item_id.Add(e.index == 0 ? 0 : NewItem(e.index, e.grade, e.main_attr, e.attr, e.legend_attr).Id);
                    if (m.skill_info != null)
                        oc.item_id.Add(NewSkill(m.skill_info.index, 1).Id);
                    return oc;
                case Send_Msg_C_MakeItem m:
                    RemoveItems(m.del_items.Select(x => x.id));
                    AddMaterials(m.del_materials, -1);
                    return new Recv_Msg_C_MakeItem { add_item = m.add_item == null ? new Default_EquipmentInfo { main_attr = Item.Empty, attr = Item.Empty, legend_attr = Item.Empty } : AddItem(m.add_item) };
                case Send_Msg_C_MakeMaterial m:
                    // Weapons to material (script 1) give the weapon's own material, 900000 + its index (GetWeaponMaterial).
                    Item melted = m.script_index == 1 && m.del_items.Count > 0 ? Find(m.del_items[0].id) : null;
                    RemoveItems(m.del_items.Select(x => x.id));
                    AddMaterials(m.del_materials, -1);
                    Recv_Msg_C_MakeMaterial mm = new Recv_Msg_C_MakeMaterial();
                    mm.materials.AddRange(AddMaterials(new[] { new Default_MaterialInfo { index = melted != null ? 900000 + melted.Index : BasicMaterial, count = Math.Max(1, m.del_items.Count) } }, 1));
                    return mm;
                case Send_Msg_C_ChangeItemToToMaterial m:
                    RemoveItems(m.items.Select(x => x.item_id));
                    Recv_Msg_C_ChangeItemToToMaterial cm = new Recv_Msg_C_ChangeItemToToMaterial();
                    // The request carries the gold before the cost of 100000 an item; each item becomes one of its
                    // own material, index + 900000 (ItemDetailPanel.OnClickToMaterialBtn's cost and limit check).
                    Pay("gold", 100000L * m.items.Count);
                    cm.materials.AddRange(AddMaterials(m.items.Select(x => new Default_MaterialInfo { index = x.index + 900000, count = 1 }), 1));
                    return cm;
                case Send_Msg_C_ItemRevive m:
                    if (m.material != null) AddMaterials(new[] { m.material }, -1);
                    Item rv = Find(m.item_id);
                    bool battr = m.attr != null && m.attr.Length > 1;
                    if (rv != null)
                    {
                        rv.Main = Blob(m.main_attr);
                        rv.Legend = Blob(m.legend_attr);
                        if (battr) rv.Attr = Blob(m.attr);
                    }
                    return new Recv_Msg_C_ItemRevive { success = 1, battr = battr, main_attr = Blob(m.main_attr), attr = Blob(m.attr), legend_attr = Blob(m.legend_attr) };
                case Send_Msg_C_ItemAlchemy m:
                    RemoveItems(new[] { m.sacrifice_item_id });
                    var ae = m.equipment_info ?? new Send_Msg_C_ItemAlchemy.EquipmentInfo();
                    Item al = NewItem(ae.index, ae.grade, ae.main_attr, ae.attr, ae.legend_attr);
                    return new Recv_Msg_C_ItemAlchemy
                    {
                        success = 1,
                        equipment_info = new Recv_Msg_C_ItemAlchemy.EquipmentInfo { id = al.Id, index = al.Index, grade = al.Grade, main_attr = al.Main, attr = al.Attr, legend_attr = al.Legend }
                    };
                case Send_Msg_C_ItemTouch m:
                    AddMaterials(m.materials, -1);
                    Item touched = Find(m.item_id);
                    if (touched != null) touched.Legend = Blob(m.legend_attr);
                    return new Recv_Msg_C_ItemTouch { success = 1, legend_attr = Blob(m.legend_attr) };
                case Send_Msg_C_ItemComposition m:
                    RemoveItems(m.del_items.Select(x => x.id));
                    return new Recv_Msg_C_ItemComposition();
                case Send_Msg_C_SkillComposition m:
                    RemoveItems(m.del_items.Select(x => x.id));
                    return null;
                case Send_Msg_C_ItemExtraction m:
                    int shard = RemoveItems(m.del_items.Select(x => x.id));
                    Money["shard"] += shard;
                    return new Recv_Msg_C_ItemExtraction { add_shard = shard };
                // Sales: the request carries the gold before the sale; the price is the client's (SellPrice, 50,000 a skill).
                case Send_Msg_C_SellItems m:
                    Sell(Items.FindAll(x => m.items.Any(i => i.item_id == x.Id)));
                    return new Recv_Msg_C_SellItems();
                case Send_Msg_C_SellItems_3_0_39 m:
                    if (m.item_id != 0)
                        Sell(Items.FindAll(x => x.Id == m.item_id));
                    else
                        Sell(Items.FindAll(x => !x.Skill && !x.Lock && x.EquipSet.All(p => p == 0) && SellGrade(m, x.Grade) && SellCategory(m, x.Index / 10000)));
                    return new Recv_Msg_C_SellItems();
                case Send_Msg_C_SellSkills m:
                    Money["gold"] += 50000L * RemoveItems(m.skills);
                    return null;
                case Send_Msg_C_SetNew _:
                    Items.ForEach(x => x.New = false);
                    return new Recv_Msg_C_SetNew();
                case Send_Msg_C_SetLock m:
                    Item locked = Find(m.item_id);
                    if (locked != null) locked.Lock = m.item_lock;
                    return new Recv_Msg_C_SetLock();
                case Send_Msg_C_SetEquip m:
                    Item eq = Find(m.item_id);
                    if (eq != null)
                    {
                        foreach (Item other in Items.Where(x => x.Skill == eq.Skill && m.pos != 0 && Slot(x) == m.pos))
                            other.EquipSet[EquipSetNo] = 0;
                        Slot(eq);
                        eq.EquipSet[EquipSetNo] = m.pos;
                    }
                    return new Recv_Msg_C_SetEquip();
                case Send_Msg_C_SetCollectionItem m:
                    Item col = Find(m.item_id);
                    if (col != null) col.Collection = m.collection;
                    return new Recv_Msg_C_SetCollectionItem { item_id = m.item_id, collection = m.collection };
                case Send_Msg_C_InventoryCnt _:
                    // The request carries the gems before the cost, InventoryPanel.OnClickCapacityBtn's price.
                    Pay("gem", 200 * (InvenCnt < 100 ? 1 : (InvenCnt - 100) / 10 + 1));
                    InvenCnt += 10;
                    return new Recv_Msg_C_InventoryCnt();
                case Send_Msg_C_SetEquipSet m:
                    EquipSetNo = m.equip_set;
                    return null;
                case Send_Msg_C_SetClassSet m:
                    ClassSet = m.class_set;
                    return null;
                case Send_Msg_C_SetStatSet m:
                    StatSet = m.stat_set;
                    return null;

                // Stats, characteristics, skills.
                case Send_Msg_C_UpgradeStats m:
                    var st = Stat(StatSet);
                    // Levels bought (with currencies) are kept in set 0, where the client reads them.
                    if (m.type == 18 && (m.gold != 0 || m.gem != 0))
                        Stat(0).main_stat_level += m.cnt;
                    else if (m.type == 148 && (m.gold != 0 || m.gem != 0))
                        Stat(0).us_special_stat_level += m.cnt;
                    else
                        AddStat(st, m.type, m.cnt);
                    return new Recv_Msg_C_UpgradeStats();
                case Send_Msg_C_MainStatRedistribution _:
                    var ms = Stat(StatSet);
                    ms.redistribution = 1;
                    ms.us_str = ms.us_dex = ms.us_int = ms.us_stm = 0;
                    return new Recv_Msg_C_MainStatRedistribution();
                case Send_Msg_C_MainStatRedistributionConfirm m:
                    var mc = Stat(StatSet);
                    mc.redistribution = 0;
                    mc.us_str = m.str;
                    mc.us_dex = m.dex;
                    mc.us_int = m.@int;
                    mc.us_stm = m.stm;
                    return new Recv_Msg_C_MainStatRedistributionConfirm();
                case Send_Msg_C_SpecialStatRedistribution _:
                    var ss = Stat(StatSet);
                    ss.us_special_stat_redistribution = 1;
                    ss.us_hand_damage = ss.us_damage_extinction = 0;
                    return new Recv_Msg_C_SpecialStatRedistribution();
                case Send_Msg_C_SpecialStatRedistributionConfirm m:
                    var sc = Stat(StatSet);
                    sc.us_special_stat_redistribution = 0;
                    sc.us_hand_damage = m.hand_damage;
                    sc.us_damage_extinction = m.damage_extinction;
                    return new Recv_Msg_C_SpecialStatRedistributionConfirm();
                case Send_Msg_C_ChangeAttr m:
                    RemoveItems(new[] { m.sacrifice_item_id });
                    if (m.material != null) AddMaterials(new[] { m.material }, -1);
                    Item ca = Find(m.change_item_id);
                    if (ca != null) ca.Attr = Blob(m.change_item_attr);
                    return new Recv_Msg_C_ChangeAttr();
                case Send_Msg_C_AddCharacteristic m:
                    Class(m.characteristic);
                    return new Recv_Msg_C_AddCharacteristic { characteristic = m.characteristic };
                case Send_Msg_C_SetCharacteristic m:
                    // The change done: tier and exp move to the new characteristic, the old one is released.
                    var from = Class(m.characteristic);
                    var to = Class(m.new_characteristic);
                    to.tier = from.tier;
                    to.exp = from.exp;
                    Classes.Remove(m.characteristic);
                    return new Recv_Msg_C_SetCharacteristic();
                case Send_Msg_C_ChangeCharacteristic m:
                    // The request carries the gems before the cost, CharacteristicPanel's 1000.
                    Pay("gem", 1000);
                    if (Classes.ContainsKey(m.characteristic))
                        Classes[m.characteristic].change++;
                    return new Recv_Msg_C_ChangeCharacteristic { gem = Gem };
                case Send_Msg_C_UpgradeCharacteristic m:
                    var uc = Class(m.characteristic);
                    if (m.tier_up)
                    {
                        uc.tier = Math.Min(5, uc.tier + 1);
                        uc.exp = 0;
                    }
                    else
                        uc.exp = m.exp;
                    return new Recv_Msg_C_UpgradeCharacteristic { characteristic = m.characteristic, tier_up = m.tier_up, success = true, tier = uc.tier };
                case Send_Msg_C_SelectPassive m:
                    var sp = Class(m.characteristic);
                    // Passives are kept per class set, as CharacterSlot's groups.
                    sp.selected_cnt[ClassSet] = m.selected_cnt;
                    sp.passive[ClassSet] = m.passive;
                    return new Recv_Msg_C_SelectPassive();
                case Send_Msg_C_ResetPassive m:
                    var rp = Class(m.characteristic);
                    rp.passive[ClassSet] = rp.selected_cnt[ClassSet] = 0;
                    return new Recv_Msg_C_ResetPassive();
                case Send_Msg_C_UpgradeSkill m:
                    RemoveItems(new[] { m.sacrifice_skill_id });
                    Item sk = Find(m.skill_id);
                    if (sk != null) sk.Level++;
                    return new Recv_Msg_C_UpgradeSkill { success = true };

                // Account, shop, mail, ranks.
                case Send_Msg_C_CheckNickname m:
                    return new Recv_Msg_C_CheckNickname { ret = string.IsNullOrEmpty(m.nickname) ? 1 : 0 };
                case Send_Msg_C_ChangeNickname m:
                    // The request carries the gems before the cost: the first name is free, a change costs NicknamePanel's 3,000.
                    if (Nickname.Length > 0)
                        Money["gem"] -= 3000;
                    Nickname = m.nickname ?? "";
                    return new Recv_Msg_C_ChangeNickname { nickname = Nickname, gem = Gem };
                case Send_Msg_C_PurchaseGem m:
                    Recv_Msg_C_PurchaseGem pg = new Recv_Msg_C_PurchaseGem { sku = m.sku };
                    string gemShop;
                    var product = GemShop.TryGetValue(m.sku, out gemShop) ? Table("CashShopInfo").Find(x => x["itemtype"] == gemShop) : null;
                    if (product != null && product["pricetype"] == "cash")
                    {
                        // Bought gems (and their bonus) wait in the repository as a gem mail (attach type 1).
                        Mail.Add(new Recv_Msg_C_GetRepository.RepositoryMsgInfo { id = ++nextId, desc = product["namekey"], attach_type = 1, attach_value = int.Parse(product["amount"]) + int.Parse(product["bonus"]), expire_time = Now + 30 * 86400 });
                    }
                    else if (product != null)
                    {
                        // Gems for gold or herbs, priced and sized by the CashShopInfo row of that item type.
                        int amount = int.Parse(product["amount"]);
                        if (m.sku >= 11) amount = random.Next(1, amount + 1);
                        Pay("gem", int.Parse(product["price"]));
                        Money[product["rewardtype"]] += amount;
                        if (m.sku == 11) pg.random_gold = amount;
                        if (m.sku == 12) pg.random_herb = amount;
                    }
                    if (m.sku == 1) NoAds = 1;
                    if (m.sku == 10) HuntCnt++;
                    if (m.sku == 9 || m.sku == 15)
                        Tickets.Add(pg.ticket = new Default_TicketInfo { type = m.sku == 9 ? 1 : 2, start_time = Now, expire_time = Now + 30 * 86400 });
                    pg.gold = Gold;
                    pg.gem = Gem;
                    pg.herb = (int)Money["herb"];
                    pg.hunt_cnt = HuntCnt;
                    return pg;
                case Send_Msg_C_PurchaseByMaterial m:
                    Recv_Msg_C_PurchaseByMaterial pm = new Recv_Msg_C_PurchaseByMaterial { random_package_index = m.random_package_index };
                    // The EventShopInfo row prices the purchase (a material) and names the reward.
                    var es = Table("EventShopInfo").Find(x => x["id"] == m.event_shop_index.ToString());
                    if (es != null)
                    {
                        AddMaterials(new[] { new Default_MaterialInfo { index = int.Parse(es["pricetype"]), count = int.Parse(es["price"]) } }, -1);
                        pm.reward_type = RewardTypes[es["rewardtype"]];
                        if (Money.ContainsKey(es["rewardtype"]))
                            Money[es["rewardtype"]] += int.Parse(es["amount"]);
                        else if (pm.reward_type == 33 || pm.reward_type == 34)
                            Tickets.Add(pm.ticket = new Default_TicketInfo { type = pm.reward_type == 34 ? 1 : 2, start_time = Now, expire_time = Now + int.Parse(es["amount"]) * 86400 });
                    }
                    if (m.item != null)
                    {
                        if (es == null) pm.reward_type = 4;
                        pm.item = AddItem(m.item);
                    }
                    else if (m.skill != null)
                    {
                        if (es == null) pm.reward_type = 14;
                        pm.skill = new Default_SkillInfo { item_id = NewSkill(m.skill.index, Math.Max(1, m.skill.level)).Id, index = m.skill.index, level = Math.Max(1, m.skill.level) };
                    }
                    pm.gold = Gold;
                    pm.gem = Gem;
                    pm.key = (int)Money["key"];
                    pm.herb = (int)Money["herb"];
                    pm.shard = (int)Money["shard"];
                    return pm;
                case Send_Msg_C_ADReward m:
                    // Attendance (10): value is the day claimed; regular attendance (11): value2 is the reward day claimed.
                    if (m.ad_type == 10)
                    {
                        AttendanceDay = m.value;
                        AttendanceTime = Now;
                    }
                    if (m.ad_type == 11)
                        RegularRewardDay = m.value2;
                    return new Recv_Msg_C_ADReward();
                case Send_Msg_C_GetRepository _:
                    Mail.RemoveAll(x => x.expire_time < Now);
                    Recv_Msg_C_GetRepository rep = new Recv_Msg_C_GetRepository();
                    rep.msg_list.AddRange(Mail);
                    return rep;
                case Send_Msg_C_DelMsg m:
                    var mail = Mail.Find(x => x.id == m.id);
                    Mail.Remove(mail);
                    Recv_Msg_C_DelMsg del = new Recv_Msg_C_DelMsg();
                    // The request carries the balances before the attachment. RewardItemPanel's types: 0-3 and 16
                    // currencies, 31 and 32 the materials 900002 and 900003.
                    string money = mail == null ? null : new[] { "gold", "gem", "key", "herb" }.ElementAtOrDefault(mail.attach_type) ?? (mail.attach_type == 16 ? "shard" : null);
                    if (money != null)
                        Money[money] += mail.attach_value;
                    if (mail != null && (mail.attach_type == 31 || mail.attach_type == 32))
                        del.materials.AddRange(AddMaterials(new[] { new Default_MaterialInfo { index = mail.attach_type == 31 ? 900002 : 900003, count = mail.attach_value } }, 1));
                    return del;
                case Send_Msg_C_CouponReward m:
                    string code = (m.coupon ?? "").Trim().ToUpperInvariant();
                    if (!Coupons.Contains(code))
                        return new Recv_Msg_C_CouponReward { ret = 1 };
                    if (!UsedCoupons.Add(code))
                        return new Recv_Msg_C_CouponReward { ret = 1037 };
                    Money["gem"] += 100;
                    s.Send(new Recv_Msg_C_CouponReward());
                    return new Recv_Msg_C_UpdateMoney { gold = Gold, gem = Gem, key = (int)Money["key"], herb = (int)Money["herb"] };
                case Send_Msg_C_AddTransferAccount m:
                    long transfer = random.Next(100000000, 999999999);
                    Transfers[transfer] = new[] { m.player_id, m.machine_id };
                    return new Recv_Msg_C_AddTransferAccount { transfer_id = transfer };
                case Send_Msg_C_GetTransferAccount m:
                    long[] account;
                    if (!Transfers.TryGetValue(m.transfer_id, out account))
                        return new Recv_Msg_C_GetTransferAccount { ret = 1 };
                    return new Recv_Msg_C_GetTransferAccount { player_id = account[0], machine_id = account[1] };
                case Send_Msg_C_GetRankList m:
                    Recv_Msg_C_GetRankList rl = new Recv_Msg_C_GetRankList { type = m.type, my_info = new Recv_Msg_C_GetRankList.MyRankInfo { rank = 1, dungeon_level = HuntLevel } };
                    rl.level_list.Add(new Recv_Msg_C_GetRankList.LevelInfo { player_id = PlayerId, name = Nickname, level = Level, exp = Exp });
                    // Dungeon tabs: normal (2, 6 weekly), ice (9, 10 weekly).
                    rl.normal_dungeon_list.Add(new Recv_Msg_C_GetRankList.NormalDungeonInfo { player_id = PlayerId, name = Nickname, level = Level, dungeon_level = m.type >= 9 ? IceLevel : HuntLevel });
                    // Item tabs: staff/sword/bow (types 3..5 = weapon categories 1..3), any weapon (7), the equipped weapon (8).
                    Item best = Items.Where(x => !x.Skill && x.Index / 10000 >= 1 && x.Index / 10000 <= 3 && (m.type < 3 || m.type > 5 || x.Index / 10000 == m.type - 2) && (m.type != 8 || Slot(x) != 0))
                        .OrderByDescending(x => x.Grade).FirstOrDefault();
                    if (best != null)
                        rl.item_list.Add(new Recv_Msg_C_GetRankList.ItemInfo { player_id = PlayerId, name = Nickname, level = Level, item_id = best.Id, item_index = best.Index, grade = best.Grade,
                            main_attr_type = best.Main.Length >= 7 ? BitConverter.ToInt16(best.Main, 1) : 0, main_attr_value = best.Main.Length >= 7 ? BitConverter.ToSingle(best.Main, 3) : 0 });
                    return rl;
                case Send_Msg_C_GetRankDungeonCondition _:
                    return RankCondition;
                case Send_Msg_C_AddRankDungeonCondition m:
                    // A GM's new weekly condition (chat "/condition") replaces the current one from now on.
                    RankCondition = new Recv_Msg_C_GetRankDungeonCondition
                    {
                        seq = RankCondition.seq + 1, condition_id = RankCondition.condition_id + 1, start_time = Now, end_time = Now + 7 * 86400,
                        boss_index = m.boss_index, boss_attack_elem = m.boss_attack_elem, boss_attack_elem_immune = m.boss_attack_elem_immune, boss_rage_hp_rate = m.boss_rage_hp_rate,
                        boss_skill_index = m.boss_skill_index, boss_crowd_controll_immune = m.boss_crowd_controll_immune,
                        restriction_item_index = m.restriction_item_index, restriction_skill_index = m.restriction_skill_index
                    };
                    return null;
                case Send_Msg_C_GetTownPlayers _:
                    Recv_Msg_C_GetTownPlayers town = new Recv_Msg_C_GetTownPlayers();
                    town.players.AddRange(TownPlayers.Select(x => x.id));
                    return town;
                case Send_Msg_C_GetOtherPlayerInfo m when TownPlayers.Exists(x => x.id == m.id):
                    return TownPlayers.Find(x => x.id == m.id);
                case Send_Msg_C_GetOtherPlayerState m when TownPlayers.Exists(x => x.id == m.id):
                    Recv_Msg_C_GetOtherPlayerInfo neighbour = TownPlayers.Find(x => x.id == m.id);
                    return new Recv_Msg_C_GetOtherPlayerState { id = m.id, level = neighbour.level };
                case Send_Msg_C_GetOtherPlayerInfo m:
                    Recv_Msg_C_GetOtherPlayerInfo op = new Recv_Msg_C_GetOtherPlayerInfo { ret = m.id == PlayerId ? 0 : 1, id = m.id, nickname = Nickname, level = Level };
                    op.items.AddRange(Items.Where(x => !x.Skill && Slot(x) != 0).Select(x => x.Index));
                    return op;
                case Send_Msg_C_GetOtherPlayerState m:
                    return new Recv_Msg_C_GetOtherPlayerState { ret = m.id == PlayerId ? 0 : 1, id = m.id, level = Level, hunt_level = HuntLevel, boss_level = BossLevel };

                // Chat, on either port: notices (type 1) come on the game port and go to all its clients.
                case Send_Msg_C_LoginForChat _:
                    s.ChatLogin = true;
                    return new Recv_Msg_C_LoginForChat();
                case Send_Msg_C_EnterChatChannel m:
                    s.Channel = m.channel_id;
                    return new Recv_Msg_C_EnterChatChannel();
                case Send_Msg_C_LeaveChatChannel _:
                    s.Channel = 0;
                    return new Recv_Msg_C_LeaveChatChannel();
                case Send_Msg_C_NewChatMessage m:
                    server.Broadcast(new Recv_Msg_B_NewChatMessage { name = m.name, level = m.level, rank = m.rank, channel = s.Channel, message_type = m.message_type, message = m.message ?? "", item = m.item }, s.Chat, s.Chat ? s.Channel : 0);
                    return null;
                case Send_Msg_C_ChatMessage m:
                    server.Broadcast(new Recv_Msg_B_ChatMessage { message_type = m.message_type, message = m.message ?? "", item = m.item }, s.Chat, s.Chat ? s.Channel : 0);
                    return null;
                case Send_Msg_C_MiniGame m:
                    Recv_Msg_B_NewChatMessage dice = new Recv_Msg_B_NewChatMessage { name = m.name, level = Level, channel = s.Channel, message_type = 10, message = "" };
                    dice.@params.AddRange(new[] { random.Next(1, Math.Max(1, m.param) + 1), m.param });
                    s.Send(new Recv_Msg_C_MiniGame());
                    server.Broadcast(dice, true, s.Channel);
                    return null;
            }
            // Keep-alive and reports (EquipInfo, PlayInfo, Hack, AddRankDungeonCondition, raid) get no reply.
            return null;
        }

        private Recv_Msg_C_GetPlayerInfo PlayerInfo()
        {
            return new Recv_Msg_C_GetPlayerInfo
            {
                nickname = Nickname, first_nickname = Nickname.Length > 0 ? 1 : 0, level = Level, exp = Exp, gold = Gold, gem = Gem,
                key = (int)Money["key"], herb = (int)Money["herb"], shard = (int)Money["shard"], legend_key = (int)Money["legend_key"],
                inven_cnt = InvenCnt, trophy_cnt = TrophyCnt, boss_mode_level = BossLevel, hunt_mode_level = HuntLevel, noads = NoAds, hunt_cnt = HuntCnt,
                attendance_time = AttendanceTime, attendance_day = AttendanceDay, regularly_attendance_time = RegularTime, regularly_attendance_day = RegularDay, regularly_attendance_reward_day = RegularRewardDay,
                random_dungeon_time = RandomTime, random_dungeon_cnt = RandomCnt, equip_set = EquipSetNo, class_set = ClassSet, stat_set = StatSet,
                ice_dungeon_time = IceTime, ice_dungeon_cnt = IceCnt, ice_dungeon_level = IceLevel, rank_dungeon_time = RankTime, rank_dungeon_cnt = RankCnt
            };
        }

        private Recv_Msg_C_GetTickets GetTickets()
        {
            Recv_Msg_C_GetTickets r = new Recv_Msg_C_GetTickets();
            r.tickets.AddRange(Tickets);
            return r;
        }

        private Recv_Msg_C_GetDateContents GetDateContents()
        {
            Recv_Msg_C_GetDateContents r = new Recv_Msg_C_GetDateContents();
            r.date_contents.AddRange(DateContents);
            return r;
        }

        // Item types of the gem products by sku (GameDataTables' cashshop_itemtype names).
        private static readonly Dictionary<int, string> GemShop = new Dictionary<int, string>
        {
            { 2, "gemtogold" }, { 5, "gemtoherb" }, { 11, "gemtorandomgold" }, { 12, "gemtorandomherb" }, { 3, "gem3000" }, { 4, "gem10000" }, { 6, "gem1000" }, { 8, "gem30000" }
        };

        // The reward types of the shop tables as the client numbers them (GameDataTables' cashshop_rewardtype names).
        private static readonly Dictionary<string, int> RewardTypes = new Dictionary<string, int>
        {
            { "gold", 0 }, { "gem", 1 }, { "key", 2 }, { "herb", 3 }, { "shard", 16 }, { "weaponbox", 4 }, { "protectivegearbox", 8 }, { "skillbox", 14 },
            { "costumebox", 15 }, { "item", 29 }, { "trophybox", 30 }, { "ticketnoadsbuff", 33 }, { "ticketspeedup", 34 }, { "halloweenbox", 35 },
            { "christmasbox", 36 }, { "herobox", 37 }, { "eventtrophybox", 38 }
        };

        // A table of the game's data, Resources/Scripts/NAME.txt (a header row, then base64 CSV rows): rows by column name.
        public static List<Dictionary<string, string>> Table(string name)
        {
            string folder = Environment.GetEnvironmentVariable("UNITY_RESOURCES_PATH");
            foreach (string start in new[] { System.IO.Directory.GetCurrentDirectory(), AppDomain.CurrentDomain.BaseDirectory })
                for (var d = new System.IO.DirectoryInfo(start); string.IsNullOrEmpty(folder) && d != null; d = d.Parent)
                    if (System.IO.Directory.Exists(System.IO.Path.Combine(d.FullName, "Assembly-CSharp", "Resources")))
                        folder = System.IO.Path.Combine(d.FullName, "Assembly-CSharp", "Resources");
            string[] lines = System.IO.File.ReadAllLines(System.IO.Path.Combine(folder, "Scripts", name + ".txt")).Where(x => x.Trim().Length > 0).ToArray();
            string[] head = lines[0].Split(',');
            return lines.Skip(1).Select(x => System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(x.Trim())).Split(','))
                .Select(f => head.Select((h, i) => new { h, v = i < f.Length ? f[i] : "" }).ToDictionary(x => x.h, x => x.v)).ToList();
        }

        // The level the experience reaches: ExpTable gives the total exp that ends each level (as ResultPanel counts).
        private void LevelUp()
        {
            Dictionary<string, long> ends = Table("ExpTable").ToDictionary(x => x["level"], x => long.Parse(x["exp"]));
            long end;
            while (Level < 650 && ends.TryGetValue(Level.ToString(), out end) && end <= Exp)
                Level++;
        }

        private void Pay(string money, long cost)
        {
            Money[money] = Math.Max(0, Money[money] - cost);
        }

        // One more use today of a date content (the count starts again on a new KST day).
        private Default_DateContentsInfo CountToday(int type)
        {
            Default_DateContentsInfo d = DateContents.Find(x => x.type == type);
            if (d == null)
                DateContents.Add(d = new Default_DateContentsInfo { type = type });
            if (Kst(d.last_time) != Kst(Now))
                d.count = 0;
            d.count++;
            d.last_time = Now;
            return d;
        }

        private static string Kst(long unix)
        {
            return DateTimeOffset.FromUnixTimeSeconds(unix).ToOffset(TimeSpan.FromHours(9)).ToString("yyyyMMdd");
        }

        // A starting item's main attribute as the client's ItemInventory.GetDefaultAttr gives it:
        // weapons (category 1-3) kind 1 = 50, the others kind 10 = 30 (count byte, Int16 kind, Single value).
        private static byte[] DefaultAttr(int index)
        {
            bool weapon = index / 10000 <= 3;
            return new byte[] { 1 }.Concat(BitConverter.GetBytes((short)(weapon ? 1 : 10))).Concat(BitConverter.GetBytes(weapon ? 50f : 30f)).ToArray();
        }

        private static byte[] Blob(byte[] b)
        {
            return b == null || b.Length == 0 ? Item.Empty : b;
        }

        // What an item sells for, as the client's EquipmentItem.Power counts it: ItemInfo's power times 3 to the grade.
        private void Sell(List<Item> sold)
        {
            Dictionary<string, string> power = Table("ItemInfo").ToDictionary(r => r["id"], r => r["power"]);
            string p;
            Money["gold"] += sold.Sum(x => power.TryGetValue(x.Index.ToString(), out p) && p.Length > 0 ? (long)(int.Parse(p) * Math.Pow(3, x.Grade)) : 0);
            RemoveItems(sold.Select(x => x.Id));
        }

        private Item Find(long id)
        {
            return Items.Find(x => x.Id == id);
        }

        private Item NewItem(int index, int grade, byte[] main, byte[] attr, byte[] legend)
        {
            Item it = new Item { Id = ++nextId, Index = index, Grade = grade, New = true, Main = Blob(main), Attr = Blob(attr), Legend = Blob(legend) };
            Items.Add(it);
            return it;
        }

        private Item NewSkill(int index, int level)
        {
            Item it = new Item { Id = ++nextId, Index = index, Level = level, New = true, Skill = true };
            Items.Add(it);
            return it;
        }

        private Default_EquipmentInfo AddItem(Default_EquipmentInfo e)
        {
            Item it = NewItem(e.index, e.grade, e.main_attr, e.attr, e.legend_attr);
            return new Default_EquipmentInfo { item_id = it.Id, index = it.Index, grade = it.Grade, main_attr = it.Main, attr = it.Attr, legend_attr = it.Legend, main_attr_type = e.main_attr_type, main_attr_value = e.main_attr_value };
        }

        private int RemoveItems(IEnumerable<long> ids)
        {
            HashSet<long> set = new HashSet<long>(ids);
            return Items.RemoveAll(x => set.Contains(x.Id));
        }

        private List<Default_MaterialInfo> AddMaterials(IEnumerable<Default_MaterialInfo> list, int sign)
        {
            List<Default_MaterialInfo> done = new List<Default_MaterialInfo>();
            foreach (var m in list)
            {
                int count;
                Materials.TryGetValue(m.index, out count);
                Materials[m.index] = Math.Max(0, count + sign * m.count);
                done.Add(new Default_MaterialInfo { index = m.index, count = m.count });
            }
            return done;
        }

        // Equip position of an item in the current equip set (the list grows as needed).
        private int Slot(Item x)
        {
            while (x.EquipSet.Count <= EquipSetNo)
                x.EquipSet.Add(0);
            return x.EquipSet[EquipSetNo];
        }

        private static bool SellGrade(Send_Msg_C_SellItems_3_0_39 m, int grade)
        {
            return new[] { m.normal, m.magic, m.rare, m.ancient, m.legend }.ElementAtOrDefault(grade);
        }

        private static bool SellCategory(Send_Msg_C_SellItems_3_0_39 m, int category)
        {
            return category <= 3 ? m.weapon : category <= 23 ? m.sub : category <= 60 ? m.protectivegear : category == 70 && m.accessory;
        }

        private Recv_Msg_C_GetUpgradeStats.UpgradeStatInfo Stat(int set)
        {
            if (!Stats.ContainsKey(set))
                Stats[set] = new Recv_Msg_C_GetUpgradeStats.UpgradeStatInfo { set = set };
            return Stats[set];
        }

        // Stat slot numbers as StatUpgradePanel uses them.
        private static void AddStat(Recv_Msg_C_GetUpgradeStats.UpgradeStatInfo s, int type, int cnt)
        {
            switch (type)
            {
                case 18: s.us_str += cnt; break;
                case 19: s.us_dex += cnt; break;
                case 20: s.us_int += cnt; break;
                case 21: s.us_stm += cnt; break;
                case 3: s.us_critical_chance += cnt; break;
                case 4: s.us_critical_damage += cnt; break;
                case 41: s.us_skill_critical_chance += cnt; break;
                case 6: s.us_skill_damage += cnt; break;
                case 44: s.us_hp_up += cnt; break;
                case 148: s.us_hand_damage += cnt; break;
                case 149: s.us_damage_extinction += cnt; break;
            }
        }

        private static Recv_Msg_C_GetCharacteristics.CharacteristicInfo NewClass(int index)
        {
            Recv_Msg_C_GetCharacteristics.CharacteristicInfo c = new Recv_Msg_C_GetCharacteristics.CharacteristicInfo { index = index };
            c.selected_cnt.AddRange(new int[6]);
            c.passive.AddRange(new int[6]);
            return c;
        }

        // Characteristics 1..7 exist; others are answered but not kept.
        private Recv_Msg_C_GetCharacteristics.CharacteristicInfo Class(int index)
        {
            if (index < 1 || index > 7)
                return NewClass(index);
            if (!Classes.ContainsKey(index))
                Classes[index] = NewClass(index);
            return Classes[index];
        }
    }
}
