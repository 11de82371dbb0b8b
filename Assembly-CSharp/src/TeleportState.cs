/*
 * Skill handler that forwards Start and Run to the controller's matching teleport start and run
 * methods.
 */
using UnityEngine;

public class TeleportState : DefaultSkillHandler
{
    public override void Start(SkillController controller)
    {
        controller.FSM_eS_Teleport_start();
    }

    public override void Run(SkillController controller)
    {
        controller.FSM_eS_Teleport_run();
    }
}
