/// <summary>
/// Starts the skill through the controller's sword dance routine; Run does nothing.
/// </summary>
public class SwordDanceSkillHandler : DefaultSkillHandler
{
    public override void Start(SkillController a)
    {
        a.Skill_SwordDance_start();
    }

    public override void Run(SkillController a)
    {
    }
}
