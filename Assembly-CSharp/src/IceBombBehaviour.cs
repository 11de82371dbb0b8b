/// <summary>
/// Start calls the projectile's own FSM_eS_IceBomb_start, while Run reuses the shared Default_run,
/// passing 0f and false.
/// </summary>
public class IceBombBehaviour : Lifecycle<SkillProjectile>
{
	public override void Start(SkillProjectile projectile)
	{
		projectile.FSM_eS_IceBomb_start();
	}

	public IceBombBehaviour()
	{
	}

	public override void Run(SkillProjectile projectile)
	{
		projectile.Default_run(0f, false);
	}
}
