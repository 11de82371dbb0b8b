/*
 * Tri-state toggle: Unset, aliased as Null, is -1, Off is 0 and On is 1.
 */
using System.Runtime.CompilerServices;
public enum ToggleState2
{
	Unset = -1,
	Off,
	On,
	Null = Unset
}
