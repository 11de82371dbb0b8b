/*
 * Routes both lifecycle hooks of a SkillProjectile to its curve-beam routines, so setup and
 * per-run work stay on the projectile.
 */
using UnityEngine;

public class CurveBeamStateHandler : Lifecycle<SkillProjectile> {
    public CurveBeamStateHandler() {
    }
    public override void Run(SkillProjectile projectile) {
        projectile.FSM_eS_CurveBeam_run();
    }
    public override void Start(SkillProjectile projectile) {
        projectile.FSM_eS_CurveBeam_start();
    }
}
