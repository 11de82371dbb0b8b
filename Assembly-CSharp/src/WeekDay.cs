/// <summary>
/// Monday is 0 here, unlike System.DayOfWeek, where Sunday is 0.
/// </summary>
// Used as the character state index (PlayerCharacter.SetState/IsState); the other names are the
// state names the pieces use for the same bits.
public enum WeekDay
{
	Monday,
	Tuesday,
	Wednesday,
	Thursday,
	Friday,
	Saturday = Monday,
	Sunday = 6,
	Giant = Monday, Stun = Tuesday, CROWD_CONTROL = Tuesday, Freeze = Wednesday, COLD = Wednesday, Rage = Thursday,
	Guard = Friday, BOUNCY = Friday, Invincible = Sunday, INVINCIBLE = Sunday, INVINCIBILITY = Sunday, INVIN = Sunday,
	NoDamageState = Sunday, SANCTUARY = Sunday,
	// The field holds eight bits (PlayerCharacter.Buffs = new BitField(1)). The three lock states are the ones
	// BuffManager2 sets (stun, freeze, knockdown); ROLLING takes the free bit.
	KNOCK_DOWN = 7, Knockdown = KNOCK_DOWN, ROLLING = 5, Darken = Stun, BreakPipe = Freeze, RideMonster = KNOCK_DOWN,
	monster = Stun, local_teleport = Freeze, local = KNOCK_DOWN
}
