/*
 * Town idle state for a PlayerAI, holding no data and forwarding Start and Run to the agent's
 * town-idle handlers.
 */
using UnityEngine;

public class TownIdleState : Lifecycle<PlayerAI>
{
    public TownIdleState()
    {
    }

    public override void Start(PlayerAI m)
	{
		m.PlayerAI_town_idle_start();
    }

    public override void Run(PlayerAI m)
	{
		m.PlayerAI_town_idle_run();
    }

    public static TownIdleState TownIdleInstance
	{
        get
		{
			return instance;
        }
    }

    /// <summary>
    /// Built once when the class initialises and can be shared, since the state keeps no per-agent
    /// fields.
    /// </summary>
    private static TownIdleState instance = new TownIdleState();
}
