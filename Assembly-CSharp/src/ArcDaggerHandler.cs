/*
 * Routes a skill projectile's Start and Run calls to its arc-dagger setup and update methods.
 */
using UnityEngine;

public class ArcDaggerHandler
    : Lifecycle<SkillProjectile>
{
    public ArcDaggerHandler()
    {
    }
    public override void Start(SkillProjectile projectile)
    {
        projectile.ArcDagger_start();
    }
    public override void Run(SkillProjectile projectile)
    {
        projectile.ArcDagger_run();
    }
}
