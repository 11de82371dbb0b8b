/// <summary>
/// Two lifecycle states that forward Start and Run to the SkillProjectile's Slash start and run
/// routines.
/// </summary>
public class SlashAttackState : Lifecycle<SkillProjectile>
{
    public override void Start(SkillProjectile a)
    {
        a.FSM_eS_Slash_start();
    }

    public override void Run(SkillProjectile a)
    {
        a.FSM_eS_Slash_run();
    }
}

/// <summary>
/// Its bodies match SlashAttackState, so any behaviour difference must come from which state type
/// is used.
/// </summary>
public class SlashComboState : Lifecycle<SkillProjectile>
{
    public override void Start(SkillProjectile a)
    {
        a.FSM_eS_Slash_start();
    }

    public override void Run(SkillProjectile a)
    {
        a.FSM_eS_Slash_run();
    }
}
