/// <summary>
/// Two lifecycle states that drive a SkillProjectile's rock routines: Start calls the MidRock start
/// routine and Run calls the BigRock run routine.
/// </summary>
public class RockAttackState : Lifecycle<SkillProjectile>
{
    public override void Start(SkillProjectile a)
    {
        a.FSM_eS_MidRock_start();
    }

    public override void Run(SkillProjectile a)
    {
        a.FSM_eS_BigRock_run();
    }
}

/// <summary>
/// Has exactly the same delegation as RockAttackState, so the two states differ only by type.
/// </summary>
public class RockDefenseState : Lifecycle<SkillProjectile>
{
    public override void Start(SkillProjectile a)
    {
        a.FSM_eS_MidRock_start();
    }

    public override void Run(SkillProjectile a)
    {
        a.FSM_eS_BigRock_run();
    }
}
