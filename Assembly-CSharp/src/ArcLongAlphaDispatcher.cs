/// <summary>
/// Hands a projectile's start to its ArcArrow_start and every Run call to LongShot_run, holding no
/// state.
/// </summary>
public class ArcLongAlphaDispatcher : Lifecycle<SkillProjectile> {

	public override void Start(SkillProjectile projectile){
		projectile.ArcArrow_start();
	}
	
	public override void Run(SkillProjectile projectile){
		projectile.LongShot_run();
	}
}
