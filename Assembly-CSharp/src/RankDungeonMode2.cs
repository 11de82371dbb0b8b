/*
 * Stage hooks for a rank dungeon mode, kept as a lazily created singleton that the stage
 * controller calls at its phases. Loading the map hides HUD panels, aims the camera and, outside
 * low quality mode, adds an effect that follows the hero. Ready sets up the enemy group and starts
 * the countdown. Play spawns enemies in groups and one of two bosses, adds elapsed time to the run
 * stats, and ends the game once spawning is locked or the wave is done. The result phase zeroes
 * run counters and adds the client's run Range to the options' ShardCount before showing the
 * result panel.
 */
using UnityEngine;

public class RankDungeonMode2 : StageHooks
{
	private static RankDungeonMode2 instance;

	public static RankDungeonMode2 Instance
	{
		get
		{
			// Created on first access; later calls return the same object.
			if (RankDungeonMode2.instance == null)
			{
				RankDungeonMode2.instance = new RankDungeonMode2();
			}
			return RankDungeonMode2.instance;
		}
	}

	public override void SpawnEnemy(global::StageController stage, Vector3 position)
	{
		global::MonsterData value = null;
		int num = 3;
		global::PlayerCharacter component = null;
		// Range(0, 2) excludes its upper bound, so this is 0 or 1, an even chance of left or
		// right; the position argument passed in is always replaced.
		if (UnityEngine.Random.Range(0, 2) == 0)
		{
			position = stage.PlayerView.LeftSpawnPosition;
		}
		else
		{
			position = stage.PlayerView.RightSpawnPosition;
		}
		for (int i = 0; i < num; i++)
		{
			// Picks with replacement, so the same monster can appear more than once in a group;
			// the spawn list must be non-empty.
			value = stage.enemySpawnList[UnityEngine.Random.Range(0, stage.enemySpawnList.Count)];
			if (value != null)
			{
				GameObject gameObject = global::CacheManager.Instance.Instantiate("Characters/Prefabs/" + value.Sound, global::GameContext.MainCanvasObject);
				// Range(-30, 30) yields -30 to 29, so the x offset is -3.0 to 2.9 and the group
				// does not stack on one point.
				gameObject.transform.localPosition = position + new Vector3((float)UnityEngine.Random.Range(-30, 30) * 0.1f, 0f, 0f);
				component = gameObject.GetComponent<global::PlayerCharacter>();
				component.InitRankDungeonPuppet(null, value, UnityEngine.Vector3.one * value.Wander);
			}
		}
	}

	private void AskQuitInGameResult(int result)
	{
		// A result of 1 stops auto play and returns to the lobby; any other value resumes play.
		if (result == 1)
		{
			AutoPlayManager.Instance.Stop(true);
			UiPanel.Hide("PadPanel");
			global::EventDispatcher.Instance.FireEvent(false, "EVENT_StartLobbyMode");
		}
		else
		{
			global::GameContext.ClientHandler.Playing();
		}
	}

	public override void OnLoadMap(global::StageController stage)
	{
		UiPanel.Hide("TopBarPanel");
		UiPanel.Hide("DownMenuPanel");
		UiPanel.Hide("PadPanel");
		global::EventDispatcher.Instance.FireEvent(true, "EVENT_SetCameraTarget", stage.PlayerView.PlayStartPoint.position);
		global::SoundManager.Instance.PlayBGM("BGM_Halloween");
		if (!global::GameContext.Options.LowQuality)
		{
			GameObject gameObject = null;
			gameObject = global::CacheManager.Instance.Instantiate("Maps/Prefabs/Firefly2", global::GameContext.MainCanvasObject);
			gameObject.GetComponent<global::TargetLabelFollower>().TargetObject = stage.Hero.gameObject;
		}
	}

	public override void SpawnBoss(global::StageController stage, Vector3 position)
	{
		global::MonsterData value = null;
		int num = 501;
		global::PlayerCharacter component = null;
		// Range(0, 3) yields 0, 1 or 2, so 502 is chosen one time in three and 501 otherwise.
		if (UnityEngine.Random.Range(0, 3) == 2)
		{
			num = 502;
		}
		// If the chosen id is missing from ItemInfos, no boss is spawned.
		if (global::GameDataTables.Instance.ItemInfos.TryGetValue(num, out value))
		{
			GameObject gameObject = global::CacheManager.Instance.Instantiate("Characters/Prefabs/" + value.Sound, global::GameContext.MainCanvasObject);
			gameObject.transform.localPosition = position;
			component = gameObject.GetComponent<global::PlayerCharacter>();
			component.InitBigBoss(value);
		}
	}

	public override void OnPlayingRun(global::StageController stage)
	{
		// Called per frame while running, so Height sums the seconds spent playing.
		stage.RunStats.Height += Time.deltaTime;
		// Either flag ends the game on the first frame it is set.
		if (stage.IsSpawnLocked || stage.IsWaveDone)
		{
			stage.GameEnd();
		}
	}

	public override void OnReadyStart(global::StageController stage)
	{
		stage.SetRankDungeonEnemyGroup();
		global::EventDispatcher.Instance.FireEvent(false, "EVENT_StartCount");
		global::SoundManager.Instance.PlayBGM("BGM_Halloween");
	}

	public override void OnResultStart(global::StageController stage)
	{
		UiPanel.Hide("PadPanel");
		base.OnResultStart(stage);
		stage.RunStats.Friction = 0f;
		stage.RunStats.Spread = 0f;
		stage.RunStats.Gravity = 0f;
		stage.RunStats.Level = 0;
		stage.RunStats.Durability = 0;
		stage.RunStats.Rank = 0;
		stage.RunStats.Capacity = 0;
		stage.RunStats.Ammo = 0;
		stage.RunStats.Gold = 0;
		stage.RunStats.stacks.Clear();
		stage.RunStats.Stock = 0;
		// Added before the result panel is shown, while the client's run stats are still in place.
		global::GameContext.Options.ShardCount += global::GameContext.ClientHandler.RunStats.Range;
		if (global::GameContext.ClientHandler.RunStats.IsActive)
		{
			// Phase is cleared only when the client's run stats are active.
			stage.RunStats.Phase = 0;
		}
		stage.StartCoShowResultPanel();
	}

	public override void OnEndStart(global::StageController stage)
	{
	}

	public override bool IsBuffImmune(global::StageController stage, global::PlayerCharacter character, int buffId)
	{
		// A character outside the action state is never immune, whatever the buff.
		if (!character.IsActionState)
		{
			return false;
		}
		// Immune when buffId equals any of the pending codes.
		for (int i = 0; i < stage.RankDungeonInfo.PendingCodes.Count; i++)
		{
			if (buffId == stage.RankDungeonInfo.PendingCodes[i])
			{
				return true;
			}
		}
		return false;
	}

	public override void AskQuitInGame()
	{
		MessagePopup.SimpleYesNoMsg("#MSG_QUIT_IN_DEFENSE", new MessagePopup.ChoiceCallback(AskQuitInGameResult));
	}

	public override void OnPauseStart(global::StageController stage)
	{
		UiPanel.Hide("PadPanel");
		global::SoundManager.Instance.StopBGM();
	}

	public override void OnPlayingStart(global::StageController stage)
	{
		UiPanel.Show("PadPanel");
		global::SoundManager.Instance.PlayBGM("BGM_Halloween");
	}

	public override void GameStart(global::StageController stage)
	{
		stage.Playing();
	}

	public RankDungeonMode2()
	{
		// Marks this hook set with the RankDungeon phase.
		phaseState = StagePhase.RankDungeon;
	}
}
