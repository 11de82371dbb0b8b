/*
 * Forwards Lifecycle Start and Run to the given projectile's MultiShot methods, keeping no state.
 */
using UnityEngine;

public class MultiShotAction : Lifecycle<SkillProjectile> 
{
	public override void Start(SkillProjectile a)
	{
		a.MultiShot_start();;
	}
	public override void Run(SkillProjectile a)
	{
		a.MultiShot_run();;
	}
	public MultiShotAction (){}
}
