/*
 * Animates the field of view of the Camera on the same GameObject by blending linearly from
 * StartValue to EndValue with the tweener's factor. Begin sets up the tween to start from the
 * camera's current field of view and, if the duration is not positive, applies the end value at
 * once and disables itself.
 */
using UnityEngine;

/// <summary>
/// Tween the camera's field of view.
/// </summary>

[RequireComponent(typeof(Camera))]
[AddComponentMenu("NGUI/Tween/Tween Field of View")]
public class TweenFieldOfView : UITweener {
	public float StartValue = 45f;
	public float EndValue = 45f;

	Camera cachedCamera;

	public Camera CameraComponent {
		get {
			// Looks up the camera lazily on first use; RequireComponent keeps a Camera on this
			// object.
			if (cachedCamera == null) cachedCamera = GetComponent<Camera>();
			return cachedCamera;
		}
	}

	/// <summary>
	/// Absolutely obsolete.
	/// </summary>

	[System.Obsolete("Use 'value' instead")]
	public float LegacyValue { get { return CurrentValue; } set { CurrentValue = value; } }

	public float CurrentValue {
		get { return CameraComponent.fieldOfView; }
		set { CameraComponent.fieldOfView = value; }
	}

	protected override void OnUpdate (float factor, bool isFinished) {
		// With 45→60 and factor 0.25, this gives 45*0.75+60*0.25 = 48.75.
		CurrentValue = StartValue * (1f - factor) + EndValue * factor;
	}

	public static TweenFieldOfView Begin (GameObject go, float duration, float to) {
		TweenFieldOfView comp = UITweener.Begin<TweenFieldOfView>(go, duration);
		// Starting from the live field of view keeps the animation from jumping.
		comp.StartValue = comp.CurrentValue;
		comp.EndValue = to;

		// A non-positive duration applies the final value at once and disables the tween, so no
		// further updates run.
		if (duration <= 0f) {
			comp.Sample(1f, true);
			comp.enabled = false;
		}
		return comp;
	}

	[ContextMenu("Set 'From' to current value")]
	public override void SetStartToCurrentValue () { StartValue = CurrentValue; }
	[ContextMenu("Set 'To' to current value")]
	public override void SetEndToCurrentValue () { EndValue = CurrentValue; }
	[ContextMenu("Assume value of 'From'")]
	void SetCurrentValueToStart() { CurrentValue = StartValue; }
	[ContextMenu("Assume value of 'To'")]
	void SetCurrentValueToEnd() { CurrentValue = EndValue; }
}
