/*
 * Magma state for a SkillProjectile: Start calls its Magma start method, but Run reuses the
 * default movement routine with fixed arguments.
 */
using UnityEngine;
using Protocol;
using MessageDef;
using ff14.cross;

public class MagmaState : Lifecycle<SkillProjectile>
{
    public override void Start(SkillProjectile projectile)
    {
        projectile.FSM_eS_Magma_start();
    }

    public override void Run(SkillProjectile projectile)
    {
        projectile.Default_move_run(0.5f, false);
    }
}
