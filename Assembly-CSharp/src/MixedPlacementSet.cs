/*
 * Skill handler that calls Default_start on start and passes (0, 0.7, 0) to Default_ownerpos_run
 * on each run.
 */
using UnityEngine;

public class MixedPlacementSet : DefaultSkillHandler
{
	public override void Start(SkillController a)
	{
		a.Default_start();
	}

	public override void Run(SkillController a)
	{
		a.Default_ownerpos_run(new Vector3(0f, 0.7f, 0f));
	}
}
