/*
 * Skill handler that passes Start to the controller's Berserker start routine; Run is left empty.
 */
using System.Xml.Serialization;

/*Skill_Berserker*/
public class BerserkerSkill:DefaultSkillHandler
{
    public override void Run(SkillController controller)
    {
    }
    public override void Start(SkillController controller)
    {
        controller.Skill_Berserker_start();
    }
}
