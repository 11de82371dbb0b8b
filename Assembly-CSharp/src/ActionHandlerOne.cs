/// <summary>
/// Start forwards to Default_start(false, false) and Run forwards to Default_run(0.5f, false) on
/// the given projectile, keeping no state of its own.
/// </summary>
public class ActionHandlerOne : Lifecycle<SkillProjectile>
{
	public ActionHandlerOne()
	{
	}

	public override void Run(SkillProjectile projectile)
	{
		projectile.Default_run(0.5f, false);
	}

	public override void Start(SkillProjectile projectile)
	{
		projectile.Default_start(false, false);
	}
}
