using UnityEngine;

/// <summary>
/// This example shows how to make a window yaw as it moves.
/// </summary>

[AddComponentMenu("NGUI/Examples/Window Auto-Yaw")]
public class WindowAutoYaw : MonoBehaviour
{
	public int Priority;
	public float YawScale = 20f;
	public Camera TargetCamera;
	private Transform mTrans;

	void Update()
	{
		if (TargetCamera != null)
		{
			Vector3 viewPos = TargetCamera.WorldToViewportPoint(mTrans.position);
			// Viewport x 0..1 maps to -1..1; with YawScale 20, left edge yaws -20 degrees, centre
			// 0, right edge +20.
			mTrans.localRotation = Quaternion.Euler(0f, (viewPos.x * 2f - 1f) * YawScale, 0f);
		}
	}

	void OnEnable()
	{
		if (TargetCamera == null)
		{
			TargetCamera = NGUITools.FindCameraForLayer(gameObject.layer);
		}
		mTrans = transform;
	}

	void OnDisable()
	{
		mTrans.localRotation = Quaternion.identity;
	}
}
