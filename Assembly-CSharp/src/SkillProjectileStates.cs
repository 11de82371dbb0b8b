// Projectile states registered in SkillProjectile.StateRegistry.cs that have no class of their own elsewhere.
public class EarthStrikeState : Lifecycle<SkillProjectile>
{
	public override void Start(SkillProjectile a) { a.EarthStrike_start(); }
	public override void Run(SkillProjectile a) { a.Default_Explosion_run(); }
}

public class FollowOwnerState : Lifecycle<SkillProjectile>
{
	public override void Start(SkillProjectile a) { a.Invincible_start(); }
	public override void Run(SkillProjectile a) { a.Default_FollowOwner(); }
}
