/*
 * Runs one stage: answers state-machine queries, starts raid and PvP runs, drops loot and currency
 * pickups, scales damage by stage level, and syncs networked raid objects. Most drops build a
 * pooled prefab under the main canvas, place it, call Play and set its count. Spawned objects are
 * queued in spawnMessage by AddSpawnObject and go out in one batch when SendSpawnObject is called.
 * Mode checks pick which level field (HuntLevel, IceDungeonLevel, BossSpawnLimit, LegendLevel or
 * rank depth) drives drop tables, gold ranges and damage.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MessageDef;

public partial class StageController : MonoBehaviour
{
	public bool IsEnd()
	{
		return this.stateMachine.CurrentState == "eS_End";
	}

	public bool DropBigLuckyBag(Vector3 position)
	{
		int minCount = 2000;
		int maxCount = 3000;
		// Random.Range with ints excludes its maximum, so adding 1 gives a count from 2001 to 3000
		// inclusive.
		int count = UnityEngine.Random.Range(minCount, maxCount) + 1;
		GameObject bag = null;
		bag = CacheManager.Instance.Instantiate("Items/Prefabs/BigLuckyBag", GameContext.MainCanvasObject);
		bag.transform.localPosition = position;
		bag.GetComponent<ItemPickup>().Play();
		bag.GetComponent<ItemPickup>().SetCnt(count);
		// Each big lucky bag dropped decrements RunStats.Shield, the same as the lucky bag and
		// golden egg drops.
		this.RunStats.Shield--;
		return true;
	}

	private void OnNotifyPlayerDie()
	{
		this.isBusy = true;
	}

	private IEnumerator CoShowResultPanel()
	{
		// The routine is a hand-written enumerator and needs Owner set before the coroutine runner
		// first advances it.
		StageController.KeepAliveLoop routine = new StageController.KeepAliveLoop();
		routine.Owner = this;
		return routine;
	}

	public void RemoveCharacter(PlayerCharacter character)
	{
		this.characters.Remove(character);
	}

	private IEnumerator CoGetTownPlayerInfo()
	{
		return this.RequestTownPlayerInfos();
	}

	/// <summary>
	/// Sets up a raid run: stops in-game coroutines, bumps RoundNumber, keeps the screen awake (-1
	/// is never sleep), resets run stats and drop-rate entries, then loads the "Raid" map in a
	/// coroutine. Unlike the PvP start, it also clears the announced flag and isStageCleared.
	/// </summary>
	private void eS_StartRaid_start()
	{
		this.StopInGameCoroutine();
		this.RoundNumber++;
		Screen.sleepTimeout = -1;
		this.currentMode = StageController.EventKind.Raid;
		this.RunStats.Reset();
		BuffManager.DropRate.Entries.Reset();
		GameContext.Options.Announced = false;
		this.isStageCleared = false;
		this.modeHandler = null;
		base.StartCoroutine("CoLoadMap", "Raid");
	}

	public bool IsPlaying()
	{
		return this.stateMachine.CurrentState == "eS_Playing";
	}

	private void CheckTownPlayers()
	{
		// Asks the server for town players on the first call (elapsedTime still 0) or once more
		// than 120 seconds have passed since the last request; in between it respawns from what is
		// already held.
		if (this.elapsedTime == 0f || 120f < Time.time - this.elapsedTime)
		{
			this.elapsedTime = Time.time;
			Send_Msg_C_GetTownPlayers message = new Send_Msg_C_GetTownPlayers();
			GameContext.LoginNetwork.Send(message);
		}
		else
		{
			this.SpawnTownPlayers();
		}
	}

	private void OnNotifyGameStart()
	{
		if (this.modeHandler != null)
		{
			this.modeHandler.GameStart(this);
		}
	}

	public void SpawnTrainingMonster()
	{
		this.SpawnEnemy(this.Hero.transform.localPosition);
	}

	private void OnStartLobbyMode()
	{
		this.stateMachine.ChangeState("eS_Lobby");
	}

	/// <summary>
	/// Stops the spawn and progress coroutines by name so nothing spawns after the stage ends. It
	/// then picks a sound and readyTimer for each mode: legend gets 4s with a laugh only when
	/// cleared and RunStats is unlocked, otherwise game-over music and 2s. Defense always waits 4s.
	/// Rank dungeon hands off to modeHandler.OnEndStart, so modeHandler must be set in that mode.
	/// The game-end event fires last, after readyTimer is set.
	/// </summary>
	private void FSM_eS_End_start()
	{
		base.StopCoroutine("CoSpawnEnemy");
		base.StopCoroutine("CoSpawnEnemyAtBossTime");
		base.StopCoroutine("CoCheckWaveClear");
		base.StopCoroutine("CoCheckProgress");
		base.StopCoroutine("CoSpawnWave");
		if (this.IsLegendMode())
		{
			if (this.IsLegendClear() && !this.RunStats.IsLocked)
			{
				SoundManager.Instance.PlaySND("Laugh", 2f);
				this.readyTimer = 4f;
			}
			else
			{
				SoundManager.Instance.PlaySND("GameOver", 0f);
				SoundManager.Instance.StopBGM();
				this.readyTimer = 2f;
			}
		}
		else if (this.IsDefenseMode())
		{
			if (!this.RunStats.IsActive)
			{
				SoundManager.Instance.PlaySND("GameOver", 0f);
				SoundManager.Instance.StopBGM();
			}
			this.readyTimer = 4f;
		}
		else if (this.IsRankDungeon())
		{
			this.readyTimer = 4f;
			this.modeHandler.OnEndStart(this);
		}
		else
		{
			SoundManager.Instance.PlaySND("Laugh", 2f);
			this.readyTimer = 4f;
		}
		EventDispatcher.Instance.FireEvent(true, "EVENT_NotifyGameEnd");
	}

	/// <summary>
	/// Returns the first living entry in bossList whose role is Boss; puppets and dead bosses are
	/// skipped, and null comes back when none match.
	/// </summary>
	public PlayerCharacter GetBossCharacter()
	{
		for (int i = 0; i < this.bossList.Count; i++)
		{
			if (!this.bossList[i].IsDead && this.bossList[i].Role == PlayerCharacter.CharacterRole.Boss)
			{
				return this.bossList[i];
			}
		}
		return null;
	}

	public bool IsRestart()
	{
		return this.stateMachine.CurrentState == "eS_Restart";
	}

	/// <summary>
	/// Damage is blocked while the wave is done or the controller is busy. Spawn lock blocks it
	/// only in hunt, ice dungeon, boss, rank dungeon and event modes.
	/// </summary>
	public bool IsNoDamage()
	{
		if (this.IsWaveDone)
		{
			return true;
		}
		if (this.IsBusy)
		{
			return true;
		}
		if (this.IsSpawnLocked)
		{
			if (this.IsHuntMode() || this.IsIceDungeon() || this.IsBossMode() || this.IsRankDungeon() || this.IsEventMode())
			{
				return true;
			}
		}
		return false;
	}

	private void QuitGame()
	{
		string message = "#MSG_HACK_CHECK";
		// The callback delegate is built once and kept in a static field, so later calls reuse it.
		if (StageController.quitCallback == null)
		{
			StageController.quitCallback = new MessagePopup.ChoiceCallback(MessagePopup.OnResultQuit);
		}
		MessagePopup.SimpleMsg(message, StageController.quitCallback, true);
	}

	/// <summary>
	/// Scales damage by 1.108^(level-1), or by 1.105^(level-1) above level 90. Level 1 leaves
	/// damage unchanged. Modes without a level keep level 0, giving 1.108^-1, so 100 damage becomes
	/// about 90.25. The ice dungeon uses a fixed level of 76 and multiplies by its table increment
	/// rate, returning before the level-90 check.
	/// </summary>
	public float GiveStageBuffDamage(float damage)
	{
		int level = 0;
		if (this.IsHuntMode())
		{
			level = this.HuntLevel;
		}
		else if (this.IsIceDungeon())
		{
			level = 76;
			float scaled = damage * Mathf.Pow(1.108f, (float)(level - 1));
			return scaled * GameDataTables.Instance.GetIceDungeonIncrementRate(this.IceDungeonLevel);
		}
		else if (this.IsBossMode())
		{
			level = this.BossSpawnLimit;
		}
		else if (this.IsLegendMode())
		{
			level = this.LegendLevel;
		}
		else if (this.IsRankDungeon())
		{
			level = this.RankDungeonInfo.Depth;
		}
		if (90 < level)
		{
			return damage * Mathf.Pow(1.105f, (float)(level - 1));
		}
		return damage * Mathf.Pow(1.108f, (float)(level - 1));
	}

	public void Stay()
	{
		this.stateMachine.ChangeState("eS_Stay");
	}

	/// <summary>
	/// dropType maps to a table level (1–3 stay as is, 4–9 become 20–70 in steps of 10, 17 becomes
	/// 45); any other type drops nothing. The mode chooses the table and the stage level, and every
	/// entry whose Durability is at most the stage level adds its Tier to the candidates. One
	/// candidate is picked at random and passed to DropItemObj. Example: an ice dungeon at level 3
	/// filters with stage level 78.
	/// </summary>
	public bool DropItem(MonsterData monster, int dropType, int tableIndex, Vector3 position, bool option)
	{
		if (monster == null)
		{
			return false;
		}
		int level = 0;
		int stageLevel = 0;
		List<ItemData> items = null;
		this.dropCandidates.Clear();
		switch (dropType)
		{
		case 1:
			level = 1;
			break;
		case 2:
			level = 2;
			break;
		case 3:
			level = 3;
			break;
		case 4:
			level = 20;
			break;
		case 5:
			level = 30;
			break;
		case 6:
			level = 40;
			break;
		case 7:
			level = 50;
			break;
		case 8:
			level = 60;
			break;
		case 9:
			level = 70;
			break;
		case 17:
			level = 45;
			break;
		default:
			return false;
		}
		if (this.IsHuntMode())
		{
			if (!GameDataTables.Instance.EntriesByLevelB[tableIndex].TryGetValue(level, out items))
			{
				return false;
			}
			stageLevel = this.HuntLevel;
		}
		else if (this.IsIceDungeon())
		{
			if (!GameDataTables.Instance.EntriesByLevelE[tableIndex].TryGetValue(level, out items))
			{
				return false;
			}
			stageLevel = this.IceDungeonLevel + 75;
		}
		else if (this.IsBossMode())
		{
			if (!GameDataTables.Instance.BossItemsByLevel[tableIndex].TryGetValue(level, out items))
			{
				return false;
			}
			stageLevel = this.BossSpawnLimit;
		}
		else if (this.IsLegendMode())
		{
			if (this.IsSecretRoom())
			{
				if (!GameDataTables.Instance.EntriesByLevelD[tableIndex].TryGetValue(level, out items))
				{
					return false;
				}
			}
			else if (!GameDataTables.Instance.EntriesByLevelC[tableIndex].TryGetValue(level, out items))
			{
				return false;
			}
			stageLevel = this.LegendLevel;
		}
		// dropCandidates is a reused list, cleared on entry so candidates from an earlier drop
		// don't carry over.
		if (this.dropCandidates.Count == 0)
		{
			for (int i = 0; i < items.Count; i++)
			{
				if (items[i].Durability <= stageLevel)
				{
					this.dropCandidates.Add(items[i].Tier);
				}
			}
			if (this.dropCandidates.Count <= 0)
			{
				return false;
			}
		}
		int itemId = this.dropCandidates[UnityEngine.Random.Range(0, this.dropCandidates.Count)];
		return this.DropItemObj(itemId, tableIndex, position, option);
	}

	/// <summary>
	/// Counts every bossList entry whose role is not Boss, dead ones included.
	/// </summary>
	public int GetPuppetCnt()
	{
		int count = 0;
		for (int i = 0; i < this.bossList.Count; i++)
		{
			if (this.bossList[i].Role != PlayerCharacter.CharacterRole.Boss)
			{
				count++;
			}
		}
		return count;
	}

	private void OnStartRaidMode()
	{
		this.stateMachine.ChangeState("eS_StartRaid");
	}

	private IEnumerator LobbyAfter(float delay)
	{
		StageController.DelayRoutine routine = new StageController.DelayRoutine();
		routine.delaySeconds = delay;
		return routine;
	}

	/// <summary>
	/// IsTrainingGround, like IsSecretRoom, reads the current mode through IsMode.
	/// </summary>
	public bool IsTrainingGround()
	{
		return this.IsMode(StageController.EventKind.TrainingGround);
	}

	/// <summary>
	/// Gold range comes from the mode's level: hunt and boss use level×7 to level×10, and defense
	/// uses RunStats.Armor the same way. The ice dungeon uses 532–760 scaled by the increment rate
	/// and doubled. Example: HuntLevel 10 gives 71–100, then ×1.05 truncated, so 100 becomes 105.
	/// With no matching mode the range is 0–0, which gives gold 1.
	/// </summary>
	public bool DropPumpkinGold(Vector3 position)
	{
		int minGold = 0;
		int maxGold = 0;
		if (this.IsHuntMode())
		{
			minGold = this.HuntLevel * 7;
			maxGold = this.HuntLevel * 10;
		}
		else if (this.IsIceDungeon())
		{
			minGold = 532;
			maxGold = 760;
			minGold = (int)(((float)minGold * GameDataTables.Instance.GetIceDungeonIncrementRate(this.IceDungeonLevel) * 2f));
			maxGold = (int)(((float)maxGold * GameDataTables.Instance.GetIceDungeonIncrementRate(this.IceDungeonLevel) * 2f));
		}
		else if (this.IsBossMode())
		{
			minGold = this.BossSpawnLimit * 7;
			maxGold = this.BossSpawnLimit * 10;
		}
		else if (this.IsDefenseMode())
		{
			minGold = this.RunStats.Armor * 7;
			maxGold = this.RunStats.Armor * 10;
		}
		int gold = UnityEngine.Random.Range(minGold, maxGold) + 1;
		gold = (int)((float)gold * 1.05f);
		// One to three pickups appear; only the first carries the gold, and the rest are set to 0.
		int count = UnityEngine.Random.Range(1, 4);
		GameObject pickup = null;
		for (int i = 0; i < count; i++)
		{
			pickup = CacheManager.Instance.Instantiate("Items/Prefabs/PumpkinGold", GameContext.MainCanvasObject);
			pickup.transform.localPosition = position;
			pickup.GetComponent<ItemPickup>().Play();
			if (i == 0)
			{
				pickup.GetComponent<ItemPickup>().SetCnt(gold);
			}
			else
			{
				pickup.GetComponent<ItemPickup>().SetCnt(0);
			}
		}
		return true;
	}

	public void AskQuitInGame()
	{
		if (this.modeHandler != null)
		{
			this.modeHandler.AskQuitInGame();
		}
	}

	private void FSM_eS_Stay_start()
	{
		this.readyTimer = 1.7f;
	}

	private IEnumerator CoCheckWaveClear()
	{
		return this.DefenseLoop();
	}

	/// <summary>
	/// The round counter lives in playerCounter.Value; the raid and PvP start handlers increment
	/// it.
	/// </summary>
	public int RoundNumber
	{
		get
		{
			return this.playerCounter.Value;
		}
		set
		{
			this.playerCounter.Value = value;
		}
	}

	public bool IsSecretRoom()
	{
		return this.IsMode(StageController.EventKind.Legend) && this.RoomKindProperty == StageController.Difficulty.STEP_SECRETROOM;
	}

	/// <summary>
	/// Queues a spawn record for the raid channel and returns its net id, or 0 when the chat
	/// network is down or the option is disabled. The net id ORs EndTime shifted left 32 bits with
	/// LastSeen, which is incremented before use, so each call uses a fresh counter value. obj_id
	/// packs type into the bits above 16 and index into the low 16: type 2, index 5 gives 131077.
	/// Nothing is sent until SendSpawnObject.
	/// </summary>
	public long AddSpawnObject(int type, int index, Vector3 position, Vector3 direction)
	{
		if (GameContext.ChatNetwork.IsConnected() && GameContext.Options.Enabled)
		{
			MessageDef.Send_Msg_C_Raid_SpawnObject.ObjectInfo info = new MessageDef.Send_Msg_C_Raid_SpawnObject.ObjectInfo();
			long idHigh = GameContext.Options.EndTime << 32;
			PlayerProfile2 profile = GameContext.Options;
			info.net_id = (idHigh | (profile.LastSeen = profile.LastSeen + 1L));
			info.obj_id = (type << 16 | index);
			info.pos_x = position.x;
			info.pos_y = position.y;
			info.direction_x = direction.x;
			info.direction_y = direction.y;
			info.health = 1f;
			this.spawnMessage.spawn_objs.Add(info);
			return info.net_id;
		}
		return 0L;
	}

	public bool BossSpawned
	{
		get
		{
			return this.bossSpawned;
		}
	}

	/// <summary>
	/// Matches the update first against boss net ids, then against projectile sequences; when
	/// neither matches, the object is spawned new. A match is ignored once the stage is cleared. A
	/// zero direction_x keeps the current facing.
	/// </summary>
	public void UpdateNetObject(Recv_Msg_S_Raid_UpdateState.UpdateObjectInfo info)
	{
		for (int i = 0; i < this.bossList.Count; i++)
		{
			if (this.bossList[i].Stats.NetId == info.net_id)
			{
				if (GameContext.ClientHandler.isStageCleared)
				{
					return;
				}
				this.bossList[i].Stats.Position.x = info.pos_x;
				this.bossList[i].Stats.Position.y = info.pos_y;
				this.bossList[i].SetHealth(info.health);
				if (info.direction_x < 0f)
				{
					this.bossList[i].ChangeDirection(PlayerCharacter.FacingDirection.Left, false);
				}
				else if (info.direction_x > 0f)
				{
					this.bossList[i].ChangeDirection(PlayerCharacter.FacingDirection.Right, false);
				}
				return;
			}
		}
		for (int j = 0; j < this.Projectiles.Count; j++)
		{
			if (this.Projectiles[j].NetSync.Sequence == info.net_id)
			{
				if (GameContext.ClientHandler.isStageCleared)
				{
					return;
				}
				this.Projectiles[j].NetSync.Position.x = info.pos_x;
				this.Projectiles[j].NetSync.Position.y = info.pos_y;
				this.Projectiles[j].NetSync.Duration = info.health;
				return;
			}
		}
		this.SpawnNetObject(info);
	}

	/// <summary>
	/// Builds four three-slot groups that escalate from all 6 to all 11, one slot at a time. The
	/// spawn list takes ids 20001 to 20005 from ItemInfos and skips any id not found.
	/// </summary>
	public void SetRankDungeonEnemyGroup()
	{
		int normal = 6;
		int strong = 11;
		this.enemyGroups.Clear();
		int[] group = new int[]
		{
			normal,
			normal,
			normal
		};
		this.enemyGroups.Add(group);
		group = new int[]
		{
			normal,
			normal,
			strong
		};
		this.enemyGroups.Add(group);
		group = new int[]
		{
			normal,
			strong,
			strong
		};
		this.enemyGroups.Add(group);
		group = new int[]
		{
			strong,
			strong,
			strong
		};
		this.enemyGroups.Add(group);
		MonsterData monster = null;
		this.enemySpawnList.Clear();
		for (int i = 1; i < 6; i++)
		{
			if (GameDataTables.Instance.ItemInfos.TryGetValue(20000 + i, out monster))
			{
				this.enemySpawnList.Add(monster);
			}
		}
	}

	public int IceDungeonLevel
	{
		get
		{
			return this.itemCooldowns.Value;
		}
		set
		{
			this.itemCooldowns.Value = value;
		}
	}

	private void OnNotifyDefenseObjectDead()
	{
		this.isLegendClear = true;
	}

	public void SendSpawnObject()
	{
		// The batch is sent only when there is at least one queued object, then cleared so the
		// same records aren't sent twice.
		if (GameContext.ChatNetwork.IsConnected() && GameContext.Options.Enabled && 0 < this.spawnMessage.spawn_objs.Count)
		{
			GameContext.ChatNetwork.Send(this.spawnMessage);
			this.spawnMessage.spawn_objs.Clear();
		}
	}

	private void OnNotifySpawnBoss(object arg)
	{
		this.bossSpawned = true;
	}

	public void OnConnect()
	{
		// Resetting activeEffects clears the counter that TryConnect limits to fewer than 5.
		this.activeEffects = 0;
		GameContext.IsConnected = true;
	}

	public bool DropLuckyBag(Vector3 position)
	{
		GameObject bag = null;
		int minCount = 500;
		int maxCount = 1000;
		int count = UnityEngine.Random.Range(minCount, maxCount) + 1;
		bag = CacheManager.Instance.Instantiate("Items/Prefabs/LuckyBag", GameContext.MainCanvasObject);
		bag.transform.localPosition = position;
		bag.GetComponent<ItemPickup>().Play();
		bag.GetComponent<ItemPickup>().SetCnt(count);
		this.RunStats.Shield--;
		return true;
	}

	public bool DropChristmasEventItem(Vector3 position)
	{
		GameObject pickup = null;
		pickup = CacheManager.Instance.Instantiate("Items/Prefabs/ChristmasEventItem", GameContext.MainCanvasObject);
		pickup.transform.localPosition = position;
		pickup.GetComponent<ItemPickup>().Play();
		pickup.GetComponent<ItemPickup>().SetCnt(0);
		return true;
	}

	/// <summary>
	/// Refuses when already connected, when the login packet is invalid, when activeEffects has
	/// reached 5, or when connecting is blocked. Stopping CoTryConnect before starting it keeps
	/// only one attempt running.
	/// </summary>
	public bool TryConnect()
	{
		if (GameContext.IsConnected)
		{
			return false;
		}
		if (!GameContext.LoginNetwork.IsValidPacket())
		{
			return false;
		}
		if (5 <= this.activeEffects)
		{
			return false;
		}
		if (this.connectBlocked)
		{
			return false;
		}
		base.StopCoroutine("CoTryConnect");
		base.StartCoroutine("CoTryConnect");
		return true;
	}

	/// <summary>
	/// During auto play, the stage counter advances only while RunStats.IsEnabled is false. Legend
	/// and defense modes mark the run as cleared instead of reviving. Outside rank dungeons and
	/// events, the first offer is free and sets IsEnabled, so later offers are paid. Rank dungeon
	/// and event revives are always paid. The game is paused before the panel opens.
	/// </summary>
	public bool AskRevive()
	{
		if (AutoPlayManager.Instance.isRunning)
		{
			if (!this.RunStats.IsEnabled)
			{
				AutoPlayManager.Instance.stage++;
			}
			EventDispatcher.Instance.FireEvent(true, "EVENT_NotifyUpdateAutoState");
		}
		if (this.IsLobbyMode())
		{
			return false;
		}
		if (this.IsLegendMode())
		{
			this.isLegendClear = true;
			return false;
		}
		if (this.IsDefenseMode())
		{
			this.isLegendClear = true;
			return false;
		}
		if (!this.IsPlaying())
		{
			return false;
		}
		GameContext.ClientHandler.Pause();
		if (!this.IsRankDungeon() && !this.IsEventMode())
		{
			if (this.RunStats.IsEnabled)
			{
				UiPanel.Show("RevivePanel", PopupBase.PopupState.Paid, null, null);
			}
			else
			{
				this.RunStats.IsEnabled = true;
				UiPanel.Show("RevivePanel", PopupBase.PopupState.Free, null, null);
			}
		}
		else
		{
			UiPanel.Show("RevivePanel", PopupBase.PopupState.Paid, null, null);
		}
		this.SendPlayInfo();
		return true;
	}

	public StageController.Difficulty RoomKindProperty
	{
		get
		{
			return this.legendVariant;
		}
		set
		{
			this.legendVariant = value;
		}
	}

	public bool IsStay()
	{
		return this.stateMachine.CurrentState == "eS_Stay";
	}

	/// <summary>
	/// Always drops one key. With bonus set, Stats2[77] between 1 and 6, or 10 and 11, gives a 51%
	/// chance (Range(0,100) &lt; 51) of a second key, and each extra key adds one to
	/// RunStats.Lives.
	/// </summary>
	public bool DropKey(Vector3 position, bool bonus = false)
	{
		GameObject key = CacheManager.Instance.Instantiate("Items/Prefabs/Key", GameContext.MainCanvasObject);
		key.transform.localPosition = position;
		key.GetComponent<ItemPickup>().SetCnt(1);
		key.GetComponent<ItemPickup>().Play();
		if (null != this.Hero && bonus)
		{
			if (1f <= this.Hero.Stats2[77] && this.Hero.Stats2[77] <= 3f)
			{
				if (UnityEngine.Random.Range(0, 100) < 51)
				{
					key = CacheManager.Instance.Instantiate("Items/Prefabs/Key", GameContext.MainCanvasObject);
					key.transform.localPosition = position;
					key.GetComponent<ItemPickup>().SetCnt(1);
					key.GetComponent<ItemPickup>().Play();
					GameContext.ClientHandler.RunStats.Lives++;
				}
			}
			else if ((1f <= this.Hero.Stats2[77] && this.Hero.Stats2[77] <= 6f) || (10f <= this.Hero.Stats2[77] && this.Hero.Stats2[77] <= 11f))
			{
				if (UnityEngine.Random.Range(0, 100) < 51)
				{
					key = CacheManager.Instance.Instantiate("Items/Prefabs/Key", GameContext.MainCanvasObject);
					key.transform.localPosition = position;
					key.GetComponent<ItemPickup>().SetCnt(1);
					key.GetComponent<ItemPickup>().Play();
					GameContext.ClientHandler.RunStats.Lives++;
				}
			}
		}
		return true;
	}

	/// <summary>
	/// Starts a PvP run the same way as a raid, but leaves the announced flag and isStageCleared as
	/// they are.
	/// </summary>
	private void eS_StartPvp_start()
	{
		this.StopInGameCoroutine();
		this.RoundNumber++;
		Screen.sleepTimeout = -1;
		this.currentMode = StageController.EventKind.Pvp;
		this.RunStats.Reset();
		BuffManager.DropRate.Entries.Reset();
		this.modeHandler = null;
		base.StartCoroutine("CoLoadMap", "Pvp");
	}

	private void OnStartPvpMode()
	{
		this.stateMachine.ChangeState("eS_StartPvp");
	}

	/// <summary>
	/// Lobby mode ignores triggers. In hunt and ice dungeon the trigger count goes up, and play
	/// info is sent when the current level is above the stored ChestCount or NotifyLevel. The
	/// boss-time spawn coroutine then starts at the trigger's position.
	/// </summary>
	public void OnBossTrigger(GameObject trigger)
	{
		if (!this.IsLobbyMode())
		{
			if (this.IsHuntMode())
			{
				this.bossTriggerCount++;
				if (GameContext.Options.ChestCount < this.HuntLevel)
				{
					this.SendPlayInfo();
				}
			}
			else if (this.IsIceDungeon())
			{
				this.bossTriggerCount++;
				if (GameContext.Options.NotifyLevel < this.IceDungeonLevel)
				{
					this.SendPlayInfo();
				}
			}
			base.StartCoroutine("CoSpawnEnemyAtBossTime", trigger.transform.localPosition);
		}
	}

	public bool IsBuffImmune(PlayerCharacter target, int buffId)
	{
		// With no mode handler, no target is immune.
		return this.modeHandler != null && this.modeHandler.IsBuffImmune(this, target, buffId);
	}

	public bool DropGoldenEgg(Vector3 position)
	{
		int minCount = 500;
		int maxCount = 1000;
		// Range(500, 1000) + 1 gives 501 to 1000, the same count range as the lucky bag.
		int count = UnityEngine.Random.Range(minCount, maxCount) + 1;
		GameObject egg = null;
		egg = CacheManager.Instance.Instantiate("Items/Prefabs/GoldenEgg", GameContext.MainCanvasObject);
		egg.transform.localPosition = position;
		egg.GetComponent<ItemPickup>().Play();
		egg.GetComponent<ItemPickup>().SetCnt(count);
		this.RunStats.Shield--;
		return true;
	}

	public partial class ModeData
	{
		/// <summary>
		/// Returns the mode data to a fresh run: Active is 1, Sharpness 0.4, other counters zero,
		/// and all four pending collections emptied.
		/// </summary>
		public void Reset()
		{
			this.Mode = 0;
			this.Direction = 0;
			this.Active = 1;
			this.Paused = 0;
			this.Stage = 0;
			this.Sharpness = 0.4f;
			this.PendingIds.Clear();
			this.PendingCodes.Clear();
			this.PendingKeys.Clear();
			this.PendingTags.Clear();
		}

		public int Mode;

		public int mapIndex;

		public bool isFinished;

		public long startTick;

		public long endTick;

		public int Paused;

		public int Stage;
	}
}
