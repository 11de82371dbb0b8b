/// <summary>
/// Start calls ArcArrow_start on the projectile and Run calls ArcLuckyBag_run; the handler itself
/// keeps no state.
/// </summary>
public class ArrowActionHandler : Lifecycle<SkillProjectile>
{
	public ArrowActionHandler()
	{
	}

	public override void Run(SkillProjectile projectile)
	{
		projectile.ArcLuckyBag_run();
	}

	public override void Start(SkillProjectile projectile)
	{
		projectile.ArcArrow_start();
	}
}
