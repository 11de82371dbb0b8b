/*
 * Each frame after updates, fits this camera's viewport to the screen rectangle between two
 * anchors as seen by the target camera, falling back to the main camera. Orthographic size tracks
 * the rectangle's height times the multiplier. The camera is hidden while the top-left anchor is
 * inactive.
 */
using UnityEngine;

[AddComponentMenu("NGUI/UI/Viewport Camera")]
[ExecuteInEditMode]
[RequireComponent(typeof(Camera))]
public class ViewportCamera : MonoBehaviour
{
	public Camera TargetCamera;
	public Transform TopLeftAnchor;
	public Transform BottomRightAnchor;
	public float SizeMultiplier = 1f;
	private Camera cachedCamera;
	private void Start()
	{
		cachedCamera = GetComponent<Camera>();
		if (TargetCamera == null)
		{
			TargetCamera = Camera.main;
		}
	}
	private void LateUpdate()
	{
		// With either anchor missing, the camera keeps its last state.
		if (!(TopLeftAnchor != null) || !(BottomRightAnchor != null))
		{
			return;
		}
		if (TopLeftAnchor.gameObject.activeInHierarchy)
		{
			Vector3 a = TargetCamera.WorldToScreenPoint(TopLeftAnchor.position);
			Vector3 b = TargetCamera.WorldToScreenPoint(BottomRightAnchor.position);
			// Bottom-left origin: on a 1000x500 screen, a=(100,400) and b=(300,100) give x 0.1, y
			// 0.2, width 0.2, height 0.6.
			Rect rect = new Rect(a.x / (float)Screen.width, b.y / (float)Screen.height, (b.x - a.x) / (float)Screen.width, (a.y - b.y) / (float)Screen.height);
			float num = SizeMultiplier * rect.height;
			if (rect != cachedCamera.rect)
			{
				cachedCamera.rect = rect;
			}
			if (cachedCamera.orthographicSize != num)
			{
				cachedCamera.orthographicSize = num;
			}
			cachedCamera.enabled = true;
		}
		else
		{
			cachedCamera.enabled = false;
		}
	}
}
