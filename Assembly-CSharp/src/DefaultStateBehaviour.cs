/// <summary>
/// Forwards Run to Default_run and Start to Default_start, passing the fixed vector (0, 6, 0).
/// </summary>
public class DefaultStateBehaviour : DefaultSkillHandler{
 public override void Run(SkillController controller){controller.Default_run();}
 public override void Start(SkillController controller){controller.Default_start(new UnityEngine.Vector3(0f,6f,0f));}
}
