/// <summary>
/// Forwards Start and Run to the controller's dash start and run methods.
/// </summary>
public class DashSkillBehaviour : DefaultSkillHandler{
 public override void Start(SkillController controller){controller.Skill_Dash_start();}
 public override void Run(SkillController controller){controller.Skill_Dash_run();}
}
