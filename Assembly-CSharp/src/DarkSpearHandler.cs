/*
 * Forwards a SkillProjectile's start and run steps to its DarkSpear methods and adds no logic of
 * its own.
 */
using UnityEngine;

public  class  DarkSpearHandler : Lifecycle<SkillProjectile>  {
    public override void Start(SkillProjectile a){
        a.DarkSpear_start();
    }

    public   override void Run(SkillProjectile a){
        a.DarkSpear_run();
    }
}
