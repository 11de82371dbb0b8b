/*
 * Enemy idle state whose entry calls the dev start hook instead of the normal one.
 */
using UnityEngine;


public class EnemyDevIdleState : Lifecycle<EnemyAI>
{
	private static EnemyDevIdleState instance = new EnemyDevIdleState();

	public static EnemyDevIdleState Instance
	{
		get { return instance; }
	}

	public override void Start (EnemyAI e){
		e.EnemyAI_dev_idle_start ();
	}

	public override void Run(EnemyAI e)
	{
		// Same run step as EnemyIdleState, so only the start hook differs.
		e.EnemyAI_idle_run();
	}
}
