/*
 * Skill handler that delegates start to Default_start and each run to FSM_eS_Beam_run.
 */
using UnityEngine;

public class BeamSkillSet : DefaultSkillHandler
{
	public override void Run(SkillController a)
	{
		a.FSM_eS_Beam_run();
	}

	public override void Start(SkillController a)
	{
		a.Default_start();
	}
}
