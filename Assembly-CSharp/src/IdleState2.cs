/*
 * Idle state for a SkillProjectile: Start and Run forward to the projectile's FSM_eS_Idle start
 * and run methods.
 */
using UnityEngine;
using Protocol;
using MessageDef;
using ff14.cross;

public class IdleState2 : Lifecycle<SkillProjectile>
{
    public override void Start(SkillProjectile projectile)
    {
        projectile.FSM_eS_Idle_start();
    }

    public override void Run(SkillProjectile projectile)
    {
        projectile.FSM_eS_Idle_run();
    }
}
