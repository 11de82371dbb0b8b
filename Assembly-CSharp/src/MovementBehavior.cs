/// <summary>
/// Start calls Default_start with true and true, while Run calls Default_move_run with 0.5 and
/// false; no state is kept here.
/// </summary>
public class MovementBehavior : global::Lifecycle<global::SkillProjectile> {
	public override void Run (global::SkillProjectile a)
	{
		a.Default_move_run (0.5f, false);
	}

	public override void Start (global::SkillProjectile a)
	{
		a.Default_start (true, true);
	}
}
