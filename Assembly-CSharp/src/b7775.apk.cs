/// <summary>
/// Combines arc-arrow startup with long-shot updates: Start calls ArcArrow_start and Run calls
/// LongShot_run on the given projectile.
/// </summary>
public class ArcLongShotHandler2 : Lifecycle<SkillProjectile> {
    public ArcLongShotHandler2() {
    }
    public override void Run(SkillProjectile projectile) {
        projectile.LongShot_run();
    }
    public override void Start(SkillProjectile projectile) {
        projectile.ArcArrow_start();
    }
}
