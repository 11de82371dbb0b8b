using UnityEngine;

/// <summary>
/// Sizes the target widget to envelop the specified content.
/// </summary>

[RequireComponent(typeof(UIWidget))]
[AddComponentMenu("NGUI/Examples/Envelop Content")]
public class EnvelopContent : MonoBehaviour
{
	public Transform Target;
	public int LeftPadding, RightPadding, BottomPadding, TopPadding;
	[System.NonSerialized] bool mStarted = false;

	/// <summary>
	/// Immediately resize the widget.
	/// </summary>

	void Start ()
	{
		// OnEnable fires before Start, so this flag defers the first resize to here.
		mStarted = true;
		Execute();
	}

	/// <summary>
	/// Resize the widget if it's active.
	/// </summary>

	void OnEnable () { if (mStarted) Execute(); }

	/// <summary>
	/// Immediately resize the widget.
	/// </summary>

	[ContextMenu("Execute")]
	public void Execute ()
	{
		if (Target == transform) return;

		if (!NGUITools.IsChild(Target, transform))
		{
			Bounds b = NGUIMath.CalculateRelativeWidgetBounds(transform.parent, Target, false, true);

			// Padding is added to both edges, so left and bottom grow outward only when negative:
			// x bounds -50..50 with paddings -10 and 10 give width 120.
			float left = b.min.x + LeftPadding;
			float bottom = b.min.y + BottomPadding;
			float right = b.max.x + RightPadding;
			float top = b.max.y + TopPadding;

			UIWidget w = GetComponent<UIWidget>();
			w.SetRect(left, bottom, right - left, top - bottom);
			BroadcastMessage("UpdateAnchors", SendMessageOptions.DontRequireReceiver);
		}
	}
}
