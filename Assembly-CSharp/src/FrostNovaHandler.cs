/*
 * Passes a projectile's Start and Run steps on to its frost nova start and run methods.
 */
using UnityEngine;

public class FrostNovaHandler : Lifecycle<SkillProjectile>
{
		public override void Start (SkillProjectile projectile)
		{
				projectile.FrostNova_start ();
		}

		public override void Run (SkillProjectile projectile)
		{
				projectile.FrostNova_run ();
		}
}
