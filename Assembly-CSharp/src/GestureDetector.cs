/*
 * Turns pointer presses from a TouchInput source into click, long-click, press and four-way swipe
 * callbacks on a GestureListener. Call Init and SetTouchArea first, then Run once per frame. Run
 * buffers TouchDown records that land inside touchArea and every TouchUp record. CheckInputBuf
 * then pairs the last down before the first up, or pairs a down with a held record built from the
 * current pointer when no up exists yet. GenerateEvent classifies the pair by elapsed time and
 * distance, and removes the pair from the buffer once a gesture has finished.
 */
using System.Collections.Generic;
using UnityEngine;

public class GestureDetector {
	
	
	/// <summary>
	/// A pair whose end comes within this many seconds of the down is a click, press or swipe; a
	/// slower pair can only become a long click.
	/// </summary>
	private const float TapMaxDuration = 0.1f;
	
	/// <summary>
	/// Minimum Vector3.Distance between the down and end positions, in GetPos units, for a quick
	/// pair to count as a swipe rather than a click.
	/// </summary>
	private const float SwipeMinDistance = 70f;
	
	private GestureListener gestureListener;
	
	private float elapsed;
	
	private float distance;
	
	private PointerRecord beginRecord;
	
	private PointerRecord endRecord;
	
	private float angle;
	
	private List<PointerRecord> inputBuf = new List<PointerRecord> ();
	
	private PointerSource input = new TouchInput ();
	
	private PointerRecord heldRecord = new PointerRecord ();
	
	/// <summary>
	/// Zero-sized until SetTouchArea is called, so the half-open bounds check in Run rejects every
	/// down before then.
	/// </summary>
	private Rect touchArea = new Rect (0f, 0f, 0f, 0f);
	
	public GestureDetector () {
	}
	
	public void Clear () {
		inputBuf.Clear ();
	}
	
	public void SetTouchArea (Rect area) {
		touchArea = area;
	}
	
	void GenerateEvent () {
		elapsed = endRecord.Time - beginRecord.Time;
		// Example: a down at t=1.00 and an up at t=1.08 that moved 100 units give elapsed 0.08 ≤
		// 0.1 and 100 ≥ 70, so a swipe.
		if (elapsed <= TapMaxDuration) {
			distance = Vector3.Distance (beginRecord.Position, endRecord.Position);
			if (SwipeMinDistance <= distance) {
				angle = Get2DAngle (beginRecord.Position, endRecord.Position);
				if (gestureListener != null) {
					gestureListener.OnDirection (beginRecord.Position, endRecord.Position);
				}
				// Atan2 degrees run from -180 to 180 with y up: 90 is up, 0 right, -90 down and
				// ±180 left, and each sector is 90 degrees wide.
				if (45f <= angle && angle < 135f) {
					if (gestureListener != null) {
						gestureListener.OnUp ();
					}
				} else if (0f <= angle && angle < 45f || -45f <= angle && angle <= 0f) {
					if (gestureListener != null) {
						gestureListener.OnRight ();
					}
				} else if (-135f <= angle && angle < -45f) {
					if (gestureListener != null) {
						gestureListener.OnDown ();
					}
				} else if (135f <= angle && angle <= 180f || -180f <= angle && angle < -135f) {
					if (gestureListener != null) {
						gestureListener.OnLeft ();
					}
				}
				inputBuf.Remove (beginRecord);
				inputBuf.Remove (endRecord);
			} else if (endRecord.Phase == PointerDefaults.PointerPhase.TouchUp) {
				if (gestureListener != null) {
					gestureListener.OnClick ();
				}
				inputBuf.Remove (beginRecord);
				inputBuf.Remove (endRecord);
			} else {
				if (gestureListener != null) {
					gestureListener.OnPress ();
				}
			}
		} else if (endRecord.Phase == PointerDefaults.PointerPhase.TouchUp) {
			if (gestureListener != null) {
				gestureListener.OnLongClick ();
			}
			inputBuf.Remove (beginRecord);
			inputBuf.Remove (endRecord);
		}
		beginRecord = null;
		endRecord = null;
	}
	
	public void Init (GestureListener listener) {
		gestureListener = listener;
		inputBuf.Clear ();
		elapsed = 0f;
		distance = 0f;
		beginRecord = null;
		endRecord = null;
		angle = 0f;
	}
	
	public void Run () {
		if (input.IsDown ()) {
			PointerRecord down = new PointerRecord ();
			down.Phase = PointerDefaults.PointerPhase.TouchDown;
			down.Time = Time.time;
			down.Position = input.GetPos ();
			if (touchArea.xMin <= down.Position.x && down.Position.x < touchArea.xMax && touchArea.yMin <= down.Position.y && down.Position.y < touchArea.yMax) {
				inputBuf.Add (down);
			}
		}
		if (input.IsUp ()) {
			PointerRecord up = new PointerRecord ();
			up.Phase = PointerDefaults.PointerPhase.TouchUp;
			up.Time = Time.time;
			up.Position = input.GetPos ();
			// Ups are buffered whatever the touch area; an up left without an earlier buffered
			// down ends up at index 0, where CheckInputBuf drops it.
			inputBuf.Add (up);
		}
		if (0 < inputBuf.Count) {
			CheckInputBuf ();
		}
	}
	
	void CheckInputBuf () {
		for (int i = 0; i < inputBuf.Count; i ++) {
			if (inputBuf [i].Phase == PointerDefaults.PointerPhase.TouchDown) {
				beginRecord = inputBuf [i];
			} else if (inputBuf [i].Phase == PointerDefaults.PointerPhase.TouchUp) {
				if (i == 0) {
					inputBuf.RemoveAt (i);
					return;
				}
				endRecord = inputBuf [i];
				if (beginRecord != null && endRecord != null) {
					break;
				}
			}
		}
		if (beginRecord == null) {
			return;
		}
		if (endRecord == null) {
			heldRecord.Phase = PointerDefaults.PointerPhase.TouchLongDown;
			heldRecord.Time = Time.time;
			heldRecord.Position = input.GetPos ();
			endRecord = heldRecord;
		}
		GenerateEvent ();
	}
	
	float Get2DAngle (Vector3 from , Vector3 to) {
		float dx = to.x - from.x;
		float dy = to.y - from.y;
		float rad = Mathf.Atan2 (dy, dx);
		return rad * 180f / Mathf.PI;
	}
}
