/*
 * Dash skill handler: Start and Run each forward to the controller's dash methods.
 */
using UnityEngine;

public class DashSkillState : DefaultSkillHandler
{
    public override void Run(SkillController controller)
    {
        controller.Skill_Dash_run();
    }

    public override void Start(SkillController controller)
    {
        controller.Skill_Dash_start();
    }
}
