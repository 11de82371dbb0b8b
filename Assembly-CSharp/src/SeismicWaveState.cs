/*
 * Start calls the projectile's FSM_eS_SeismicWave_start, but Run has no wave-specific routine and
 * calls the shared Default_move_run with 0.5f and false.
 */
using UnityEngine;

public class SeismicWaveState : Lifecycle<SkillProjectile>
{
	public override void Start (SkillProjectile a)
	{
		a.FSM_eS_SeismicWave_start ();
	}

	public SeismicWaveState ()
	{
	}

	public override void Run (SkillProjectile a)
	{
		a.Default_move_run (0.5f, false);
	}
}
