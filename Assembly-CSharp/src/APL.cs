using System;
using UnityEngine;
/// <summary>
/// Each handler forwards its Start and Run hooks to the SkillController it is given.
/// </summary>
public class LaunchPointSkill : DefaultSkillHandler
{
    public override void Start(SkillController a)
    {
        // Start passes a zero vector, so no offset is applied.
        a.Default_FromLaunchPoint_start(Vector3.zero);
    }

    public override void Run(SkillController a)
    {
        // Each Run draws a new vertical offset from -0.1 to 0.3, both ends included, e.g. 0.12 on
        // one call and -0.05 on the next.
        a.Default_FromLaunchPoint_run(new Vector3(0f, Random.Range(-0.1f, 0.3f), 0f));
    }

}
/// <summary>
/// Makes the same calls with the same values as LaunchPointSkill.
/// </summary>
public class LaunchPointAltSkill : DefaultSkillHandler
{
    public override void Start(SkillController a)
    {
        a.Default_FromLaunchPoint_start(Vector3.zero);
    }

    public override void Run(SkillController a)
    {
        a.Default_FromLaunchPoint_run(new Vector3(0f, Random.Range(-0.1f, 0.3f), 0f));
    }

}
public class WheelShotSkill : DefaultSkillHandler
{
    public override void Start(SkillController a)
    {
        // The goal is a fixed offset of 0.6 along y only.
        Vector3 goal = new Vector3(0f, 0.6f, 0f);
        a.Default_start(goal);
    }

    public override void Run(SkillController a)
    {
        a.Skill_WheelShot_run();
    }

}
public class BackStepSkill : DefaultSkillHandler
{
    public override void Start(SkillController a)
    {
        a.Skill_BackStep_start();
    }

    public override void Run(SkillController a)
    {
        a.Skill_BackStep_run();
    }

}
public class AvatarSkill : DefaultSkillHandler
{
    public override void Start(SkillController a)
    {
        // Run makes no call, so only this start reaches the controller.
        a.Skill_Avatar_start();
    }

    public override void Run(SkillController a)
    {
    }

}
