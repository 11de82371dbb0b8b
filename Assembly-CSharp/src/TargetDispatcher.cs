/// <summary>
/// Sends Start to the projectile's TargetArrow_start and Run to TargetArrow_run, keeping no state
/// itself.
/// </summary>
public class TargetDispatcher : Lifecycle<SkillProjectile> {

	public override void Start(SkillProjectile projectile){
		projectile.TargetArrow_start();
	}
	
	public override void Run(SkillProjectile projectile){
		projectile.TargetArrow_run();
	}
}
