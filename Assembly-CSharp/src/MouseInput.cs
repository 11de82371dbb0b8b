/*
 * Reports left mouse button presses, releases and cursor position as a pointer source, and never
 * reports movement.
 */
using UnityEngine;

class MouseInput : PointerSource {
    public override bool IsMove() {
        return false;
    }

    public override bool IsUp() {
        return Input.GetMouseButtonUp(0);
    }

    public override bool IsDown() {
        return Input.GetMouseButtonDown(0);
    }

    public override Vector3 GetPos() {
        return Input.mousePosition;
    }
}
