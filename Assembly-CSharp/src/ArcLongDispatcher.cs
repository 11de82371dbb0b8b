/// <summary>
/// Pairs the ArcArrow_start setup with LongShot_run stepping, passing each call straight to the
/// projectile.
/// </summary>
public class ArcLongDispatcher : Lifecycle<SkillProjectile> {

	public override void Start(SkillProjectile projectile){
		projectile.ArcArrow_start();
	}
	
	public override void Run(SkillProjectile projectile){
		projectile.LongShot_run();
	}
}
