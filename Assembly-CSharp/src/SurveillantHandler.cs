/*
 * Passes a projectile's Start and Run steps on to its surveillant start and run methods.
 */
using UnityEngine;

public class SurveillantHandler : Lifecycle<SkillProjectile>
{
		public override void Start (SkillProjectile projectile)
		{
				projectile.Surveillant_start ();
		}

		public override void Run (SkillProjectile projectile)
		{
				projectile.Surveillant_run ();
		}
}
