/// <summary>
/// Unlike the explosion, ice bomb and meteor lifecycles, both hooks go to poison-ball methods: Run
/// to FSM_eS_PoisonBall_run and Start to FSM_eS_PoisonBall_start.
/// </summary>
public class PoisonBallBehaviour : Lifecycle<SkillProjectile>
{
	public override void Run(SkillProjectile projectile)
	{
		projectile.FSM_eS_PoisonBall_run();
	}

	public PoisonBallBehaviour()
	{
	}

	public override void Start(SkillProjectile projectile)
	{
		projectile.FSM_eS_PoisonBall_start();
	}
}
