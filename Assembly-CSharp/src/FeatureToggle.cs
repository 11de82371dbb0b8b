/*
 * Two-state flag where Disabled is 0 and Enabled is 1.
 */
using System.Runtime.CompilerServices;
using UnityEngine;
public enum FeatureToggle
{
	Disabled,
	Enabled
}
