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
