/*
 * Start forwards to EnemyAI_getout_start and Run forwards to EnemyAI_getout_run, so all get-out
 * behavior lives in the enemy itself.
 */
using UnityEngine;

/// <summary>
/// There is AI for getting out the hole 
/// </summary>
public class GetOutState : Lifecycle<EnemyAI>
{

	#region Static Methods, Properties

	/// <summary>
	/// One static instance is reused for every enemy; this class holds no per-enemy data.
	/// </summary>
	private static GetOutState instance = new GetOutState();

	public static GetOutState Instance
	{
		get { return instance; }
	}

	#endregion


	#region Protected Methods, Properties

	#region Override
	public override void Start (EnemyAI enemy)
	{
		enemy.EnemyAI_getout_start ();
	}

	public override void Run (EnemyAI enemy)
	{
		enemy.EnemyAI_getout_run ();
	}

	#endregion

	#endregion
}
