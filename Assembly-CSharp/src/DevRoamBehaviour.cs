/*
 * Forwards an EnemyAI's lifecycle Start and Run calls to its dev roam start and run methods.
 */
using UnityEngine;

public class DevRoamBehaviour : Lifecycle<EnemyAI>
{
	public override void Run(EnemyAI a)
	{
		a.EnemyAI_dev_roam_run();
	}


	/// <summary>
	/// One instance serves every EnemyAI because the class holds no per-agent state.
	/// </summary>
	private static DevRoamBehaviour instance = new DevRoamBehaviour();

	public override void Start(EnemyAI a)
	{
		a.EnemyAI_dev_roam_start();
	}


	public static DevRoamBehaviour Shared
	{
		get
		{
			return DevRoamBehaviour.instance;
		}
	}
}
