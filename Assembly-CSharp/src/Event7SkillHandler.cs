/// <summary>
/// Uses the controller's default start, then hands each Run call to its Event7 routine.
/// </summary>
public class Event7SkillHandler : DefaultSkillHandler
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
        a.Skill_Event7_run();
    }

}
