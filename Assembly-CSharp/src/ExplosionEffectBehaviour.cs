/// <summary>
/// Does the same forwarding as ExplosionBehaviour: Start calls the projectile's
/// Default_Explosion_start and Run calls Default_Explosion_run.
/// </summary>
public class ExplosionEffectBehaviour : Lifecycle<SkillProjectile>
{
	public override void Start(SkillProjectile projectile)
	{
		projectile.Default_Explosion_start();
	}

	public ExplosionEffectBehaviour()
	{
	}

	public override void Run(SkillProjectile projectile)
	{
		projectile.Default_Explosion_run();
	}
}
