/*
 * Binds a slider to the shared sound volume: Awake loads the current volume, and each slider
 * change writes back.
 */
using UnityEngine;

[AddComponentMenu("NGUI/Interaction/Sound Volume")]
[RequireComponent(typeof(UISlider))]
public class UISoundVolume : MonoBehaviour
{
	void Awake ()
	{
		UISlider slider = GetComponent<UISlider>();
		slider.value = NGUITools.soundVolume;
		EventDelegate.Add(slider.onChange, OnChange);
	}

	void OnChange () { NGUITools.soundVolume = UIProgressBar.current.value; }
}
