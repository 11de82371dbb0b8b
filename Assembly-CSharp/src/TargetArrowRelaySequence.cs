/// <summary>
/// Forwards Start and Run to TargetArrow_start and TargetArrow_run, as TargetArrowSequence does.
/// </summary>
public class TargetArrowRelaySequence : Lifecycle<SkillProjectile>
{
	public override void Run(SkillProjectile ch)
	{
		ch.TargetArrow_run();
	}
	public override void Start(SkillProjectile ch)
	{
		ch.TargetArrow_start();
	}
	public TargetArrowRelaySequence()
	{
	}
}
