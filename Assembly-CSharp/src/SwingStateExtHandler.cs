/// <summary>
/// Hands a SkillProjectile's swing lifecycle to the projectile, with Start calling
/// FSM_eS_Swing_start and Run calling FSM_eS_Swing_run.
/// </summary>
public class SwingStateExtHandler : Lifecycle<SkillProjectile> {
    public SwingStateExtHandler() {
    }
    public override void Run(SkillProjectile projectile) {
        projectile.FSM_eS_Swing_run();
    }
    public override void Start(SkillProjectile projectile) {
        projectile.FSM_eS_Swing_start();
    }
}
