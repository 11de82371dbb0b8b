/*
 * A partial UI panel class that, when enabled, subscribes handlers to fourteen named game events
 * on the shared EventDispatcher, then runs CheckBettery and OnHideUI once. OnRankDungeonResult
 * turns the game result into a coloured status text on LevelLabel. The button handlers each play a
 * click sound and then open panels or popups only when the client's lobby mode, playing state and
 * option values allow it.
 */
using System.Collections;
using UnityEngine;

public partial class CountdownSequence : UiPanel
{
	public UILabel MainLabel;
	public GameObject CenterRoot;
	public UIGrid SlotList;
	public GameObject[] LoadingOverlays;
	public BuffPanel BossSpawnPanel;
	public UISprite HuntIcon;
	public UILabel StatusLabel;
	public UILabel AutoPlayText;
	public GameObject HeaderObject;
	public UIGrid ItemIconGrid;
	public UILabel ExpPercentLabel;
	public UISprite ExpBar;
	public UISprite LevelFrame;
	public UILabel CharacteristicText;
	public UISprite[] CharacteristicSlots;
	public UILabel DescriptionLabel;
	public BuffPanel DefensePanel;
	public UILabel ClockLabel;
	public UILabel CountdownLabel;
	public UILabel LevelLabel;
	public UISprite BatteryBar;
	public UILabel BatteryLabel;
	public TweenPosition[] TabButtons;
	public GameObject BackdropOne;
	public GameObject BackdropTwo;
	public GameObject BackdropThree;
	public UILabel TrainingLabel;

	bool bossWarningShown;
	float elapsedTime;
	bool hudVisible;

	void OnEnable()
	{
		EventDispatcher.Instance.AddListener("EVENT_NotifyLoadingStart", new VoidCallback(OnNotifyLoadingStart));
		EventDispatcher.Instance.AddListener("EVENT_NotifyLoadingCompleted", new VoidCallback(OnNotifyLoadingCompleted));
		EventDispatcher.Instance.AddListener("EVENT_NotifyNextWave", new VoidCallback(OnNotifyNextWave));
		EventDispatcher.Instance.AddListener("EVENT_NotifySpawnPlayer", new ValueCallback<object>(OnNotifySpawnPlayer));
		EventDispatcher.Instance.AddListener("EVENT_NotifySpawnBoss", new ValueCallback<object>(OnNotifySpawnBoss));
		EventDispatcher.Instance.AddListener("EVENT_NotifyBossDie", new VoidCallback(OnNotifyBossDie));
		EventDispatcher.Instance.AddListener("EVENT_NotifyTimeOverInBossMode", new VoidCallback(OnNotifyTimeOverInBossMode));
		EventDispatcher.Instance.AddListener("EVENT_NotifyEatItem", new VoidCallback(OnNotifyEatItem));
		EventDispatcher.Instance.AddListener("EVENT_UpdateLevel", new VoidCallback(OnUpdateLevel));
		EventDispatcher.Instance.AddListener("EVENT_NotifyUpdateCharacteristic", new VoidCallback(OnNotifyUpdateCharacteristic));
		EventDispatcher.Instance.AddListener("EVENT_NotifyUpdateAutoState", new VoidCallback(OnNotifyUpdateAutoState));
		EventDispatcher.Instance.AddListener("EVENT_StartCount", new VoidCallback(OnStartCount));
		EventDispatcher.Instance.AddListener("EVENT_RankDungeonResult", new VoidCallback(OnRankDungeonResult));
		EventDispatcher.Instance.AddListener("EVENT_HideUI", new VoidCallback(OnHideUI));
		// OnHideUI is called directly here as well as through EVENT_HideUI, so enabling the panel
		// applies the same step the event would.
		CheckBettery();
		OnHideUI();
	}

	/// <summary>
	/// The time-over check comes first, so a result that is both time-over and cleared shows the
	/// time-over text. Cleared shows in green; time-over and the dead fallback share orange.
	/// </summary>
	void OnRankDungeonResult()
	{
		LevelLabel.gameObject.SetActive(true);
		if (GameContext.ClientHandler.GameResult.IsTimeOver) {
			LevelLabel.Color = new Color(1f, 0.33f, 0f);
			LevelLabel.Text = GameContext.GetLocalizeString("#RESULTPANEL_TIMEOVER");
		} else if (GameContext.ClientHandler.GameResult.IsCleared) {
			LevelLabel.Color = new Color(0.33f, 1f, 0f);
			LevelLabel.Text = GameContext.GetLocalizeString("#RESULTPANEL_CLEAR");
		} else {
			LevelLabel.Color = new Color(1f, 0.33f, 0f);
			LevelLabel.Text = GameContext.GetLocalizeString("#RESULTPANEL_DEAD");
		}
	}

	/// <summary>
	/// The returned AutoSaveRoutine object is itself the enumerator. Owner is set to this panel
	/// before it is handed to the caller.
	/// </summary>
	[System.Diagnostics.DebuggerHidden]
	IEnumerator CoTicTac()
	{
		AutoSaveRoutine routine = new AutoSaveRoutine();
		routine.Owner = this;
		return routine;
	}

#region UI
	public void OnClickClassBtn(){
		SoundManager.Instance.PlaySND ("ButtonClick", 0f);
		// A RewardStage below 100 blocks the class panel. For example, 99 shows the centre message
		// and returns before any mode check, while 100 continues.
		if (GameContext.Options.RewardStage < 100)
		{
			EventDispatcher.Instance.FireEvent(true, "EVENT_AddCenterMsg", "#MSG_CHARACTERITIC_PLAYER_LEVEL");
			return;
		}
		// The nested ifs open ClassPanel and then TopBarPanel only outside lobby mode and while
		// playing.
		if (!GameContext.ClientHandler.IsLobbyMode ())
		if (GameContext.ClientHandler.IsPlaying ()) {
			UiPanel.Show ("ClassPanel");
			UiPanel.Show ("TopBarPanel");
		}
	}
	public void OnClickInvenBtn(){
		SoundManager.Instance.PlaySND ("ButtonClick", 0f);
		if (!GameContext.ClientHandler.IsLobbyMode ())
		if (GameContext.ClientHandler.IsPlaying ()) {
			UiPanel.Show ("InventoryPanel");
			UiPanel.Show ("TopBarPanel");
		}
	}

	public void OnClickOptionBtn(){
		SoundManager.Instance.PlaySND ("ButtonClick", 0f);
		if (!GameContext.ClientHandler.IsLobbyMode ())
		if (GameContext.ClientHandler.IsPlaying ()) {
			// Unlike the class and inventory buttons, this one opens OptionPanel without
			// TopBarPanel.
			UiPanel.Show ("OptionPanel");
		}
	}

	public void OnClickNicknameBtn(){
		SoundManager.Instance.PlaySND ("ButtonClick", 0f);
		// Nickname changes use the reverse gate: they are allowed only in lobby mode, and also
		// return early when ReviewEnabled is set.
		if (GameContext.ClientHandler.IsLobbyMode () == false) {
			return;
		}
		if (GameContext.Options.ReviewEnabled) {
			return;
		}
		// From stage 10 up, the change-nickname popup opens with 3000 and reports back through
		// OnAskNicknameResult. Below 10, a level message is shown instead.
		if (GameContext.Options.RewardStage >= 10) {
			MessagePopup.ChangeNicknameMsg (3000, new MessagePopup.ChoiceCallback(OnAskNicknameResult));
		} else {
			MessagePopup.SimpleMsg ("#MSG_NICKNAME_LEVEL", true);
		}
	}
#endregion
}
