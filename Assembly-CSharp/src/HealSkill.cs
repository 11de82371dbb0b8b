/*
 * Skill handler that passes Start to the controller's Heal start routine; Run is empty.
 */
using System.Xml.Serialization;

/*Skill_Heal*/
public class HealSkill:DefaultSkillHandler
{
    public override void Run(SkillController controller)
    {
    }
    public override void Start(SkillController controller)
    {
        controller.Skill_Heal_start();
    }
}
