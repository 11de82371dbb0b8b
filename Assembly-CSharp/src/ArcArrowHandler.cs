/*
 * Routes a skill projectile's lifecycle: Start calls its arc-arrow setup, while Run uses the
 * long-shot update.
 */
using UnityEngine;

public class ArcArrowHandler
    : Lifecycle<SkillProjectile>
{
    public ArcArrowHandler()
    {
    }
    public override void Run(SkillProjectile projectile)
    {
        projectile.LongShot_run();
    }
    public override void Start(SkillProjectile projectile)
    {
        projectile.ArcArrow_start();
    }
}
