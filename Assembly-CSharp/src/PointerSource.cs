/*
 * Abstract pointer input; subclasses report press, release, movement and position.
 */
using UnityEngine;

abstract class PointerSource {
    public abstract bool IsDown();

    public abstract bool IsUp();

    public abstract Vector3 GetPos();

    public abstract bool IsMove();
}
