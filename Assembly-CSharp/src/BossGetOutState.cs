/*
 * Boss get-out state for an enemy: Start and Run forward to the matching EnemyAI boss get-out
 * methods.
 */
using UnityEngine;

public class BossGetOutState : Lifecycle<EnemyAI>
{

	#region Static Methods, Properties

	/// <summary>
	/// One instance is shared by all enemies; the class keeps no per-enemy fields.
	/// </summary>
	private static BossGetOutState instance = new BossGetOutState();

	public static BossGetOutState Instance
	{
		get { return instance; }
	}

	#endregion

	#region Override
	public override void Start (EnemyAI enemy)
	{
		enemy.EnemyAI_boss_getout_start ();
	}

	public override void Run (EnemyAI enemy)
	{
		enemy.EnemyAI_boss_getout_run ();
	}
	#endregion
}
