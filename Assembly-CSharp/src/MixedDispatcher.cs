/// <summary>
/// Stateless forwarder: Start calls the projectile's ArcArrow_start, and Run calls its LongShot_run
/// without extra logic.
/// </summary>
public class MixedDispatcher : Lifecycle<SkillProjectile> {

	public override void Start(SkillProjectile projectile){
		projectile.ArcArrow_start();
	}
	
	public override void Run(SkillProjectile projectile){
		projectile.LongShot_run();
	}
}
