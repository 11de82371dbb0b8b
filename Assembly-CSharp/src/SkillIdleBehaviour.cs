/// <summary>
/// Overrides only Start, calling the actor's idle start; it derives from
/// Lifecycle&lt;SkillController&gt; rather than DefaultSkillHandler.
/// </summary>
public class SkillIdleBehaviour : Lifecycle<SkillController>
{
    public override void Start(SkillController actor)
    {
        actor.Skill_Idle_start();
    }
}
