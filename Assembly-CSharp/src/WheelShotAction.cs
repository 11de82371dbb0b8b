/*
 * Routes Lifecycle Start and Run onto the projectile's WheelShot methods, storing nothing itself.
 */
using UnityEngine;

public class WheelShotAction : Lifecycle<SkillProjectile> 
{
	public override void Run(SkillProjectile a)
	{
		a.WheelShot_run();;
	}
	public WheelShotAction (){}
	public override void Start(SkillProjectile a)
	{
		a.WheelShot_start();;
	}
}
