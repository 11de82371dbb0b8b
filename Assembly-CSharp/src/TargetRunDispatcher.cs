/// <summary>
/// Forwards both lifecycle calls to the projectile's target-arrow methods, TargetArrow_start then
/// TargetArrow_run, unchanged.
/// </summary>
public class TargetRunDispatcher : Lifecycle<SkillProjectile> {

	public override void Start(SkillProjectile projectile){
		projectile.TargetArrow_start();
	}
	
	public override void Run(SkillProjectile projectile){
		projectile.TargetArrow_run();
	}
}
