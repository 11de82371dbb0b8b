/// <summary>
/// Start and Run each hand the projectile straight to its own Default_Explosion start and run
/// routines, holding no state here.
/// </summary>
public class ExplosionBehavior : global::Lifecycle<global::SkillProjectile> {
	public override void Start (global::SkillProjectile a)
	{
		a.Default_Explosion_start ();
	}

	public override void Run (global::SkillProjectile a)
	{
		a.Default_Explosion_run ();
	}
}
