/// <summary>
/// Holds no state and forwards each call to the projectile: Start goes to TargetArrow_start and Run
/// goes to TargetArrow_run.
/// </summary>
public class TargetArrowRunner : Lifecycle<SkillProjectile> {
    public override void Start(SkillProjectile projectile) {
        projectile.TargetArrow_start();
    }
    public TargetArrowRunner() {
    }
    public override void Run(SkillProjectile projectile) {
        projectile.TargetArrow_run();
    }
}
