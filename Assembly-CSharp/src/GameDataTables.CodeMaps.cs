/*
 * Provides fixed lookup data for GameDataTables: a map from prefixed type names to integer codes,
 * two 236-slot arrays of localization keys indexed by attribute code, a few small float tables,
 * effect name arrays, and many empty collections that are filled later. Field initializers run
 * before the private constructor body, so NameToCode and both key arrays already exist when the
 * constructor calls FillKeyTable twice. FillKeyTable blanks every slot to an empty string and then
 * writes each listed key at its code, so an attribute code from NameToCode can index the arrays
 * directly. For example, attr_type_firedamage is 22, and AttrLocalizationKeys[22] is
 * "#ATTR_FIREDAMAGE".
 */
using System.Collections.Generic;

public partial class GameDataTables
{
    /// <summary>
    /// Codes are numbered separately under each prefix, so the same number recurs across prefixes
    /// (1 is used by collision, damage and buff types alike), and a code means nothing without its
    /// prefix. Zero is a real code for projectile_bufftype_none, projectile_effectpos_myself and
    /// cashshop_rewardtype_gold, so 0 cannot mark a missing entry. Keys must stay unique, because
    /// the collection initializer calls Add, which throws ArgumentException on a duplicate key
    /// while the instance is being constructed. Entries need not be in numeric order;
    /// attr_type_expup (51) sits after 78.
    /// </summary>
    private Dictionary<string, int> NameToCode = new Dictionary<string, int>
    {
        { "projectile_collisiontype_normal", 1 },
        { "projectile_collisiontype_pierce", 2 },
        { "projectile_collisiontype_ignore", 3 },
        { "projectile_collisiontype_owner", 4 },
        { "projectile_damagetype_oneshot", 1 },
        { "projectile_damagetype_continue", 2 },
        { "projectile_damagetype_owner", 3 },
        { "projectile_damagetype_heal", 4 },
        { "projectile_bufftype_none", 0 },
        { "projectile_bufftype_fire", 1 },
        { "projectile_bufftype_ice", 2 },
        { "projectile_bufftype_shock", 3 },
        { "projectile_bufftype_poison", 4 },
        { "projectile_bufftype_bleeding", 5 },
        { "projectile_bufftype_stun", 6 },
        { "projectile_bufftype_invincible", 7 },
        { "projectile_bufftype_freeze", 11 },
        { "projectile_bufftype_knockdown", 12 },
        { "projectile_effectpos_myself", 0 },
        { "projectile_effectpos_target", 1 },
        { "attr_type_damage", 1 },
        { "attr_type_randomdamage", 2 },
        { "attr_type_criticalchance", 3 },
        { "attr_type_criticaldamage", 4 },
        { "attr_type_elitedamage", 5 },
        { "attr_type_skilldamage", 6 },
        { "attr_type_attackspeed", 7 },
        { "attr_type_attackrange", 8 },
        { "attr_type_stat", 9 },
        { "attr_type_defense", 10 },
        { "attr_type_elementdefense", 11 },
        { "attr_type_reflection", 12 },
        { "attr_type_force", 13 },
        { "attr_type_movespeed", 14 },
        { "attr_type_goldchance", 15 },
        { "attr_type_itemchance", 16 },
        { "attr_type_damagereduction", 17 },
        { "attr_type_str", 18 },
        { "attr_type_dex", 19 },
        { "attr_type_int", 20 },
        { "attr_type_stm", 21 },
        { "attr_type_firedamage", 22 },
        { "attr_type_icedamage", 23 },
        { "attr_type_poisondamage", 24 },
        { "attr_type_shockdamage", 25 },
        { "attr_type_firedefense", 26 },
        { "attr_type_icedefense", 27 },
        { "attr_type_poisondefense", 28 },
        { "attr_type_shockdefense", 29 },
        { "attr_type_skillcooltime", 33 },
        { "attr_type_hprecovery", 40 },
        { "attr_type_skillcriticalchance", 41 },
        { "attr_type_elementdamage", 42 },
        { "attr_type_hithprecovery", 43 },
        { "attr_type_hpup", 44 },
        { "attr_type_elementdamagerate", 45 },
        { "attr_type_firedamagerate", 46 },
        { "attr_type_icedamagerate", 47 },
        { "attr_type_poisondamagerate", 48 },
        { "attr_type_shockdamagerate", 49 },
        { "attr_type_freeze", 54 },
        { "attr_type_darkspear", 55 },
        { "attr_type_bleeding", 56 },
        { "attr_type_weapondamagerate", 57 },
        { "attr_type_dotheal", 58 },
        { "attr_type_visionmeteo", 59 },
        { "attr_type_halfmoon", 60 },
        { "attr_type_berserker", 61 },
        { "attr_type_backswing", 62 },
        { "attr_type_throwsword", 63 },
        { "attr_type_piercenodamagedecreasement", 64 },
        { "attr_type_piercecnt", 65 },
        { "attr_type_evasion", 66 },
        { "attr_type_skillcriticaldamage", 67 },
        { "attr_type_absorb", 68 },
        { "attr_type_normaldamagerate", 69 },
        { "attr_type_physicaldamagerate", 70 },
        { "attr_type_physicaldefense", 71 },
        { "attr_type_physicaldefenserate", 72 },
        { "attr_type_hithprecoveryratebypoison", 73 },
        { "attr_type_bloodsucking", 74 },
        { "attr_type_doublearrow", 75 },
        { "attr_type_pumpkinbomb", 76 },
        { "attr_type_costume", 77 },
        { "attr_type_addset", 78 },
        { "attr_type_expup", 51 },
        { "attr_type_legendeffectrate", 79 },
        { "attr_type_costumedamage", 80 },
        { "attr_type_icerandomdamagerate", 81 },
        { "attr_type_fullreduction", 82 },
        { "attr_type_pierceexplosion", 83 },
        { "attr_type_staffeffect", 84 },
        { "attr_type_swordeffect", 85 },
        { "attr_type_boweffect", 86 },
        { "attr_type_strrate", 87 },
        { "attr_type_dexrate", 88 },
        { "attr_type_intrate", 89 },
        { "attr_type_tenacity", 90 },
        { "attr_type_fatalinjury", 91 },
        { "attr_type_poisoning", 92 },
        { "attr_type_pierceamplification", 93 },
        { "attr_type_burns", 94 },
        { "attr_type_firelink", 95 },
        { "attr_type_iceshock", 96 },
        { "attr_type_reductionwithshield", 97 },
        { "attr_type_skillinvinciblecooltime", 98 },
        { "attr_type_skillpatience", 99 },
        { "attr_type_hprecoveryrate", 100 },
        { "attr_type_hithprecoveryrate", 101 },
        { "attr_type_tolerance", 102 },
        { "attr_type_shocklink", 103 },
        { "attr_type_skillbunshinnodie", 104 },
        { "attr_type_skillavatar", 105 },
        { "attr_type_skillheal", 106 },
        { "attr_type_healthsacrifice", 107 },
        { "attr_type_enlightenment", 108 },
        { "attr_type_criticaldamagetoskillcriticaldamage", 109 },
        { "attr_type_poisonlink", 110 },
        { "attr_type_bleedinglink", 111 },
        { "attr_type_knockdownlink", 112 },
        { "attr_type_stunlink", 113 },
        { "attr_type_debuffduration", 114 },
        { "attr_type_debuffcriticaldamage", 115 },
        { "attr_type_painamplification", 116 },
        { "attr_type_painaccumulation", 117 },
        { "attr_type_cwordcontrollink", 118 },
        { "attr_type_cwordcontrolcriticalchance", 119 },
        { "attr_type_poisonreduction", 120 },
        { "attr_type_shockreduction", 121 },
        { "attr_type_firereduction", 122 },
        { "attr_type_icereduction", 123 },
        { "attr_type_elementdefenseup", 124 },
        { "attr_type_highelementdefense", 125 },
        { "attr_type_lowelementdamagetoskilldamage", 126 },
        { "attr_type_subdamage", 127 },
        { "attr_type_oneskilldamagerate", 128 },
        { "attr_type_skullbomb", 129 },
        { "attr_type_doubledamage", 130 },
        { "attr_type_dropshot", 131 },
        { "attr_type_shockslow", 132 },
        { "attr_type_shockrandomdamagerate", 133 },
        { "attr_type_bleedingamplification", 135 },
        { "attr_type_criticaldamageamplification", 136 },
        { "attr_type_skeletonupgrade", 137 },
        { "attr_type_dothealsteal", 138 },
        { "attr_type_hithprecoverybyweapon", 139 },
        { "attr_type_physicalskilldamageamplification", 140 },
        { "attr_type_fireskilldamageamplification", 141 },
        { "attr_type_iceskilldamageamplification", 142 },
        { "attr_type_skeletonking", 143 },
        { "attr_type_skillcooltimeofshock", 144 },
        { "attr_type_ballbomb", 145 },
        { "attr_type_skillcooltimeofdash", 146 },
        { "attr_type_skillcooltimeofboweffect", 147 },
        { "attr_type_pullranger", 150 },
        { "attr_type_bowskilldamagebyweapon", 151 },
        { "attr_type_redshot", 152 },
        { "attr_type_pulldamage", 153 },
        { "attr_type_roundhammer", 154 },
        { "attr_type_addmeteo", 155 },
        { "attr_type_skillposionbomb", 156 },
        { "attr_type_summonmonster", 157 },
        { "attr_type_summonmonsterlinkreduction", 158 },
        { "attr_type_pullbomb", 159 },
        { "attr_type_pulldouble", 160 },
        { "attr_type_skillthunderbolt", 161 },
        { "attr_type_skillthunderdamagebyweapon", 162 },
        { "attr_type_skillhealrate", 163 },
        { "attr_type_skillhealcooltimerate", 164 },
        { "attr_type_skillhealdamage", 165 },
        { "attr_type_shocklinkskill", 169 },
        { "attr_type_skeletonupgrade2", 170 },
        { "attr_type_freezeoff", 172 },
        { "attr_type_meteoskilldamagemultiple", 173 },
        { "attr_type_fireskillcooltime", 174 },
        { "attr_type_shockskillrandomdamagerate", 175 },
        { "attr_type_dashskilldamagerate", 176 },
        { "attr_type_dashskillhitcnt", 177 },
        { "attr_type_bonusbossskull", 178 },
        { "attr_type_dotcritdamage", 179 },
        { "attr_type_dotcritchance", 180 },
        { "attr_type_skillhealcooltime", 181 },
        { "attr_type_skillhealdamagerate", 184 },
        { "attr_type_healbelt", 185 },
        { "attr_type_pumpkinbelt", 186 },
        { "attr_type_addgold", 187 },
        { "attr_type_skillcooltimeofpoison", 196 },
        { "attr_type_skilldamageperskillcnt", 197 },
        { "attr_type_attackrangeandspeedcurse", 198 },
        { "attr_type_skillskullmissileprojectilecnt", 199 },
        { "attr_type_greatmeteo", 200 },
        { "attr_type_explosionofpoisonedtarget", 201 },
        { "attr_type_meteoskilldamage", 202 },
        { "attr_type_poisonelemdmgtopoisondotscritdmg", 203 },
        { "attr_type_knockdownimmune", 205 },
        { "attr_type_stunimmune", 206 },
        { "attr_type_explosionofpoisonedtargetchance", 207 },
        { "attr_type_dotimmune", 208 },
        { "attr_type_explosionofpoisonedtargetadditional", 209 },
        { "attr_type_meteoskillknockdown", 232 },
        { "attr_type_firebuff", 233 },
        { "attr_type_elitedamagebyfiremeteor", 234 },
        { "attr_type_hithprecoverybyfiremeteor", 235 },
        { "skill_range_short", 1 },
        { "skill_range_mid", 2 },
        { "skill_range_long", 3 },
        { "skill_range_onetime", 4 },
        { "skill_category_player", 1 },
        { "skill_category_boss", 2 },
        { "monster_rangecategory_bigmelee", 1 },
        { "monster_rangecategory_bigmeleefire", 2 },
        { "monster_rangecategory_bigmeleeice", 3 },
        { "monster_rangecategory_bigmeleepoison", 4 },
        { "monster_rangecategory_bigmeleelightning", 5 },
        { "monster_rangecategory_melee", 6 },
        { "monster_rangecategory_meleefire", 7 },
        { "monster_rangecategory_meleeice", 8 },
        { "monster_rangecategory_meleepoison", 9 },
        { "monster_rangecategory_meleelightning", 10 },
        { "monster_rangecategory_range", 11 },
        { "monster_rangecategory_rangefire", 12 },
        { "monster_rangecategory_rangeice", 13 },
        { "monster_rangecategory_rangepoison", 14 },
        { "monster_rangecategory_rangelightning", 15 },
        { "monster_rangecategory_flyrange", 16 },
        { "monster_rangecategory_flyrangefire", 17 },
        { "monster_rangecategory_flyrangeice", 18 },
        { "monster_rangecategory_flyrangepoison", 19 },
        { "monster_rangecategory_flyrangelightning", 20 },
        { "monster_weapontype_staff", 1 },
        { "monster_weapontype_sword", 2 },
        { "monster_weapontype_bow", 3 },
        { "monster_weapontype_dagger", 4 },
        { "monster_weapontype_spear", 5 },
        { "cashshop_pricetype_cash", 1 },
        { "cashshop_pricetype_gem", 2 },
        { "cashshop_pricetype_key", 3 },
        { "cashshop_pricetype_gold", 4 },
        { "cashshop_itemtype_noads", 1 },
        { "cashshop_itemtype_gemtogold", 2 },
        { "cashshop_itemtype_gem3000", 3 },
        { "cashshop_itemtype_gem10000", 4 },
        { "cashshop_itemtype_gemtoherb", 5 },
        { "cashshop_itemtype_gem1000", 6 },
        { "cashshop_itemtype_costume", 7 },
        { "cashshop_itemtype_gem30000", 8 },
        { "cashshop_itemtype_ticketspeedup", 9 },
        { "cashshop_itemtype_huntcnt", 10 },
        { "cashshop_itemtype_gemtorandomgold", 11 },
        { "cashshop_itemtype_gemtorandomherb", 12 },
        { "cashshop_itemtype_getitembykey", 13 },
        { "cashshop_itemtype_getitemsbykey", 14 },
        { "cashshop_itemtype_ticketnoadsbuff", 15 },
        { "cashshop_itemtype_ucoin100", 16 },
        { "cashshop_itemtype_ucointoticketnoadsbuff", 17 },
        { "cashshop_itemtype_ucointoticketspeedup", 18 },
        { "cashshop_itemtype_ucointogem5000", 19 },
        { "cashshop_itemtype_chesthighweapon", 20 },
        { "cashshop_itemtype_chesthighprotectivegear", 21 },
        { "cashshop_itemtype_monthlygem70000", 22 },
        { "cashshop_itemtype_monthlygem50000", 23 },
        { "cashshop_itemtype_monthlygem23000", 24 },
        { "cashshop_itemtype_chesthalloween", 25 },
        { "cashshop_itemtype_chesthalloweenbygem", 26 },
        { "cashshop_itemtype_chestchristmas", 27 },
        { "cashshop_itemtype_secretroom", 28 },
        { "cashshop_itemtype_chestherobelt", 29 },
        { "cashshop_itemtype_chestheroaccessory", 30 },
        { "cashshop_itemtype_eventtrophybox", 31 },
        { "cashshop_rewardtype_gold", 0 },
        { "cashshop_rewardtype_gem", 1 },
        { "cashshop_rewardtype_key", 2 },
        { "cashshop_rewardtype_herb", 3 },
        { "cashshop_rewardtype_shard", 16 },
        { "cashshop_rewardtype_weaponbox", 4 },
        { "cashshop_rewardtype_protectivegearbox", 8 },
        { "cashshop_rewardtype_skillbox", 14 },
        { "cashshop_rewardtype_costumebox", 15 },
        { "cashshop_rewardtype_item", 29 },
        { "cashshop_rewardtype_trophybox", 30 },
        { "cashshop_rewardtype_ticketnoadsbuff", 33 },
        { "cashshop_rewardtype_ticketspeedup", 34 },
        { "cashshop_rewardtype_halloweenbox", 35 },
        { "cashshop_rewardtype_christmasbox", 36 },
        { "cashshop_rewardtype_herobox", 37 },
        { "cashshop_rewardtype_eventtrophybox", 38 },
        { "package_goods", 1 },
        { "package_item", 2 },
        { "package_material", 3 },
        { "package_category", 4 },
        { "datecontents_checktype_day", 1 },
        { "datecontents_checktype_week", 2 },
        { "datecontents_checktype_month", 3 },
    };
    /// <summary>
    /// Slots run from 0 to 235. Code 235 (attr_type_hithprecoverybyfiremeteor) is the highest attr
    /// code in NameToCode and the highest key written here, so it just fits. Some attr codes have
    /// no key and read as an empty string: attr_type_randomdamage (2) is one. Other keys have no
    /// NameToCode name, such as 30, 31, 32, 50, 52, 53, 148, 149 and 166 to 168.
    /// </summary>
    private string[] AttrLocalizationKeys = new string[236];
    /// <summary>
    /// Separate from AttrLocalizationKeys, so one code can carry different keys in each. Code 127
    /// is "#ATTR_DAMAGE" there and "#COLLECTION_ATTR_SUBDAMAGE" here. Codes 210 to 231 are filled
    /// only in this table, and NameToCode names none of them, because its attr codes jump from 209
    /// to 232.
    /// </summary>
    private string[] CollectionAttrKeys = new string[236];
    /// <summary>
    /// Five values, valid indexes 0 to 4. From index 2 on, each value is half the one before it:
    /// 25, then 12.5, then 6.25.
    /// </summary>
    private float[] RangeDistances = new float[] { 150f, 100f, 25f, 12.5f, 6.25f };
    /// <summary>
    /// Shares its last three values with RangeDistances, but indexes 0 and 1 are both 50 rather
    /// than 150 and 100.
    /// </summary>
    private float[] SkillRanges = new float[] { 50f, 50f, 25f, 12.5f, 6.25f };
    /// <summary>
    /// Five values that fall by 5 at each index, from 30 at index 0 down to 10 at index 4.
    /// </summary>
    private float[] AttackIntervals = new float[] { 30f, 25f, 20f, 15f, 10f };
    /// <summary>
    /// Eleven values, valid indexes 0 to 10. Index 0 holds 0. The rest fall by 20 from 90 to 50,
    /// then by 10 from 40 to 10, then by 1 from 9 to 7.
    /// </summary>
    private float[] CooldownTimes = new float[] { 0f, 90f, 70f, 50f, 40f, 30f, 20f, 10f, 9f, 8f, 7f };
    /// <summary>
    /// Holds 651 longs, indexes 0 to 650, and every value is zero when the object is built. A zero
    /// read here cannot be told apart from an entry that was never set.
    /// </summary>
    private long[] ExpTable = new long[651];

