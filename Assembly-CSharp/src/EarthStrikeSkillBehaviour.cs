/// <summary>
/// Forwards Start and Run to the controller's earth strike start and run methods.
/// </summary>
public class EarthStrikeSkillBehaviour : DefaultSkillHandler {
 public override void Start(SkillController controller){controller.Skill_EarthStrike_start();}
 public override void Run(SkillController controller){controller.Skill_EarthStrike_run();}
}
