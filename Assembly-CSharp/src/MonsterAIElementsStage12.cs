/// <summary>
/// Holds two handlers with identical bodies; each calls Default_start(true, false) in Start and
/// Default_move_run(0.5f, false) in Run.
/// </summary>
public class WideDefaultHandler : Lifecycle<SkillProjectile>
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

/// <summary>
/// Same calls and arguments as WideDefaultHandler and DefaultMoveHandler2, so all three behave
/// alike.
/// </summary>
public class BlendDefaultHandler : Lifecycle<SkillProjectile>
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
