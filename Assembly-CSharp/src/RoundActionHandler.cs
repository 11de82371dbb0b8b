/// <summary>
/// Both lifecycle steps forward to the projectile's round routines: Start to DefaultRound_start and
/// Run to DefaultRound_run.
/// </summary>
public class RoundActionHandler : Lifecycle<SkillProjectile>
{
	public RoundActionHandler()
	{
	}

	public override void Run(SkillProjectile projectile)
	{
		projectile.DefaultRound_run();
	}

	public override void Start(SkillProjectile projectile)
	{
		projectile.DefaultRound_start();
	}
}
