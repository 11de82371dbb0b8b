/// <summary>
/// Starts the skill through the controller's bloodsucking routine; Run does nothing.
/// </summary>
public class BloodsuckingSkillHandler : DefaultSkillHandler
{
    public override void Start(SkillController a)
    {
        a.Skill_Bloodsucking_start();
    }

    public override void Run(SkillController a)
    {
    }

}
