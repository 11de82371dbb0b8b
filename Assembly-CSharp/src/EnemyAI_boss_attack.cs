/*
 * Routes Start and Run to the given EnemyAI's boss attack start and run methods.
 */
using UnityEngine;

public class EnemyAI_boss_attack : Lifecycle<EnemyAI> {

    /// <summary>
    /// Has no fields, so one instance can be shared.
    /// </summary>
    static private EnemyAI_boss_attack instance=new EnemyAI_boss_attack();

    static public EnemyAI_boss_attack Default {
        get { return instance; }
    }

    public override void Start(EnemyAI a) {
        a.EnemyAI_boss_attack_start();
    }

    public override void Run(EnemyAI a) {
        a.EnemyAI_boss_attack_run();
    }
}
