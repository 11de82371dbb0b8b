/// <summary>
/// Passes Lifecycle Start to the projectile's TargetArrow_start and Run to TargetArrow_run, holding
/// nothing itself.
/// </summary>
public class TargetArrowStateBinder : Lifecycle<SkillProjectile> {
    public override void Start(SkillProjectile projectile) {
        projectile.TargetArrow_start();
    }
    public override void Run(SkillProjectile projectile) {
        projectile.TargetArrow_run();
    }
}
