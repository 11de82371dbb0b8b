/// <summary>
/// Seven lifecycle strategies for SkillProjectile, each forwarding Start and Run to a method on the
/// projectile and declaring no fields of its own. Six share the same Run, Default_move_run(0.5f,
/// false), and differ only in Start: MultipleFireBall_start, MultipleLightningBolt_start or
/// Default_start(true, false). BigBoltAttacks alone routes both calls to its own BigLightningBolt
/// methods.
/// </summary>
public class FireBallAttacks : Lifecycle<SkillProjectile> {
	public override void Run (SkillProjectile a) {
		a.Default_move_run (0.5f, false);
	}

	public override void Start (SkillProjectile a) {
		a.MultipleFireBall_start ();
	}
}

/// <summary>
/// Makes the same two calls as FireBallAttacks, so either class gives the same behaviour.
/// </summary>
public class MiscAttacks : Lifecycle<SkillProjectile> {
	public override void Run (SkillProjectile a) {
		a.Default_move_run (0.5f, false);
	}

	public override void Start (SkillProjectile a) {
		a.MultipleFireBall_start ();
	}
}

public class LightningBoltAttacks : Lifecycle<SkillProjectile> {
	public override void Run (SkillProjectile a) {
		a.Default_move_run (0.5f, false);
	}

	public override void Start (SkillProjectile a) {
		a.MultipleLightningBolt_start ();
	}
}

public class FlagStartSkills : Lifecycle<SkillProjectile> {
	public override void Run (SkillProjectile a) {
		a.Default_move_run (0.5f, false);
	}

	public override void Start (SkillProjectile a) {
		a.Default_start (true, false);
	}
}

/// <summary>
/// Same calls as FlagStartSkills and MixedSkills, with Start declared before Run.
/// </summary>
public class MoveRunSkills : Lifecycle<SkillProjectile> {
	public override void Start (SkillProjectile a) {
		a.Default_start (true, false);
	}

	public override void Run (SkillProjectile a) {
		a.Default_move_run (0.5f, false);
	}
}

public class MixedSkills : Lifecycle<SkillProjectile> {
	public override void Start (SkillProjectile a) {
		a.Default_start (true, false);
	}

	public override void Run (SkillProjectile a) {
		a.Default_move_run (0.5f, false);
	}

	public MixedSkills () {
	}
}

public class BigBoltAttacks : Lifecycle<SkillProjectile> {
	public override void Run (SkillProjectile a) {
		// Per-tick movement comes from BigLightningBolt_run here, not the shared Default_move_run.
		a.BigLightningBolt_run ();
	}

	public BigBoltAttacks () {
	}

	public override void Start (SkillProjectile a) {
		a.BigLightningBolt_start ();
	}
}
