/*
 * Shows one language choice as a toggle: the label holds the language name, and it turns green
 * with its sprite shown when that name matches GameInfo.CurrentLanguage. Clicking stores the
 * choice and fires an update event that listening buttons use to refresh their highlight.
 */
using UnityEngine;
using UnityEngine.UI;

public class LanguageButton: MonoBehaviour 
{
	public UISprite Switch;
	public UILabel View;

	public void Init(string a) {
		View.text = a;
		UpdateState();
	}
	
	private void UpdateState() {
		// String.CompareTo is culture-sensitive, and zero means the label names the current
		// language.
		if (GameInfo.CurrentLanguage.CompareTo(View.text) == 0)
		{
			View.color = UnityEngine.Color.green;
			Switch.enabled = true;
		}
		else
		{
			View.color = UnityEngine.Color.white;
			Switch.enabled = false;
		}
	}
	
	private void OnEnable() {
		EventDispatcher.Instance.AddListener("EVENT_NotifyUpdateLanguage", new VoidCallback(OnNotifyUpdateLanguage));
		// Refreshes here because update events fired while the button was disabled were not
		// received.
		UpdateState();
	}
	
	private void OnDisable() {
		EventDispatcher.Instance.RemoveListener("EVENT_NotifyUpdateLanguage", new VoidCallback(OnNotifyUpdateLanguage));
	}
	
	private void OnClick() {
		// Must run before Language is overwritten, so FallbackLanguage keeps the previous language.
		GameContext.Options.FallbackLanguage = GameContext.Options.Language;
		GameContext.Options.Language = GameContext.GetStringToSystemLanguage(View.text);
		GameContext.SetDefaultLanguage();
		EventDispatcher.Instance.FireEvent(false, "EVENT_NotifyUpdateLanguage");
	}
	
	private void OnNotifyUpdateLanguage() {
		UpdateState();
	}
}
