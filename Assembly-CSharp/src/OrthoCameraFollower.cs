/*
 * Sizes an orthographic camera from screen height and eases it toward a target.
 */
using UnityEngine;

public class OrthoCameraFollower : MonoBehaviour
{
	public Transform TargetTransform;

	public float FollowSmoothing = 0.1f;

	private Camera followCamera;

	public void Start()
	{
		followCamera = GetComponent<Camera>();
	}

	public void Update()
	{
		followCamera.orthographicSize = (float)Screen.height / 100f / 1.1f;
		if ((bool)TargetTransform)
		{
			// The -8 is reapplied every frame, so z settles at target z minus 8/FollowSmoothing,
			// which is 80 at 0.1.
			base.transform.position = Vector3.Lerp(base.transform.position, TargetTransform.position, FollowSmoothing) + new Vector3(0f, 0f, -8f);
		}
	}
}
