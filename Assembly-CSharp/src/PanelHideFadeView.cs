/*
 * Shows a full-screen loading overlay that blocks input while enabled and starts fully opaque. It
 * waits for the "EVENT_HideLoadingImage" event, then fades out and hides itself.
 */
using System.Collections;
using UnityEngine;

public class PanelHideFadeView : UiPanel
{
	public UITexture colorLabel = null;

	public UILabel messageText = null;

	public override void Awake()
	{
		base.Awake();
		this.Hide();
	}

	public override void OnDestroy()
	{
		base.OnDestroy();
	}

	private void OnEnable()
	{
		InputLockEx(true);
		EventDispatcher.Instance.AddListener("EVENT_HideLoadingImage", new VoidCallback(OnHideLoadingImage));
		base.GetComponent<CanvasGroup>().alpha = 1f;
		messageText.text = GameContext.GetLocalizeString("#MSG_DONTDELETEGAME");
		// Once the game context is initialized, the backdrop is plain black; before that, it is
		// white with the localized message shown.
		if (GameContext.IsInitialized)
		{
			colorLabel.color = Color.black;
			messageText.gameObject.SetActive(false);
		}
		else
		{
			colorLabel.color = Color.white;
			messageText.gameObject.SetActive(true);
		}
	}

	private void OnDisable()
	{
		InputLockEx(false);
		EventDispatcher.Instance.RemoveListener("EVENT_HideLoadingImage", new VoidCallback(OnHideLoadingImage));
		base.StopAllCoroutines();
	}

	private void OnHideLoadingImage()
	{
		// Stopping first restarts a fade already running instead of running two at once.
		base.StopCoroutine("CoHide");
		base.StartCoroutine("CoHide");
	}

	private IEnumerator CoHide()
	{
		CanvasGroup canvasGroup = GetComponent<CanvasGroup>();
		while (canvasGroup.alpha > 0f)
		{
			// Losing 4 alpha per second, a fade from 1 takes about 0.25 seconds.
			canvasGroup.alpha -= Time.deltaTime * 4f;
			yield return new WaitForFixedUpdate();
		}
		this.Hide();
	}
}
