/*
 * Holds no state and routes Start and Run to the given projectile's FSM_eS_SkullMissile_start and
 * FSM_eS_SkullMissile_run methods.
 */
using UnityEngine;

public class SkullMissileState : Lifecycle<SkillProjectile>
{
	public SkullMissileState ()
	{
	}

	public override void Start (SkillProjectile a)
	{
		a.FSM_eS_SkullMissile_start ();
	}

	public override void Run (SkillProjectile a)
	{
		a.FSM_eS_SkullMissile_run ();
	}
}
