/// <summary>
/// Starts the projectile with Default_start(true, false) and moves it in Run with
/// Default_move_run(0.5f, false).
/// </summary>
public class DefaultMoveHandler2 : Lifecycle<SkillProjectile>
{
	#region implemented abstract members of Lifecycle
	public override void Start(SkillProjectile actor)
	{
		actor.Default_start(true, false);
	}
	public override void Run(SkillProjectile actor)
	{
		actor.Default_move_run(0.5f, false);
	}
	#endregion
}
