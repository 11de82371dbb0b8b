/*
 * Forwards a SkillProjectile's start and run steps to ThunderBolt_start and ThunderBolt_Run.
 */
using UnityEngine;

public  class  ThunderBoltHandler : Lifecycle<SkillProjectile>  {
    public override void Start(SkillProjectile a){
        a.ThunderBolt_start();
    }

    public   override void Run(SkillProjectile a){
        a.ThunderBolt_Run();
    }
}
