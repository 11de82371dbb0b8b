/// <summary>
/// Uses the controller's default start, then hands each Run call to its Event6 routine.
/// </summary>
public class Event6SkillHandler : DefaultSkillHandler
{

    public override void Start(SkillController a)
    {
        a.Default_start();
    }

    /// <summary>
    /// 何度も呼び出すメソッド
    /// </summary>
    override public void Run(SkillController a)
    {
        a.Skill_Event6_run();
    }


}
