/*
 * Plugs beam behaviour into a SkillProjectile's lifecycle: Start runs the beam setup, and Run
 * reuses the default movement step.
 */
using UnityEngine;

public class BeamStateHandler : Lifecycle<SkillProjectile> {
    public override void Start(SkillProjectile projectile) {
        projectile.FSM_eS_Beam_start();
    }
    public override void Run(SkillProjectile projectile) {
        projectile.Default_move_run(0.5f, false);
    }
    public BeamStateHandler() {
    }
}
