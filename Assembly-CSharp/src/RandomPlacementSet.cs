/*
 * Skill handler whose each run passes Default_ownerpos_run a vector with random x and fixed y 8.
 */
using System;
using UnityEngine;

public class RandomPlacementSet : DefaultSkillHandler
{
	public override void Run(SkillController a)
	{
		// Integer Range excludes its upper bound, so x spans -3.0 to 2.9 in 0.1 steps; a roll of
		// -12 gives -1.2.
		a.Default_ownerpos_run(new Vector3((float)UnityEngine.Random.Range(-30, 30) * 0.1f, 8f, 0f));
	}
}
