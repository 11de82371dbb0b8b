/// <summary>
/// Lifecycle that hands a skill projectile's setup to ArcDagger_start and each Run call to
/// ArcDagger_run, keeping no state of its own.
/// </summary>
public class ArcDaggerRunner : Lifecycle<SkillProjectile>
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

/// <summary>
/// Forwards the same two calls as ArcDaggerRunner, so both classes behave identically.
/// </summary>
public class ArcDaggerPlan : Lifecycle<SkillProjectile>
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
