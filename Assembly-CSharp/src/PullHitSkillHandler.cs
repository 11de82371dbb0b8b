/*
 * Start calls the controller's Skill_PullHit_start; Run is overridden with an empty body and does
 * no work.
 */
using MessageDef;

public class PullHitSkillHandler : DefaultSkillHandler {
    public PullHitSkillHandler() {
    }
    public override void Run(SkillController controller) {
    }
    public override void Start(SkillController controller) {
        controller.Skill_PullHit_start();
    }
}
