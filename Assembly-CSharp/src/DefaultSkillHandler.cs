/*
 * Lifecycle handler that forwards a skill's start and run steps to its default routines.
 */
using UnityEngine;

public class DefaultSkillHandler : Lifecycle<SkillController>
{
    public override void Start(SkillController data)
    {
        data.Default_start();
    }
    
    public override void Run(SkillController data)
    {
        data.Default_run();
    }
}
