/// <summary>
/// Singleton state that calls the same enemy trace start and run handlers as FullTraceState, but
/// with false instead of true.
/// </summary>
public class TraceState : Lifecycle<EnemyAI>
{
	private static TraceState instance = new TraceState();

	public static TraceState Instance => instance;

	public override void Start(EnemyAI enemy)
	{
		enemy.EnemyAI_trace_start(false);
	}

	public override void Run(EnemyAI enemy)
	{
		enemy.EnemyAI_trace_run(false);
	}
}
