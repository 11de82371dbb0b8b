/*
 * Routes parameterless signals by string key. AddListener creates one Broadcaster per key on first
 * use and attaches the callback, Fire triggers only that key's Broadcaster, and RemoveListener
 * detaches from it.
 */
using System.Collections.Generic;

public class EventHub
{
	private Dictionary<string, Broadcaster> broadcasters = new Dictionary<string, Broadcaster>();
	public void Fire(string region)
	{
		Broadcaster currentRegion = null;
		// A key with no registered listeners is skipped silently instead of throwing.
		if (broadcasters.TryGetValue(region, out currentRegion))
		{
			currentRegion.Fire();
		}
	}
	public void AddListener(string region, VoidCallback action)
	{
		Broadcaster currentRegion = null;
		if (broadcasters.TryGetValue(region, out currentRegion))
		{
			currentRegion.Triggered += action;
		}
		else
		{
			currentRegion = new Broadcaster();
			currentRegion.Triggered += action;
			broadcasters.Add(region, currentRegion);
		}
	}

	public void RemoveListener(string region, VoidCallback action)
	{
		Broadcaster currentRegion = null;
		if (broadcasters.TryGetValue(region, out currentRegion))
		{
			currentRegion.Triggered -= action;
		}
	}
}
