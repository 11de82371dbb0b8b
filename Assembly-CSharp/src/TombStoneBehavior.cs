/// <summary>
/// Start calls TombStone_start, while Run calls Default_run, not Default_move_run, with 0.5 and
/// true; no state is kept here.
/// </summary>
public class TombStoneBehavior : global::Lifecycle<global::SkillProjectile> {
	public override void Start (global::SkillProjectile a)
	{
		a.TombStone_start ();
	}

	public override void Run (global::SkillProjectile a)
	{
		a.Default_run (0.5f, true);
	}
}
