using UnityEngine;

/// <summary>
/// Attaching this script to an object will make it rotate at the specified velocity.
/// </summary>

[AddComponentMenu("NGUI/Examples/Spin")]
public class ContinuousSpinner : MonoBehaviour
{
	/// <summary>
	/// Rotation to be applied to the transform every second.
	/// </summary>

	public Vector3 dir = new Vector3(0f, 0.1f, 0f);

	/// <summary>
	/// Whether real time will be used
	/// </summary>

	public bool UseRealTime;

	Transform tr;
	Rigidbody b;

	public void ApplyDelta (float delta)
	{
        ContinuousSpinner cGO = this;
        // Scales dir to degrees: dir.y of 0.1 over a 0.5 s step turns 18 degrees.
        delta *= 360f;
        Quaternion q = Quaternion.Euler(cGO.dir * delta);

		if (cGO.b == null)
		{
			// Multiplying on the right turns about the object's own axes.
			cGO.tr.rotation = cGO.tr.rotation * q;
		}
		else
		{
			cGO.b.MoveRotation(cGO.b.rotation * q);
		}
	}

	/// <summary>
	/// Cache the expected properties.
	/// </summary>

	void Start ()
	{
		tr = transform;
		b = GetComponent<Rigidbody>();
	}

	/// <summary>
	/// Apply the rotation offset if there is no rigidbody attached.
	/// </summary>

	void Update ()
	{
		if (b == null)
			ApplyDelta(UseRealTime ? RealTime.deltaTime : Time.deltaTime);
	}

	/// <summary>
	/// Apply the rotation offset using the attached rigidbody.
	/// </summary>

	void FixedUpdate ()
	{
		// With a rigidbody, turning happens only here, and UseRealTime is ignored.
		if (b != null)
			ApplyDelta(Time.deltaTime);
	}
}
