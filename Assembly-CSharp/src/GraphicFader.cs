/*
 * Each time the object is enabled, its Image (or a Text if there is no Image) is set back to full
 * alpha; after CycleInterval seconds it fades once to transparent over FadeDuration, then stays
 * faded until enabled again.
 */
using UnityEngine;
using UnityEngine.UI;

public class GraphicFader : MonoBehaviour {
	public bool IgnoreTimeScale = true;
	public float FadeDuration;
	public float CycleInterval;
	
	private Image image;
	private Text text;
	
	
	private bool faded;
	private float elapsed;
	
	private void Update ()
	{
		if(faded)
			return;
		
		// The wait uses scaled deltaTime, so IgnoreTimeScale only applies to the fade itself.
		elapsed += Time.deltaTime;
		if(CycleInterval <= elapsed) {
			elapsed = 0;
			faded = true;
			if(null != image) {
				image.CrossFadeAlpha(0, FadeDuration, IgnoreTimeScale);
			} else if(null != text) {
				text.CrossFadeAlpha(0, FadeDuration, IgnoreTimeScale);
			}
		}
	}
	
	private void OnEnable ()
	{
		image = GetComponent<Image>();
		text = GetComponent<Text>();
		
		if(null != image) {
			image.color += new Color(0, 0, 0, 1);
			image.CrossFadeAlpha(1, 0, IgnoreTimeScale);
		} else if(null != text) {
			text.color += new Color(0, 0, 0, 1);
			text.CrossFadeAlpha(1, 0, IgnoreTimeScale);
		}
		faded = false;
		elapsed = 0;
	}
	
	private void OnDisable ()
	{
	}
}
