/// <summary>
/// Starts the projectile with TargetDagger_start but drives each Run through TargetArrow_run,
/// holding no state.
/// </summary>
public class TargetArrowSequence2 : Lifecycle<SkillProjectile>
{
    public override void Start(SkillProjectile projectile)
    {
        projectile.TargetDagger_start();
    }

    public override void Run(SkillProjectile projectile)
    {
        projectile.TargetArrow_run();
    }
}
