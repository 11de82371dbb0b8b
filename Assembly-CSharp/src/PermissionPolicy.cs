/*
 * Builds a permission-to-ParseResult map from parallel name and rights arrays.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
public class PermissionPolicy : PolicyBase
{

	public Dictionary<AN_Permission, ParseResult> PermissionLevels
	{
		get
		{
			return levels;
		}
	}

	public PermissionPolicy(string[] list, string[] rights) : base(true)
	{
		int j = 0;
		foreach (string name in list)
		{
			AN_Permission p = PermissionRegistry.GetPermissionByName(name);
			// rights[j] must parse as an integer, so "2" becomes (ParseResult)2; a repeated
			// permission makes Add throw.
			int rightsNumber = Convert.ToInt32(rights[j]);
			levels.Add(p, (ParseResult)rightsNumber);
			j++;
		}
	}

	private Dictionary<AN_Permission, ParseResult> levels = new Dictionary<AN_Permission, ParseResult>();
}
