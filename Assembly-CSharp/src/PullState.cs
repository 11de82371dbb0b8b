/*
 * Skill handler that forwards Start and Run to the controller's pull start and run methods.
 */
using UnityEngine;

public class PullState : DefaultSkillHandler
{
    public override void Start(SkillController controller)
    {
        controller.FSM_eS_Pull_start();
    }

    public override void Run(SkillController controller)
    {
        controller.FSM_eS_Pull_run();
    }
}
