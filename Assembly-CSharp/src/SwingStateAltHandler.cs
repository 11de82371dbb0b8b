/// <summary>
/// Passes a SkillProjectile's swing state through to the projectile: Start calls
/// FSM_eS_Swing_start, and Run calls FSM_eS_Swing_run.
/// </summary>
public class SwingStateAltHandler : Lifecycle<SkillProjectile> {
    public override void Run(SkillProjectile projectile) {
        projectile.FSM_eS_Swing_run();
    }
    public SwingStateAltHandler() {
    }
    public override void Start(SkillProjectile projectile) {
        projectile.FSM_eS_Swing_start();
    }
}
