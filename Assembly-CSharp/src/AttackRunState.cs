/// <summary>
/// Same start call as AttackRoundState, but Run forwards to EnemyAI_attack_run; the one static
/// instance can serve every enemy because this class holds no fields.
/// </summary>
public class AttackRunState : Lifecycle<EnemyAI>
{
    private static readonly AttackRunState instance = new AttackRunState();

    public static AttackRunState Instance
    {
        get
        {
            return instance;
        }
    }

    public override void Run(EnemyAI enemy)
    {
        enemy.EnemyAI_attack_run();
    }

    public override void Start(EnemyAI enemy)
    {
        enemy.EnemyAI_attack_start();
    }
}
