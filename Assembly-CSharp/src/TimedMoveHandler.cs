/// <summary>
/// Keeps no state; Start and Run call the projectile's default start and move routines with
/// constant arguments.
/// </summary>
public class TimedMoveHandler: Lifecycle<SkillProjectile>
{
    public TimedMoveHandler()
    {
    }

    public override void Start(SkillProjectile projectile)
    {
        projectile.Default_start(true, false);
    }

    public override void Run(SkillProjectile projectile)
    {
        projectile.Default_move_run(0.5f, false);
    }
}
