/*
 * Passes a projectile's Start and Run steps to its default explosion start and run methods.
 */
using UnityEngine;

public class DefaultExplosionHandler : Lifecycle<SkillProjectile>
{
		public override void Start (SkillProjectile projectile)
		{
				projectile.Default_Explosion_start ();
		}

		public override void Run (SkillProjectile projectile)
		{
				projectile.Default_Explosion_run ();
		}
}
