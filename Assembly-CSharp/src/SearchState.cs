/// <summary>
/// Shared singleton state with no per-enemy data; Start and Run just call the enemy's search
/// handlers.
/// </summary>
public class SearchState : Lifecycle<EnemyAI>
{
	private static SearchState instance = new SearchState();

	public static SearchState Instance => instance;

	public override void Start(EnemyAI enemy)
	{
		enemy.EnemyAI_search_start();
	}

	public override void Run(EnemyAI enemy)
	{
		enemy.EnemyAI_search_run();
	}
}
