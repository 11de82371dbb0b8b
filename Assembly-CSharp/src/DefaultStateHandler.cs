/// <summary>
/// Drives a SkillProjectile's default state: Start calls Default_start(true, false), and Run calls
/// Default_move_run with 0.5f and false.
/// </summary>
public class DefaultStateHandler : Lifecycle<SkillProjectile> {
    public DefaultStateHandler() {
    }
    public override void Run(SkillProjectile projectile) {
        projectile.Default_move_run(0.5f, false);
    }
    public override void Start(SkillProjectile projectile) {
        projectile.Default_start(true, false);
    }
}
