/// <summary>
/// Singleton Lifecycle that forwards Start and Run to the given PlayerAI's trace start and run,
/// passing false to both calls.
/// </summary>
public class TraceBehavior : Lifecycle<PlayerAI>
{
    private static TraceBehavior instance = new TraceBehavior();

    public static TraceBehavior Instance
    {
        get
        {
            return instance;
        }
    }

    public override void Run(PlayerAI ai)
    {
        ai.PlayerAI_trace_run(false);
    }

    public override void Start(PlayerAI ai)
    {
        ai.PlayerAI_trace_start(false);
    }
}
