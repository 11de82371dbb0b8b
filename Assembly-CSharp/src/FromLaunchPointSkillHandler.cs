/*
 * Skill handler that sends both Start and Run to the controller's FromLaunchPoint variants,
 * passing each a zero vector as its offset.
 */
using MessageDef;
using UnityEngine;

public class FromLaunchPointSkillHandler : DefaultSkillHandler {
    public override void Start(SkillController controller) {
        controller.Default_FromLaunchPoint_start(Vector3.zero);
    }
    public FromLaunchPointSkillHandler() {
    }
    public override void Run(SkillController controller) {
        controller.Default_FromLaunchPoint_run(Vector3.zero);
    }
}
