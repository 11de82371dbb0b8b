/// <summary>
/// Start calls PumpkinBomb_start, and Run uses the same Default_move_run as the drop shot, but
/// passes 0f instead of 0.5f.
/// </summary>
public class PumpkinBombHandler : Lifecycle<SkillProjectile> {
    public override void Start(SkillProjectile projectile) {
        projectile.PumpkinBomb_start();
    }

    public override void Run(SkillProjectile projectile) {
        projectile.Default_move_run(0f, false);
    }
}
