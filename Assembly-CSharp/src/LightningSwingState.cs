/// <summary>
/// Drives a SkillProjectile's LightningSwing state by forwarding Start and Run to the projectile's
/// matching start and run methods.
/// </summary>
public class LightningSwingState: Lifecycle<SkillProjectile>
{
    public override void Start(SkillProjectile projectile)
    {
        projectile.FSM_eS_LightningSwing_start();
    }

    public LightningSwingState()
    {
    }

    public override void Run(SkillProjectile projectile)
    {
        projectile.FSM_eS_LightningSwing_run();
    }
}
