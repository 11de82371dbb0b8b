/*
 * Runs the rank dungeon stage mode through the StageHooks callbacks that a StageController
 * invokes, and is shared through a lazily created singleton. The hooks hide and show UI panels and
 * switch background music. They spawn a boss or enemy groups on a randomly chosen side, giving
 * each spawned character the dungeon's element immunity, and they report buff immunities. A
 * countdown kept in RunStats.Width starts on ready, ticks each frame and locks at zero. The result
 * hook then resets run stats and picks the result phase.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RankDungeonMode : StageHooks
{
	/// <summary>
	/// Created on the first read of Instance and reused after that.
	/// </summary>
	static RankDungeonMode instance;

	/// <summary>
	/// Built on the first result and reused, so later results do not allocate another delegate
	/// around StageController.SortByGrade.
	/// </summary>
	static Comparison<ItemInventory.Item> gradeComparison;

	public static RankDungeonMode Instance
	{
		get
		{
			if (RankDungeonMode.instance == null)
			{
				RankDungeonMode.instance = new RankDungeonMode();
			}
			return RankDungeonMode.instance;
		}
	}

	public RankDungeonMode()
	{
		this.phaseState = StageHooks.StagePhase.RankDungeon;
	}

	public override void OnLoadMap(StageController stage)
	{
		UiPanel.Hide("TopBarPanel");
		UiPanel.Hide("DownMenuPanel");
		UiPanel.Hide("PadPanel");
		EventDispatcher.Instance.FireEvent(true, "EVENT_SetCameraTarget", (object)stage.PlayerView.PlayStartPoint.position);
		SoundManager.Instance.PlayBGM("BGM_Boss");
		// The firefly effect is created only outside low quality mode, and it follows the hero.
		if (!GameContext.Options.LowQuality)
		{
			GameObject gameObject = null;
			gameObject = CacheManager.Instance.Instantiate("Maps/Prefabs/Firefly2", GameContext.MainCanvasObject);
			gameObject.GetComponent<TargetLabelFollower>().TargetObject = stage.Hero.gameObject;
		}
	}

	public override void OnReadyStart(StageController stage)
	{
		stage.SetRankDungeonEnemyGroup();
		// Width works as remaining time in seconds, because OnPlayingRun subtracts deltaTime from
		// it, so 600 allows ten minutes before the run locks.
		GameContext.ClientHandler.RunStats.Width = 600.0f;
		EventDispatcher.Instance.FireEvent(false, "EVENT_StartCount");
		SoundManager.Instance.PlayBGM("BGM_Legend");
	}

	public override void GameStart(StageController stage)
	{
		stage.Playing();
		stage.SpawnRankDungeon();
	}

	public override void OnPlayingStart(StageController stage)
	{
		UiPanel.Show("PadPanel");
		SoundManager.Instance.PlayBGM("BGM_Legend");
	}

	public override void OnPlayingRun(StageController stage)
	{
		// Height adds up elapsed play time while Width counts down.
		stage.RunStats.Height += Time.deltaTime;
		// The end check runs first, so the frame that ends the game does not also tick the
		// countdown.
		if (stage.IsSpawnLocked || stage.IsWaveDone)
		{
			stage.GameEnd();
			return;
		}
		if (!stage.RunStats.IsLocked)
		{
			stage.RunStats.Width -= Time.deltaTime;
			// With Width 0.01 and deltaTime 0.016, Width becomes -0.006 and is clamped to 0.
			// Setting IsLocked then stops any further decrements.
			if (stage.RunStats.Width <= 0f)
			{
				stage.RunStats.Width = 0f;
				stage.RunStats.IsLocked = true;
			}
		}
	}

	public override void OnPauseStart(StageController stage)
	{
		UiPanel.Hide("PadPanel");
		SoundManager.Instance.StopBGM();
	}

	public override void OnEndStart(StageController stage)
	{
	}

	public override void OnResultStart(StageController stage)
	{
		UiPanel.Hide("PadPanel");
		base.OnResultStart(stage);
		stage.RunStats.Friction = 0f;
		stage.RunStats.Spread = 0f;
		stage.RunStats.Gravity = 0f;
		stage.RunStats.Level = 0;
		stage.RunStats.Rank = 0;
		stage.RunStats.Capacity = 0;
		stage.RunStats.Ammo = 0;
		stage.RunStats.Range = 0;
		stage.RunStats.Gold = 0;
		GameContext.Options.CoinCount += GameContext.ClientHandler.RunStats.Durability;
		List<ItemInventory.Item> stackList = stage.RunStats.stacks;
		if (RankDungeonMode.gradeComparison == null)
		{
			RankDungeonMode.gradeComparison = new Comparison<ItemInventory.Item>(StageController.SortByGrade);
		}
		stackList.Sort(RankDungeonMode.gradeComparison);
		// After the grade sort, only the first ten entries are kept.
		if (10 < stage.RunStats.stacks.Count)
		{
			stage.RunStats.stacks.RemoveRange(10, stage.RunStats.stacks.Count - 10);
		}
		stage.RunStats.stacks.Clear();
		stage.RunStats.Stock = 0;
		if (GameContext.ClientHandler.RunStats.IsActive)
		{
			stage.RunStats.Phase = 0;
		}
		// This check comes after the IsActive check, so a locked run gets phase 3 even when it is
		// active.
		if (stage.RunStats.IsLocked)
		{
			stage.RunStats.Phase = 3;
		}
		stage.StartCoShowResultPanel();
	}

	public override void SpawnBoss(StageController stage, Vector3 spawnPosition)
	{
		MonsterData value = null;
		// The integer Range(0, 2) returns 0 or 1, so each side has an equal chance, and the
		// incoming spawnPosition is overwritten.
		if (UnityEngine.Random.Range(0, 2) == 0)
		{
			spawnPosition = stage.PlayerView.LeftSpawnPosition;
		}
		else
		{
			spawnPosition = stage.PlayerView.RightSpawnPosition;
		}
		// A boss spawns only when BossId is found in the table; otherwise nothing is created.
		if (GameDataTables.Instance.ItemInfos.TryGetValue(stage.RankDungeonInfo.BossId, out value))
		{
			GameObject gameObject = CacheManager.Instance.Instantiate("Characters/Prefabs/" + value.Sound, GameContext.MainCanvasObject);
			gameObject.transform.localPosition = spawnPosition;
			PlayerCharacter component = gameObject.GetComponent<PlayerCharacter>();
			component.InitBoss(value);
			this.SetElemImmune(stage, component);
		}
	}

	public override void SpawnEnemy(StageController stage, Vector3 spawnPosition)
	{
		MonsterData monster = null;
		GameObject gameObject = null;
		// Each call tries three spawns, all on the same side.
		int num = 3;
		PlayerCharacter character = null;
		if (UnityEngine.Random.Range(0, 2) == 0)
		{
			spawnPosition = stage.PlayerView.LeftSpawnPosition;
		}
		else
		{
			spawnPosition = stage.PlayerView.RightSpawnPosition;
		}
		for (int i = 0; i < num; i++)
		{
			int index = UnityEngine.Random.Range(0, stage.enemySpawnList.Count);
			monster = stage.enemySpawnList[index];
			// Null list entries are skipped, so a call can spawn fewer than three enemies.
			if (monster != null)
			{
				gameObject = CacheManager.Instance.Instantiate("Characters/Prefabs/" + monster.Sound, GameContext.MainCanvasObject);
				// The integer Range(-30, 30) gives -30 to 29, which scales to an x offset of -3.0
				// to 2.9.
				gameObject.transform.localPosition = spawnPosition + new Vector3(UnityEngine.Random.Range(-30, 30) * 0.1f, 0f, 0f);
				character = gameObject.GetComponent<PlayerCharacter>();
				character.InitRankDungeonPuppet(null, monster, Vector3.one * monster.Wander);
				this.SetElemImmune(stage, character);
			}
		}
	}

	private void SetElemImmune(StageController stage, PlayerCharacter character)
	{
		// Element types 0 to 4 each set one Stats2 slot to 1. Any other value leaves the stats
		// unchanged.
		switch (stage.RankDungeonInfo.ElementType)
		{
		case 0:
			character.Stats2[72] = 1f;
			break;
		case 1:
			character.Stats2[36] = 1f;
			break;
		case 2:
			character.Stats2[37] = 1f;
			break;
		case 3:
			character.Stats2[38] = 1f;
			break;
		case 4:
			character.Stats2[39] = 1f;
			break;
		}
	}

	public override bool IsBuffImmune(StageController stage, PlayerCharacter character, int buffId)
	{
		// Only characters in action state can be immune; any other character gets false for every
		// buff.
		if (!character.IsActionState)
		{
			return false;
		}
		for (int i = 0; i < stage.RankDungeonInfo.ImmuneBuffIds.Count; i++)
		{
			if (buffId == stage.RankDungeonInfo.ImmuneBuffIds[i])
			{
				return true;
			}
		}
		return false;
	}

	public override void AskQuitInGame()
	{
		MessagePopup.SimpleYesNoMsg("#MSG_QUIT_IN_DEFENSE", new MessagePopup.ChoiceCallback(this.AskQuitInGameResult));
	}

	private void AskQuitInGameResult(int result)
	{
		// A result of 1 stops auto play and returns to the lobby. Any other result resumes play.
		if (result == 1)
		{
			AutoPlayManager.Instance.Stop(true);
			UiPanel.Hide("PadPanel");
			EventDispatcher.Instance.FireEvent(false, "EVENT_StartLobbyMode");
		}
		else
		{
			GameContext.ClientHandler.Playing();
		}
	}
}
