/// <summary>
/// Same calls as ArcLongShotHandler: ArcArrow_start in Start and LongShot_run in Run.
/// </summary>
public class ArcLongShotMixHandler : Lifecycle<SkillProjectile>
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
