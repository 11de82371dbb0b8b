/*
 * Skill handler that passes Start to the controller's Focus start routine; Run is empty.
 */
using System.Xml.Serialization;

public class FocusSkill:DefaultSkillHandler
{
    public override void Run(SkillController controller)
    {
    }
    public override void Start(SkillController controller)
    {
        controller.Skill_Focus_start();
    }
}
