/*
 * Each LateUpdate eases the rotation toward facing Target by RotationSpeed times deltaTime,
 * clamped to 1; at 8 and 0.016 that covers 0.128 of the remaining angle.
 */
using UnityEngine;

/// <summary>
/// Turns the game object to face the specified target.
/// </summary>

[AddComponentMenu("NGUI/Examples/Look At Target")]
public class LookAtTarget : MonoBehaviour
{
    public int Steps = 0;
    public Transform Target;
    public float RotationSpeed = 8f;
    Transform mTrans;

    void Start () { mTrans = transform; }

    void LateUpdate ()
    {
        if (Target != null)
        {
            Vector3 forward = Target.position - mTrans.position;
            float mag = forward.magnitude;

            // A near-zero direction cannot define a facing, so the rotation is left unchanged.
            if (mag > 0.001f)
            {
                Quaternion rot = Quaternion.LookRotation(forward);
                mTrans.rotation = Quaternion.Slerp(mTrans.rotation, rot, Mathf.Clamp01(RotationSpeed * Time.deltaTime));
            }
        }
    }
}
