/// <summary>
/// Start calls DefaultDrop_start on the projectile and Run calls Default_move_run with 0.5f and
/// false, holding no state.
/// </summary>
public class PieceActionHandler : Lifecycle<SkillProjectile>
{
	public PieceActionHandler()
	{
	}

	public override void Run(SkillProjectile projectile)
	{
		projectile.Default_move_run(0.5f, false);
	}

	public override void Start(SkillProjectile projectile)
	{
		projectile.DefaultDrop_start();
	}
}
