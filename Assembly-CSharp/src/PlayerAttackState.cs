/*
 * Player attack state that forwards start and run to the PlayerAI attack hooks through one shared
 * instance.
 */
using UnityEngine;


public class PlayerAttackState : Lifecycle<PlayerAI>
{
	private static PlayerAttackState instance = new PlayerAttackState();

	public static PlayerAttackState Instance
	{
		get { return instance; }
	}

	public override void Start(PlayerAI p)
	{
		p.PlayerAI_attack_start();
	}

	public override void Run(PlayerAI p)
	{
		p.PlayerAI_attack_run();
	}
}
