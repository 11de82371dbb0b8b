/// <summary>
/// Holds no state and delegates a projectile's lifecycle to its target-arrow methods: Start calls
/// TargetArrow_start and Run calls TargetArrow_run.
/// </summary>
public class TargetArrowDispatcher : Lifecycle<SkillProjectile> {
    public override void Start(SkillProjectile projectile) {
        projectile.TargetArrow_start();
    }
    public override void Run(SkillProjectile projectile) {
        projectile.TargetArrow_run();
    }
    public TargetArrowDispatcher() {
    }
}
