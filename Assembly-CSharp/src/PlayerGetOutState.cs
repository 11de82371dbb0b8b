/*
 * Player get-out state that forwards start and run to the PlayerAI getout hooks through one shared
 * instance.
 */
using UnityEngine;


public class PlayerGetOutState : Lifecycle<PlayerAI>
{
	private static PlayerGetOutState instance = new PlayerGetOutState();

	public static PlayerGetOutState Instance
	{
		get { return instance; }
	}

	public override void Start(PlayerAI p)
	{
		p.PlayerAI_getout_start();
	}

	public override void Run(PlayerAI p)
	{
		p.PlayerAI_getout_run();
	}
}
