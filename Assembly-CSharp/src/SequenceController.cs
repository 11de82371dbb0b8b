/*
 * Shows Segments one by one every StepInterval seconds until StepLimit are active, then pauses;
 * Reset, called at Start and on the down arrow, hides the first three and restarts the count.
 */
using UnityEngine;

public class SequenceController : MonoBehaviour {

	public GameObject[] Segments;
	public int StepLimit;
	public int CurrentIndex;
	public float StepInterval;
	public float Timer;
	public bool IsPaused;
	public int PendingCount;

	public static SequenceController Instance;

	// Use this for initialization

	void Awake () {
	
		Instance = this;
	}

	void Start () {
		
		Reset ();

	}
	// Update is called once per frame
	void Update () {	
		if (!IsPaused) {
		Timer -= Time.deltaTime;

				if (Timer <= 0) {
						// StepLimit must not exceed the length of Segments, or indexing throws;
						// with StepLimit 3 and interval 1, segments appear at 1, 2 and 3 seconds.
						if (CurrentIndex != StepLimit) {
								Timer = StepInterval;
								Segments [CurrentIndex].SetActive (true);
								CurrentIndex++;
						} else {
								IsPaused = true;
								Timer = StepInterval;
								CurrentIndex = 0;
						}
				}
		}
		if (Input.GetKeyDown (KeyCode.DownArrow)) {
			Reset ();
		}
	}

	public void Reset () {
		for (int i = 0; i < 3; i++) {
			Segments [i].SetActive (false);
		}
		Timer = StepInterval;
		CurrentIndex = 0;
		IsPaused = false;
		for (int i = 0; i < 3; i++) {
			Segments [i].SetActive (false);
		}
	}
}
