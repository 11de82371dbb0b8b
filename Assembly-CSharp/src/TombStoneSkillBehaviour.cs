/// <summary>
/// Only Start is overridden, calling Skill_TombStone; Run keeps the inherited behaviour.
/// </summary>
public class TombStoneSkillBehaviour : DefaultSkillHandler{
 public override void Start(SkillController controller){controller.Skill_TombStone();}
}
