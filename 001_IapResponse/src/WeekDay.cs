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
	KNOCK_DOWN = 7, Knockdown = KNOCK_DOWN, ROLLING = 8, Darken = 9, BreakPipe = 10, RideMonster = 11, monster = 12, local_teleport = 13, local = 14
}
