/*
 * Skill handler that passes Start to the controller's UseShield start routine; Run is left empty.
 */
using System.Xml.Serialization;

/*Skill_UseShield*/
public class ShieldSkill:DefaultSkillHandler
{
    public override void Run(SkillController controller)
    {
    }
    public override void Start(SkillController controller)
    {
        controller.Skill_UseShield_start();
    }
}
