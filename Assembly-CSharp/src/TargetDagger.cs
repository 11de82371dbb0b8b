/// <summary>
/// Lifecycle whose Start calls TargetDagger_start on the projectile and whose Run calls
/// TargetArrow_run, so setup and per-run steps come from different projectile methods.
/// </summary>
public class TargetDaggerSequence : Lifecycle<SkillProjectile>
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

/// <summary>
/// Pairs the same two calls as TargetDaggerSequence, so both classes behave identically.
/// </summary>
public class MixedTargetSequence : Lifecycle<SkillProjectile>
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
