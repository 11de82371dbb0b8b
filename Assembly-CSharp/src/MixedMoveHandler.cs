/// <summary>
/// Forwards Start to the projectile's Default_start with fixed flags and Run to Default_move_run
/// with 0.5f.
/// </summary>
public class MixedMoveHandler: Lifecycle<SkillProjectile>
{
    public override void Start(SkillProjectile projectile)
    {
        projectile.Default_start(true, false);
    }

    public MixedMoveHandler()
    {
    }

    public override void Run(SkillProjectile projectile)
    {
        projectile.Default_move_run(0.5f, false);
    }
}
