/*
 * Hands both lifecycle steps of a SkillProjectile to its RainShot methods.
 */
using UnityEngine;

public  class  RainShotHandler : Lifecycle<SkillProjectile>  {
    public override void Start(SkillProjectile a){
        a.RainShot_start();
    }

    public override void Run(SkillProjectile a){
        a.RainShot_run();
    }
}
