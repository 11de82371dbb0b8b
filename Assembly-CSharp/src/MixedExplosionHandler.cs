/*
 * Passes Start and Run to the projectile's default explosion methods, like the default and variant
 * handlers do.
 */
using UnityEngine;

public class MixedExplosionHandler : Lifecycle<SkillProjectile>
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
