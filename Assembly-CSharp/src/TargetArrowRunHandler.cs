/// <summary>
/// Same two calls as TargetArrowHandler: TargetArrow_start in Start and TargetArrow_run in Run.
/// </summary>
public class TargetArrowRunHandler : Lifecycle<SkillProjectile>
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
