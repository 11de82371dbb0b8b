/// <summary>
/// Lightning attack state that passes Start and Run straight to the SkillProjectile's Lightning
/// routines.
/// </summary>
public class LightningAttackState : Lifecycle<SkillProjectile>
{
    public override void Start(SkillProjectile a)
    {
        a.FSM_eS_Lightning_start();
    }

    public override void Run(SkillProjectile a)
    {
        a.FSM_eS_Lightning_run();
    }
}
