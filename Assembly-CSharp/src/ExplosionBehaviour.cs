/// <summary>
/// Forwards a SkillProjectile's Start to Default_Explosion_start and its Run to
/// Default_Explosion_run.
/// </summary>
public class ExplosionBehaviour : Lifecycle<SkillProjectile>
{
	public override void Start(SkillProjectile projectile)
	{
		projectile.Default_Explosion_start();
	}

	public override void Run(SkillProjectile projectile)
	{
		projectile.Default_Explosion_run();
	}
}
