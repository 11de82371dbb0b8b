using UnityEngine;

/// <summary>
/// Pointer source for touch devices: the first touch, as Unity reports it through the primary mouse
/// button, moving when its position changes between frames.
/// </summary>
class TouchInput : PointerSource {
	private Vector3 lastPos;

	public override bool IsDown() {
		lastPos = Input.mousePosition;
		return Input.GetMouseButtonDown(0);
	}

	public override bool IsUp() {
		return Input.GetMouseButtonUp(0);
	}

	public override Vector3 GetPos() {
		return Input.mousePosition;
	}

	public override bool IsMove() {
		bool moved = Input.mousePosition != lastPos;
		lastPos = Input.mousePosition;
		return moved;
	}
}
