/*
 * Gives a SkillProjectile its MeteoMagma setup on Start, then on Run makes the same default
 * movement call, with the same arguments, as BeamStateHandler.
 */
using UnityEngine;

public class MeteoMagmaStateHandler : Lifecycle<SkillProjectile> {
    public MeteoMagmaStateHandler() {
    }
    public override void Run(SkillProjectile projectile) {
        projectile.Default_move_run(0.5f, false);
    }
    public override void Start(SkillProjectile projectile) {
        projectile.FSM_eS_MeteoMagma_start();
    }
}
