/// <summary>
/// Holds no state and delegates to the projectile: Start calls ArcArrow_start and Run calls
/// LongShot_run, mixing the two behaviors.
/// </summary>
public class MixedArcLongShotHandler : Lifecycle<SkillProjectile> {
    public override void Start(SkillProjectile projectile) {
        projectile.ArcArrow_start();
    }
    public MixedArcLongShotHandler() {
    }
    public override void Run(SkillProjectile projectile) {
        projectile.LongShot_run();
    }
}
