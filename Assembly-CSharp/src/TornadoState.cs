/*
 * Forwards Start and Run to FSM_eS_Tornado_start and FSM_eS_Tornado_run on the given projectile,
 * and has no fields of its own.
 */
using UnityEngine;

public class TornadoState : Lifecycle<SkillProjectile>
{
	public override void Start (SkillProjectile a)
	{
		a.FSM_eS_Tornado_start ();
	}

	public override void Run (SkillProjectile a)
	{
		a.FSM_eS_Tornado_run ();
	}

	public TornadoState ()
	{
	}
}
