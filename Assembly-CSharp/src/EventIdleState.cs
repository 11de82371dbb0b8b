/*
 * Enemy state that begins through the event-idle start method but then runs the same per-step wait
 * logic as WaitState.
 */
using UnityEngine;

public class EventIdleState : Lifecycle<EnemyAI>
{

	#region Static Methods, Properties

	private static EventIdleState instance = new EventIdleState();

	public static EventIdleState Instance
	{
		get { return instance; }
	}

	#endregion


	#region Protected Methods, Properties

	#region StateMachine

	public override void Start (EnemyAI enemy)
	{
		enemy.EnemyAI_event_idle_start ();
	}

	public override void Run (EnemyAI enemy)
	{
		// Same run method WaitState uses; only Start differs between the two.
		enemy.EnemyAI_wait_run ();
	}

	#endregion

	#endregion
}
