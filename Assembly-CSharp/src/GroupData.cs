/*
 * Holds a group's id and its skills, in a list that starts empty.
 */
using System.Collections.Generic;

public class GroupData
{
    public int GroupId;
    public List<SkillData> Skills = new List<SkillData>();
};
