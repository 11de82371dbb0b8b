/*
 * Skill handler that delegates each run to FSM_eS_SeismicWave_run, keeping the inherited start.
 */
using UnityEngine;

public class SeismicSkillSet : DefaultSkillHandler
{
	public override void Run(SkillController a)
	{
		a.FSM_eS_SeismicWave_run();
	}
}
