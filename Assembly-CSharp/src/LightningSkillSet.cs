/*
 * Skill handler delegating start to Default_start and each run to Skill_Lightning_run.
 */
using UnityEngine;

public class LightningSkillSet : DefaultSkillHandler
{
	public override void Start(SkillController a)
	{
		a.Default_start();
	}

	public override void Run(SkillController a)
	{
		a.Skill_Lightning_run();
	}
}
