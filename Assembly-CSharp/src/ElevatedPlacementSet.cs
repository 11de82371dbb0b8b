/*
 * Skill handler whose run passes the fixed vector (0, 2, 0) to Default_ownerpos_run.
 */
using UnityEngine;

public class ElevatedPlacementSet : DefaultSkillHandler
{
	public override void Run(SkillController a)
	{
		a.Default_ownerpos_run(new Vector3(0f, 2f, 0f));
	}
}
