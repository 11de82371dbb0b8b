/*
 * Makes this object copy another object's local position on every physics step, once Init has
 * supplied that object.
 */
using UnityEngine;

public class FollowTarget : MonoBehaviour
{
    private GameObject mCrossHigh;
    private bool mbKeepHeightConstant;

    void FixedUpdate()
    {
        // Nothing moves until Init has run, or when Init was given false for the flag.
        if (mbKeepHeightConstant && null != mCrossHigh)
        {
            transform.localPosition = mCrossHigh.transform.localPosition;
        }
    }

    public void Init(GameObject goCenter, bool bKeepHeightConstant = true)
    {
        mCrossHigh = goCenter;
        mbKeepHeightConstant = bKeepHeightConstant;
    }
}
