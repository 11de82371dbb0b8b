/// <summary>
/// Start calls the projectile's FSM_eS_MeteoMagma_start, while Run calls Default_move_run with 0.5
/// and false, the same arguments MovementBehavior uses.
/// </summary>
public class MagmaMeteoBehavior : global::Lifecycle<global::SkillProjectile> {
	public override void Run (global::SkillProjectile a)
	{
		a.Default_move_run (0.5f, false);
	}

	public override void Start (global::SkillProjectile a)
	{
		a.FSM_eS_MeteoMagma_start ();
	}
}
