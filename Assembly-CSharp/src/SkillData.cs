/// <summary>
/// Holds one skill's id, current and maximum rank, name, icon path, summary, element and power.
/// </summary>
public class SkillData
{
    public int SkillId;
    public int Rank;
    public int MaxRank;
    public string SkillName = string.Empty;
    public string IconPath = string.Empty;
    public string Summary = string.Empty;
    public short Element;
    public float Power;
};
