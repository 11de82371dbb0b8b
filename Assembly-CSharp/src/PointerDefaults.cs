/*
 * Supplies a zero origin vector and pointer phases, where the touch names alias Down, Hold and Up.
 */
using UnityEngine;

class PointerDefaults {
    public static Vector3 Origin = new Vector3(0.0f, 0.0f, 0.0f);

    public enum PointerPhase {
        Idle
        ,
        Down
        ,
        Hold
        ,
        Up
        ,
        TouchDown = Down, TouchLongDown = Hold, TouchUp = Up
    }
}
