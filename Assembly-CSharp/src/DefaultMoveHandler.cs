/// <summary>
/// Drives a SkillProjectile by handing Start to its default start routine and Run to default
/// movement with 0.5f.
/// </summary>
public class DefaultMoveHandler: Lifecycle<SkillProjectile>
{
    public DefaultMoveHandler()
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
