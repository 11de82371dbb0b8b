/*
 * Routes an EnemyAI's Start and Run calls to its roam start and run methods.
 */
using UnityEngine;

public class RoamBehaviour : Lifecycle<EnemyAI>
{
	public override void Start(EnemyAI a)
	{
		a.EnemyAI_roam_start();
	}


	public static RoamBehaviour Shared
	{
		get
		{
			return RoamBehaviour.instance;
		}
	}


	public override void Run(EnemyAI a)
	{
		a.EnemyAI_roam_run();
	}


	/// <summary>
	/// Static initializer creates this instance, so Shared never returns null.
	/// </summary>
	private static RoamBehaviour instance = new RoamBehaviour();
}
