/*
 * Holds one record as plain public fields for identity, flags, sizes and text, plus twelve combat
 * stats kept in private SecureFloat fields behind float properties. A block of read-only aliases
 * at the end adds no storage and returns those same fields under other names, so several names
 * share one backing value. Writing Armor, for example, changes Duration and BuffDuration at once.
 * No call order is required: before anything is written, reads give 0, false or the initial
 * strings.
 */
using System;

/// <summary>
/// Identity and display text are plain fields, while every combat stat sits in a private
/// SecureFloat reachable only through its property.
/// </summary>
public class CharacterStats
{
    /// <summary>
    /// Level is read back as both SkillId and Id, so an identifier stored here appears under all
    /// three names.
    /// </summary>
    public int Level;
    public bool IsBoss;
    public bool IsElite;
    public int Experience;
    public int Gold;
    /// <summary>
    /// IsAlive is read back as HoldsState, and IsVisible is read back as ReleasesDebuff.
    /// </summary>
    public bool IsAlive;
    public bool IsVisible;
    /// <summary>
    /// Kills backs both ShotCount and MaxCount, so the two are always equal; Rank backs AttrFlags.
    /// </summary>
    public int Kills;
    public int Rank;
    /// <summary>
    /// Height backs AdvantageBonus, WeaponBonus and MagicBonus, and Radius backs Interval; Mass has
    /// no alias.
    /// </summary>
    public float Height;
    public float Radius;
    public float Mass;
    /// <summary>
    /// All text fields start as empty strings rather than null.
    /// </summary>
    public string Name = string.Empty;
    /// <summary>
    /// Name backs six aliases (StateName, SkillName, Code, EffectType, Category, Group), while
    /// Title, Portrait, Faction and ClassName have none.
    /// </summary>
    public string Title = string.Empty;
    public string Portrait = string.Empty;
    public string Model = string.Empty;
    public string Animation = string.Empty;
    public string Sound = string.Empty;
    /// <summary>
    /// Tooltip backs ResourceName, Type and SkillType; Sound backs SoundName; Animation backs
    /// ThumbnailKey and HintKey; Model backs TalkKey.
    /// </summary>
    public string Tooltip = string.Empty;
    public string Faction = string.Empty;
    public string ClassName = string.Empty;
    /// <summary>
    /// Defaults to the same "(Test)" text as ItemData.DebugSuffix.
    /// </summary>
    public string DebugTag = "(Test)";

    /// <summary>
    /// Each stat gets its own SecureFloat built with 0, so a new instance reports 0 for every
    /// combat stat until set.
    /// </summary>
    private SecureFloat strength = new SecureFloat(0f);
    private SecureFloat speed = new SecureFloat(0f);
    private SecureFloat maxHealth = new SecureFloat(0f);
    private SecureFloat attack = new SecureFloat(0f);
    private SecureFloat evasion = new SecureFloat(0f);
    private SecureFloat critical = new SecureFloat(0f);
    private SecureFloat mana = new SecureFloat(0f);
    private SecureFloat accuracy = new SecureFloat(0f);
    /// <summary>
    /// No alias reads speed, maxHealth or range, so these three are reached only through Speed,
    /// MaxHealth and Range.
    /// </summary>
    private SecureFloat range = new SecureFloat(0f);
    private SecureFloat defense = new SecureFloat(0f);
    private SecureFloat armor = new SecureFloat(0f);
    private SecureFloat luck = new SecureFloat(0f);

    /// <summary>
    /// Every property passes the value straight to SecureFloat.Value; no clamping or range check is
    /// added here, so negative values go through as given.
    /// </summary>
    public float Strength
    {
        get { return strength.Value; }
        set { strength.Value = value; }
    }

    public float Speed
    {
        get { return speed.Value; }
        set { speed.Value = value; }
    }

    public float MaxHealth
    {
        get { return maxHealth.Value; }
        set { maxHealth.Value = value; }
    }

    public float Attack
    {
        get { return attack.Value; }
        set { attack.Value = value; }
    }

    public float Evasion
    {
        get { return evasion.Value; }
        set { evasion.Value = value; }
    }

