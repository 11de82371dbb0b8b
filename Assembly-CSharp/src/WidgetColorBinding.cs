using UnityEngine;

// This script listens to NGUIs color selector and uses it to change the color of the object
[RequireComponent(typeof(UIWidget))]
public class WidgetColorBinding : MonoBehaviour
{
	/// <summary>
	/// Cached reference to the color target on this object.
	/// </summary>

	[System.NonSerialized]
	private UIWidget colorTarget;

	/// <summary>
	/// Applies the current color picker's value to the color target.
	/// </summary>
    
	public void SetToCurrent ()
	{
		// Looked up once on first call and reused afterwards.
		if (colorTarget == null) colorTarget = GetComponent<UIWidget>();
		// Does nothing while no colour picker is active.
		if (UIColorPicker.current != null) colorTarget.color = UIColorPicker.current.value;
	}
}
