/*
 * Forwards a SkillProjectile's start and run steps to FireFrame_start and FireFrame_run.
 */
using UnityEngine;

public  class  FireFrameHandler : Lifecycle<SkillProjectile>  {
    public override void Start(SkillProjectile a){
        a.FireFrame_start();
    }

	public override void Run(SkillProjectile a)
	{
		a.FireFrame_run();
	}
}
