/// <summary>
/// Start calls the projectile's own FSM_eS_Meteo_start, while Run reuses the shared
/// Default_move_run, passing 0.5f and false.
/// </summary>
public class MeteoBehaviour : Lifecycle<SkillProjectile>
{
	public MeteoBehaviour()
	{
	}

	public override void Start(SkillProjectile projectile)
	{
		projectile.FSM_eS_Meteo_start();
	}

	public override void Run(SkillProjectile projectile)
	{
		projectile.Default_move_run(0.5f, false);
	}
}
