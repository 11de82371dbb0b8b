/*
 * Starts and runs a skill from the actor's launch point, passing both calls the same offset of 0.3
 * units along Y.
 */
using UnityEngine;

public class LaunchPointBehaviour : DefaultSkillHandler
{
    public override void Start(SkillController actor)
    {
        actor.Default_FromLaunchPoint_start(new Vector3(0f, 0.3f, 0f));
    }

    public override void Run(SkillController actor)
    {
        actor.Default_FromLaunchPoint_run(new Vector3(0f, 0.3f, 0f));
    }
}
