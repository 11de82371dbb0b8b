/// <summary>
/// Forwards Lifecycle Start and Run to the projectile's FSM_eS_Swing_start and FSM_eS_Swing_run,
/// keeping no state.
/// </summary>
public class SwingStateBinder : Lifecycle<SkillProjectile> {
    public override void Run(SkillProjectile projectile) {
        projectile.FSM_eS_Swing_run();
    }
    public override void Start(SkillProjectile projectile) {
        projectile.FSM_eS_Swing_start();
    }
}
