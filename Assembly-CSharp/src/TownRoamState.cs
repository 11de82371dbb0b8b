/*
 * Town roam state for a PlayerAI, holding no data and passing Start and Run to the agent's
 * town-roam handlers.
 */
using UnityEngine;

public class TownRoamState : Lifecycle<PlayerAI>
{
    public TownRoamState()
    {
    }

    public override void Start(PlayerAI m)
	{
		m.PlayerAI_town_roam_start();
    }

    public override void Run(PlayerAI m)
	{
		m.PlayerAI_town_roam_run();
    }

    public static TownRoamState TownRoamInstance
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
    private static TownRoamState instance = new TownRoamState();
}
