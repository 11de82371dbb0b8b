/// <summary>
/// Overrides only Start, handing it to the actor's default start routine.
/// </summary>
public class DefaultStartBehaviour : DefaultSkillHandler
{
    public override void Start(SkillController actor)
    {
        actor.Default_start();
    }
}
