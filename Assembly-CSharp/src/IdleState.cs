/// <summary>
/// Idle state for a PlayerAI. Start and Run only forward to the agent's idle handlers, and
/// SharedIdle exposes one static instance.
/// </summary>
public class IdleState : Lifecycle<PlayerAI>
{
    public IdleState()
    {
    }

    public static IdleState SharedIdle
	{
        get
		{
			return instance;
        }
    }

    private static IdleState instance = new IdleState();

    public override void Start(PlayerAI a)
    {
        a.PlayerAI_idle_start();
    }

    public override void Run(PlayerAI m)
	{
		m.PlayerAI_idle_run();
    }
}
