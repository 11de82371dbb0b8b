/*
 * Starts through SwordByMap_start, then runs with the shared Default_move_run, passing 0.5f and
 * false.
 */
using UnityEngine;

public  class  SwordByMapHandler : Lifecycle<SkillProjectile>  {
    public override void Start(SkillProjectile a){
        a.SwordByMap_start();
    }

    public   override void Run(SkillProjectile a){
        a.Default_move_run(0.5f,false);
    }
}
