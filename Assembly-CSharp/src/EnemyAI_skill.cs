/*
 * Routes Start and Run to the given EnemyAI's skill start and run methods.
 */
using UnityEngine;

public class EnemyAI_skill : Lifecycle<EnemyAI> {

	/// <summary>
	/// Shared instance; it holds no state.
	/// </summary>
	static private EnemyAI_skill instance = new EnemyAI_skill();

	static public EnemyAI_skill Default
	{
		get { return instance; }
	}

	public override void Start(EnemyAI a)
	{
		a.EnemyAI_skill_start();
	}

	public override void Run(EnemyAI a)
	{
		a.EnemyAI_skill_run();
	}
}
