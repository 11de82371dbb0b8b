/*
 * Makes the object trail its parent smoothly instead of moving rigidly with it. The local offset
 * is captured on Start and on each re-enable, and every frame the world position moves part of the
 * way toward the point that offset gives under the parent's current position and rotation.
 */
using UnityEngine;

public class ParentFollower : MonoBehaviour
{
	private void Update()
	{
		// With deltaTime 0.02 and speed 10, each frame closes 20% of the remaining gap on that
		// axis.
		this.Interpolate((!this.UseRealTime) ? Time.deltaTime : RealTime.deltaTime);
	}

	public void OnRepositionEnd()
	{
		// Any speed of at least 0.001 makes the clamped factor 1, so the object snaps onto its
		// target.
		this.Interpolate(1000f);
	}

	private void Start()
	{
		this.started = true;
		this.ResetPosition();
	}

	public Vector3 SmoothSpeed = new Vector3(10f, 10f, 10f);

	private void OnEnable()
	{
		if (this.started)
		{
			this.ResetPosition();
		}
	}

	public void ResetPosition()
	{
		this.absolutePosition = this.cachedTransform.position;
		this.relativePosition = this.cachedTransform.localPosition;
	}

	private void Interpolate(float a)
	{
		Transform parent = this.cachedTransform.parent;
		if (parent != null)
		{
			// Parent scale is not applied to the offset.
			Vector3 vector = parent.position + parent.rotation * this.relativePosition;
			this.absolutePosition.x = Mathf.Lerp(this.absolutePosition.x, vector.x, Mathf.Clamp01(a * this.SmoothSpeed.x));
			this.absolutePosition.y = Mathf.Lerp(this.absolutePosition.y, vector.y, Mathf.Clamp01(a * this.SmoothSpeed.y));
			this.absolutePosition.z = Mathf.Lerp(this.absolutePosition.z, vector.z, Mathf.Clamp01(a * this.SmoothSpeed.z));
			this.cachedTransform.position = this.absolutePosition;
		}
	}

	private void Awake()
	{
		this.cachedTransform = base.transform;
	}

	public bool UseRealTime;

	private Transform cachedTransform;

	private Vector3 relativePosition;

	private Vector3 absolutePosition;

	private bool started;
}
