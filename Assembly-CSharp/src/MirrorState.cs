/*
 * Skill handler whose Start forwards to the controller's mirror start; Run does nothing.
 */
using UnityEngine;

public class MirrorState : DefaultSkillHandler
{
    public override void Run(SkillController controller)
    {
    }

    public override void Start(SkillController controller)
    {
        controller.FSM_eS_Mirror_start();
    }
}
