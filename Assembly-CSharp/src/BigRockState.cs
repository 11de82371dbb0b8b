/*
 * Forwards Start and Run to the projectile's FSM_eS_BigRock_start and FSM_eS_BigRock_run, and
 * keeps no state of its own.
 */
using UnityEngine;

public class BigRockState : Lifecycle<SkillProjectile>
{
	public override void Start (SkillProjectile a)
	{
		a.FSM_eS_BigRock_start ();
	}

	public override void Run (SkillProjectile a)
	{
		a.FSM_eS_BigRock_run ();
	}

	public BigRockState ()
	{
	}
}
