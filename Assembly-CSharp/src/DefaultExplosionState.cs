/*
 * Explosion state for a SkillProjectile: Start and Run forward to the projectile's
 * Default_Explosion start and run methods.
 */
using UnityEngine;
using Protocol;
using MessageDef;
using ff14.cross;

public class DefaultExplosionState : Lifecycle<SkillProjectile>
{
    public override void Start(SkillProjectile projectile)
    {
        projectile.Default_Explosion_start();
    }

    public override void Run(SkillProjectile projectile)
    {
        projectile.Default_Explosion_run();
    }
}
