/// <summary>
/// Start calls DropOnTarget_start; Run calls Default_move_run with 0f and true, rather than the
/// 0.5f and false that PieceActionHandler passes.
/// </summary>
public class TargetActionHandler : Lifecycle<SkillProjectile>
{
	public TargetActionHandler()
	{
	}

	public override void Run(SkillProjectile projectile)
	{
		projectile.Default_move_run(0f, true);
	}

	public override void Start(SkillProjectile projectile)
	{
		projectile.DropOnTarget_start();
	}
}
