/*
 * Waiting state for an enemy that forwards Start to EnemyAI_wait_start and Run to
 * EnemyAI_wait_run.
 */
using UnityEngine;

public class WaitState : Lifecycle<EnemyAI>
{

	#region Static Methods, Properties

	private static WaitState instance = new WaitState();

	public static WaitState Instance
	{
		get { return instance; }
	}

	#endregion


	#region Protected Methods, Properties

	#region StateMachine

	public override void Start (EnemyAI enemy)
	{
		enemy.EnemyAI_wait_start ();
	}

	public override void Run (EnemyAI enemy)
	{
		// EventIdleState also calls this run method, so a change to it affects both states.
		enemy.EnemyAI_wait_run ();
	}

	#endregion

	#endregion
}
