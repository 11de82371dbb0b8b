/// <summary>
/// Starts the skill through the controller's bunshin routine; Run does nothing.
/// </summary>
public class BunshinSkillHandler : DefaultSkillHandler
{
    public override void Start(SkillController a)
    {
        a.Skill_Bunshin_start();
    }

    public override void Run(SkillController a)
    {
    }

}
