/*
 * Unity component holding one public UI Text reference, settable in the Inspector, with no
 * behavior of its own.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextDisplay : UnityEngine.MonoBehaviour {
	public Text DisplayText;
}
