/// <summary>
/// Starts a SkillProjectile with the arc-arrow setup but runs the long-shot update.
/// </summary>
public class ArcLongShotSequence : Lifecycle<SkillProjectile>
{
	public ArcLongShotSequence()
	{
	}
	public override void Start(SkillProjectile ch)
	{
		ch.ArcArrow_start();
	}
	public override void Run(SkillProjectile ch)
	{
		ch.LongShot_run();
	}
}
