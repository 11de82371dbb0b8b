/// <summary>
/// Start prepares the projectile through DropShot_start, and Run uses the shared Default_move_run
/// with arguments 0.5f and false.
/// </summary>
public class DropShotHandler : Lifecycle<SkillProjectile> {
    public override void Start(SkillProjectile projectile) {
        projectile.DropShot_start();
    }

    public override void Run(SkillProjectile projectile) {
        projectile.Default_move_run(0.5f, false);
    }
}
