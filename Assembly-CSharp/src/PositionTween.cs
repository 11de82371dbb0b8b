/*
 * Slides the object from its current local position plus PositionOffset toward that position plus
 * TargetPositionOffset; OnAnimationStart fixes both ends, then OnAnimationRun places it by the
 * factor a.
 */
using UnityEngine;

public class PositionTween : PanelController
{
    public override void Awake()
    {
        base.Awake();
    }

    public override void OnAnimationStart()
    {
        startPosition = base.gameObject.transform.localPosition + PositionOffset;
        positionDelta = TargetPositionOffset - PositionOffset;
        base.gameObject.transform.localPosition = startPosition;
    }

    public override void OnAnimationRun(float a)
    {
        // For example, offsets (0,0,0) and (0,10,0) give a delta of (0,10,0), so a = 0.5 puts the
        // object 5 units above where it started.
        base.gameObject.transform.localPosition = startPosition + positionDelta * a;
    }

    public Vector3 PositionOffset = Vector3.zero;
    public Vector3 TargetPositionOffset = Vector3.zero;
    private Vector3 positionDelta = Vector3.zero;
    private Vector3 startPosition = Vector3.zero;
}
