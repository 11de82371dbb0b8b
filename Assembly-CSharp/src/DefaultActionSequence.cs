/// <summary>
/// Start calls Default_start(true, false) on the projectile, and Run moves it with
/// Default_move_run(0.5f, false).
/// </summary>
public class DefaultActionSequence : Lifecycle<SkillProjectile>
{
	public override void Start(SkillProjectile ch)
	{
		ch.Default_start(true, false);
	}
	public override void Run(SkillProjectile ch)
	{
		ch.Default_move_run(0.5f, false);
	}
	public DefaultActionSequence()
	{
	}
}
