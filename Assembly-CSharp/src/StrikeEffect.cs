/*
 * Draws a flickering vertical bolt above Anchor with a LineRenderer. Start hides the line and
 * optionally sets the background colour. Update rebuilds the zigzag once every StrikeInterval
 * seconds, and Stop hides it again.
 */
using UnityEngine;

public class StrikeEffect : BackgroundEffect {
	[Header("Strike")]
	public float StrikeHeight = 6f;
	public int SegmentCount = 2;
	public float StrikeInterval = 0.05f;
	public float JitterAmount = 1f;

	[Header("Effect")]
	public bool UseBackground = true;
	public Color BackgroundColor = Color.black;

	private LineRenderer line;

	private float timer;

	protected override void Start(){
		base.Start ();
		line = GetComponent<LineRenderer> ();
		line.enabled = false;

		if(UseBackground){
			SetBackgroundColor(BackgroundColor);
		}
	}

	protected override void Update(){
		// The timer starts at zero, so the first Update draws a bolt at once.
		timer -= Time.deltaTime;
		if(timer <= 0){
			UpdateStrikePattern();
			timer = StrikeInterval;
		}
	}
	
	private void UpdateStrikePattern(){
		// Build positions
		Vector3[] positions = new Vector3[SegmentCount+2];
		
		positions[0] = Anchor.position;
		for(int i=1; i<positions.Length; i++){
			// Destin is incremented by a variance on x and a higher height on y
			float destinX = Anchor.position.x + Random.Range(-JitterAmount, JitterAmount);
			// With SegmentCount 2 and StrikeHeight 6, the four points sit at heights 0, 2, 4 and
			// 6, so the last one reaches the full height.
			float destinY = (float)i/((float)SegmentCount+1)*StrikeHeight;
			positions[i] = new Vector3(destinX, Anchor.position.y+destinY, 0);
		}
		
		// Update the line positions
		line.SetVertexCount(positions.Length);
		for(int i=0; i<positions.Length; i++){
			line.SetPosition (i, positions[i]);
		}
		line.enabled = true;
	}
	
	public override void Stop(){
		base.Stop();
		line.enabled = false;
	}
}
