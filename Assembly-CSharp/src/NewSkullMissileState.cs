/*
 * Holds no state: Start calls NewSkullMissile_start and Run calls NewSkullMissile_run on whichever
 * projectile is passed in.
 */
using UnityEngine;

public class NewSkullMissileState : Lifecycle<SkillProjectile>
{
	public override void Run (SkillProjectile a)
	{
		a.NewSkullMissile_run ();
	}

	public NewSkullMissileState ()
	{
	}

	public override void Start (SkillProjectile a)
	{
		a.NewSkullMissile_start ();
	}
}
