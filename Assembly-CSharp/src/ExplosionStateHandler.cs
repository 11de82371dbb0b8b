/*
 * Hands a SkillProjectile's lifecycle to its default explosion routines: Start calls the explosion
 * setup, and Run calls its per-run step.
 */
using UnityEngine;

public class ExplosionStateHandler : Lifecycle<SkillProjectile> {
    public ExplosionStateHandler() {
    }
    public override void Start(SkillProjectile projectile) {
        projectile.Default_Explosion_start();
    }
    public override void Run(SkillProjectile projectile) {
        projectile.Default_Explosion_run();
    }
}
