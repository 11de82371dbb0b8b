/// <summary>
/// Hands both Start and Run to the controller's matching StaminaBomb start and run routines.
/// </summary>
public class StaminaBombSkillHandler : DefaultSkillHandler
{


    public override void Start(SkillController a)
    {
        a.Skill_StaminaBomb_start();
    }


    override public void Run(SkillController a)
    {
        a.Skill_StaminaBomb_run();
    }
}
