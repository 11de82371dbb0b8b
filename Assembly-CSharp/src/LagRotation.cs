/*
 * Eases the object's world rotation toward its parent's current rotation combined with the local
 * rotation captured in Start, so the object trails behind when the parent turns.
 */
using UnityEngine;

/// <summary>
/// Sample script showing how you can make one rotation follow the other.
/// </summary>

[AddComponentMenu("NGUI/Examples/Lag Rotation")]
public class LagRotation : MonoBehaviour
{
    public bool IgnoreTimeScale = false;
    public float Speed = 10f;

    Transform mTrans;
    Quaternion mRelative;
    Quaternion mAbsolute;

    /// <summary>
    /// A factor of 1000 times Speed pushes the Slerp parameter past 1, which snaps straight to the
    /// target.
    /// </summary>
    public void OnRepositionEnd() { Interpolate(1000f); }

    void Start ()
    {
        mTrans = transform;
        mRelative = mTrans.localRotation;
        mAbsolute = mTrans.rotation;
    }

    void Update () { Interpolate(IgnoreTimeScale ? RealTime.deltaTime : Time.deltaTime); }

    void Interpolate (float amount)
    {
        if (mTrans != null)
        {
            Transform parent = mTrans.parent;

            if (parent != null)
            {
                mAbsolute = Quaternion.Slerp(mAbsolute, parent.rotation * mRelative, amount * Speed);
                mTrans.rotation = mAbsolute;
            }
        }
    }
}
