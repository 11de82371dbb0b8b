/*
 * Works like EventHub but passes a value: each key maps to a Notifier<T> created on the first
 * AddListener, and Fire hands the value only to that key's subscribers.
 */
using System.Collections.Generic;

public class TopicRegistry<T>
{
	private Dictionary<string, Notifier<T>> notifiers = new Dictionary<string, Notifier<T>>();

    public void Fire(string region, T m)
	{
		Notifier<T> targetRegion = null;
		if (notifiers.TryGetValue(region, out targetRegion))
		{
			targetRegion.Fire(m);
		}
	}

	public void AddListener(string region, ValueCallback<T> action)
	{
		Notifier<T> targetRegion = null;
		if (notifiers.TryGetValue(region, out targetRegion))
		{
			targetRegion.Subscribers += action;
		}
		else
		{
			targetRegion = new Notifier<T>();
			targetRegion.Subscribers += action;
			notifiers.Add(region, targetRegion);
		}
	}

	public void RemoveListener(string region, ValueCallback<T> action)
	{
		Notifier<T> targetRegion = null;
		// The Notifier stays in the dictionary after its last callback is removed, so later
		// AddListener calls reuse it.
		if (notifiers.TryGetValue(region, out targetRegion))
		{
			targetRegion.Subscribers -= action;
		}
	}	
}
