/*
 * Holds a width and a height as two public float fields, with no methods or checks.
 */
using UnityEngine;
internal class Dimensions
{
    public float Width;
    public float Height;
}
