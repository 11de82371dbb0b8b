/// <summary>
/// Start calls Puppet_start; Run is overridden empty, so each run does nothing.
/// </summary>
public class PuppetStanceBehaviour : DefaultSkillHandler{
 public override void Start(SkillController controller){controller.Puppet_start();}
 public override void Run(SkillController controller){}
}
