/*
 * Settings panel that mirrors the persisted GameContext.Options on screen, writes each change back
 * to it and to the sound system, and saves only on close if something changed. OnEnable fills the
 * account line, redraws every control from the options through UpdateState and starts the CoUpdate
 * slider poll. Click handlers flip one option, restyle its labels and set the shared _m_bDirty
 * flag, which OnClickCloseBtn checks before saving. Account actions (switch, load, reconnect,
 * delete) run only in lobby mode, and deletion walks through a chain of yes/no popups before
 * removing the account and reloading the logo scene.
 */
using UnityEngine;
using System.Collections;

public class OptionPanel : UiPanel
{
	public UISprite m_SndOnOffTog;
	public UISprite m_BgmOnOffTog;
	public UILabel m_AccountNameText;
	public UILabel m_AnotherInfoText;
	public GameObject m_FbLogin;
	public GameObject m_FbLogout;
	public GameObject m_GoogleLogin;
	public GameObject m_GoogleLogout;
	public UISprite m_QualityOnOffTog;
	public UISlider m_MusicSlider;
	public UISlider m_SndSlider;
	public UILabel m_MusicSliderText;
	public UILabel m_SndSliderText;
	public UILabel[] m_AlarmAfterAutohuntText_KO;
	public UILabel m_VersionText;
	public UILabel m_LayerOffText;
	public UILabel m_LayerOnText;
	public UILabel m_HighQualityText;
	public UILabel m_LowQualityText;
	public UILabel m_DamageText0;
	public UILabel m_DamageText1;
	public UILabel m_DamageText2;
	public UILabel m_DamageText3;
	public UILabel m_ScreenOnOffTog;
	public UILabel m_ScreenOffOnOffTog;
	public GameObject m_BgmBarText;
	public GameObject m_SndBarText;
	public UIGrid m_ReviewGrid;
	public UILabel m_ShowAnotherPlayer;
	public UILabel m_HidePlayer;
	/// <summary>
	/// Set by any change to an option and cleared when the panel opens or closes; only while it is
	/// true does closing call Options.Save and reapply both volumes.
	/// </summary>
	private bool _m_bDirty;
	/// <summary>
	/// Counts account-deletion confirmations: set to 1 by OnClickDeleteAccountBtn, raised on each
	/// yes and formatted into the prompt text.
	/// </summary>
	private int inIs4DaysVer;
	private const int inHpFanturenum = 20;
	private const int inMpFanturenum = 17;
	/// <summary>
	/// Subscribes to language changes, then builds the info line as server label / level-coloured
	/// player name / localized id label : colour-tagged id, where "#,0" groups digits (1234567
	/// becomes "1,234,567") and each "[-]" closes the preceding colour tag.
	/// </summary>
	private void OnEnable()
	{
		EventDispatcher.Instance.AddListener("EVENT_NotifyUpdateLanguage", new VoidCallback(OnNotifyUpdateLanguage));
		m_AccountNameText.Text = GameInfo.AccountName;
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
		stringBuilder.Append(GameContext.SelectedServer.Label);
		stringBuilder.Append(" / ");
		stringBuilder.Append(GameDataTables.Instance.GetPlayerLevelBBCode(GameContext.Options.RewardStage));
		stringBuilder.Append(GameContext.Options.PlayerName);
		stringBuilder.Append("[-] / ");
		stringBuilder.Append(GameContext.GetLocalizeString("#BTNNAME_PLAYERID"));
		stringBuilder.Append(" : ");
		stringBuilder.Append("[ffea00]UH");
		stringBuilder.Append(GameContext.Options.PlayerId.ToString("#,0"));
		stringBuilder.Append("[-]");
		m_AnotherInfoText.Text = stringBuilder.ToString();
		// UpdateState copies the option volumes into the sliders before CoUpdate starts, so its
		// first poll sees no difference and does not mark the panel dirty.
		UpdateState();
		// Cleared after UpdateState so that merely opening the panel never triggers a save.
		_m_bDirty = false;
		m_ReviewGrid.Reposition();
		base.StartCoroutine("CoUpdate");
	}
	/// <summary>
	/// Polls both sliders every 0.2 seconds instead of using slider callbacks; a value that differs
	/// from the stored option is written back, applied live and marks the panel dirty.
	/// </summary>
	private System.Collections.IEnumerator CoUpdate()
	{
		while (true)
		{
			if (GameContext.Options.MusicVolume != m_MusicSlider.Value)
			{
				GameContext.Options.MusicVolume = m_MusicSlider.Value;
				SoundManager.Instance.SetMusicVolume(GameContext.Options.MusicVolume);
				m_MusicSliderText.Text = GameContext.Options.MusicVolume.ToString("0%");
				_m_bDirty = true;
			}
			if (GameContext.Options.SoundVolume != m_SndSlider.Value)
			{
				GameContext.Options.SoundVolume = m_SndSlider.Value;
				SoundManager.Instance.SetSoundVolume(GameContext.Options.SoundVolume);
				// Plays a sample effect on each sound-volume change so the new level can be heard;
				// music needs none because background music is already playing.
				SoundManager.Instance.PlaySND("Swing", 0f);
				m_SndSliderText.Text = GameContext.Options.SoundVolume.ToString("0%");
				_m_bDirty = true;
			}
			yield return new UnityEngine.WaitForSeconds(0.2f);
		}
	}
	public void OnClickRestoreBtn()
	{
		SoundManager.Instance.PlaySND("ButtonClick", 0f);
		MonetizationManager.Instance.RestorePurchases();
	}
	/// <summary>
	/// Hides first, then saves and reapplies both volumes only if something changed since the panel
	/// opened.
	/// </summary>
	public void OnClickCloseBtn()
	{
		SoundManager.Instance.PlaySND("ButtonClick", 0f);
		Hide();
		if (_m_bDirty)
		{
			_m_bDirty = false;
			GameContext.Options.Save();
			SoundManager.Instance.SetVolume(GameContext.Options.MusicVolume, GameContext.Options.SoundVolume);
		}
	}
	/// <summary>
	/// Cycles the damage display through 0 to 3: from 3 the increment gives 4, which fails the
	/// bound check and wraps to 0.
	/// </summary>
	public void OnClickDamageBtn()
	{
		SoundManager.Instance.PlaySND("ButtonClick", 0f);
		GameContext.Options.DamageDisplay++;
		if (3 < GameContext.Options.DamageDisplay)
		{
			GameContext.Options.DamageDisplay = 0;
		}
		SetDamageDisplay(GameContext.Options.DamageDisplay);
		_m_bDirty = true;
	}
	private void OnDisable()
	{
		EventDispatcher.Instance.RemoveListener("EVENT_NotifyUpdateLanguage", new VoidCallback(OnNotifyUpdateLanguage));
	}
	/// <summary>
	/// Treats the escape/back input as the close button whenever this panel is the top menu.
	/// </summary>
	private void Update()
	{
		if (base.IsEscapeTopMenu())
		{
			OnClickCloseBtn();
		}
	}
	/// <summary>
	/// Starts hidden; the login and logout objects are set once here and nothing in this panel
	/// changes them later.
	/// </summary>
	public override void Awake()
	{
		base.Awake();
		Hide();
		m_FbLogin.SetActive(true);
		m_FbLogout.SetActive(false);
		m_GoogleLogin.SetActive(true);
		m_GoogleLogout.SetActive(true);
	}
	public override void OnDestroy()
	{
		base.OnDestroy();
	}
	/// <summary>
	/// Redraws every control from the options. m_SndOnOffTog shows MusicMute and m_BgmOnOffTog
	/// shows SoundMute, matching how OnClickMusicBtn and OnClickSoundBtn use them. Each two-way
	/// choice highlights the active label white at size 20 and greys the other at 17.
	/// </summary>
	private void UpdateState()
	{
		if (GameContext.Options.MusicMute)
		{
			m_SndOnOffTog.SpriteName = "icon_soundoff";
		}
		else
		{
			m_SndOnOffTog.SpriteName = "icon_soundon";
		}
		if (GameContext.Options.SoundMute)
		{
			m_BgmOnOffTog.SpriteName = "icon_soundoff";
		}
		else
		{
			m_BgmOnOffTog.SpriteName = "icon_soundon";
		}
		if (GameContext.Options.HideHitEffect)
		{
			m_QualityOnOffTog.SpriteName = "effect_off";
		}
		else
		{
			m_QualityOnOffTog.SpriteName = "effect_on";
		}
		SetDamageDisplay(GameContext.Options.DamageDisplay);
		UpdateAfterAutoHuntAlarm();
		if (GameContext.Options.LayerDialog)
		{
			m_LayerOffText.Color = UnityEngine.Color.gray;
			m_LayerOffText.FontSize = 17;
			m_LayerOnText.Color = UnityEngine.Color.white;
			m_LayerOnText.FontSize = 20;
		}
		else
		{
			m_LayerOffText.Color = UnityEngine.Color.white;
			m_LayerOffText.FontSize = 20;
			m_LayerOnText.Color = UnityEngine.Color.gray;
			m_LayerOnText.FontSize = 17;
		}
		if (GameContext.Options.LowQuality)
		{
			m_HighQualityText.Color = UnityEngine.Color.gray;
			m_HighQualityText.FontSize = 17;
			m_LowQualityText.Color = UnityEngine.Color.white;
			m_LowQualityText.FontSize = 20;
		}
		else
		{
			m_HighQualityText.Color = UnityEngine.Color.white;
			m_HighQualityText.FontSize = 20;
			m_LowQualityText.Color = UnityEngine.Color.gray;
			m_LowQualityText.FontSize = 17;
		}
		if (GameContext.Options.ScreenSystemSetting)
		{
			m_ScreenOnOffTog.Color = UnityEngine.Color.gray;
			m_ScreenOnOffTog.FontSize = 17;
			m_ScreenOffOnOffTog.Color = UnityEngine.Color.white;
			m_ScreenOffOnOffTog.FontSize = 20;
		}
		else
		{
			m_ScreenOnOffTog.Color = UnityEngine.Color.white;
			m_ScreenOnOffTog.FontSize = 20;
			m_ScreenOffOnOffTog.Color = UnityEngine.Color.gray;
			m_ScreenOffOnOffTog.FontSize = 17;
		}
		if (GameContext.Options.ShowOtherPlayers)
		{
			m_ShowAnotherPlayer.Color = UnityEngine.Color.white;
			m_ShowAnotherPlayer.FontSize = 20;
			m_HidePlayer.Color = UnityEngine.Color.gray;
			m_HidePlayer.FontSize = 17;
		}
		else
		{
			m_ShowAnotherPlayer.Color = UnityEngine.Color.gray;
			m_ShowAnotherPlayer.FontSize = 17;
			m_HidePlayer.Color = UnityEngine.Color.white;
			m_HidePlayer.FontSize = 20;
		}
		m_MusicSlider.Value = GameContext.Options.MusicVolume;
		m_SndSlider.Value = GameContext.Options.SoundVolume;
		m_MusicSliderText.Text = GameContext.Options.MusicVolume.ToString("0%");
		m_SndSliderText.Text = GameContext.Options.SoundVolume.ToString("0%");
		// Produces "Version 3.0.241".
		m_VersionText.Text = "Version 3.0." + 241.ToString("#0");
	}
	/// <summary>
	/// Highlights the label whose index equals AfterHuntAlarm and greys the rest; a value outside
	/// the array leaves every label grey.
	/// </summary>
	private void UpdateAfterAutoHuntAlarm()
	{
		for (int i = 0; i < m_AlarmAfterAutohuntText_KO.Length; i++)
		{
			if (i == GameContext.Options.AfterHuntAlarm)
			{
				m_AlarmAfterAutohuntText_KO[i].Color = UnityEngine.Color.white;
				m_AlarmAfterAutohuntText_KO[i].FontSize = 20;
			}
			else
			{
				m_AlarmAfterAutohuntText_KO[i].Color = UnityEngine.Color.gray;
				m_AlarmAfterAutohuntText_KO[i].FontSize = 17;
			}
		}
	}
	/// <summary>
	/// Greys all four labels, then highlights one; any value other than 0, 1 or 2, including a
	/// negative one, highlights m_DamageText3.
	/// </summary>
	private void SetDamageDisplay(int _arg)
	{
		m_DamageText0.Color = UnityEngine.Color.gray;
		m_DamageText0.FontSize = 17;
		m_DamageText1.Color = UnityEngine.Color.gray;
		m_DamageText1.FontSize = 17;
		m_DamageText2.Color = UnityEngine.Color.gray;
		m_DamageText2.FontSize = 17;
		m_DamageText3.Color = UnityEngine.Color.gray;
		m_DamageText3.FontSize = 17;
		if (_arg == 0)
		{
			m_DamageText0.Color = UnityEngine.Color.white;
			m_DamageText0.FontSize = 20;
		}
		else if (_arg == 1)
		{
			m_DamageText1.Color = UnityEngine.Color.white;
			m_DamageText1.FontSize = 20;
		}
		else if (_arg == 2)
		{
			m_DamageText2.Color = UnityEngine.Color.white;
			m_DamageText2.FontSize = 20;
		}
		else
		{
			m_DamageText3.Color = UnityEngine.Color.white;
			m_DamageText3.FontSize = 20;
		}
	}
	/// <summary>
	/// Refreshes the account name for the new language and marks the panel dirty so the options are
	/// saved on close.
	/// </summary>
	private void OnNotifyUpdateLanguage()
	{
		m_AccountNameText.Text = GameInfo.AccountName;
		_m_bDirty = true;
	}
	public void OnClickEffectBtn()
	{
		SoundManager.Instance.PlaySND("ButtonClick", 0f);
		if (!GameContext.Options.HideHitEffect)
		{
			GameContext.Options.HideHitEffect = true;
			m_QualityOnOffTog.SpriteName = "effect_off";
		}
		else
		{
			GameContext.Options.HideHitEffect = false;
			m_QualityOnOffTog.SpriteName = "effect_on";
		}
		_m_bDirty = true;
	}
	/// <summary>
	/// Besides the option and labels, sets the frame-rate cap directly: 48 for high quality, 30 for
	/// low. UpdateState only restyles the labels and does not touch the frame rate.
	/// </summary>
	public void OnClickQualityBtn()
	{
		SoundManager.Instance.PlaySND("ButtonClick", 0f);
		if (GameContext.Options.LowQuality)
		{
			GameContext.Options.LowQuality = false;
			m_HighQualityText.Color = UnityEngine.Color.white;
			m_HighQualityText.FontSize = 20;
			m_LowQualityText.Color = UnityEngine.Color.gray;
			m_LowQualityText.FontSize = 17;
			UnityEngine.Application.targetFrameRate = 48;
		}
		else
		{
			GameContext.Options.LowQuality = true;
			m_HighQualityText.Color = UnityEngine.Color.gray;
			m_HighQualityText.FontSize = 17;
			m_LowQualityText.Color = UnityEngine.Color.white;
			m_LowQualityText.FontSize = 20;
			UnityEngine.Application.targetFrameRate = 30;
		}
		_m_bDirty = true;
	}
	/// <summary>
	/// Swaps the sorting orders of the two canvases; the one given 3001 draws above the one given
	/// 3000, so LayerDialog true puts the dialog canvas on top.
	/// </summary>
	public void OnClickLayerBtn()
	{
		SoundManager.Instance.PlaySND("ButtonClick", 0f);
		if (GameContext.Options.LayerDialog)
		{
			GameContext.Options.LayerDialog = false;
			m_LayerOffText.Color = UnityEngine.Color.white;
			m_LayerOffText.FontSize = 20;
			m_LayerOnText.Color = UnityEngine.Color.gray;
			m_LayerOnText.FontSize = 17;
			GameContext.ClientHandler.MainCanvas.sortingOrder = 3001;
			GameContext.ClientHandler.DialogCanvas.sortingOrder = 3000;
		}
		else
		{
			GameContext.Options.LayerDialog = true;
			m_LayerOffText.Color = UnityEngine.Color.gray;
			m_LayerOffText.FontSize = 17;
			m_LayerOnText.Color = UnityEngine.Color.white;
			m_LayerOnText.FontSize = 20;
			GameContext.ClientHandler.MainCanvas.sortingOrder = 3000;
			GameContext.ClientHandler.DialogCanvas.sortingOrder = 3001;
		}
		_m_bDirty = true;
	}
	public void OnClickShowOtherPlayersBtn()
	{
		SoundManager.Instance.PlaySND("ButtonClick", 0f);
		// Flips the option, broadcasts the new value, then calls UpdateState to restyle the two
		// labels. UpdateState also resets the sliders to the stored volumes, which CoUpdate keeps
		// equal.
		GameContext.Options.ShowOtherPlayers = !GameContext.Options.ShowOtherPlayers;
		EventDispatcher.Instance.FireEvent(true, "EVENT_ShowOtherPlayers", GameContext.Options.ShowOtherPlayers);
		_m_bDirty = true;
		UpdateState();
	}
	public void OnClickScreenSleepTimeoutBtn()
	{
		SoundManager.Instance.PlaySND("ButtonClick", 0f);
		if (GameContext.Options.ScreenSystemSetting)
		{
			GameContext.Options.ScreenSystemSetting = false;
			m_ScreenOnOffTog.Color = UnityEngine.Color.white;
			m_ScreenOnOffTog.FontSize = 20;
			m_ScreenOffOnOffTog.Color = UnityEngine.Color.gray;
			m_ScreenOffOnOffTog.FontSize = 17;
		}
		else
		{
			GameContext.Options.ScreenSystemSetting = true;
			m_ScreenOnOffTog.Color = UnityEngine.Color.gray;
			m_ScreenOnOffTog.FontSize = 17;
			m_ScreenOffOnOffTog.Color = UnityEngine.Color.white;
			m_ScreenOffOnOffTog.FontSize = 20;
		}
		_m_bDirty = true;
	}
	public void OnClickCouponBtn()
	{
		SoundManager.Instance.PlaySND("ButtonClick", 0f);
		// Coupons need RewardStage of at least 10; below that a message is shown instead.
		if (GameContext.Options.RewardStage < 10)
		{
			MessagePopup.SimpleMsg("#MSG_RESETNOGADA", true);
			return;
		}
		MessagePopup.CouponMsg();
	}
	/// <summary>
	/// Deletion is allowed only in the lobby and at RewardStage 100 or more; it then opens the
	/// first of the numbered confirmations.
	/// </summary>
	public void OnClickDeleteAccountBtn()
	{
		SoundManager.Instance.PlaySND("ButtonClick", 0f);
		if (!GameContext.ClientHandler.IsLobbyMode())
		{
			MessagePopup.SimpleMsg("#MSG_CANT_INGAME", true);
			return;
		}
		if (GameContext.Options.RewardStage < 100)
		{
			MessagePopup.SimpleMsg("#MSG_DELETE_ACCOUNT_LEVEL", true);
			return;
		}
		inIs4DaysVer = 1;
		MessagePopup.SimpleYesNoMsg(string.Format(GameContext.GetLocalizeString("#MSG_ASK_DELETE_ACCOUNT"), inIs4DaysVer), new MessagePopup.ChoiceCallback(OnAskDeleteAccountResult));
	}
	/// <summary>
	/// Each yes raises the counter and asks again while it stays below 5. Starting from 1, yes
	/// answers show prompts 2, 3 and 4, and the fourth yes reaches 5 and opens the final prompt.
	/// Any other answer ends the chain.
	/// </summary>
	private void OnAskDeleteAccountResult(int _idx)
	{
		if (_idx == 1)
		{
			inIs4DaysVer++;
			if (inIs4DaysVer < 5)
			{
				MessagePopup.SimpleYesNoMsgWithoutLocalize(string.Format(GameContext.GetLocalizeString("#MSG_ASK_DELETE_ACCOUNT"), inIs4DaysVer), new MessagePopup.ChoiceCallback(OnAskDeleteAccountResult));
			}
			else
			{
				MessagePopup.SimpleYesNoMsg("#MSG_ASK_DELETE_ACCOUNT_FINAL", new MessagePopup.ChoiceCallback(OnAskDeleteAccountFinalResult));
			}
		}
	}
	private void OnAskDeleteAccountFinalResult(int _idx)
	{
		if (_idx == 1)
		{
			MessagePopup.SimpleMsg("#MSG_ASK_DELETE_ACCOUNT_DONE", new MessagePopup.ChoiceCallback(OnAskDeleteAccountDoneResult), false);
		}
	}
	/// <summary>
	/// Runs whatever the _idx value: removes the current account by player and game id, saves the
	/// options and returns to the logo scene.
	/// </summary>
	private void OnAskDeleteAccountDoneResult(int _idx)
	{
		GameContext.Options.RemoveAccount(GameContext.Options.PlayerId, GameContext.Options.GameId);
		GameContext.Options.Save();
		GameContext.LoadLogoScene();
	}
	/// <summary>
	/// Chooses the branch from the sprite name rather than from MusicMute, so the sprite must stay
	/// in step with the option, which UpdateState ensures when the panel opens.
	/// </summary>
	public void OnClickMusicBtn()
	{
		SoundManager.Instance.PlaySND("ButtonClick", 0f);
		if (m_SndOnOffTog.SpriteName.CompareTo("icon_soundon") == 0)
		{
			GameContext.Options.MusicMute = true;
			m_SndOnOffTog.SpriteName = "icon_soundoff";
			SoundManager.Instance.StopBGM();
		}
		else
		{
			GameContext.Options.MusicMute = false;
			m_SndOnOffTog.SpriteName = "icon_soundon";
			SoundManager.Instance.PlayBGM();
		}
		_m_bDirty = true;
	}
	/// <summary>
	/// Plays its sample effect after updating SoundMute, so the new mute state applies to it.
	/// </summary>
	public void OnClickSoundBtn()
	{
		if (m_BgmOnOffTog.SpriteName.CompareTo("icon_soundon") == 0)
		{
			GameContext.Options.SoundMute = true;
			m_BgmOnOffTog.SpriteName = "icon_soundoff";
		}
		else
		{
			GameContext.Options.SoundMute = false;
			m_BgmOnOffTog.SpriteName = "icon_soundon";
		}
		SoundManager.Instance.PlaySND("Swing", 0f);
		_m_bDirty = true;
	}
	/// <summary>
	/// Cycles AfterHuntAlarm 0, 1, 2 and back to 0, previewing the new mode: 1 vibrates the device
	/// and 2 forces the alarm sound. Reaching 3 resets to 0 without a preview.
	/// </summary>
	public void OnClickVibrateBtn()
	{
		GameContext.Options.AfterHuntAlarm++;
		if (GameContext.Options.AfterHuntAlarm == 1)
		{
			UnityEngine.Handheld.Vibrate();
		}
		else if (GameContext.Options.AfterHuntAlarm == 2)
		{
			SoundManager.Instance.PlaySNDForce("Alarm");
		}
		else
		{
			GameContext.Options.AfterHuntAlarm = 0;
		}
		UpdateAfterAutoHuntAlarm();
		_m_bDirty = true;
	}
	/// <summary>
	/// With more than one account on the current server, the account chooser opens; otherwise the
	/// save panel opens.
	/// </summary>
	public void OnClickAccountBtn()
	{
		SoundManager.Instance.PlaySND("ButtonClick", 0f);
		if (!GameContext.ClientHandler.IsLobbyMode())
		{
			MessagePopup.SimpleMsg("#MSG_CANT_INGAME", true);
			return;
		}
		if (GameContext.Options.GetAccountCntAtCurrentServer() > 1)
		{
			UiPanel.Show("AccountPanel");
		}
		else
		{
			UiPanel.Show("SavePanel");
		}
	}
	/// <summary>
	/// Same lobby check and account-count branch as OnClickAccountBtn, but the single-account case
	/// opens the load panel.
	/// </summary>
	public void OnClickLoadBtn()
	{
		SoundManager.Instance.PlaySND("ButtonClick", 0f);
		if (!GameContext.ClientHandler.IsLobbyMode())
		{
			MessagePopup.SimpleMsg("#MSG_CANT_INGAME", true);
			return;
		}
		if (GameContext.Options.GetAccountCntAtCurrentServer() > 1)
		{
			UiPanel.Show("AccountPanel");
		}
		else
		{
			UiPanel.Show("LoadPanel");
		}
	}
	public void OnClickReconnectBtn()
	{
		SoundManager.Instance.PlaySND("ButtonClick", 0f);
		if (!GameContext.ClientHandler.IsLobbyMode())
		{
			MessagePopup.SimpleMsg("#MSG_CANT_INGAME", true);
			return;
		}
		MessagePopup.SimpleYesNoMsg("#MSG_ASK_RECONNECT", new MessagePopup.ChoiceCallback(OnAskReconnectResult));
	}
	/// <summary>
	/// A yes answer reconnects by reloading the logo scene.
	/// </summary>
	private void OnAskReconnectResult(int _idx)
	{
		if (_idx == 1)
		{
			GameContext.LoadLogoScene();
		}
	}
	/// <summary>
	/// The community page opened depends on GameContext.IsKorServer().
	/// </summary>
	public void OnClickCafeBtn()
	{
		if (GameContext.IsKorServer())
		{
			UnityEngine.Application.OpenURL("https://community.example/kr");
		}
		else
		{
			UnityEngine.Application.OpenURL("https://community.example/global");
		}
	}
	/// <summary>
	/// Picks the link by the device's system language, not by the selected server.
	/// </summary>
	public void OnClickFacebookBtn()
	{
		SoundManager.Instance.PlaySND("ButtonClick", 0f);
		if (UnityEngine.Application.systemLanguage == UnityEngine.SystemLanguage.Korean)
		{
			UnityEngine.Application.OpenURL("https://social.example/publisher-kr");
		}
		else
		{
			UnityEngine.Application.OpenURL("https://social.example/publisher-global");
		}
	}
	public void OnClickIxviviaBtn()
	{
		UnityEngine.Application.OpenURL("https://social.example/publisher-kr");
	}
	public void OnClickReviewBtn()
	{
		UnityEngine.Application.OpenURL("market://details?id=com.example.game");
	}
	/// <summary>
	/// Language changes come back through the EVENT_NotifyUpdateLanguage listener registered in
	/// OnEnable.
	/// </summary>
	public void OnClickLanguageBtn()
	{
		SoundManager.Instance.PlaySND("ButtonClick", 0f);
		UiPanel.Show("LanguagePanel");
	}
}
