/// <summary>Stat ids (the attribute table's ids) used when upgrade stats arrive from the server.</summary>
public static class EMainStat
{
	public const int STR = 18;
	public const int DEX = 19;
	public const int INT = 20;
	public const int STM = 21;
}

public static class EUS_SpecialStat
{
	public const int US_HAND_DAMAGE = 148;
	public const int US_DAMAGE_EXTINCTION = 149;
}

public static class ENormalStat
{
	public const int CRITICAL_CHANCE = 3;
	public const int CRITICAL_DAMAGE = 4;
	public const int SKILL_DAMAGE = 6;
	public const int SKILL_CRITICAL_CHANCE = 41;
	public const int HP = 44;
}

/// <summary>
/// Attribute ids that the attribute tooltip shows with a second value. The haste attributes are not
/// in this build's attribute table, so their ids lie past it and no tooltip index reaches them.
/// </summary>
public enum E_CHARACTERISTIC
{
	ATTACKSPEED = 7,
	MOVE_SPEED = 14,
	INT = 20,
	ATTACKSPEEDRATE = 30,
	MOVE_SPEED_PER = 97,
	HASTE_WEAP = 236, HASTE_HELM, HASTE_CHEST, HASTE_DEF, HASTE,
	HASTERATE_WEAP, HASTERATE_HELM, HASTERATE_CHEST, HASTERATE_DEF, HASTERATE
}
