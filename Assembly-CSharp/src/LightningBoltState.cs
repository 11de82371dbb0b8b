/// <summary>
/// Bolt state: Start runs the bolt-specific setup, while Run reuses default movement.
/// </summary>
public class LightningBoltState : Lifecycle<SkillProjectile>
{
    public override void Start(SkillProjectile a)
    {
        a.LightningBolt_start();
    }

    public override void Run(SkillProjectile a)
    {
        // Every frame-style Run call uses the same fixed arguments.
        a.Default_move_run(0.5f, false);
    }
}
