/// <summary>
/// Shared singleton state that keeps no per-enemy data and forwards Start and Run to the enemy's
/// trace handlers with true.
/// </summary>
public class FullTraceState : Lifecycle<EnemyAI>
{
	private static FullTraceState instance = new FullTraceState();

	public static FullTraceState Instance => instance;

	public override void Start(EnemyAI enemy)
	{
		enemy.EnemyAI_trace_start(true);
	}

	public override void Run(EnemyAI enemy)
	{
		enemy.EnemyAI_trace_run(true);
	}
}
