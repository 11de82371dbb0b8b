/*
 * Passes Start and Run to the projectile's default explosion methods, the same calls the default
 * handler makes.
 */
using UnityEngine;

public class ExplosionVariantHandler : Lifecycle<SkillProjectile>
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
