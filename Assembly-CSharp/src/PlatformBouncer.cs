/*
 * Moves the object's local height repeatedly from MinHeight toward MaxHeight, snapping back to the
 * start each time it passes an end.
 */
using UnityEngine;

public class PlatformBouncer : MonoBehaviour {
	void OnEnable() {
		range = MaxHeight - MinHeight;
		startPosition = new Vector3(gameObject.transform.localPosition.x, MinHeight, gameObject.transform.localPosition.z);
		gameObject.transform.localPosition = startPosition;
	}
	
	void Update () {
		if (0f < range && gameObject.transform.localPosition.y < MinHeight || range < 0f && MinHeight < gameObject.transform.localPosition.y) {
			gameObject.transform.localPosition = startPosition;
		}
		// One pass takes 1/Speed seconds; e.g. Min 0, Max 2, Speed 1 moves 2 units per second.
		gameObject.transform.localPosition += new Vector3(0f, range * Time.deltaTime * Speed, 0f);
		// The overshoot direction here is chosen by the sign of MaxHeight, not of range.
		if (0f < MaxHeight && MaxHeight < gameObject.transform.localPosition.y || MaxHeight <= 0f && gameObject.transform.localPosition.y < MaxHeight) {
			gameObject.transform.localPosition = startPosition;
		}
	}

	public float MinHeight;
	public float MaxHeight;
	public float Speed;
	private float range;
	private Vector3 startPosition = Vector3.zero;
}
