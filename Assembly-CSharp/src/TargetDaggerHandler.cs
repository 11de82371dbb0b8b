/*
 * Sends a skill projectile's Start to target-dagger setup and Run to target-arrow update, keeping
 * no state of its own.
 */
using UnityEngine;

public class TargetDaggerHandler
    : Lifecycle<SkillProjectile>
{
    public override void Run(SkillProjectile projectile)
    {
        projectile.TargetArrow_run();
    }
    public override void Start(SkillProjectile projectile)
    {
        projectile.TargetDagger_start();
    }
    public TargetDaggerHandler()
    {
    }
}