    // 프리팹 이름을 넣을 문자열 List
    public string[] TargetBallEffectNames = new string[] { "TargetVisionBall", "TargetFireBall", "TargetIceBall", "TargetPoisonBall", "TargetLightningBolt" };
    /// <summary>
    /// Lists its five names in the same element order as TargetBallEffectNames: plain, fire, ice,
    /// poison, lightning. One index therefore picks matching entries across these arrays. Names are
    /// used exactly as written, so the trailing 2 on the last name is part of that string.
    /// </summary>
    public string[] SwingEffectNames = new string[] { "Swing", "FireSwing", "IceSwing", "PoisonSwing", "LightningSwing2" };
    /// <summary>
    /// Keeps the same five-element order as the two arrays above, so an index valid for them is
    /// valid here.
    /// </summary>
    public string[] TargetArrowEffectNames = new string[] { "TargetArrow", "TargetFireArrow", "TargetIceArrow", "TargetPoisonArrow", "TargetLightningArrow" };

    /// <summary>
    /// Starts empty. Reading a missing id with the indexer throws KeyNotFoundException, while
    /// TryGetValue returns false instead.
    /// </summary>
    public Dictionary<int, ItemData> ItemsById = new Dictionary<int, ItemData>();
    /// <summary>
    /// These seven id lists start empty. Being lists, they keep insertion order and accept the same
    /// id more than once.
    /// </summary>
    public List<int> WeaponIds = new List<int>();
    public List<int> SubWeaponIds = new List<int>();
    public List<int> ArmorItemIds = new List<int>();
    public List<int> BeltIds = new List<int>();
    public List<int> AccessoryIds = new List<int>();
    public List<int> CostumeIds = new List<int>();
    public List<int> MaterialIds = new List<int>();
    /// <summary>
    /// Creating the array makes five slots, indexes 0 to 4, and every slot starts null. Each slot
    /// must be given a dictionary before it is read, or a NullReferenceException follows. The same
    /// holds for the other five-slot arrays below.
    /// </summary>
    public Dictionary<int, List<int>>[] IdListsByLevelA = new Dictionary<int, List<int>>[5];
    /// <summary>
    /// Five slots, each null until a dictionary is assigned. Its lists hold ItemData objects rather
    /// than ids.
    /// </summary>
    public Dictionary<int, List<ItemData>>[] BossItemsByLevel = new Dictionary<int, List<ItemData>>[5];
    /// <summary>
    /// Five slots that start null, like the other per-level arrays.
    /// </summary>
    public Dictionary<int, List<ItemData>>[] EntriesByLevelB = new Dictionary<int, List<ItemData>>[5];
    /// <summary>
    /// Five slots that start null, like the other per-level arrays.
    /// </summary>
    public Dictionary<int, List<ItemData>>[] EntriesByLevelC = new Dictionary<int, List<ItemData>>[5];
    /// <summary>
    /// Five slots that start null, like the other per-level arrays.
    /// </summary>
    public Dictionary<int, List<ItemData>>[] EntriesByLevelD = new Dictionary<int, List<ItemData>>[5];
    /// <summary>
    /// Unlike the neighbouring per-level arrays, its lists hold int ids rather than ItemData. Its
    /// five slots also start null.
    /// </summary>
    public Dictionary<int, List<int>>[] CompositionItemsByLevel = new Dictionary<int, List<int>>[5];
    /// <summary>
    /// Five slots that start null, like the other per-level arrays.
    /// </summary>
    public Dictionary<int, List<ItemData>>[] EntriesByLevelE = new Dictionary<int, List<ItemData>>[5];
    /// <summary>
    /// Starts empty. An id with no entry and an id mapped to an empty list are different states;
    /// ContainsKey is true only for the second.
    /// </summary>
    public Dictionary<int, List<ItemModifier>> AttrInfosById = new Dictionary<int, List<ItemModifier>>();
    /// <summary>
    /// These three flat lists start empty and keep insertion order.
    /// </summary>
    public List<ItemModifier> AttributeValuesA = new List<ItemModifier>();
    public List<ItemModifier> AttributeValuesB = new List<ItemModifier>();
    public List<ItemModifier> AttributeValuesC = new List<ItemModifier>();
    /// <summary>
    /// Each id maps to a list, so one id can carry several ItemData records. The dictionary starts
    /// empty.
    /// </summary>
    public Dictionary<int, List<ItemData>> EntriesById = new Dictionary<int, List<ItemData>>();
    /// <summary>
    /// Maps each id to a list of EffectEntry records and starts empty.
    /// </summary>
    public Dictionary<int, List<EffectEntry>> BuffsById = new Dictionary<int, List<EffectEntry>>();
    /// <summary>
    /// Starts empty. It is a separate dictionary from EquipmentByName, although both hold
    /// CharacterStats values.
    /// </summary>
    public Dictionary<int, CharacterStats> EquipmentById = new Dictionary<int, CharacterStats>();
    /// <summary>
    /// String keys use the default comparer, which is ordinal and case-sensitive, so keys differing
    /// only in letter case are distinct entries.
    /// </summary>
    public Dictionary<string, CharacterStats> EquipmentByName = new Dictionary<string, CharacterStats>();
    /// <summary>
    /// These four id lists start empty and allow duplicates.
    /// </summary>
    public List<int> IdListA = new List<int>();
    public List<int> IdListB = new List<int>();
    public List<int> ActiveSkillIds = new List<int>();
    public List<int> IdListD = new List<int>();
    /// <summary>
    /// Keyed by string with the default case-sensitive comparer, and starts empty.
    /// </summary>
    public Dictionary<string, WeaponConfig> SkillParamsByName = new Dictionary<string, WeaponConfig>();
    /// <summary>
    /// Also holds WeaponConfig values but is keyed by int, so it shares no keys with
    /// SkillParamsByName.
    /// </summary>
    public Dictionary<int, WeaponConfig> CashShopItemsById = new Dictionary<int, WeaponConfig>();
    /// <summary>
    /// Maps int ids to MonsterData and starts empty.
    /// </summary>
    public Dictionary<int, MonsterData> ItemInfos = new Dictionary<int, MonsterData>();
    /// <summary>
    /// Twenty-one slots, indexes 0 to 20, and every slot starts null. A list must be assigned to a
    /// slot before Add is called on it.
    /// </summary>
    public List<MonsterData>[] ItemInfosByGrade = new List<MonsterData>[21];
    /// <summary>
    /// String keys are matched case-sensitively. The dictionary starts empty.
    /// </summary>
    public Dictionary<string, DialogueLines> ItemByKey = new Dictionary<string, DialogueLines>();
    /// <summary>
    /// Maps names to MovementProfile values with case-sensitive keys and starts empty.
    /// </summary>
    public Dictionary<string, MovementProfile> DropInfosByName = new Dictionary<string, MovementProfile>();
    /// <summary>
    /// Maps names to ChapterInfo values with case-sensitive keys and starts empty.
    /// </summary>
    public Dictionary<string, ChapterInfo> EffectsByName = new Dictionary<string, ChapterInfo>();
    /// <summary>
    /// Both ResourceData dictionaries are separate instances, so one id can map to different
    /// records in each.
    /// </summary>
    public Dictionary<int, ResourceData> CashShopProductsById = new Dictionary<int, ResourceData>();
    public Dictionary<int, ResourceData> BgmTracksById = new Dictionary<int, ResourceData>();
    /// <summary>
    /// Maps int ids to DungeonData and starts empty.
    /// </summary>
    public Dictionary<int, DungeonData> CharacteristicsById = new Dictionary<int, DungeonData>();
    /// <summary>
    /// Both RewardData lists start empty and keep insertion order.
    /// </summary>
    public List<RewardData> AttendanceEntries = new List<RewardData>();
    public List<RewardData> CostRecords = new List<RewardData>();
    /// <summary>
    /// Contains on a List checks every element in turn and matches exact case, so its cost grows
    /// with the list length.
    /// </summary>
    public List<string> BannedWords = new List<string>();
    /// <summary>
    /// Maps int ids to StageData and starts empty.
    /// </summary>
    public Dictionary<int, StageData> EventEntries = new Dictionary<int, StageData>();
    /// <summary>
    /// Each id maps to a list of WaveEntry records. The dictionary starts empty.
    /// </summary>
    public Dictionary<int, List<WaveEntry>> ChestRewardsById = new Dictionary<int, List<WaveEntry>>();
    /// <summary>
    /// A flat list of WaveEntry records, separate from the per-id lists in ChestRewardsById.
    /// </summary>
    public List<WaveEntry> randomPackages = new List<WaveEntry>();
    /// <summary>
    /// Starts empty and keeps insertion order.
    /// </summary>
    public List<EventData> buffInfos = new List<EventData>();
    /// <summary>
    /// Maps int ids to MissionInfo and starts empty.
    /// </summary>
    public Dictionary<int, MissionInfo> NestedRecordsById = new Dictionary<int, MissionInfo>();

