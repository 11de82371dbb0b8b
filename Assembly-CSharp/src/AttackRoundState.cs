/// <summary>
/// Stateless singleton state for an EnemyAI: Start forwards to EnemyAI_attack_start and Run to
/// EnemyAI_attack_round_run, so all logic and data stay in the enemy.
/// </summary>
public class AttackRoundState : Lifecycle<EnemyAI>
{
    private static readonly AttackRoundState instance = new AttackRoundState();

    public static AttackRoundState Instance
    {
        get
        {
            return instance;
        }
    }

    public override void Run(EnemyAI enemy)
    {
        enemy.EnemyAI_attack_round_run();
    }

    public override void Start(EnemyAI enemy)
    {
        enemy.EnemyAI_attack_start();
    }
}
