/*
 * Moves this object each frame to sit above TargetObject, and does nothing while no target is set.
 * In screen-space mode, a target that projects past the left or right screen edge pins the label
 * near that edge and shows OffscreenIndicator. Otherwise the label tracks the target directly.
 */
using UnityEngine;
public class TargetLabelFollower : MonoBehaviour {
	public bool FollowScreenSpace;
	public bool UseFixedHeight;
	[HideInInspector]
	public GameObject TargetObject;
	[HideInInspector]
	public GameObject OffscreenIndicator;
	public float HeightOffset = 1.5f;
	private Vector3 targetPosition = Vector3.zero;
	private Camera playCamera;
	void OnEnable() {
		// Takes the first Camera on the object named PlayCamera or its children. Screen-space mode
		// projects through it every frame.
		this.playCamera = GameObject.Find("PlayCamera").GetComponentInChildren<Camera>();
	}
	void Update() {
		if (null != this.TargetObject) {
			if (FollowScreenSpace) {
				Vector3 screenPoint = this.playCamera.WorldToScreenPoint(this.TargetObject.transform.position);
				if (screenPoint.x <= 0f) {
					// Pins x at 40 pixels from the left edge and keeps the target's depth, so
					// ScreenToWorldPoint stays at the target's distance.
					targetPosition = new Vector3(40f, screenPoint.y + HeightOffset + TargetObject.transform.localScale.y * 0.5f, screenPoint.z);
					targetPosition = this.playCamera.ScreenToWorldPoint(targetPosition);
					// World y is then reset to the target's top plus the offset. For example,
					// target y 0, scale y 2 and HeightOffset 1.5 give 2.5.
					targetPosition.y = TargetObject.transform.position.y + HeightOffset + TargetObject.transform.localScale.y * 0.5f;
					base.transform.position = targetPosition;
					if (null != OffscreenIndicator && !OffscreenIndicator.activeSelf) {
						OffscreenIndicator.SetActive(true);
					}
				} else if (Screen.width <= screenPoint.x) {
					targetPosition = new Vector3(Screen.width - 45, screenPoint.y + HeightOffset + TargetObject.transform.localScale.y * 0.5f, screenPoint.z);
					targetPosition = this.playCamera.ScreenToWorldPoint(targetPosition);
					targetPosition.y = TargetObject.transform.position.y + HeightOffset + TargetObject.transform.localScale.y * 0.5f;
					base.transform.position = targetPosition;
					if (null != OffscreenIndicator && !OffscreenIndicator.activeSelf) {
						OffscreenIndicator.SetActive(true);
					}
				} else {
					targetPosition = new Vector3(TargetObject.transform.position.x, TargetObject.transform.position.y + HeightOffset + TargetObject.transform.localScale.y * 0.5f, TargetObject.transform.position.z);
					base.transform.position = targetPosition;
				}
			} else {
				if (UseFixedHeight) {
					// Here HeightOffset is an absolute world y, and the target's height and scale
					// are ignored.
					targetPosition = new Vector3(TargetObject.transform.position.x, HeightOffset, TargetObject.transform.position.z);
				} else {
					targetPosition = new Vector3(TargetObject.transform.position.x, TargetObject.transform.position.y + HeightOffset, TargetObject.transform.position.z);
				}
				base.transform.position = targetPosition;
			}
		}
	}
}
