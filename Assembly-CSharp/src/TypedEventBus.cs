/*
 * Does the same job as the parameterless bus, but each callback receives the T value handed to
 * Fire. Listeners are stored in a dictionary that maps each delegate to itself, so adding an equal
 * delegate twice registers it only once. Firing a name that nobody added does nothing.
 */
using System.Collections.Generic;

public class TypedEventBus<T>
{
    Dictionary<string, Dictionary<ValueCallback<T>, ValueCallback<T>>> listeners = new Dictionary<string, Dictionary<ValueCallback<T>, ValueCallback<T>>>();

    public void RemoveListener(string eventName, ValueCallback<T> callback)
    {
        Dictionary<ValueCallback<T>, ValueCallback<T>> callbacks = null;

        if (this.listeners.TryGetValue(eventName, out callbacks))
        {
            // Dictionary.Remove returns false instead of throwing when the callback was never
            // added, so no ContainsKey check is needed.
            callbacks.Remove(callback);
        }
    }

    public void AddListener(string eventName, ValueCallback<T> callback)
    {
        Dictionary<ValueCallback<T>, ValueCallback<T>> callbacks = null;

        if (this.listeners.TryGetValue(eventName, out callbacks))
        {
            if (!callbacks.ContainsKey(callback))
            {
                callbacks.Add(callback, callback);
            }
        }
        else
        {
            callbacks = new Dictionary<ValueCallback<T>, ValueCallback<T>>();
            callbacks.Add(callback, callback);
            this.listeners.Add(eventName, callbacks);
        }
    }

    public void Fire(string eventName, T value)
    {
        Dictionary<ValueCallback<T>, ValueCallback<T>> callbacks = null;

        if (this.listeners.TryGetValue(eventName, out callbacks))
        {
            // Call order follows dictionary enumeration, which is not promised to match
            // registration order, and every listener gets the same value.
            foreach (KeyValuePair<ValueCallback<T>, ValueCallback<T>> entry in callbacks)
            {
                entry.Value.Invoke(value);
            }
        }
    }
}
