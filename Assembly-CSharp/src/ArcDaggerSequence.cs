/// <summary>
/// Passes Start to ArcDagger_start and Run to ArcDagger_run on the given projectile, keeping no
/// state.
/// </summary>
public class ArcDaggerSequence : Lifecycle<SkillProjectile>
{
    public override void Start(SkillProjectile projectile)
    {
        projectile.ArcDagger_start();
    }

    public override void Run(SkillProjectile projectile)
    {
        projectile.ArcDagger_run();
    }
}
