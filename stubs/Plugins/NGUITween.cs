// Stand-in for NGUI tweening: UITweener, TweenScale, TweenAlpha, TweenColor, TweenPosition, UIPlayTween, SpringPanel,
// SpringPosition, EventDelegate, RealTime. A tween jumps to its end value when played (no animation over time).
using System.Collections.Generic;
using UnityEngine;

namespace AnimationOrTween
{
    public enum Direction { Reverse = -1, Forward = 1 }
}

public abstract class UITweener : MonoBehaviour
{
    public AnimationCurve animationCurve = new AnimationCurve(new Keyframe(0f, 0f, 0f, 1f), new Keyframe(1f, 1f, 1f, 0f));
    public float delay;
    public float duration = 1f;
    public int tweenGroup;
    public List<EventDelegate> onFinished = new List<EventDelegate>();
    bool mForward = true;

    protected abstract void OnUpdate(float factor, bool isFinished);
    public virtual void SetStartToCurrentValue() { }
    public virtual void SetEndToCurrentValue() { }

    public void Sample(float factor, bool isFinished) { OnUpdate(Mathf.Clamp01(factor), isFinished); }

    public void Play(bool forward)
    {
        mForward = forward;
        Sample(forward ? 1f : 0f, true);
        enabled = false;
        // onFinished runs inside Play, before it returns, and delay and duration are ignored,
        // unlike NGUI, which waits for both before finishing.
        EventDelegate.Execute(onFinished);
    }
    public void PlayForward() { Play(true); }
    public void PlayReverse() { Play(false); }
    public void ResetToBeginning() { Sample(mForward ? 0f : 1f, false); }

    protected virtual void Update() { Play(mForward); }

    public static T Begin<T>(GameObject go, float duration) where T : UITweener
    {
        T comp = go.GetComponent<T>();
        if (comp == null) comp = go.AddComponent<T>();
        comp.mForward = true;
        comp.duration = duration;
        comp.enabled = true;
        return comp;
    }
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one, to = Vector3.one;
    protected override void OnUpdate(float f, bool done) { transform.localScale = from * (1f - f) + to * f; }
}

public class TweenAlpha : UITweener
{
    public float from = 1f, to = 1f;
    protected override void OnUpdate(float f, bool done)
    {
        float a = Mathf.Lerp(from, to, f);
        UIWidget w = GetComponent<UIWidget>();
        CanvasGroup p = GetComponent<CanvasGroup>();
        if (w != null) w.alpha = a;
        else if (p != null) p.alpha = a;
    }
}

public class TweenColor : UITweener
{
    public Color from = Color.white, to = Color.white;
    protected override void OnUpdate(float f, bool done)
    {
        UIWidget w = GetComponent<UIWidget>();
        if (w != null) w.color = Color.Lerp(from, to, f);
    }
}

public class TweenPosition : UITweener
{
    public Vector3 FromPos, ToPos;
    protected override void OnUpdate(float f, bool done) { transform.localPosition = FromPos * (1f - f) + ToPos * f; }
}

public class UIPlayTween : MonoBehaviour
{
    public GameObject tweenTarget;
    public int tweenGroup;
    public AnimationOrTween.Direction playDirection = AnimationOrTween.Direction.Forward;
    public bool resetOnPlay;

    public void Play(bool forward)
    {
        GameObject go = tweenTarget != null ? tweenTarget : gameObject;
        if (playDirection == AnimationOrTween.Direction.Reverse) forward = !forward;
        foreach (UITweener tw in go.GetComponents<UITweener>())
        {
            if (tw.tweenGroup != tweenGroup) continue;
            if (resetOnPlay) tw.ResetToBeginning();
            tw.Play(forward);
        }
    }
}

public class SpringPosition : MonoBehaviour
{
    public Vector3 target = Vector3.zero;
}

public class SpringPanel : MonoBehaviour
{
    public Vector3 target = Vector3.zero;
    public float strength = 10f;

    public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
    {
        SpringPanel sp = go.GetComponent<SpringPanel>();
        if (sp == null) sp = go.AddComponent<SpringPanel>();
        sp.target = pos;
        sp.strength = strength;
        // Moves the object to pos at once; NGUI's SpringPanel eases it toward pos over the
        // following frames.
        go.transform.localPosition = pos;
        return sp;
    }
}

public class EventDelegate
{
    public delegate void Callback();
    readonly Callback mCallback;
    public EventDelegate(Callback call) { mCallback = call; }
    public void Execute() { if (mCallback != null) mCallback(); }

    public static void Execute(List<EventDelegate> list)
    {
        if (list == null) return;
        foreach (EventDelegate d in list.ToArray()) if (d != null) d.Execute();
    }

    public static EventDelegate Add(List<EventDelegate> list, Callback call)
    {
        EventDelegate d = new EventDelegate(call);
        list.Add(d);
        return d;
    }
}

public static class RealTime
{
    /// <summary>
    /// Scaled by Time.timeScale here, unlike NGUI's RealTime, which measures unscaled time and
    /// keeps running while the game is paused.
    /// </summary>
    public static float deltaTime => Time.deltaTime;
}
