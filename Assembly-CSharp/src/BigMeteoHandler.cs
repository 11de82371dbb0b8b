/*
 * Starts the projectile through BigMeteo_start, then runs it with the shared Default_move_run(0f,
 * true).
 */
using UnityEngine;

public  class  BigMeteoHandler : Lifecycle<SkillProjectile>  {
    public override void Start(SkillProjectile a){
        a.BigMeteo_start();
    }

    public   override void Run(SkillProjectile a){
        a.Default_move_run(0f,true);
    }
}
