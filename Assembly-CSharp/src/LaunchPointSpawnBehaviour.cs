/// <summary>
/// Only Start is overridden, calling Default_FromLaunchPoint_start with the vector (0, 0.3, 0).
/// </summary>
public class LaunchPointSpawnBehaviour : DefaultSkillHandler{
 public override void Start(SkillController controller){controller.Default_FromLaunchPoint_start(new UnityEngine.Vector3(0f,0.3f,0f));}
}
