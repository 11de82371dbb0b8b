/*
 * Sets the object's local scale from StartScale toward EndScale; OnAnimationStart snaps to
 * StartScale and OnAnimationRun scales by the factor a.
 */
using UnityEngine;

public class ScaleTween : PanelController
{
    public override void Awake()
    {
        base.Awake();
    }

    public override void OnAnimationRun(float a)
    {
        base.gameObject.transform.localScale = StartScale + scaleDelta * a;
    }

    public override void OnAnimationStart()
    {
        // The delta is worked out once per start, so a = 1 lands exactly on EndScale.
        scaleDelta = EndScale - StartScale;
        base.gameObject.transform.localScale = StartScale;
    }

    public Vector3 StartScale = Vector3.one;
    public Vector3 EndScale = Vector3.one;
    private Vector3 scaleDelta = Vector3.zero;
}
