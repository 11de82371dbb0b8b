/*
 * Callbacks for recognised gestures: a swipe with its endpoints, four directions, click, press and
 * long click.
 */
using UnityEngine;

/// <summary>Receives the gestures GestureDetector recognises.</summary>
public interface GestureListener
{
	void OnDirection(Vector3 from, Vector3 to);
	void OnUp();
	void OnRight();
	void OnDown();
	void OnLeft();
	void OnClick();
	void OnPress();
	void OnLongClick();
}
