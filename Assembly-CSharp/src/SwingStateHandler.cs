/// <summary>
/// Forwards swing-state Start and Run to the SkillProjectile's FSM_eS_Swing_start and
/// FSM_eS_Swing_run, holding no state of its own.
/// </summary>
public class SwingStateHandler : Lifecycle<SkillProjectile> {
    public SwingStateHandler() {
    }
    public override void Run(SkillProjectile projectile) {
        projectile.FSM_eS_Swing_run();
    }
    public override void Start(SkillProjectile projectile) {
        projectile.FSM_eS_Swing_start();
    }
}
