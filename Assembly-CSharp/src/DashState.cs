/// <summary>
/// Wraps a SkillProjectile's dash routines as a lifecycle state, forwarding Start and Run
/// unchanged.
/// </summary>
public class DashState : Lifecycle<SkillProjectile>
{
    public override void Start(SkillProjectile a)
    {
        a.FSM_eS_Dash_start();
    }

    public override void Run(SkillProjectile a)
    {
        a.FSM_eS_Dash_run();
    }
}
