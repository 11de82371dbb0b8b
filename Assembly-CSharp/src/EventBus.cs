/*
 * Keeps, for each event name, a set of callbacks that take no arguments. AddListener registers a
 * callback once, RemoveListener drops it, and Fire invokes whatever is registered under that name
 * at the moment it is called. Each inner dictionary maps a callback to itself, so it works as a
 * set and a repeated add is ignored.
 */
using System.Collections.Generic;

public class EventBus
{
    /// <summary>
    /// Inner dictionaries are never deleted: after the last RemoveListener an empty one stays, and
    /// Fire then loops over nothing.
    /// </summary>
    Dictionary<string, Dictionary<VoidCallback, VoidCallback>> listeners = new Dictionary<string, Dictionary<VoidCallback, VoidCallback>>();

    public void Fire(string eventName)
    {
        Dictionary<VoidCallback, VoidCallback> callbacks = null;

        if (this.listeners.TryGetValue(eventName, out callbacks))
        {
            // A callback that adds or removes a listener for this same event while it runs changes
            // the dictionary during the foreach, which throws InvalidOperationException.
            foreach (KeyValuePair<VoidCallback, VoidCallback> entry in callbacks)
            {
                entry.Value.Invoke();
            }
        }
    }

    public void RemoveListener(string eventName, VoidCallback callback)
    {
        Dictionary<VoidCallback, VoidCallback> callbacks = null;

        if (this.listeners.TryGetValue(eventName, out callbacks) && callbacks.ContainsKey(callback))
        {
            callbacks.Remove(callback);
        }
    }

    public void AddListener(string eventName, VoidCallback callback)
    {
        Dictionary<VoidCallback, VoidCallback> callbacks = null;

        if (this.listeners.TryGetValue(eventName, out callbacks))
        {
            if (!callbacks.ContainsKey(callback))
            {
                callbacks.Add(callback, callback);
            }
        }
        else
        {
            callbacks = new Dictionary<VoidCallback, VoidCallback>();
            callbacks.Add(callback, callback);
            this.listeners.Add(eventName, callbacks);
        }
    }
}
