/*
 * Contract with a single call that rebuilds a path, flagged for initial creation.
 */
using System.Runtime.CompilerServices;
public interface IPathRebuilder
{
	void RecreatePath(bool init);
}
