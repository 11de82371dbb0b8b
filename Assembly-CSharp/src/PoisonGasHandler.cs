/*
 * Forwards start and run on a SkillProjectile unchanged to its PoisonGas methods.
 */
using UnityEngine;

public  class  PoisonGasHandler : Lifecycle<SkillProjectile>  {
    public override void Start(SkillProjectile a){
        a.PoisonGas_start();
    }

    public   override void Run(SkillProjectile a){
        a.PoisonGas_run();
    }
}
