/*
 * Passes a projectile's Start and Run steps on to its long shot start and run methods.
 */
using UnityEngine;

public class LongShotHandler : Lifecycle<SkillProjectile>
{
		public override void Start (SkillProjectile projectile)
		{
				projectile.LongShot_start ();
		}

		public override void Run (SkillProjectile projectile)
		{
				projectile.LongShot_run ();
		}
}
