/// <summary>
/// Starts the projectile through ArcArrow_start, then advances it in Run through LongShot_run.
/// </summary>
public class ArcLongShotHandler : Lifecycle<SkillProjectile>
{
	#region implemented abstract members of Lifecycle
	public override void Start(SkillProjectile actor)
	{
		actor.ArcArrow_start();
	}
	public override void Run(SkillProjectile actor)
	{
		actor.LongShot_run();
	}
	#endregion
}
