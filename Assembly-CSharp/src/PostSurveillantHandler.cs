/*
 * Passes a projectile's Start and Run steps to its post surveillant start and run methods.
 */
using UnityEngine;

public class PostSurveillantHandler : Lifecycle<SkillProjectile>
{
		public override void Start (SkillProjectile projectile)
		{
				projectile.PostSurveillant_start ();
		}

		public override void Run (SkillProjectile projectile)
		{
				projectile.PostSurveillant_run ();
		}
}