    /// <summary>
    /// Field initializers run before this body, so NameToCode, the key arrays and every collection
    /// above exist by the time it runs. Only code inside GameDataTables can call this private
    /// constructor. If any step here throws, no instance is produced.
    /// </summary>
    private GameDataTables()
    {
        // Fills AttrLocalizationKeys from a sparse map. Code 1, named attr_type_damage in
        // NameToCode, gets "#ATTR_PHYSICALDAMAGE". Code 2 is not listed, so its slot stays an
        // empty string. Codes 30 and 31 reuse the same keys as codes 7 and 8. A duplicate code in
        // this initializer would make Add throw ArgumentException before FillKeyTable runs.
        FillKeyTable(AttrLocalizationKeys, new Dictionary<int, string>
        {
            { 1, "#ATTR_PHYSICALDAMAGE" },
            { 3, "#ATTR_CRITICALCHANCE" },
            { 4, "#ATTR_CRITICALDAMAGE" },
            { 5, "#ATTR_ELITEDAMAGE" },
            { 6, "#ATTR_SKILLDAMAGE" },
            { 7, "#ATTR_ATTACKSPEED" },
            { 8, "#ATTR_ATTACKRANGE" },
            { 9, "#ATTR_STAT" },
            { 10, "#ATTR_DEFENSE" },
            { 11, "#ATTR_ELEMENTDEFENSE" },
            { 12, "#ATTR_REFLECTION" },
            { 13, "#ATTR_FORCE" },
            { 14, "#ATTR_MOVESPEED" },
            { 15, "#ATTR_GOLDCHANCE" },
            { 16, "#ATTR_ITEMCHANCE" },
            { 17, "#ATTR_DAMAGEREDUCTION" },
            { 18, "#ATTR_STR" },
            { 19, "#ATTR_DEX" },
            { 20, "#ATTR_INT" },
            { 21, "#ATTR_STM" },
            { 22, "#ATTR_FIREDAMAGE" },
            { 23, "#ATTR_ICEDAMAGE" },
            { 24, "#ATTR_POISONDAMAGE" },
            { 25, "#ATTR_SHOCKDAMAGE" },
            { 26, "#ATTR_FIREDEFENSE" },
            { 27, "#ATTR_ICEDEFENSE" },
            { 28, "#ATTR_POISONDEFENSE" },
            { 29, "#ATTR_SHOCKDEFENSE" },
            { 30, "#ATTR_ATTACKSPEED" },
            { 31, "#ATTR_ATTACKRANGE" },
            { 32, "#ATTR_WEAPONFORCE" },
            { 33, "#ATTR_SKILLCOOLTIME" },
            { 40, "#ATTR_HPRECOVERYPERSECOND" },
            { 41, "#ATTR_SKILLCRITCHANCE" },
            { 42, "#ATTR_ELEMENTDAMAGE" },
            { 43, "#ATTR_HITHPRECOVERY" },
            { 44, "#ATTR_HPUP" },
            { 45, "#ATTR_ELEMENTDAMAGERATE" },
            { 46, "#ATTR_FIREDAMAGERATE" },
            { 47, "#ATTR_ICEDAMAGERATE" },
            { 48, "#ATTR_POISONDAMAGERATE" },
            { 49, "#ATTR_SHOCKDAMAGERATE" },
            { 50, "#ATTR_HP" },
            { 51, "#ATTR_EXPUP" },
            { 52, "#ATTR_STUN" },
            { 53, "#ATTR_KNOCKDOWN" },
            { 54, "#ATTR_FREEZE" },
            { 55, "#ATTR_DARKSPEAR" },
            { 56, "#ATTR_BLEEDING" },
            { 57, "#ATTR_WEAPONDAMAGERATE" },
            { 66, "#ATTR_EVASION" },
            { 67, "#ATTR_SKILLCRITICALDAMAGE" },
            { 69, "#ATTR_NORMALDAMAGERATE" },
            { 70, "#ATTR_PHYSICALDAMAGERATE" },
            { 71, "#ATTR_PHYSICALDEFENSE" },
            { 79, "#ATTR_LEGENDEFFECTRATE" },
            { 80, "#ATTR_COSTUMEDAMAGE" },
            { 81, "#ATTR_ICERANDOMDAMAGERATE" },
            { 82, "#ATTR_FULLREDUCTION" },
            { 86, "#ATTR_BOWEFFECT" },
            { 91, "#ATTR_FATALINJURY" },
            { 95, "#ATTR_FIRELINK" },
            { 103, "#ATTR_SHOCKLINK" },
            { 120, "#ATTR_POISONREDUCTION" },
            { 127, "#ATTR_DAMAGE" },
            { 128, "#ATTR_ONESKILLDAMAGERATE" },
            { 132, "#ATTR_SHOCKSLOW" },
            { 133, "#ATTR_SHOCKRANDOMDAMAGERATE" },
            { 143, "#ATTR_SKELETONKING" },
            { 144, "#ATTR_SKILLCOOlTIMEOFSHOCK" },
            { 145, "#ATTR_BALLBOMB" },
            { 146, "#ATTR_SKILLCOOlTIMEOFDASH" },
            { 147, "#ATTR_SKILLCOOLTIMEOFBOWEFFECT" },
            { 148, "#ATTR_HANDDAMAGE" },
            { 149, "#ATTR_DAMAGEEXTINCTION" },
            { 153, "#ATTR_PULLDAMAGE" },
            { 163, "#ATTR_SKILLHEALRATE" },
            { 164, "#ATTR_SKILLHEALCOOLTIMERATE" },
            { 165, "#ATTR_SKILLHEALDAMAGE" },
            { 166, "#ATTR_STAFFDAMAGE" },
            { 167, "#ATTR_SWORDDAMAGE" },
            { 168, "#ATTR_BOWDAMAGE" },
            { 172, "#ATTR_FREEZEOFF" },
            { 173, "#ATTR_METEOSKILLDAMAGERATE" },
            { 175, "ATTR_SHOCKSKILLRANDOMDAMAGERATE" },
            { 176, "#ATTR_DASHSKILLDAMAGERATE" },
            { 177, "#ATTR_DASHSKILLHITCNT" },
            { 179, "#ATTR_DOTCRITDAMAGE" },
            { 180, "#ATTR_DOTCRITCHANCE" },
            { 187, "#ATTR_ADDGOLD" },
            { 196, "#ATTR_SKILLCOOLTIMEOFPOISON" },
            { 197, "#ATTR_SKILLDAMAGEPERSKILLCNT" },
            { 198, "#ATTR_ATTACKRANGEANDSPEEDCURSE" },
            { 199, "#ATTR_SKILLSKULLMISSILEPROJECTILECNT" },
            { 200, "#ATTR_GREATMETEO" },
            { 201, "#ATTR_EXPLOSIONOFPOISONEDTARGET" },
            { 202, "#ATTR_METEOSKILLDAMAGE" },
            { 205, "#ATTR_KNOCKDOWNIMMUNE" },
            { 206, "#ATTR_STUNIMMUNE" },
            { 208, "#ATTR_DOTIMMUNE" },
            { 232, "#ATTR_METEOSKILLKNOCKDOWN" },
            { 233, "#ATTR_FIREBUFF" },
            { 234, "#ATTR_ELITEDAMAGEBYFIREMETEOR" },
            { 235, "#ATTR_HITHPRECOVERYBYFIREMETEOR" },
        });

        // The entries are grouped by weapon rather than by number. Order makes no difference,
        // because each code writes only its own slot. This call blanks and fills
        // CollectionAttrKeys alone and leaves AttrLocalizationKeys as the first call left it.
        FillKeyTable(CollectionAttrKeys, new Dictionary<int, string>
        {
            { 166, "#ATTR_STAFFDAMAGE" },
            { 210, "#COLLECTION_ATTR_STAFFSTUN" },
            { 213, "#COLLECTION_ATTR_STAFFFREEZE" },
            { 216, "#COLLECTION_ATTR_STAFFKNOCKDOWN" },
            { 219, "#COLLECTION_ATTR_STAFFBLEEDING" },
            { 222, "#COLLECTION_ATTR_STAFFWEAPONDAMAGERATE" },
            { 225, "#COLLECTION_ATTR_STAFFATTACKSPEED" },
            { 228, "#COLLECTION_ATTR_STAFFELEMENTDAMAGERATE" },
            { 167, "#ATTR_SWORDDAMAGE" },
            { 211, "#COLLECTION_ATTR_SWORDSTUN" },
            { 214, "#COLLECTION_ATTR_SWORDFREEZE" },
            { 217, "#COLLECTION_ATTR_SWORDKNOCKDOWN" },
            { 220, "#COLLECTION_ATTR_SWORDBLEEDING" },
            { 223, "#COLLECTION_ATTR_SWORDWEAPONDAMAGERATE" },
            { 226, "#COLLECTION_ATTR_SWORDATTACKSPEED" },
            { 229, "#COLLECTION_ATTR_SWORDELEMENTDAMAGERATE" },
            { 168, "#ATTR_BOWDAMAGE" },
            { 212, "#COLLECTION_ATTR_BOWSTUN" },
            { 215, "#COLLECTION_ATTR_BOWFREEZE" },
            { 218, "#COLLECTION_ATTR_BOWKNOCKDOWN" },
            { 221, "#COLLECTION_ATTR_BOWBLEEDING" },
            { 224, "#COLLECTION_ATTR_BOWWEAPONDAMAGERATE" },
            { 227, "#COLLECTION_ATTR_BOWATTACKSPEED" },
            { 230, "#COLLECTION_ATTR_BOWELEMENTDAMAGERATE" },
            { 127, "#COLLECTION_ATTR_SUBDAMAGE" },
            { 231, "#COLLECTION_ATTR_SUBDEFENSE" },
            { 10, "#ATTR_DEFENSE" },
            { 17, "#ATTR_DAMAGEREDUCTION" },
            { 9, "#ATTR_STAT" },
            { 18, "#ATTR_STR" },
            { 19, "#ATTR_DEX" },
            { 20, "#ATTR_INT" },
            { 21, "#ATTR_STM" },
            { 11, "#ATTR_ELEMENTDEFENSE" },
            { 45, "#ATTR_ELEMENTDAMAGERATE" },
            { 70, "#ATTR_PHYSICALDAMAGERATE" },
            { 46, "#ATTR_FIREDAMAGERATE" },
            { 47, "#ATTR_ICEDAMAGERATE" },
            { 48, "#ATTR_POISONDAMAGERATE" },
            { 49, "#ATTR_SHOCKDAMAGERATE" },
            { 148, "#ATTR_HANDDAMAGE" },
            { 149, "#ATTR_DAMAGEEXTINCTION" },
        });
    }

    /// <summary>
    /// Overwrites the whole table, so calling it again on the same array discards every key written
    /// before. The table must be non-null, and every key must fall in the range 0 to table.Length -
    /// 1.
    /// </summary>
    private static void FillKeyTable(string[] table, Dictionary<int, string> keys)
    {
        // Clears every slot first, so reading a code that is not listed gives string.Empty rather
        // than null.
        for (int i = 0; i < table.Length; i++)
        {
            table[i] = string.Empty;
        }
        // Dictionary enumeration order is not specified, but it does not change the result,
        // because dictionary keys are distinct and each writes a different slot.
        foreach (KeyValuePair<int, string> entry in keys)
        {
            // A key below 0 or at least table.Length throws IndexOutOfRangeException here and
            // aborts the constructor. Slots written before that key keep their new values.
            table[entry.Key] = entry.Value;
        }
    }
}
