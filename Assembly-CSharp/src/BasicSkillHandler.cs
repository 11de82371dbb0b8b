/*
 * Skill handler whose Start calls the controller's default start with an offset of 0.6 on the y
 * axis, and whose Run calls the controller's default run.
 */
using MessageDef;
using UnityEngine;

public class BasicSkillHandler : DefaultSkillHandler {
    public override void Start(SkillController controller) {
        controller.Default_start(new Vector3(0f, 0.6f, 0f));
    }
    public BasicSkillHandler() {
    }
    public override void Run(SkillController controller) {
        controller.Default_run();
    }
}
