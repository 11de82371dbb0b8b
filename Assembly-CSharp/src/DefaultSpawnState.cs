/*
 * Skill handler that forwards Start and Run to the controller's default methods, each passing a
 * fixed (0, 1, 0) vector.
 */
using UnityEngine;

public class DefaultSpawnState : DefaultSkillHandler
{
    public override void Start(SkillController controller)
    {
        controller.Default_start(new Vector3(0, 1, 0));
    }

    public override void Run(SkillController controller)
    {
        controller.Default_ownerpos_run(new Vector3(0, 1, 0));
    }
}
