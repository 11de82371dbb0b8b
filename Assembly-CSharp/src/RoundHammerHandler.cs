/*
 * Forwards a SkillProjectile's start and run steps to its RoundHammer methods and adds nothing.
 */
using UnityEngine;

public  class  RoundHammerHandler : Lifecycle<SkillProjectile>  {
    public override void Start(SkillProjectile a){
        a.RoundHammer_start();
    }

    public   override void Run(SkillProjectile a){
        a.RoundHammer_run();
    }
}
