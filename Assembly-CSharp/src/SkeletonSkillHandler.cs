/// <summary>
/// Starts the skill through the controller's skeleton routine; its Run override does nothing.
/// </summary>
public class SkeletonSkillHandler : DefaultSkillHandler
{

    // 初期化の処理を指示する。
    public override void Start(SkillController a)
    {
        a.Skill_Skeleton_start();
    }

    public override void Run(SkillController a)
    {
    }

}
