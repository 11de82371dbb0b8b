/*
 * Skill handler that hands both its start and run steps to the controller's default routines,
 * passing a fixed (0, 1.5, 0) vector on run.
 */
using UnityEngine;

public class ActorController : DefaultSkillHandler {
    
    public override void Start(SkillController controller)
    {
        #region --- 初始化 ---
        controller.Default_start();
        #endregion
    }
	
    public override void Run(SkillController controller)
    {
        #region --- 执行 ---
        controller.Default_run(new Vector3(0.0f, 1.5f, 0.000000f));
        #endregion
    }
}
