/*
 * Holds no state and passes Start and Run straight to the projectile's RainShot methods.
 */
using UnityEngine;

public class RainShotAction : Lifecycle<SkillProjectile> 
{
	public override void Start(SkillProjectile a)
	{
		a.RainShot_start();;
	}
	public override void Run(SkillProjectile a)
	{
		a.RainShot_run();;
	}
	public RainShotAction (){}
}
