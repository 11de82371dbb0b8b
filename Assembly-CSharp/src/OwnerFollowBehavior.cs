/// <summary>
/// Start calls Default_start with true and false, differing from MovementBehavior only in the
/// second flag, while Run calls Default_FollowOwner.
/// </summary>
public class OwnerFollowBehavior : global::Lifecycle<global::SkillProjectile> {
	public override void Start (global::SkillProjectile a)
	{
		a.Default_start (true, false);
	}

	public override void Run (global::SkillProjectile a)
	{
		a.Default_FollowOwner ();
	}
}
