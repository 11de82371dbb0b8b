/// <summary>
/// Start calls the projectile's TargetArrow_start, and Run calls its TargetArrow_run, adding no
/// logic of its own.
/// </summary>
public class TargetArrowSequence : Lifecycle<SkillProjectile>
{
	public override void Run(SkillProjectile ch)
	{
		ch.TargetArrow_run();
	}
	public override void Start(SkillProjectile ch)
	{
		ch.TargetArrow_start();
	}
	public TargetArrowSequence()
	{
	}
}
