/*
 * Lifecycle handler that starts a skill with the default routine but runs it through
 * Default_ownerpos_run, passing Vector3.zero.
 */
using UnityEngine;

public class OwnerPositionSkillHandler : Lifecycle<SkillController>
{
    public override void Start(SkillController data)
    {
        data.Default_start();
    }
    
    public override void Run(SkillController data)
    {
        data.Default_ownerpos_run(Vector3.zero);
    }    
}
