/*
 * Routes string-labelled events to listeners, either immediately or through a queue of triggers
 * that Run drains. Parameterless listeners live in voidEvents and data-carrying ones in
 * valueEvents, so a label fired with data reaches only value listeners, and one fired without data
 * reaches only void listeners. Each queued trigger carries a callback (FireInt, FireObj or
 * FireVoid) that picks the hub when Run fires it.
 */
using System.Collections.Generic;
using UnityEngine;

public class EventDispatcher {
	private static EventDispatcher instance;
	private EventHub voidEvents = new EventHub();
	private TopicRegistry<object> valueEvents = new TopicRegistry<object>();
	private TypedEventBus<Object> objectEvents = new TypedEventBus<Object>();
	/// <summary>
	/// Triggers waiting to fire, released by Run when their Intensity is at or before Time.time.
	/// </summary>
	private List<Trigger> pending = new List<Trigger>();

	public static EventDispatcher Instance {
		get {
			if (instance == null) {
				instance = new EventDispatcher();
			}
			return instance;
		}
	}

	public void AddListener(string a, VoidCallback b) {
		voidEvents.AddListener(a, b);
	}

	public void FireEventDelay(float a, string b, object c) {
		Trigger trigger = new Trigger();
		trigger.Label = b;
		trigger.Data = c;
		trigger.OnFired = FireInt;
		// Intensity holds the due time: a delay of 2 at Time.time 10 gives 12, so Run fires the
		// trigger once the time reaches 12.
		trigger.Intensity = UnityEngine.Time.time + a;
		pending.Add(trigger);
	}

	public void FireEventDelay(float a, string b) {
		Trigger trigger = new Trigger();
		trigger.Label = b;
		trigger.Data = null;
		trigger.OnFired = FireInt;
		trigger.Intensity = UnityEngine.Time.time + a;
		pending.Add(trigger);
	}

	/// <summary>
	/// When a is false, no due time is set here, so when the trigger fires depends on Trigger's
	/// default Intensity.
	/// </summary>
	public void FireEvent(bool a, string b) {
		if (a) {
			voidEvents.Fire(b);
		} else {
			Trigger trigger = new Trigger();
			trigger.Label = b;
			trigger.OnFired = FireVoid;
			pending.Add(trigger);
		}
	}

	public void FireEvent(bool a, string b, object c) {
		if (a) {
			valueEvents.Fire(b, c);
		} else {
			Trigger trigger = new Trigger();
			trigger.Label = b;
			trigger.Data = c;
			trigger.OnFired = FireInt;
			pending.Add(trigger);
		}
	}

	/// <summary>
	/// A UnityEngine.Object argument binds here rather than the object overload; the value
	/// listeners hear it (nothing registers on objectEvents).
	/// </summary>
	public void FireEvent(bool a, string b, Object c) {
		if (a) {
			valueEvents.Fire(b, c);
		} else {
			Trigger trigger = new Trigger();
			trigger.Label = b;
			trigger.Target = c;
			trigger.OnFired = FireObj;
			pending.Add(trigger);
		}
	}

	public void Run() {
		Trigger trigger = null;
		if (0 < pending.Count) {
			// The loop stops after one removal, so three due triggers need three calls to Run.
			for (int i = 0; i < pending.Count; i++) {
				if (pending[i].Intensity <= UnityEngine.Time.time) {
					trigger = pending[i];
					trigger.Fire();
					pending.RemoveAt(i);
					break;
				}
			}
		}
	}

	/// <summary>
	/// Drops queued triggers only; registered listeners stay.
	/// </summary>
	public void Clear() {
		pending.Clear();
	}

	public void RemoveListener(string a, ValueCallback<object> b) {
		valueEvents.RemoveListener(a, b);
	}

	public void AddListener(string a, ValueCallback<object> b) {
		valueEvents.AddListener(a, b);
	}

	public void RemoveListener(string a, VoidCallback b) {
		voidEvents.RemoveListener(a, b);
	}

	private void FireInt(Trigger a) {
		valueEvents.Fire(a.Label, a.Data);
	}

	private void FireObj(Trigger a) {
		valueEvents.Fire(a.Label, a.Target);
	}

	private void FireVoid(Trigger a) {
		voidEvents.Fire(a.Label);
	}
}
