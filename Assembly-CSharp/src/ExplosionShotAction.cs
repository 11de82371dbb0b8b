/*
 * Stateless adapter: Start and Run just call the projectile's ExplosionShot start and run methods.
 */
using UnityEngine;

public class ExplosionShotAction : Lifecycle<SkillProjectile> 
{
	public ExplosionShotAction (){}
	public override void Run(SkillProjectile a)
	{
		a.ExplosionShot_run();;
	}
	public override void Start(SkillProjectile a)
	{
		a.ExplosionShot_start();;
	}
}
