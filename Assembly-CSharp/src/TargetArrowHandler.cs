/// <summary>
/// Start calls TargetArrow_start on the projectile and Run calls TargetArrow_run on it.
/// </summary>
public class TargetArrowHandler : Lifecycle<SkillProjectile>
{
	#region implemented abstract members of Lifecycle
	public override void Start(SkillProjectile actor)
	{
		actor.TargetArrow_start();
	}
	public override void Run(SkillProjectile actor)
	{
		actor.TargetArrow_run();
	}
	#endregion
}
