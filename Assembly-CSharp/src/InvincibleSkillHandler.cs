/*
 * Start calls only the controller's Skill_Invincible_start; Run is overridden with an empty body,
 * so it does nothing.
 */
using MessageDef;

public class InvincibleSkillHandler : DefaultSkillHandler {
    public override void Run(SkillController controller) {
    }
    public override void Start(SkillController controller) {
        controller.Skill_Invincible_start();
    }
    public InvincibleSkillHandler() {
    }
}
