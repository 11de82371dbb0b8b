/*
 * Groups a float scale, an integer count and two boolean flags, with no behaviour of its own.
 */
using UnityEngine;
public class TimerState
{
    public float Scale;
    public int Count;
    public bool IsActive;
    public bool IsVisible;
}
