/*
 * Skill handler that calls Default_start on start and passes (0, 1, 0) to Default_ownerpos_run on
 * each run.
 */
using UnityEngine;

public class PresetPlacementSet : DefaultSkillHandler
{
	public override void Run(SkillController a)
	{
		a.Default_ownerpos_run(new Vector3(0f, 1f, 0f));
	}

	public override void Start(SkillController a)
	{
		a.Default_start();
	}
}
