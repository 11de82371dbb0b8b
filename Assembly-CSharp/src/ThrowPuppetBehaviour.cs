/// <summary>
/// Forwards Start and Run to ThrowPuppet_start and ThrowPuppet_run on the controller.
/// </summary>
public class ThrowPuppetBehaviour : DefaultSkillHandler{
 public override void Start(SkillController controller){controller.ThrowPuppet_start();}
 public override void Run(SkillController controller){controller.ThrowPuppet_run();}
}
