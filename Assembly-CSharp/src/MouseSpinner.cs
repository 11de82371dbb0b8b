using UnityEngine;

/// <summary>
/// Attach to a panel or an object to make it spin with the mouse or the touch.
/// </summary>

[AddComponentMenu("NGUI/Examples/Spin With Mouse")]
public class MouseSpinner : MonoBehaviour
{
	public float DragSensitivity = 1f;
	public Transform target;
	
	Transform cache;

	void Start () { cache = transform; }

	void OnDrag (Vector2 delta)
	{
		UICamera.currentTouch.clickNotification = UICamera.ClickNotification.None;

		if (target != null)
		{
			// Only horizontal drag counts: at sensitivity 1, dragging 10 pixels right turns -5
			// degrees about the parent-space Y axis.
			target.localRotation = Quaternion.Euler(0f, -0.5f * delta.x * DragSensitivity, 0f) * target.localRotation;
		}
		else
		{
			cache.localRotation = Quaternion.Euler(0f, -0.5f * delta.x * DragSensitivity, 0f) * cache.localRotation;
		}
	}
}
