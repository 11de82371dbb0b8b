/*
 * Routes Start and Run to the given EnemyAI's boss roam start and run methods.
 */
using UnityEngine;

public class EnemyAI_boss_roam : Lifecycle<EnemyAI> {

    /// <summary>
    /// Stateless, so one instance can serve any enemy.
    /// </summary>
    static private EnemyAI_boss_roam instance = new EnemyAI_boss_roam();

    static public EnemyAI_boss_roam Default {
        get { return instance; }
    }

    public override void Start(EnemyAI a) {
        a.EnemyAI_boss_roam_start();
    }

    public override void Run(EnemyAI a) {
        a.EnemyAI_boss_roam_run();
    }
}
