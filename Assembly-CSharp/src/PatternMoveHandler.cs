/// <summary>
/// Delegates both lifecycle steps to the SkillProjectile: Start calls Default_start(true, false),
/// Run calls Default_move_run(0.5f, false).
/// </summary>
public class PatternMoveHandler: Lifecycle<SkillProjectile>
{
    public override void Start(SkillProjectile projectile)
    {
        projectile.Default_start(true, false);
    }

    public PatternMoveHandler()
    {
    }

    public override void Run(SkillProjectile projectile)
    {
        projectile.Default_move_run(0.5f, false);
    }
}
