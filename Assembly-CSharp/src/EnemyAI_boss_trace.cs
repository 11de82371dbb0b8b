/*
 * Routes Start and Run to the given EnemyAI's boss trace start and run methods.
 */
using UnityEngine;

public class EnemyAI_boss_trace : Lifecycle<EnemyAI> {

    /// <summary>
    /// Holds no per-enemy data, so one instance can be reused.
    /// </summary>
    static private EnemyAI_boss_trace instance = new EnemyAI_boss_trace();

    static public EnemyAI_boss_trace Default {
        get { return instance; }
    }

    public override void Start(EnemyAI a) {
        a.EnemyAI_boss_trace_start();
    }

    public override void Run(EnemyAI a) {
        a.EnemyAI_boss_trace_run();
    }
}
