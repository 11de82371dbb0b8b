/*
 * Shows a characteristic popup in one of two modes chosen by OnParam, filling sprites and labels
 * from the game data tables. OnParam hides both tween groups, shows the one for the mode, and
 * starts a coroutine that plays sounds and waits. While a coroutine runs, isPlaying stops the
 * close button and escape key from hiding the panel. Close mode reveals a success or failure
 * message after a delay, then fires an upgrade notification event.
 */
using System.Collections;
using UnityEngine;

public class ActionPanel : UiPanel {
	public enum PanelMode {
		Open = 1,
		Close = 2
	}

	public UIPlayTween tweenMain;

	public UISprite mainModel;

	public UISprite subIcon;

	public UILabel titleLabel;

	public UIPlayTween tweenAlt;

	public UISprite iconView;

	public UILabel descLabel;

	public GameObject pendingObject;

	private int characteristicId;
	private bool isSuccess;
	private bool isPlaying;

	/// <summary>
	/// Does nothing while isPlaying is set, so the panel can't be hidden mid-animation.
	/// </summary>
	public void OnClickCloseBtn() {
		if (!isPlaying) {
			base.gameObject.SetActive(false);
		}
	}

	private void Update() {
		if (base.IsEscape()) {
			OnClickCloseBtn();
		}
	}

	public override void OnParam(object param1, object param2, object param3) {
		// param1 must hold a PanelMode value and param2 an int id; Close mode also reads param3 as
		// a bool.
		var mode = (PanelMode)param1;
		// Both groups are hidden first so only the one for the chosen mode ends up visible.
		this.tweenMain.gameObject.SetActive(false);
		this.tweenAlt.gameObject.SetActive(false);
		switch (mode) {
		case PanelMode.Open:
		{
			this.tweenMain.gameObject.SetActive(true);
			this.tweenMain.resetOnPlay = true;
			this.tweenMain.Play(true);
			characteristicId = (int)param2;
			this.mainModel.spriteName = GameDataTables.Instance.GetCharacteristicIconName(characteristicId);
			this.subIcon.spriteName = this.mainModel.spriteName;
			this.titleLabel.text = GameDataTables.Instance.GetCharacteristicName(this.characteristicId);
			StartCoroutine("CoRelease");
			break;
		}
		case PanelMode.Close:
		{
			characteristicId = (int)param2;
			isSuccess = (bool)param3;
			this.iconView.spriteName = GameDataTables.Instance.GetCharacteristicIconName(characteristicId);
			if (isSuccess == true) {
				this.descLabel.text = string.Concat(new object[] {
					GameContext.GetLocalizeString("#CLASSPANEL_TIER"),
					CharacteristicManager.Instance.GetCharacteristic(this.characteristicId).Tier,
					" ",
					GameContext.GetLocalizeString("#MSG_UPGRADESUCCESSED")
				});
				// Tier is shifted down by one to index the grade colour, e.g. tier 3 uses grade
				// colour 2.
				this.descLabel.color = GameDataTables.Instance.GetGradeColor(CharacteristicManager.Instance.GetCharacteristic(this.characteristicId).Tier - 1);
			} else {
				this.descLabel.text = GameContext.GetLocalizeString("#MSG_UPGRADEFAILED");
				this.descLabel.color = UnityEngine.Color.red;
			}
			StartCoroutine("CoUpgrade");
			break;
		}
		default:
			break;
		}
	}

	private IEnumerator CoRelease()
	{
		SoundManager.Instance.PlaySND("SkillUp", 0f);
		this.isPlaying = true;
		// Closing stays locked for two seconds.
		yield return new WaitForSeconds(2f);
		this.isPlaying = false;
	}

	private IEnumerator CoUpgrade()
	{
		this.tweenAlt.gameObject.SetActive(true);
		this.tweenAlt.resetOnPlay = true;
		this.tweenAlt.Play(true);
		SoundManager.Instance.PlaySND("SkillUpProgress", 0f);
		this.isPlaying = true;
		this.pendingObject.SetActive(false);
		this.descLabel.gameObject.SetActive(false);
		// The result text stays hidden for 1.5 seconds while the progress tween plays.
		yield return new WaitForSeconds(1.5f);

		this.descLabel.gameObject.SetActive(true);
		if (this.isSuccess)
		{
			this.descLabel.GetComponent<TweenAlpha>().ResetToBeginning();
			this.descLabel.GetComponent<TweenAlpha>().PlayForward();
			yield return new WaitForSeconds(0.3f);
			SoundManager.Instance.PlaySND("SkillUp", 0f);
			SoundManager.Instance.PlaySND("LevelUp", 0f);
			this.pendingObject.SetActive(true);
		}
		else
		{
			yield return new WaitForSeconds(0.3f);
			SoundManager.Instance.PlaySND("Error", 0f);
		}
		// Either outcome keeps the lock for 1.5 + 0.3 + 1 = 2.8 seconds in total.
		yield return new WaitForSeconds(1f);

		this.isPlaying = false;
		// Fired only after the lock is released.
		EventDispatcher.Instance.FireEvent(false, "EVENT_NotifyUpgradeCharacteristic");
	}
}
