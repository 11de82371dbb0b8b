/*
 * Hands an EnemyAI's Start and Run calls to its zombie roam start and run methods.
 */
using UnityEngine;

public class ZombieRoamBehaviour : Lifecycle<EnemyAI>
{
	public override void Run(EnemyAI a)
	{
		a.EnemyAI_zombie_roam_run();
	}


	public override void Start(EnemyAI a)
	{
		a.EnemyAI_zombie_roam_start();
	}


	/// <summary>
	/// Built at type initialization and reused for every EnemyAI, since no per-agent state exists
	/// here.
	/// </summary>
	private static ZombieRoamBehaviour instance = new ZombieRoamBehaviour();

	public static ZombieRoamBehaviour Shared
	{
		get
		{
			return ZombieRoamBehaviour.instance;
		}
	}
}
