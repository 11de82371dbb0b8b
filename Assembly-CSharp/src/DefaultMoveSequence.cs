/// <summary>
/// Calls Default_start(true, false) on Start and Default_move_run(0.5f, false) on Run, matching
/// DefaultActionSequence.
/// </summary>
public class DefaultMoveSequence : Lifecycle<SkillProjectile>
{
	public override void Start(SkillProjectile ch)
	{
		ch.Default_start(true, false);
	}
	public override void Run(SkillProjectile ch)
	{
		ch.Default_move_run(0.5f, false);
	}
	public DefaultMoveSequence()
	{
	}
}