    public float Critical
    {
        get { return critical.Value; }
        set { critical.Value = value; }
    }

    public float Mana
    {
        get { return mana.Value; }
        set { mana.Value = value; }
    }

    public float Accuracy
    {
        get { return accuracy.Value; }
        set { accuracy.Value = value; }
    }

    public float Range
    {
        get { return range.Value; }
        set { range.Value = value; }
    }

    public float Defense
    {
        get { return defense.Value; }
        set { defense.Value = value; }
    }

    public float Armor
    {
        get { return armor.Value; }
        set { armor.Value = value; }
    }

    public float Luck
    {
        get { return luck.Value; }
        set { luck.Value = value; }
    }

    // The names the combat and upgrade code uses for the SkillInfo columns above (GameDataTables.LoadSkillInfo).
    public int SkillId { get { return Level; } }
    public int Id { get { return Level; } }
    public string StateName { get { return Name; } }
    public string SkillName { get { return Name; } }
    public string Code { get { return Name; } }
    public string EffectType { get { return Name; } }
    public string Category { get { return Name; } }
    public string Group { get { return Name; } }
    public string ResourceName { get { return Tooltip; } }
    public string Type { get { return Tooltip; } }
    public string SkillType { get { return Tooltip; } }
    public string SoundName { get { return Sound; } }
    public string ThumbnailKey { get { return Animation; } }
    public string HintKey { get { return Animation; } }
    public string TalkKey { get { return Model; } }
    public bool HoldsState { get { return IsAlive; } }
    public bool ReleasesDebuff { get { return IsVisible; } }
    public int ShotCount { get { return Kills; } }
    public int MaxCount { get { return Kills; } }
    public int AttrFlags { get { return Rank; } }
    public float Interval { get { return Radius; } }
    /// <summary>
    /// The float aliases read through the properties and so return SecureFloat.Value each time.
    /// After Defense = 2.5f, CoolTime returns 2.5f.
    /// </summary>
    public float CoolTime { get { return Defense; } }
    public float Duration { get { return Armor; } }
    public float BuffDuration { get { return Armor; } }
    public float Power { get { return Attack; } }
    public float PowerRate { get { return Attack; } }
    public float DamageRate { get { return Attack; } }
    /// <summary>
    /// Strength starts at 0, so DamageDivisor is 0 on a new instance until Strength is set.
    /// </summary>
    public float DamageDivisor { get { return Strength; } }
    public float AdvantageBonus { get { return Height; } }
    public float WeaponBonus { get { return Height; } }
    public float MagicBonus { get { return Height; } }
    public float ChanceRate { get { return Luck; } }
    /// <summary>
    /// Critical backs FirstAmount, FirstLimit, GetSingle and GetThirdLimit, so all four always
    /// return the same number.
    /// </summary>
    public float FirstAmount { get { return Critical; } }
    public float FirstLimit { get { return Critical; } }
    /// <summary>
    /// Mana backs six names: SecondAmount, SecondLimit, Herb, GetSecondCap, GetSecondMinimum and
    /// GetSecondThreshold. The cap and the minimum therefore can never differ.
    /// </summary>
    public float SecondAmount { get { return Mana; } }
    public float SecondLimit { get { return Mana; } }
    public float Herb { get { return Mana; } }
    /// <summary>
    /// FourthLimit and GetFourthCap both return Accuracy; BonusLimit, GetBonusCap and
    /// GetBonusThreshold all return Evasion.
    /// </summary>
    public float FourthLimit { get { return Accuracy; } }
    public float BonusLimit { get { return Evasion; } }
    /// <summary>
    /// The Get methods are method forms of the same backing values and do no extra work: each one
    /// returns its combat-stat property directly.
    /// </summary>
    public float GetSingle() { return Critical; }
    public float GetThirdLimit() { return Critical; }
    public float GetSecondCap() { return Mana; }
    public float GetSecondMinimum() { return Mana; }
    public float GetSecondThreshold() { return Mana; }
    public float GetFourthCap() { return Accuracy; }
    public float GetBonusCap() { return Evasion; }
    public float GetBonusThreshold() { return Evasion; }
};
