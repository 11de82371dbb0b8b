/*
 * Adds a Label, empty by default, to StatusCode, and passes the command string to the base
 * constructor.
 */
using meldelin;
using UnityEngine;
using MessageDef;

public class NamedImageItem : StatusCode
{
	public string Label = string.Empty;

	public NamedImageItem (string _cmd) : base (_cmd)
	{
	}
}
