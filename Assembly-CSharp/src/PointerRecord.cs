/*
 * Holds one pointer sample: phase, time and a position starting at zero.
 */
using UnityEngine;

class PointerRecord {
    public PointerDefaults.PointerPhase Phase;
    public float Time;
    public Vector3 Position = new Vector3(0.0f, 0.0f, 0.0f);
}
