/*
 * Adapts SkillProjectile to Lifecycle, forwarding Start and Run to its Default_Explosion methods,
 * and holds no state.
 */
using UnityEngine;

public class DefaultExplosionAction : Lifecycle<SkillProjectile> 
{
	public override void Run(SkillProjectile a)
	{
		a.Default_Explosion_run();;
	}
	public DefaultExplosionAction (){}
	public override void Start(SkillProjectile a)
	{
		a.Default_Explosion_start();;
	}
}
