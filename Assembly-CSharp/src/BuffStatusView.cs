/*
 * Unity view component that, when enabled, refreshes its info text at once and again on each
 * language-change event, then starts its update coroutine.
 */
using UnityEngine;

public partial class BuffStatusView : MonoBehaviour
{
	public UILabel PrimaryLabel;
	public UISprite BuffIcon;

	public UILabel Info;
	private PlayerCharacter owner;

	[HideInInspector]
	public int buffId;

	[HideInInspector]
	public int BuffLevel;

	[HideInInspector]
	public bool IsActive;

	private float timer;

	private EventData buffInfo;

	private void OnNotifyUpdateLanguage()
	{
		SetText();
	}

	private void OnEnable()
	{
		// The language listener is registered and the text set only when an Info label is
		// assigned.
		if (null != Info)
		{
			EventDispatcher.Instance.AddListener("EVENT_NotifyUpdateLanguage", OnNotifyUpdateLanguage);
			SetText();
		}
		StartCoroutine("CoUpdate");
	}
}
