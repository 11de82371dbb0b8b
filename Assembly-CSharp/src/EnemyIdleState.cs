/*
 * Enemy idle state that hands its start and run steps to the EnemyAI idle hooks through one shared
 * instance.
 */
using UnityEngine;


public class EnemyIdleState : Lifecycle<EnemyAI>
{
	private static EnemyIdleState instance = new EnemyIdleState();

	public static EnemyIdleState Instance
	{
		get { return instance; }
	}

	public override void Start (EnemyAI e)
	{
		e.EnemyAI_idle_start ();
	}
	
	public override void Run(EnemyAI e)
	{
		e.EnemyAI_idle_run();

	}
}
