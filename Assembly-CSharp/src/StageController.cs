/*
 * Runs one game stage. A state machine, keyed by the eS_ state names, moves the stage from lobby
 * through a per-mode start, playing, pause, end and result, and checks such as IsHuntMode or
 * IsDefenseMode pick the branch each method takes. Drop methods create pickup prefabs from
 * CacheManager under the main canvas, place them and give counts to ItemPickup. The enemy-group
 * setup methods fill enemyGroups and the spawn lists that SpawnEnemyGroup later draws from.
 * GiveStageBuff scales a unit's Stats2 by stage level, FSM_eS_Playing_run runs the per-frame
 * timers and defense waves, and the network handlers mirror remote actions and objects.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MessageDef;
using UnityEngine;

public partial class StageController : MonoBehaviour
{
	/// <summary>
	/// State names passed to stateMachine.ChangeState and compared with stateMachine.CurrentState;
	/// STATE_Init's value follows the same eS_ naming as the rest.
	/// </summary>
	public const string STATE_Init = "eS_Init";

	public const string eS_Lobby = "eS_Lobby";

	public const string eS_StartHunt = "eS_StartHunt";

	public const string eS_StartIceDungeon = "eS_StartIceDungeon";

	public const string eS_StartBoss = "eS_StartBoss";

	public const string eS_StartLegend = "eS_StartLegend";

	public const string eS_StartRaid = "eS_StartRaid";

	public const string eS_StartDefense = "eS_StartDefense";

	public const string eS_StartPvp = "eS_StartPvp";

	public const string eS_StartRankDungeon = "eS_StartRankDungeon";

	public const string eS_StartTraningGround = "eS_StartTraningGround";

	public const string eS_Restart = "eS_Restart";

	public const string eS_Revive = "eS_Revive";

	public const string eS_Ready = "eS_Ready";

	public const string eS_Stay = "eS_Stay";

	public const string eS_Playing = "eS_Playing";

	public const string eS_Pause = "eS_Pause";

	public const string eS_End = "eS_End";

	public const string eS_Result = "eS_Result";

	/// <summary>
	/// Per-mode hook object, set to RankDungeonMode.Instance when the rank dungeon starts; the
	/// new-play, training-ground and rank-dungeon branches hand spawning, buffs, per-frame logic
	/// and boss death to it.
	/// </summary>
	private StageHooks modeHandler;

	[HideInInspector]
	public PlayerCharacter primaryUnit;

	[HideInInspector]
	public PlayerCharacter Hero;

	[HideInInspector]
	public int spawnBudget;

	[HideInInspector]
	public bool isStageCleared;

	/// <summary>
	/// Exposed through PlayerView; RequestPlayerInfo reads its PlayerSpawnPoint, so it must be
	/// assigned before network players are requested.
	/// </summary>
	private EffectSpawner playerView;

	private bool isBusy;

	/// <summary>
	/// When true, hunt, ice dungeon and boss modes leave Playing for eS_End, and SpawnEnemyGroup
	/// returns at once.
	/// </summary>
	private bool isBossDefeated;

	private bool bossSpawned;

	private bool isReady;

	/// <summary>
	/// Read through both CurrentRound and GetBossTriggerCount, which return the same value.
	/// </summary>
	private int bossTriggerCount;

	private bool isExiting;

	/// <summary>
	/// Ends Playing in legend and defense modes; the defense branch sets it once Power has passed
	/// 10 and the boss list is empty.
	/// </summary>
	private bool isLegendClear;

	private int activeEffects;

	private bool connectBlocked;

	private float elapsedTime;

	/// <summary>
	/// Latch that limits the abnormal time-scale report in FSM_eS_Playing_run to one send while it
	/// stays true.
	/// </summary>
	private bool hasReportedTimeScale;

	public Canvas BottomCanvas;

	public Canvas TopCanvas;

	/// <summary>
	/// Set to a per-mode value in OnStageEnd and counted down by UpdateReadyTimer.
	/// </summary>
	private float readyTimer;

	private static Comparison<ItemInventory.Item> gradeComparer;

	private static MessagePopup.ChoiceCallback quitCallback;

	public int CurrentRound
	{
		get
		{
			return bossTriggerCount;
		}
	}

	public EffectSpawner PlayerView
	{
		get
		{
			return playerView;
		}
	}

	public ModeData RankDungeonInfo
	{
		get
		{
			return modeData;
		}
	}

	/// <summary>
	/// Reads and writes the same bossLevelHolder as SetBossLevel, so setting either changes both.
	/// </summary>
	public int BossSpawnLimit
	{
		get
		{
			return bossLevelHolder.Value;
		}
		set
		{
			bossLevelHolder.Value = value;
		}
	}

	/// <summary>
	/// Rebuilds the legend pools: four three-slot groups that move from all 6 to all 11 one slot at
	/// a time, and a spawn list of the monsters stored under ids 10001 to 10003.
	/// </summary>
	private void SetLegendEnemyGroup()
	{
		int num = 6;
		int num2 = 11;
		enemyGroups.Clear();
		int[] item = null;
		item = new int[3] { num, num, num };
		enemyGroups.Add(item);
		item = new int[3] { num, num, num2 };
		enemyGroups.Add(item);
		item = new int[3] { num, num2, num2 };
		enemyGroups.Add(item);
		item = new int[3] { num2, num2, num2 };
		enemyGroups.Add(item);
		MonsterData value = null;
		enemySpawnList.Clear();
		// TryGetValue leaves out any id the table lacks, so the list can end up holding anywhere
		// from zero to three entries.
		if (GameDataTables.Instance.ItemInfos.TryGetValue(10001, out value))
		{
			enemySpawnList.Add(value);
		}
		if (GameDataTables.Instance.ItemInfos.TryGetValue(10002, out value))
		{
			enemySpawnList.Add(value);
		}
		if (GameDataTables.Instance.ItemInfos.TryGetValue(10003, out value))
		{
			enemySpawnList.Add(value);
		}
	}

	/// <summary>
	/// Picks a prefab by the category that GetItemIndexToCategory returns for itemID, places it at
	/// pos and passes the weapon id, effect id and bonus flag to its ItemPickup before playing it.
	/// A category with no case returns before anything is created.
	/// </summary>
	public bool DropWeapon(int itemID, int effectID, Vector3 pos, bool isBonus)
	{
		GameObject gameObject = null;
		switch (GameDataTables.Instance.GetItemIndexToCategory(itemID))
		{
		case 0:
			gameObject = CacheManager.Instance.Instantiate("com.naver.glink.android.sdk.Glink$OnSdkStoppedListener", GameContext.MainCanvasObject);
			break;
		case 1:
			gameObject = CacheManager.Instance.Instantiate("#RESULTPANEL_DAMAGEPERCNT", GameContext.MainCanvasObject);
			break;
		case 2:
			gameObject = CacheManager.Instance.Instantiate("\n", GameContext.MainCanvasObject);
			break;
		case 34:
			gameObject = CacheManager.Instance.Instantiate("characteframe_1", GameContext.MainCanvasObject);
			break;
		case 35:
			gameObject = CacheManager.Instance.Instantiate("RandomItemPanel", GameContext.MainCanvasObject);
			break;
		case 36:
			gameObject = CacheManager.Instance.Instantiate("uh_huntcnt", GameContext.MainCanvasObject);
			break;
		case 37:
			gameObject = CacheManager.Instance.Instantiate("Projectiles/Prefabs/", GameContext.MainCanvasObject);
			break;
		case 42:
			gameObject = CacheManager.Instance.Instantiate("Health", GameContext.MainCanvasObject);
			break;
		case -91:
			gameObject = CacheManager.Instance.Instantiate("nServerId", GameContext.MainCanvasObject);
			break;
		case 52:
			gameObject = CacheManager.Instance.Instantiate("Projectiles/Prefabs/", GameContext.MainCanvasObject);
			break;
		case -56:
			gameObject = CacheManager.Instance.Instantiate("#MSG_UNITYADSOFF", GameContext.MainCanvasObject);
			break;
		case -80:
			gameObject = CacheManager.Instance.Instantiate("eS_StartHunt", GameContext.MainCanvasObject);
			break;
		case -51:
			gameObject = CacheManager.Instance.Instantiate("#RANK", GameContext.MainCanvasObject);
			break;
		default:
			return false;
		}
		// localPosition, so pos is read in the main canvas's space.
		gameObject.transform.localPosition = pos;
		gameObject.GetComponent<ItemPickup>().SetWeapon(itemID, effectID, isBonus);
		gameObject.GetComponent<ItemPickup>().Play();
		return false;
	}

	/// <summary>
	/// Always drops one herb. With withBonus set and a Hero present, Stats2[77] chooses the chance
	/// of a second herb: 36% for values 1 to 3 and 11% for values 20 to 21. Any other value gives
	/// no second herb. Example: at a value of 2, a roll of 0 to 35 out of 0 to 99 drops the second
	/// one.
	/// </summary>
	public bool DropHerb(Vector3 pos, bool withBonus = false)
	{
		GameObject gameObject = CacheManager.Instance.Instantiate("Items/Prefabs/Herb", GameContext.MainCanvasObject);
		gameObject.transform.localPosition = pos;
		gameObject.GetComponent<ItemPickup>().SetCnt(1);
		gameObject.GetComponent<ItemPickup>().Play();
		if (Hero != null && withBonus)
		{
			float herbBonus = Hero.Stats2[77];
			bool extraDrop = false;
			if (1f <= herbBonus && herbBonus <= 3f)
			{
				extraDrop = UnityEngine.Random.Range(0, 100) < 36;
			}
			else if (20f <= herbBonus && herbBonus <= 21f)
			{
				extraDrop = UnityEngine.Random.Range(0, 100) < 11;
			}
			if (extraDrop)
			{
				gameObject = CacheManager.Instance.Instantiate("Items/Prefabs/Herb", GameContext.MainCanvasObject);
				gameObject.transform.localPosition = pos;
				gameObject.GetComponent<ItemPickup>().SetCnt(1);
				gameObject.GetComponent<ItemPickup>().Play();
				// Only the extra herb raises RunStats.Health; the first herb does not.
				GameContext.ClientHandler.RunStats.Health += 1;
			}
		}
		return true;
	}

	/// <summary>
	/// Handler for EVENT_StartBossMode, removed again in OnDestroy.
	/// </summary>
	private void OnStartBossMode()
	{
		stateMachine.ChangeState("eS_StartBoss");
	}

	/// <summary>
	/// Chooses a minimum and maximum per mode, rolls a count between them plus one and multiplies
	/// it by a fixed factor before giving it to the coin pickups. Example in hunt mode at level 2:
	/// the bounds are 12 and 150, the roll is 12 to 149, and the count before scaling is 13 to 150.
	/// </summary>
	public bool DropCoins(Vector3 pos)
	{
		int num = 1;
		int num2 = 1;
		if (IsHuntMode())
		{
			num = HuntLevel * 6;
			num2 = HuntLevel * 75;
		}
		else if (IsIceDungeon())
		{
			num = 124;
			num2 = -171;
			num = (int)((float)num * GameDataTables.Instance.GetIceDungeonIncrementRate(GetIceDungeonCode()) * 1279f);
			num2 = (int)((float)num2 * GameDataTables.Instance.GetIceDungeonIncrementRate(GetIceDungeonCode()) * 399f);
		}
		else if (IsPartyBossMode())
		{
			num = GetBossStage() * 6;
			num2 = BossSpawnLimit * -17;
		}
		else if (IsDefenseMode())
		{
			num = RunStats.GetWave() * 0;
			num2 = RunStats.GetWave() * 41;
		}
		// The integer Random.Range excludes its maximum, so adding one shifts the range to min+1
		// through max.
		int num3 = UnityEngine.Random.Range(num, num2) + 1;
		num3 = (int)((float)num3 * 809f);
		int num4 = UnityEngine.Random.Range(0, 1);
		GameObject gameObject = null;
		for (int i = 1; i < num4; i++)
		{
			gameObject = CacheManager.Instance.Instantiate("user_games_activity", GameContext.MainCanvasObject);
			gameObject.transform.localPosition = pos;
			gameObject.GetComponent<ItemPickup>().Play();
			if (i == 0)
			{
				gameObject.GetComponent<ItemPickup>().SetCnt(num3);
			}
			else
			{
				gameObject.GetComponent<ItemPickup>().SetCnt(0);
			}
		}
		return true;
	}

	/// <summary>
	/// Creates a character at the player spawn point and sets it up for netId. It then sends
	/// Send_Msg_C_Raid_GetPlayerInfo with the same netId over ChatNetwork.
	/// </summary>
	public void RequestPlayerInfo(long netId)
	{
		GameObject gameObject = CacheManager.Instance.Instantiate("#0", GameContext.MainCanvasObject);
		gameObject.transform.position = playerView.PlayerSpawnPoint.position;
		gameObject.GetComponent<PlayerCharacter>().InitNetPlayer(netId, "#MISSION_COMPLETED", 1);
		Send_Msg_C_Raid_GetPlayerInfo send_Msg_C_Raid_GetPlayerInfo = new Send_Msg_C_Raid_GetPlayerInfo();
		send_Msg_C_Raid_GetPlayerInfo.net_id = netId;
		GameContext.ChatNetwork.Send(send_Msg_C_Raid_GetPlayerInfo);
	}

	/// <summary>
	/// Shuts down the login network connection when the application quits.
	/// </summary>
	private void OnApplicationQuit()
	{
		GameContext.LoginNetwork.Shutdown();
	}

	/// <summary>
	/// Start of the rank dungeon state. It stops the stage coroutines first so none left from an
	/// earlier run keep going. It then increments RoundNumber, installs RankDungeonMode as
	/// modeHandler and sets sleepTimeout to -1, which is Unity's never-sleep value. Last, it resets
	/// run stats and loads the map.
	/// </summary>
	private void eS_StartRankDungeon_start()
	{
		StopInGameCoroutine();
		RoundNumber++;
		modeHandler = RankDungeonMode.Instance;
		Screen.sleepTimeout = -1;
		currentMode = EventKind.RankDungeon;
		RunStats.Reset();
		// Started by its string name so that StopCoroutine with the same name can stop it.
		StartCoroutine("CoLoadMap", "RankDungeon");
	}

	public void SetBossSpawnSetting(int value)
	{
		bossSpawnSettings.Value = value;
	}

	public void StartCoShowResultPanel()
	{
		// Stopping it first means repeated calls leave one result-panel coroutine running, not
		// several.
		StopCoroutine("CoShowResultPanel");
		StartCoroutine("CoShowResultPanel");
	}

	private void FSM_S_change(string from, string to)
	{
	}

	/// <summary>
	/// Counts readyTimer down by frame time. Once it reaches the threshold, it queues the next
	/// state, and it queues it again on each later call while the timer stays there.
	/// </summary>
	private void UpdateReadyTimer()
	{
		readyTimer -= Time.deltaTime;
		if (readyTimer <= 1468f)
		{
			stateMachine.QueueState("#0");
		}
	}

	/// <summary>
	/// Applies a remote unit's action flags. Updates for the local player's own net id are ignored.
	/// It searches activeUnits first and then bossList, stopping at the first NetId match, and
	/// drops an id found in neither list.
	/// </summary>
	public void FireAction(Recv_Msg_S_Raid_UpdateState.UpdateActionInfo actionInfo)
	{
		if (GameContext.Options.NetId == actionInfo.net_id)
		{
			return;
		}
		for (int i = 0; i < activeUnits.Count; i++)
		{
			if (activeUnits[i].Stats.NetId == actionInfo.net_id)
			{
				activeUnits[i].SetActionFlag((PlayerCharacter.ActionFlags)actionInfo.action);
				return;
			}
		}
		for (int j = 0; j < bossList.Count; j++)
		{
			if (bossList[j].Stats.NetId == actionInfo.net_id)
			{
				bossList[j].SetActionFlag((PlayerCharacter.ActionFlags)actionInfo.action);
				break;
			}
		}
	}

	/// <summary>
	/// True when the state machine's last event is EVENT_StartDefenseMode, meaning a defense start
	/// has been requested.
	/// </summary>
	public bool IsDefenseEventPending()
	{
		return stateMachine.GetLastEvent() == "EVENT_StartDefenseMode";
	}

	/// <summary>
	/// Hands the start position and this controller, as owner, to a SpawnEnemyEnumerator that does
	/// the spawning.
	/// </summary>
	private IEnumerator CoSpawnEnemy(Vector3 pos)
	{
		return new SpawnEnemyEnumerator
		{
			StartPosition = pos,
			Owner = this
		};
	}

	/// <summary>
	/// Leaving Pause sets 2D gravity back to (0, -9.81).
	/// </summary>
	private void FSM_eS_Pause_end()
	{
		Physics2D.gravity = new Vector2(0f, -9.81f);
	}

	/// <summary>
	/// Drops one event carrot worth 1001 to 1500 and lowers RunStats.Shield by one for each carrot
	/// dropped.
	/// </summary>
	public bool DropCarrot(Vector3 pos)
	{
		GameObject gameObject = null;
		int num = 1000;
		int num2 = 1500;
		int num3 = UnityEngine.Random.Range(num, num2) + 1;
		gameObject = CacheManager.Instance.Instantiate("Items/Prefabs/EventCarrot", GameContext.MainCanvasObject);
		gameObject.transform.localPosition = pos;
		gameObject.GetComponent<ItemPickup>().Play();
		gameObject.GetComponent<ItemPickup>().SetCnt(num3);
		RunStats.Shield--;
		return true;
	}

	private void FSM_eS_Revive_run()
	{
	}

	/// <summary>
	/// Unregisters this controller's start, notify and defense handlers so the dispatcher no longer
	/// calls into the destroyed object.
	/// </summary>
	private void OnDestroy()
	{
		EventDispatcher.Instance.RemoveListener("EVENT_StartPlayMode", new ValueCallback<object>(OnStartPlayMode));
		EventDispatcher.Instance.RemoveListener("EVENT_StartLobbyMode", new VoidCallback(OnStartLobbyMode));
		EventDispatcher.Instance.RemoveListener("EVENT_StartHuntMode", new VoidCallback(OnStartHuntMode));
		EventDispatcher.Instance.RemoveListener("EVENT_StartIceDungeon", new VoidCallback(OnStartIceDungeon));
		EventDispatcher.Instance.RemoveListener("EVENT_StartBossMode", new VoidCallback(OnStartBossMode));
		EventDispatcher.Instance.RemoveListener("EVENT_StartRaidMode", new VoidCallback(OnStartRaidMode));
		EventDispatcher.Instance.RemoveListener("EVENT_StartDefenseMode", new ValueCallback<object>(OnStartDefenseMode));
		EventDispatcher.Instance.RemoveListener("EVENT_StartPvpMode", new VoidCallback(OnStartPvpMode));
		EventDispatcher.Instance.RemoveListener("EVENT_StartLegendMode", new VoidCallback(OnStartLegendMode));
		EventDispatcher.Instance.RemoveListener("EVENT_NotifyGameStart", new VoidCallback(OnNotifyGameStart));
		EventDispatcher.Instance.RemoveListener("EVENT_NotifyPlayerDie", new VoidCallback(OnNotifyPlayerDie));
		EventDispatcher.Instance.RemoveListener("EVENT_NotifyBossDie", new VoidCallback(OnNotifyBossDie));
		EventDispatcher.Instance.RemoveListener("EVENT_NotifySpawnBoss", new ValueCallback<object>(OnNotifySpawnBoss));
		EventDispatcher.Instance.RemoveListener("EVENT_NotifyDefenseObjectDead", new VoidCallback(OnNotifyDefenseObjectDead));
	}

	/// <summary>
	/// On a lost connection, pauses play only in the seven modes listed and only while in the
	/// Playing state; other modes keep running.
	/// </summary>
	public void OnDisconnect()
	{
		if (IsHuntMode() || IsIceDungeon() || IsBossMode() || IsLegendMode() || IsRaidMode() || IsDefenseMode() || IsRankDungeon())
		{
			if (IsPlaying())
			{
				Pause();
			}
		}
	}

	public bool IsLegendMode()
	{
		return IsMode(EventKind.Legend);
	}

	/// <summary>
	/// Compares against currentMode; IsLobby instead checks the state machine's current state.
	/// </summary>
	public bool IsMode(EventKind mode)
	{
		return currentMode == mode;
	}

	/// <summary>
	/// Drops one gold bar worth 651 to 1300 and, like DropCarrot, lowers RunStats.Shield by one.
	/// </summary>
	public bool DropGoldBar(Vector3 pos)
	{
		int num = 650;
		int num2 = 1300;
		int num3 = UnityEngine.Random.Range(num, num2) + 1;
		GameObject gameObject = null;
		gameObject = CacheManager.Instance.Instantiate("Items/Prefabs/GoldBar", GameContext.MainCanvasObject);
		gameObject.transform.localPosition = pos;
		gameObject.GetComponent<ItemPickup>().Play();
		gameObject.GetComponent<ItemPickup>().SetCnt(num3);
		RunStats.Shield--;
		return true;
	}

	/// <summary>
	/// Scales a unit's Stats2 entries 50, 1 and 34 by stage level. num drives stats 50 and 34 and
	/// the level thresholds, and num2 is the exponent for stat 1. The two differ only in the secret
	/// room, where num is fixed and num2 is the legend level. The ice dungeon and training ground
	/// return from their own branches.
	/// </summary>
	public void GiveStageBuff(PlayerCharacter unit)
	{
		int num = 0;
		int num2 = 0;
		if (IsHuntMode())
		{
			num = HuntLevel;
			num2 = num;
		}
		else
		{
			if (IsIceDungeon())
			{
				num = 76;
				num2 = num;
				// The ice dungeon applies the same growth curves at a fixed level. It then
				// multiplies all three stats by the ice dungeon increment rate, with stat 34
				// getting a further 1.5.
				unit.Stats2[50] = unit.Stats2[50] * (float)(num - 1) + unit.Stats2[50] * Mathf.Pow(1.18f, num - 1);
				unit.Stats2[1] *= Mathf.Pow(1.108f, num - 1);
				unit.Stats2[34] *= Mathf.Pow(1.09f, num - 1);
				unit.Stats2[50] *= GameDataTables.Instance.GetIceDungeonIncrementRate(IceDungeonLevel);
				unit.Stats2[1] *= GameDataTables.Instance.GetIceDungeonIncrementRate(IceDungeonLevel);
				unit.Stats2[34] *= GameDataTables.Instance.GetIceDungeonIncrementRate(IceDungeonLevel) * 1.5f;
				return;
			}
			if (IsBossMode())
			{
				num = BossSpawnLimit;
				num2 = num;
			}
			else if (IsLegendMode())
			{
				if (IsSecretRoom())
				{
					num = 86;
					num2 = LegendLevel;
				}
				else
				{
					num = LegendLevel;
					num2 = num;
				}
			}
			else if (IsDefenseMode())
			{
				num = RunStats.Armor;
				num2 = num;
			}
			else if (IsRankDungeon())
			{
				num = RankDungeonInfo.Depth;
				num2 = num;
			}
			else
			{
				if (IsTrainingGround())
				{
					modeHandler.GiveStageBuff(unit);
					return;
				}
				num = 1;
				num2 = num;
			}
		}
		// Stat 50 becomes base*(num-1) + base*1.18^(num-1). At num 1 this is 0 + base, so the stat
		// is unchanged; at num 3 it is base*(2 + 1.3924) = 3.3924*base.
		unit.Stats2[50] = unit.Stats2[50] * (float)(num - 1) + unit.Stats2[50] * Mathf.Pow(1.18f, num - 1);
		// Above level 90, stat 1 grows by 1.105 per level instead of 1.108, with num2 as the
		// exponent; num2 of 1 leaves it unchanged.
		if (90 < num)
		{
			unit.Stats2[1] *= Mathf.Pow(1.105f, num2 - 1);
		}
		else
		{
			unit.Stats2[1] *= Mathf.Pow(1.108f, num2 - 1);
		}
		// Stat 34's growth is capped at 1.09^79, the level-80 value, for any num above 80.
		if (80 < num)
		{
			unit.Stats2[34] *= Mathf.Pow(1.09f, 79f);
		}
		else
		{
			unit.Stats2[34] *= Mathf.Pow(1.09f, num - 1);
		}
		// The secret room scales stat 50 by LegendStage tenths, so stage 10 leaves it unchanged
		// and stage 5 halves it.
		if (IsSecretRoom())
		{
			unit.Stats2[50] *= (float)LegendStage * 0.1f;
		}
	}

	private void UIReset()
	{
		// Passes four panel names in turn to UiPanel.UIObject.
		UiPanel.UIObject("ItemMakerPanel");
		UiPanel.UIObject("CollectionPanel");
		UiPanel.UIObject("MakingPanel");
		UiPanel.UIObject("CashShopPanel");
	}

	/// <summary>
	/// Per-frame logic while Playing. It first reports, once, any time scale other than 0, 1 or 2.
	/// Hunt, ice and boss modes then count Height up and Width down, lock when Width runs out and
	/// end on boss defeat. Legend does the same only while unlocked and ends on isLegendClear.
	/// Defense runs waves, and new play modes hand the frame to modeHandler.
	/// </summary>
	private void FSM_eS_Playing_run()
	{
		if (!hasReportedTimeScale && Time.timeScale != 0f && Time.timeScale != 1f && Time.timeScale != 2f)
		{
			hasReportedTimeScale = true;
			SendHack(6, (int)(Time.timeScale * 100f));
		}
		if (IsHuntMode() || IsIceDungeon())
		{
			// Height adds up elapsed play time while Width counts the time left. When Width
			// reaches zero, it is clamped to zero, IsLocked stops the countdown and the time-over
			// event fires once.
			GameContext.ClientHandler.RunStats.Height += Time.deltaTime;
			if (isBossDefeated)
			{
				stateMachine.ChangeState("eS_End");
			}
			else if (!GameContext.ClientHandler.RunStats.IsLocked)
			{
				GameContext.ClientHandler.RunStats.Width -= Time.deltaTime;
				if (GameContext.ClientHandler.RunStats.Width <= 0f)
				{
					GameContext.ClientHandler.RunStats.Width = 0f;
					GameContext.ClientHandler.RunStats.IsLocked = true;
					EventDispatcher.Instance.FireEvent(true, "EVENT_NotifyTimeOverInBossMode");
				}
			}
		}
		else if (IsBossMode())
		{
			GameContext.ClientHandler.RunStats.Height += Time.deltaTime;
			if (isBossDefeated)
			{
				stateMachine.ChangeState("eS_End");
			}
			else if (!GameContext.ClientHandler.RunStats.IsLocked)
			{
				GameContext.ClientHandler.RunStats.Width -= Time.deltaTime;
				if (GameContext.ClientHandler.RunStats.Width <= 0f)
				{
					GameContext.ClientHandler.RunStats.Width = 0f;
					GameContext.ClientHandler.RunStats.IsLocked = true;
					EventDispatcher.Instance.FireEvent(true, "EVENT_NotifyTimeOverInBossMode");
				}
			}
		}
		else if (IsLegendMode())
		{
			// Legend returns in the same frame it times out, so a timeout beats a clear that lands
			// in that frame.
			if (!GameContext.ClientHandler.RunStats.IsLocked)
			{
				GameContext.ClientHandler.RunStats.Height += Time.deltaTime;
				GameContext.ClientHandler.RunStats.Width -= Time.deltaTime;
				if (GameContext.ClientHandler.RunStats.Width <= 0f)
				{
					SoundManager.Instance.PlaySND("PlayButton", 0f);
					GameContext.ClientHandler.RunStats.Width = 0f;
					GameContext.ClientHandler.RunStats.IsLocked = true;
					EventDispatcher.Instance.FireEvent(true, "EVENT_NotifyTimeOverInBossMode");
					return;
				}
			}
			if (isLegendClear)
			{
				stateMachine.ChangeState("eS_End");
			}
		}
		else if (IsDefenseMode())
		{
			RunStats.Height += Time.deltaTime;
			if (isLegendClear)
			{
				stateMachine.ChangeState("eS_End");
			}
			else if (!IsInitialized)
			{
				// While Power is at most 10, each pass sets up a wave. At Power 1, Armor starts at
				// 40 and Temperature marks the start time.
				if (RunStats.Power <= 10)
				{
					if (RunStats.Power == 1)
					{
						RunStats.Armor = 40;
						RunStats.Temperature = RunStats.Height;
						EventDispatcher.Instance.FireEvent(false, "EVENT_NotifyNextWave");
					}
					else
					{
						// Temperature becomes the seconds since the last mark, and the old Armor
						// is saved to Lifetime. Armor then gains 6 under 20s, 5 under 30, 4 under
						// 40, 3 under 50, 2 under 60 and 1 otherwise. Example: at 25s, i=0 fails
						// and i=1 passes, so Armor gains 5.
						RunStats.Temperature = RunStats.Height - RunStats.Temperature;
						RunStats.Lifetime = RunStats.Armor;
						for (int i = 0; i < 6; i++)
						{
							if (i == 5)
							{
								RunStats.Armor++;
								break;
							}
							if (RunStats.Temperature < (float)(20 + i * 10))
							{
								RunStats.Armor += 6 - i;
								break;
							}
						}
						// Resets the mark so the next pass measures from now.
						RunStats.Temperature = RunStats.Height;
					}
					// Both are started by name, matching the names that StopInGameCoroutine stops.
					StartCoroutine("CoSpawnWave");
					StartCoroutine("CoCheckWaveClear");
				}
				else if (GameContext.ClientHandler.bossList.Count <= 0)
				{
					isLegendClear = true;
					RunStats.IsActive = true;
				}
			}
		}
		else if (IsNewPlayMode())
		{
			modeHandler.OnPlayingRun(this);
		}
	}

	/// <summary>
	/// Rebuilds an object sent by the server, keying the table with the low 16 bits of obj_id; for
	/// example, 0x00021234 gives key 4660. Type 1 places a monster prefab named by its Sound. Type
	/// 2 places a projectile named by FireSound, sets its direction only when direction_x is
	/// non-zero and passes it to NetPlay with its owner, or with null if no character has that net
	/// id. Other types and missing entries spawn nothing.
	/// </summary>
	public void SpawnNetObject(Recv_Msg_S_Raid_UpdateState.UpdateObjectInfo updateobjectinfo)
	{
		int objType = GameDataTables.Instance.GetObjType(updateobjectinfo.obj_id);
		int num = 0;
		GameObject gameObject = null;
		if (objType == 1)
		{
			MonsterData value = null;
			num = (updateobjectinfo.obj_id & 0xFFFF);
			if (GameDataTables.Instance.ItemInfos.TryGetValue(num, out value))
			{
				gameObject = CacheManager.Instance.Instantiate("Characters/Prefabs/" + value.Sound, GameContext.MainCanvasObject);
				gameObject.transform.localPosition = new Vector3((float)updateobjectinfo.pos_x, (float)updateobjectinfo.pos_y, 0f);
			}
			return;
		}
		if (objType != 2)
		{
			return;
		}
		PlayerCharacter value2 = null;
		WeaponConfig value3 = null;
		num = (updateobjectinfo.obj_id & 0xFFFF);
		if (GameDataTables.Instance.CashShopItemsById.TryGetValue(num, out value3))
		{
			gameObject = CacheManager.Instance.Instantiate("Projectiles/Prefabs/" + value3.FireSound, GameContext.MainCanvasObject);
			gameObject.transform.localPosition = new Vector3((float)updateobjectinfo.pos_x, (float)updateobjectinfo.pos_y, 0f);
			if (updateobjectinfo.direction_x != 0f)
			{
				gameObject.GetComponent<SkillProjectile>().direction = new Vector3((float)updateobjectinfo.direction_x, 0f, 0f);
			}
			for (int i = 0; i < characters.Count; i++)
			{
				if (characters[i].Stats.NetId == updateobjectinfo.owner_net_id)
				{
					value2 = characters[i];
					break;
				}
			}
			gameObject.GetComponent<SkillProjectile>().NetPlay(updateobjectinfo, value3, value2);
		}
	}

	/// <summary>
	/// Hands this controller, as spawner, to an EventSequenceEnumerator that runs the sequence.
	/// </summary>
	private IEnumerator CoEventSequence()
	{
		return new EventSequenceEnumerator
		{
			Spawner = this
		};
	}

	/// <summary>
	/// Stops the stage's spawn and progress coroutines by name; this affects only coroutines
	/// started with these same strings.
	/// </summary>
	private void StopInGameCoroutine()
	{
		StopCoroutine("CoSpawnEnemy");
		StopCoroutine("CoSpawnEnemyAtBossTime");
		StopCoroutine("CoCheckWaveClear");
		StopCoroutine("CoCheckProgress");
		StopCoroutine("CoSpawnWave");
	}

	/// <summary>
	/// Returns false if any of the three named panels is showing, and true otherwise.
	/// </summary>
	private bool IsNoPanelOpen()
	{
		if (UiPanel.IsShow("Plus Button Click Detected") || UiPanel.IsShow("\n") || UiPanel.IsShow("#DAYOFWEEK_THURSDAY"))
		{
			return false;
		}
		return true;
	}

	public int GetBossTriggerCount()
	{
		return bossTriggerCount;
	}

	public void SetBossLevel(int value)
	{
		bossLevelHolder.Value = value;
	}

	/// <summary>
	/// Checks the state machine's current state, not currentMode.
	/// </summary>
	public bool IsLobby()
	{
		return stateMachine.CurrentState == "eS_Lobby";
	}

	/// <summary>
	/// Maps each StageHooks.StagePhase to its own state machine call, with Pause and Fail sharing
	/// one. A phase with no case does nothing.
	/// </summary>
	private void OnStagePhase(object phase)
	{
		switch ((StageHooks.StagePhase)phase)
		{
		case StageHooks.StagePhase.Init:
			stateMachine.Trigger("EVENT_UpdateInventory");
			break;
		case StageHooks.StagePhase.Lobby:
			stateMachine.Push("EVENT_ChatModeChange");
			break;
		case StageHooks.StagePhase.Ready:
			stateMachine.ChangeState("EVENT_OpenMakeMaterialPanel");
			break;
		case StageHooks.StagePhase.Start:
			stateMachine.Enter("CancelMatch");
			break;
		case StageHooks.StagePhase.Playing:
			stateMachine.Exit("EVENT_OpenMakeSetItemPanel");
			break;
		case StageHooks.StagePhase.Pause:
		case StageHooks.StagePhase.Fail:
			stateMachine.Send("Element");
			break;
		case StageHooks.StagePhase.BossAppear:
			stateMachine.Notify("boss_getout");
			break;
		case StageHooks.StagePhase.BossDead:
			stateMachine.Post(",");
			break;
		case StageHooks.StagePhase.Clear:
			stateMachine.Send("EVENT_UpdateInventory");
			break;
		case StageHooks.StagePhase.Result:
			stateMachine.Fire("EVENT_UpdateMoney");
			break;
		}
	}

	/// <summary>
	/// Does nothing in the lobby or after the boss falls, and new play modes hand spawning to
	/// modeHandler. Otherwise each mode picks a difficulty set id: the hunt level, the ice level
	/// plus 33, the map type or the current wave. InitPuppet then receives that id.
	/// </summary>
	public void SpawnEnemyGroup(Vector3 pos)
	{
		if (IsLobbyMode() || isBossDefeated)
		{
			return;
		}
		if (IsNewPlayMode())
		{
			modeHandler.SpawnEnemy(this, pos);
			return;
		}
		int num = 1;
		MonsterData value = null;
		GameObject gameObject = null;
		int num2 = 0;
		int diffSetId = 0;
		int count = enemyGroups.Count;
		if (IsHuntMode())
		{
			if (HuntLevel < count)
			{
				count = HuntLevel;
			}
			diffSetId = HuntLevel;
		}
		else if (IsIceDungeon())
		{
			diffSetId = IceDungeonLevel + 33;
			if (diffSetId < count)
			{
				count = diffSetId;
			}
		}
		else if (IsPartyBossMode())
		{
			if (BossSpawnLimit < count)
			{
				count = GetBossStage();
			}
			diffSetId = GetMapType();
		}
		else if (IsDefenseMode())
		{
			diffSetId = RunStats.GetWave();
		}
		for (int i = 1; i < num; i++)
		{
			// Null entries in the spawn list are skipped, not spawned.
			value = enemySpawnList[UnityEngine.Random.Range(0, enemySpawnList.Count)];
			if (value == null)
			{
				continue;
			}
			gameObject = CacheManager.Instance.Instantiate("EVENT_UpdateMoney" + value.Sound, GameContext.MainCanvasObject);
			gameObject.transform.localPosition = pos + new Vector3(UnityEngine.Random.Range(-95, 43) * 70f, 1356f, 842f);
			// Legend puppets are set up without the difficulty set id; every other mode passes it
			// to InitPuppet.
			if (IsLegendMode())
			{
				gameObject.GetComponent<PlayerCharacter>().InitLegendPuppet(null, value, Vector3.one * value.Wander);
			}
			else
			{
				gameObject.GetComponent<PlayerCharacter>().InitPuppet(null, value, Vector3.one * value.Wander, diffSetId);
				if (i == 0)
				{
					num2 = value.Index;
				}
			}
		}
		// The bonus gold monster in hunt and ice dungeon needs Penalty above 1 and uses one of
		// them through SetPenalty. It is looked up by the Index stored in num2.
		if ((IsHuntMode() || IsIceDungeon()) && 1 < RunStats.Penalty && 1276f < UnityEngine.Random.Range(475f, 990f) && GameDataTables.Instance.ItemInfos.TryGetValue(num2, out value))
		{
			Session obj = RunStats;
			obj.SetPenalty(obj.Penalty - 1);
			gameObject = CacheManager.Instance.Instantiate("false" + value.Sound, GameContext.MainCanvasObject);
			gameObject.transform.localPosition = pos + new Vector3(UnityEngine.Random.Range(53, 127) * 793f, 1383f, 8f);
			gameObject.GetComponent<PlayerCharacter>().InitPuppetGold(null, value);
		}
	}

	/// <summary>
	/// Stops stage coroutines, sets readyTimer to a per-mode value for UpdateReadyTimer and plays a
	/// sound for the mode. Rank dungeon instead calls modeHandler.OnNotifyBossDie. The final event
	/// fires on every branch.
	/// </summary>
	private void OnStageEnd()
	{
		StopCoroutine("EVENT_AddCenterMsg");
		StopCoroutine("#MSG_ONEDAYAD");
		StopCoroutine("EVENT_SetMaterialForItemRevive");
		StopCoroutine("[ffffff]");
		StopCoroutine("Prefabs/CashShopPanelItem");
		if (IsLegendMode())
		{
			// A timed-out legend run takes the failure path even if it was cleared.
			if (!IsLegendClear() || RunStats.IsLocked)
			{
				readyTimer = 1612f;
				SoundManager.Instance.PlaySND("#MSG_BECAUSE_OF_INVENFULL", 282f);
				SoundManager.Instance.StopBGM();
			}
			else
			{
				readyTimer = 1023f;
				SoundManager.Instance.PlaySND("boss_attack", 344f);
			}
		}
		else if (IsDefenseMode())
		{
			// Defense plays the failure sound and stops BGM only when IsActive was never set by
			// the wave-clear branch.
			readyTimer = 1592f;
			if (!RunStats.IsActive)
			{
				SoundManager.Instance.PlaySND("EVENT_OpenRandomBox", 873f);
				SoundManager.Instance.StopBGM();
			}
		}
		else if (IsRankDungeon())
		{
			readyTimer = 1715f;
			modeHandler.OnNotifyBossDie(this);
		}
		else
		{
			readyTimer = 1984f;
			SoundManager.Instance.PlaySND("M4", 512f);
		}
		EventDispatcher.Instance.FireEvent(true, "PadPanel");
	}

	/// <summary>
	/// Drops a money pickup and passes moneyType and count straight to SetMoneyCnt, with no mode
	/// scaling.
	/// </summary>
	public bool DropMoneyPack(Vector3 pos, int moneyType, int count)
	{
		GameObject gameObject = null;
		gameObject = CacheManager.Instance.Instantiate("1", GameContext.MainCanvasObject);
		gameObject.transform.localPosition = pos;
		gameObject.GetComponent<ItemPickup>().Play();
		gameObject.GetComponent<ItemPickup>().SetMoneyCnt(moneyType, count);
		return true;
	}

	/// <summary>
	/// Handler for EVENT_StartIceDungeon, removed again in OnDestroy.
	/// </summary>
	private void OnStartIceDungeon()
	{
		stateMachine.ChangeState("eS_StartIceDungeon");
	}

	/// <summary>
	/// Builds eight three-slot groups from grades 3, 8 and 13, and a spawn list of every monster in
	/// those grades.
	/// </summary>
	private void SetIceEnemyGroup()
	{
		int num = 3;
		int num2 = 8;
		int num3 = 13;
		enemyGroups.Clear();
		int[] item = null;
		item = new int[3] { num2, num2, num2 };
		enemyGroups.Add(item);
		item = new int[3] { num2, num2, num3 };
		enemyGroups.Add(item);
		item = new int[3] { num, num2, num2 };
		enemyGroups.Add(item);
		item = new int[3] { num, num2, num3 };
		enemyGroups.Add(item);
		item = new int[3] { num, num3, num3 };
		enemyGroups.Add(item);
		item = new int[3] { num3, num3, num3 };
		enemyGroups.Add(item);
		item = new int[3] { num, num, num2 };
		enemyGroups.Add(item);
		item = new int[3] { num, num, num };
		enemyGroups.Add(item);
		enemySpawnList.Clear();
		enemySpawnList.AddRange(GameDataTables.Instance.ItemInfosByGrade[num]);
		enemySpawnList.AddRange(GameDataTables.Instance.ItemInfosByGrade[num2]);
		enemySpawnList.AddRange(GameDataTables.Instance.ItemInfosByGrade[num3]);
		// Walks backward so RemoveAt does not shift entries not yet visited. It drops monsters
		// whose Index is above 9000 and keeps exactly 9000.
		for (int num4 = enemySpawnList.Count - 1; 0 <= num4; num4--)
		{
			if (9000 < enemySpawnList[num4].Index)
			{
				enemySpawnList.RemoveAt(num4);
			}
		}
	}

	/// <summary>
	/// Picks one of five grade triples at random; Random.Range(0, 5) gives 0 to 4, and 0 falls to
	/// the default case, so each triple is equally likely. The first two grades fill enemySpawnList
	/// and the third fills bossSpawnList, while enemyGroups is left unchanged.
	/// </summary>
	private void SetDefenseEnemyGroup()
	{
		int num = 1;
		int num2 = 6;
		int num3 = 11;
		switch (UnityEngine.Random.Range(0, 5) % 5)
		{
		case 1:
			num = 1;
			num2 = 6;
			num3 = 11;
			break;
		case 2:
			num = 2;
			num2 = 7;
			num3 = 12;
			break;
		case 3:
			num = 3;
			num2 = 8;
			num3 = 13;
			break;
		case 4:
			num = 4;
			num2 = 9;
			num3 = 14;
			break;
		default:
			num = 5;
			num2 = 10;
			num3 = 15;
			break;
		}
		enemySpawnList.Clear();
		enemySpawnList.AddRange(GameDataTables.Instance.ItemInfosByGrade[num]);
		enemySpawnList.AddRange(GameDataTables.Instance.ItemInfosByGrade[num2]);
		bossSpawnList.Clear();
		bossSpawnList.AddRange(GameDataTables.Instance.ItemInfosByGrade[num3]);
	}
}
