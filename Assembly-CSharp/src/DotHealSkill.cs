/*
 * Skill handler that passes Start to the controller's DotHeal start routine; Run is left empty.
 */
using System.Xml.Serialization;

/*Skill_DotHeal*/
public class DotHealSkill:DefaultSkillHandler
{
    public override void Run(SkillController controller)
    {
    }
    public override void Start(SkillController controller)
    {
        controller.Skill_DotHeal_start();
    }
}
