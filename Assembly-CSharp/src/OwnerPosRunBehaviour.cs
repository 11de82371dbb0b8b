/*
 * Each run passes the actor a fresh offset: random X within -10 to 10, Y of 1, Z of 0.
 */
using UnityEngine;

public class OwnerPosRunBehaviour : DefaultSkillHandler
{
    public override void Run(SkillController actor)
    {
        actor.Default_ownerpos_run(new Vector3(Random.Range(-10f, 10f), 1f, 0f));
    }
}
