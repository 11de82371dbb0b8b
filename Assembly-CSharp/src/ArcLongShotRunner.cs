/// <summary>
/// Gives a projectile arc-arrow startup with long-shot updates: Start calls ArcArrow_start and Run
/// calls LongShot_run.
/// </summary>
public class ArcLongShotRunner : Lifecycle<SkillProjectile> {
    public override void Start(SkillProjectile projectile) {
        projectile.ArcArrow_start();
    }
    public override void Run(SkillProjectile projectile) {
        projectile.LongShot_run();
    }
    public ArcLongShotRunner() {
    }
}
