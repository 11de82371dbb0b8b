/// <summary>
/// Start calls BigMeteo_start, while Run calls Default_move_run with 0 and true, unlike the 0.5 and
/// false used by MovementBehavior and MagmaMeteoBehavior.
/// </summary>
public class MeteoBehavior : global::Lifecycle<global::SkillProjectile> {
	public override void Start (global::SkillProjectile a)
	{
		a.BigMeteo_start ();
	}

	public override void Run (global::SkillProjectile a)
	{
		a.Default_move_run (0f, true);
	}
}
