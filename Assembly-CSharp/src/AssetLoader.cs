/*
 * Keeps multicast delegates keyed by event name so callers can subscribe, unsubscribe and fire by
 * name. EventBus2 passes no argument, TypedEventBus2<T> hands one T to each handler, and
 * Broadcaster exposes a single unnamed event. Each bus holds one combined delegate per name,
 * growing it on add and shrinking or dropping it on remove.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class EventBus2
{  
    private Dictionary<string, VoidCallback> mEventMap = new Dictionary<string, VoidCallback>();

	public void AddListener (string p_eventType, VoidCallback p_handler)
	{
		VoidCallback eventHandler = null;        
		// Combining yields a new delegate, so it must be written back into the map; adding the
		// same handler twice makes it run twice per Fire.
		if (this.mEventMap.TryGetValue(p_eventType, out eventHandler)) {            
			eventHandler += p_handler;
			this.mEventMap[p_eventType] = eventHandler;
		} else {
			eventHandler = new VoidCallback(p_handler);
			this.mEventMap.Add(p_eventType, eventHandler);
		}
	}

	public void Fire (string p_eventType)
	{
		VoidCallback eventHandler = null;
		// Firing a name with no listeners does nothing.
		if (this.mEventMap.TryGetValue(p_eventType, out eventHandler))
		{			
			eventHandler();
		}
	}
    
    public void RemoveListener(string p_eventType, VoidCallback p_handler)
    {
        VoidCallback eventHandler = null;

        if (this.mEventMap.TryGetValue(p_eventType, out eventHandler))
        {
            // Only the last matching occurrence is removed; once none remain the result is null
            // and the entry is dropped, so Fire skips that name.
            eventHandler -= p_handler;
            if (eventHandler == null)
                this.mEventMap.Remove(p_eventType);
            else
                this.mEventMap[p_eventType] = eventHandler;
        }
    }
}

/*
 * This version is the same as the old version except it
 * provide a generic interface. When the event are fired, the argument type need to match with what is defined for the event. 
 * */
public class TypedEventBus2<T>
{ 
    private Dictionary<string, ValueCallback<T>> mEventMap = new Dictionary<string, ValueCallback<T>>();

	public void AddListener (string p_eventType, ValueCallback<T> p_handler)
	{
		ValueCallback<T> eventHandler = null;
		if (this.mEventMap.TryGetValue (p_eventType, out eventHandler)) {
			eventHandler += new ValueCallback<T> (p_handler);
			this.mEventMap[p_eventType] = eventHandler;
		} else {
			eventHandler = new ValueCallback<T> (p_handler);
			this.mEventMap.Add (p_eventType, eventHandler);
		}
	}
   
    public void Fire(string p_eventType, T iArg)
    {
        ValueCallback<T> eventHandler = null;

        if (this.mEventMap.TryGetValue(p_eventType, out eventHandler))
        {
            // Every handler under this name gets the same iArg, in the order added.
            eventHandler(iArg);
        }
    }
    
    public void RemoveListener(string p_eventType, ValueCallback<T> p_handler)
    {
        ValueCallback<T> eventHandler = null;

        if (this.mEventMap.TryGetValue(p_eventType, out eventHandler))
        {
            eventHandler -= p_handler;
            if (eventHandler == null)
                this.mEventMap.Remove(p_eventType);
            else
                this.mEventMap[p_eventType] = eventHandler;
        }
    }
}

public class Broadcaster
{
	public event VoidCallback Triggered;

	public void Fire()
	{
		// Copying first keeps the null check and the call on one delegate even if the event's
		// handlers change in between.
		var handlerList = Triggered;
		if (handlerList != null)
		{
			handlerList();
		}

	}

}
