/// <summary>
/// Same forwarding as SwingStateBinder: Start and Run call the projectile's FSM_eS_Swing methods
/// directly.
/// </summary>
public class SwingStateMapper : Lifecycle<SkillProjectile> {
    public override void Run(SkillProjectile projectile) {
        projectile.FSM_eS_Swing_run();
    }
    public override void Start(SkillProjectile projectile) {
        projectile.FSM_eS_Swing_start();
    }
}
