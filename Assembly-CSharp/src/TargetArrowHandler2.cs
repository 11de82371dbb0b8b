/// <summary>
/// Delegates both lifecycle steps to the projectile's target-arrow methods: Start calls
/// TargetArrow_start and Run calls TargetArrow_run.
/// </summary>
public class TargetArrowHandler2 : Lifecycle<SkillProjectile> {
    public override void Start(SkillProjectile projectile) {
        projectile.TargetArrow_start();
    }
    public override void Run(SkillProjectile projectile) {
        projectile.TargetArrow_run();
    }
    public TargetArrowHandler2() {
    }
}
