/*
 * Settles a finished run, reports play and equipment data to the login server, and holds the
 * per-mode rules for drops, enemy spawns and stage setup. FSM_eS_Result_start turns the counters
 * in GameContext.ClientHandler.RunStats into bonus multipliers and extra rewards, adds the results
 * to the totals in GameContext.Options, and then starts CoShowResultPanel. SendPlayInfo reports
 * the run and then calls SendEquipInfo twice. In nearly every method the mode checks pick the
 * branch, and the level each mode reads (HuntLevel, IceDungeonLevel, BossSpawnLimit, LegendLevel
 * or RunStats.Armor) scales gold, drop grades and enemy levels. Modes flagged by IsNewPlayMode are
 * handed to modeHandler in the Result, Ready and Playing callbacks.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MessageDef;


public partial class StageController : MonoBehaviour
{
	void FSM_eS_Result_start()
	{
		// Modes flagged by IsNewPlayMode do their own settlement through modeHandler, so none of
		// the reward math below runs for them.
		if (IsNewPlayMode())
		{
			modeHandler.OnResultStart(this);
			return;
		}
		Time.timeScale = 1;
		SoundManager.Instance.StopBGM();
		RunStats.IsReady = true;
		// Damage is divided by Height here. When the result reaches GameDataTables.MaxExpCap,
		// SendHack is called with code 2 and the truncated value, and settlement then carries on
		// as normal.
		long l = (long)(GameContext.ClientHandler.RunStats.TotalDamage / GameContext.ClientHandler.RunStats.Height);
		if (GameDataTables.MaxExpCap <= l)
			SendHack(2, (int)l);
		// Friction, Spread and Gravity are reset and then built up as fractional bonus
		// multipliers. They are applied later, to Level, Durability and Capacity, in the step
		// before the Options totals.
		GameContext.ClientHandler.RunStats.Friction = 0;
		GameContext.ClientHandler.RunStats.Spread = 0;
		GameContext.ClientHandler.RunStats.Gravity = 0;
		if (MonetizationManager.Instance.HasNoAds())
		{
			GameContext.ClientHandler.RunStats.Friction += 0.1f;
			GameContext.ClientHandler.RunStats.Spread += 0.1f;
		}
		if (0 < ItemInventory.Instance.Stats[51])
		{
			GameContext.ClientHandler.RunStats.Friction += ItemInventory.Instance.Stats[51];
		}
		if (0 < ItemInventory.Instance.Stats[15])
		{
			GameContext.ClientHandler.RunStats.Spread += ItemInventory.Instance.Stats[15];
		}
		if (0 < BuffManager.DropRate.ExpBuff)
		{
			GameContext.ClientHandler.RunStats.Friction += BuffManager.DropRate.ExpBuff;
		}
		if (0 < BuffManager.DropRate.GoldBuff)
		{
			GameContext.ClientHandler.RunStats.Spread += BuffManager.DropRate.GoldBuff;
		}
		if (0 < BuffManager.DropRate.KeyBuff)
		{
			GameContext.ClientHandler.RunStats.Gravity += BuffManager.DropRate.KeyBuff;
		}
		if (null != Hero && 0 < Hero.BuffList.VipItemBonus)
		{
			GameContext.ClientHandler.RunStats.Spread += Hero.BuffList.VipItemBonus;
		}

		// The stage tier adds a Friction bonus: 0.88 below 100, 0.55 below 200, 0.33 below 300.
		// For RewardStage 300 to 499, Level is instead set to a quarter of ScaleFactor. At 500 and
		// above the tier changes nothing.
		if (GameContext.Options.RewardStage < 100)
		{
			GameContext.ClientHandler.RunStats.Friction += 0.88f;
		}
		else if (GameContext.Options.RewardStage < 200)
		{
			GameContext.ClientHandler.RunStats.Friction += 0.55f;
		}
		else if (GameContext.Options.RewardStage < 300)
		{
			GameContext.ClientHandler.RunStats.Friction += 0.33f;
		}
		else if (200 <= GameContext.Options.RewardStage && GameContext.Options.RewardStage < 300)
		{
			GameContext.ClientHandler.RunStats.Level = (int)(GameContext.ClientHandler.RunStats.ScaleFactor * 0.5f);
		}
		else if (300 <= GameContext.Options.RewardStage && GameContext.Options.RewardStage < 500)
		{
			GameContext.ClientHandler.RunStats.Level = (int)(GameContext.ClientHandler.RunStats.ScaleFactor * 0.25f);
		}

		// In hunt mode, RunStats.Reach is added to Durability before the Spread multiplier is
		// applied, so the multiplier boosts it too.
		if (IsHuntMode() && 0 < RunStats.Reach)
		{
			GameContext.ClientHandler.RunStats.Durability += RunStats.Reach;
		}
		
		// Each multiplier adds a truncated share of its base value. For example, Level 100 with a
		// no-ads bonus of 0.1 and the stage-below-100 bonus of 0.88 gives Friction 0.98, and Level
		// becomes 100 + 98 = 198.
		GameContext.ClientHandler.RunStats.Level += (int)(GameContext.ClientHandler.RunStats.Level * GameContext.ClientHandler.RunStats.Friction);
		GameContext.ClientHandler.RunStats.Durability += (int)(GameContext.ClientHandler.RunStats.Durability * GameContext.ClientHandler.RunStats.Spread);
		GameContext.ClientHandler.RunStats.Capacity += (int)(GameContext.ClientHandler.RunStats.Capacity * GameContext.ClientHandler.RunStats.Gravity);
		
		// Defense mode grants tokens only past wave 45 (Lifetime, which is copied from Armor on a
		// cleared run). Range is (Lifetime - 40) / 5 in integer steps, so Lifetime 60 gives 4.
		// Gold can reach 2 only on a cleared run.
		if (GameContext.ClientHandler.IsDefenseMode())
		{
			if (RunStats.IsActive)
			{
				RunStats.Lifetime = RunStats.Armor;
			}

			if (45 < RunStats.Lifetime)
			{
				GameContext.ClientHandler.RunStats.Range = (RunStats.Lifetime - 40) / 5;
				
				GameContext.ClientHandler.RunStats.Gold = 0;
				
				int nRandomValue = 0;
				if (RunStats.IsActive)
				{
					if (80 <= RunStats.Lifetime)
					{
						// Random.Range with ints excludes the upper bound, so a roll of 99 is
						// possible only while 185 - Lifetime is above 99, which means Lifetime 80
						// to 85. For example, Lifetime 82 rolls in 0..102 and hits 99 one time in
						// 103.
						nRandomValue = UnityEngine.Random.Range(0, 185 - RunStats.Lifetime);
						if (nRandomValue == 99)
							GameContext.ClientHandler.RunStats.Gold = 1;
					}
					
					if (85 <= RunStats.Lifetime)
					{
						GameContext.ClientHandler.RunStats.Gold+=1;
					}
					else
					{
						// For a cleared run below 85, the chance of one extra Gold is Lifetime - 5
						// percent. Lifetime 60 gives 55%.
						nRandomValue = UnityEngine.Random.Range(0, 100);
						if (nRandomValue < RunStats.Lifetime-5)
							GameContext.ClientHandler.RunStats.Gold+=1;
					}
				}
				else
				{
					// For a run that was not cleared, the chance of Gold 1 is Lifetime - 25
					// percent. Lifetime 50 gives 25%.
					nRandomValue = UnityEngine.Random.Range(0, 100);
					if (nRandomValue < RunStats.Lifetime-25)
						GameContext.ClientHandler.RunStats.Gold = 1;
				}
			}
		}
		else if (IsIceDungeon())
		{
			// The ice dungeon gives Range 1 to 5 in bands of five levels.
			if (20 < IceDungeonLevel)
				RunStats.Range = 5;
			else if (15 < IceDungeonLevel)
				RunStats.Range = 4;
			else if (10 < IceDungeonLevel)
				RunStats.Range = 3;
			else if (5 < IceDungeonLevel)
				RunStats.Range = 2;
			else
				RunStats.Range = 1;

			// The position within each band adds a chance of one more token. Level 8 gets Range 2
			// and (7 % 5) * 0.2 = 0.4, a 40% chance of 3. Levels 1, 6, 11 and so on get a rate of
			// 0, so no roll happens.
			float fRandomRate = (IceDungeonLevel - 1) % 5 * 0.2f;
			if (0f < fRandomRate)
			{
				if (UnityEngine.Random.Range(0f, 1f) < fRandomRate)
					RunStats.Range++;
			}
		}

		// The run's final values are added to the persistent totals. This has to come after the
		// multiplier and token steps above, or those bonuses are lost.
		GameContext.Options.StoneCount += GameContext.ClientHandler.RunStats.Level;
		GameContext.Options.CoinCount += GameContext.ClientHandler.RunStats.Durability;
		GameContext.Options.TotalScore += GameContext.ClientHandler.RunStats.Rank;
		GameContext.Options.KeyCount += GameContext.ClientHandler.RunStats.Capacity;
		GameContext.Options.TotalTickets += GameContext.ClientHandler.RunStats.Ammo;
		
		GameContext.Options.DefenseTokens += GameContext.ClientHandler.RunStats.Range;
		GameContext.Options.RareTokens += GameContext.ClientHandler.RunStats.Gold;
		
		
		// listTmp refers to the same List as stacks, so sorting it reorders stacks itself. Only
		// the first 10 items after SortByGrade are kept.
		List<ItemInventory.Item> listTmp = GameContext.ClientHandler.RunStats.stacks;
		listTmp.Sort(SortByGrade);
		if (10 < GameContext.ClientHandler.RunStats.stacks.Count)
		{
			GameContext.ClientHandler.RunStats.stacks.RemoveRange(10, GameContext.ClientHandler.RunStats.stacks.Count - 10);
		}

		if (IsHuntMode())
		{
			GameContext.ClientHandler.RunStats.Stock = 0;
			if (MonetizationManager.Instance.HasNoAds())
			{
				// Bounded by both the trimmed stack count and the ShopLevel slot count. flags[i] marks
				// the same index in stacks, so trimming must happen first.
				for (int i = 0; i < GameContext.ClientHandler.RunStats.stacks.Count && i < GameContext.Options.ShopLevel; i++)
				{
					if (GameContext.Options.AutoSellFlags.Get(GameContext.ClientHandler.RunStats.stacks[i].Grade))
					{
						GameContext.ClientHandler.RunStats.Stock += GameContext.ClientHandler.RunStats.stacks[i].Power;
						GameContext.ClientHandler.RunStats.flags[i] = true;
					}
				}
				// Added on top of the Durability already counted into CoinCount above.
				GameContext.Options.CoinCount += GameContext.ClientHandler.RunStats.Stock;
			}

			// A cleared run resets Phase to 0 and raises ChestCount to HuntLevel if it is higher,
			// so ChestCount holds the best hunt level cleared. IsLocked is checked afterwards, so
			// Phase 3 overrides.
			if (GameContext.ClientHandler.RunStats.IsActive)
			{
				RunStats.Phase = 0;
				if (GameContext.Options.ChestCount < HuntLevel)
					GameContext.Options.ChestCount = HuntLevel;
			}
			
			if(RunStats.IsLocked)
				RunStats.Phase = 3;
		}
		else if (IsIceDungeon())
		{
			// This repeats the hunt auto-sell step over the trimmed stacks, bounded by ShopLevel.
			GameContext.ClientHandler.RunStats.Stock = 0;
			if (MonetizationManager.Instance.HasNoAds())
			{
				for (int i = 0; i < GameContext.ClientHandler.RunStats.stacks.Count && i < GameContext.Options.ShopLevel; i++)
				{
					if (GameContext.Options.AutoSellFlags.Get(GameContext.ClientHandler.RunStats.stacks[i].Grade))
					{
						GameContext.ClientHandler.RunStats.Stock += GameContext.ClientHandler.RunStats.stacks[i].Power;
						GameContext.ClientHandler.RunStats.flags[i] = true;
					}
				}
				GameContext.Options.CoinCount += GameContext.ClientHandler.RunStats.Stock;
			}

			// In the ice dungeon, NotifyLevel keeps the highest IceDungeonLevel cleared.
			// GetDropGrade and its offsets read this value.
			if (GameContext.ClientHandler.RunStats.IsActive)
			{
				RunStats.Phase = 0;
				if (GameContext.Options.NotifyLevel < IceDungeonLevel)
					GameContext.Options.NotifyLevel = IceDungeonLevel;
			}
			
			if(RunStats.IsLocked)
				RunStats.Phase = 3;
		}
		else if (IsBossMode())
		{
			// This repeats the hunt auto-sell step over the trimmed stacks, bounded by ShopLevel.
			GameContext.ClientHandler.RunStats.Stock = 0;
			if (MonetizationManager.Instance.HasNoAds())
			{
				for (int i = 0; i < GameContext.ClientHandler.RunStats.stacks.Count && i < GameContext.Options.ShopLevel; i++)
				{
					if (GameContext.Options.AutoSellFlags.Get(GameContext.ClientHandler.RunStats.stacks[i].Grade))
					{
						GameContext.ClientHandler.RunStats.Stock += GameContext.ClientHandler.RunStats.stacks[i].Power;
						GameContext.ClientHandler.RunStats.flags[i] = true;
					}
				}
				GameContext.Options.CoinCount += GameContext.ClientHandler.RunStats.Stock;
			}
			// In boss mode, ChatLevel keeps the highest BossSpawnLimit cleared.
			if (GameContext.ClientHandler.RunStats.IsActive)
			{
				RunStats.Phase = 0;
				if (GameContext.Options.ChatLevel < BossSpawnLimit)
					GameContext.Options.ChatLevel = BossSpawnLimit;
			}

			if(RunStats.IsLocked)
				RunStats.Phase = 3;
		}
		else if (IsLegendMode())
		{
			// Legend mode has no auto-sell. Phase is 3 when locked, 1 when visible and 2
			// otherwise.
			if(RunStats.IsLocked)
				RunStats.Phase = 3;
			else if (RunStats.IsVisible)
				RunStats.Phase = 1;
			else
				RunStats.Phase = 2;
		}

		UiPanel.Hide("PadPanel");
		// The coroutine was started by name, so stopping it by name first ensures the result panel
		// sequence runs only once.
		StopCoroutine("CoShowResultPanel");
		StartCoroutine("CoShowResultPanel");
	}

	/// <summary>
	/// Builds an equipment snapshot and sends it. When p_bCurrent is true each slot reports the
	/// item's Key, and when false it reports Index. Empty slots stay 0.
	/// </summary>
	public void SendEquipInfo(bool p_bCurrent = true)
	{
		MessageDef.Send_Msg_C_EquipInfo msg = new MessageDef.Send_Msg_C_EquipInfo();
		
		// These are fixed indices into StatManager's MainSlot, BaseSlot and SpecialSlot arrays,
		// each paired with the message field it fills.
		msg.us_str = StatManager.Instance.MainSlot[18];
		msg.us_dex = StatManager.Instance.MainSlot[19];
		msg.us_int = StatManager.Instance.MainSlot[20];
		msg.us_stm = StatManager.Instance.MainSlot[21];
		
		msg.us_crit_chance_level = StatManager.Instance.BaseSlot[3];
		msg.us_crit_damage_level = StatManager.Instance.BaseSlot[4];
		msg.us_skill_crit_chance_level = StatManager.Instance.BaseSlot[41];
		msg.us_skill_damage_level = StatManager.Instance.BaseSlot[6];
		msg.us_health_up_level = StatManager.Instance.BaseSlot[44];
		
		msg.us_hand_damage = StatManager.Instance.SpecialSlot[148];
		msg.us_damage_extinction = StatManager.Instance.SpecialSlot[149];
		
		msg.weapon_id = 0;
		msg.shield_id = 0;
		msg.helm_id = 0;
		msg.armor_id = 0;
		msg.glove_id = 0;
		msg.boots_id = 0;
		msg.necklace_id = 0;
		msg.costume_id = 0;
		msg.skill_id_1 = 0;
		msg.skill_id_2 = 0;
		msg.skill_id_3 = 0;
		
		ItemInventory.Item hEquipItem = null;
		// EquipSlotItems indices 1 to 6, 10 and 11 hold gear, and indices 7 to 9 hold the three
		// skills.
		hEquipItem = ItemInventory.Instance.EquipSlotItems[1];
		if (hEquipItem != null)
		{
			msg.weapon_id = p_bCurrent ? hEquipItem.Key : hEquipItem.Index;
		}
		hEquipItem = ItemInventory.Instance.EquipSlotItems[2];
		if (hEquipItem != null)
		{
			msg.shield_id = p_bCurrent ? hEquipItem.Key : hEquipItem.Index;
		}
		hEquipItem = ItemInventory.Instance.EquipSlotItems[3];
		if (hEquipItem != null)
		{
			msg.helm_id = p_bCurrent ? hEquipItem.Key : hEquipItem.Index;
		}
		hEquipItem = ItemInventory.Instance.EquipSlotItems[4];
		if (hEquipItem != null)
		{
			msg.armor_id = p_bCurrent ? hEquipItem.Key : hEquipItem.Index;
		}
		hEquipItem = ItemInventory.Instance.EquipSlotItems[5];
		if (hEquipItem != null)
		{
			msg.glove_id = p_bCurrent ? hEquipItem.Key : hEquipItem.Index;
		}
		hEquipItem = ItemInventory.Instance.EquipSlotItems[6];
		if (hEquipItem != null)
		{
			msg.boots_id = p_bCurrent ? hEquipItem.Key : hEquipItem.Index;
		}
		hEquipItem = ItemInventory.Instance.EquipSlotItems[10];
		if (hEquipItem != null)
		{
			msg.necklace_id = p_bCurrent ? hEquipItem.Key : hEquipItem.Index;
		}
		hEquipItem = ItemInventory.Instance.EquipSlotItems[11];
		if (hEquipItem != null)
		{
			msg.costume_id = p_bCurrent ? hEquipItem.Key : hEquipItem.Index;
		}
		hEquipItem = ItemInventory.Instance.EquipSlotItems[7];
		if (hEquipItem != null)
		{
			msg.skill_id_1 = p_bCurrent ? hEquipItem.Key : hEquipItem.Index;
		}
		hEquipItem = ItemInventory.Instance.EquipSlotItems[8];
		if (hEquipItem != null)
		{
			msg.skill_id_2 = p_bCurrent ? hEquipItem.Key : hEquipItem.Index;
		}
		hEquipItem = ItemInventory.Instance.EquipSlotItems[9];
		if (hEquipItem != null)
		{
			msg.skill_id_3 = p_bCurrent ? hEquipItem.Key : hEquipItem.Index;
		}
		
		msg.characteristic_1 = 0;
		msg.selected_cnt_1 = 0;
		msg.passive_1 = 0;
		msg.characteristic_2 = 0;
		msg.selected_cnt_2 = 0;
		msg.passive_2 = 0;
		msg.characteristic_3 = 0;
		msg.selected_cnt_3 = 0;
		msg.passive_3 = 0;

		CharacteristicManager.CharacterSlot hEquipCharacteristic = null;
		// Characteristics 1 to 7 are scanned in ascending order. The first three with a
		// SelectedCount above 0 fill message slots 1 to 3, and any further ones are dropped. A
		// zero characteristic_n marks a slot as free, which works because i starts at 1.
		for (int i = 1; i <= 7; ++i)
		{
			hEquipCharacteristic = CharacteristicManager.Instance.GetCharacteristic(i);
			if (hEquipCharacteristic == null)
				continue;
			if (0 < hEquipCharacteristic.SelectedCount)
			{
				if (msg.characteristic_1 == 0)
				{
					msg.characteristic_1 = i;
					msg.selected_cnt_1 = hEquipCharacteristic.SelectedCount;
					msg.passive_1 = hEquipCharacteristic.PassiveMask;
				}
				else if (msg.characteristic_2 == 0)
				{
					msg.characteristic_2 = i;
					msg.selected_cnt_2 = hEquipCharacteristic.SelectedCount;
					msg.passive_2 = hEquipCharacteristic.PassiveMask;
				}
				else if (msg.characteristic_3 == 0)
				{
					msg.characteristic_3 = i;
					msg.selected_cnt_3 = hEquipCharacteristic.SelectedCount;
					msg.passive_3 = hEquipCharacteristic.PassiveMask;
				}
			}
		}

		GameContext.LoginNetwork.Send(msg);
	}

	void FSM_eS_Result_run() { }

	/// <summary>
	/// Reports a summary of the current run: stats, health, damage rates, boss health and the
	/// mode's level and wave. It then sends the equipment snapshot in both forms.
	/// </summary>
	public void SendPlayInfo()
	{
		Send_Msg_C_PlayInfo msg = new Send_Msg_C_PlayInfo();
		
		msg.attack = (int)ItemInventory.Instance.Stats[1];
		msg.defense = (int)ItemInventory.Instance.Stats[10];
		
		if (null != Hero)
		{
			msg.health = (int)Hero.CurrentHp;
		}
		else
		{
			msg.health = 0;
		}
		
		msg.random_buff = BuffManager.DropRate.RandomBuff.Type;
		// Damage per Height is computed without a zero check, unlike damage_per_cnt below, which
		// falls back to 0 when Reserve is 0.
		msg.damage_per_sec = (int)(RunStats.TotalDamage / RunStats.Height);
		if (RunStats.Reserve != 0)
		{
			msg.damage_per_cnt = (int)((float)RunStats.TotalDamage / (float)RunStats.Reserve);
		}
		else
		{
			msg.damage_per_cnt = 0;
		}

		msg.boss_health = 0;
		// Only the first entry in bossList with the Boss role is reported. If there is none,
		// boss_health stays 0.
		for (int i = 0; i < bossList.Count; i++)
		{
			if (bossList[i].Role == PlayerCharacter.CharacterRole.Boss)
			{
				msg.boss_health = (long)bossList[i].CurrentHp;
				break;
			}
		}

		msg.dungeon_type = (int)currentMode;

		// Each mode reports its own level and wave source. Defense uses RunStats.Power and Armor,
		// Legend uses LegendLevel and LegendStage, and unlisted modes send 0 and 0.
		switch (currentMode)
		{
		case EventKind.Hunt:
			msg.dungeon_level = HuntLevel;
			msg.dungeon_wave = CurrentRound;
			break;
		case EventKind.Boss:
			msg.dungeon_level = BossSpawnLimit;
			msg.dungeon_wave = CurrentRound;
			break;
		case EventKind.Legend:
			msg.dungeon_level = LegendLevel;
			msg.dungeon_wave = LegendStage;
			break;
		case EventKind.Defense:
			msg.dungeon_level = RunStats.Power;
			msg.dungeon_wave = RunStats.Armor;
			break;
		case EventKind.IceDungeon:
			msg.dungeon_level = IceDungeonLevel;
			msg.dungeon_wave = CurrentRound;
			break;
		default:
			msg.dungeon_level = 0;
			msg.dungeon_wave = 0;
			break;
		}

		msg.clear = RunStats.IsActive;
		msg.gold_buff = BuffManager.DropRate.GoldBuff > 0;
		msg.exp_buff = BuffManager.DropRate.ExpBuff > 0;
		msg.key_buff = BuffManager.DropRate.KeyBuff > 0;
		msg.speed_buff = BuffManager.DropRate.SpeedMultiplier > 1.0f;
		
		GameContext.LoginNetwork.Send(msg);

		// The first call sends item Keys and the second sends item Indexes.
		SendEquipInfo();
		SendEquipInfo(false);
	}

	/// <summary>
	/// Spawns a rank dungeon token pickup at the position, tinted by grade and rank, and always
	/// returns true.
	/// </summary>
	public bool DropSkull(Vector3 p_hPosition, int p_nGrade, int p_nRank)
	{
		GameObject hObj = null;
		
		hObj = CacheManager.Instance.Instantiate("Items/Prefabs/RankDungeonToken", GameContext.MainCanvasObject);		
		hObj.transform.localPosition = p_hPosition;
		
		hObj.GetComponent<ItemPickup>().Play();
		hObj.GetComponent<ItemPickup>().SetMaterial(p_nGrade, p_nRank);

		return true;
	}

	public void ApplicationQuitDelay(float p_fDelay)
	{
		// Invoke looks QuitGame up by name on this component and calls it after p_fDelay seconds.
		Invoke("QuitGame", p_fDelay);
	}

	void eS_StartIceDungeon_start()
	{
		StopInGameCoroutine();
		// Setup order: stop running coroutines, count the round, set the mode, reset and seed
		// RunStats, and only then load the map. Penalty 3 caps the extra gold puppets
		// SpawnEnemyForSingle may add, and Shield 10 enables DropGold's special drops.
		++RoundNumber;

		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		currentMode = EventKind.IceDungeon;

		RunStats.Reset();
		RunStats.Shield = 10;
		RunStats.Priority = 3;
		RunStats.Penalty = 3;

		BuffManager.DropRate.RandomBuff.Reset();

		// Clearing modeHandler keeps the built-in ice dungeon path in charge rather than a mode
		// handler.
		modeHandler = null;
		StartCoroutine("CoLoadMap", "IceDungeon");
	}

	public bool IsBossMode()
	{
		return IsMode(EventKind.Boss);
	}

	void OnStartPlayMode(object obj)
	{
		// Maps a StagePhase to a state name. Defense and NotDefenseServer both enter
		// eS_StartDefense, and phases not listed leave the state unchanged.
		switch((StageHooks.StagePhase)obj)
		{
		case StageHooks.StagePhase.Lobby:	stateMachine.ChangeState("eS_Lobby");	break;
		case StageHooks.StagePhase.Hunt:	stateMachine.ChangeState("eS_StartHunt");	break;
		case StageHooks.StagePhase.Boss:	stateMachine.ChangeState("eS_StartBoss");	break;
		case StageHooks.StagePhase.Legend: stateMachine.ChangeState("eS_StartLegend"); break;
		case StageHooks.StagePhase.Raid: stateMachine.ChangeState("eS_StartRaid"); break;
		case StageHooks.StagePhase.Defense:
		case StageHooks.StagePhase.NotDefenseServer:
			stateMachine.ChangeState("eS_StartDefense"); break;
        case StageHooks.StagePhase.Pvp: stateMachine.ChangeState("eS_StartPvp"); break;
		case StageHooks.StagePhase.IceDungeon: stateMachine.ChangeState("eS_StartIceDungeon"); break;
		case StageHooks.StagePhase.RankDungeon: stateMachine.ChangeState("eS_StartRankDungeon"); break;
		case StageHooks.StagePhase.TrainingGround: stateMachine.ChangeState("eS_StartTraningGround"); break;
		}
	}

	void FSM_eS_Revive_start()
	{
	}

	public void SpawnTrainingBoss()
	{
		SpawnBoss(Hero.transform.localPosition);
	}

	/// <summary>
	/// Picks a drop grade from 0 to 4 by weighted random draw. Each mode sets five weights from a
	/// base that shrinks with grade plus a table term scaled by nOffset.
	/// </summary>
	public int GetDropGrade(MonsterData p_hGateData, bool p_bBoss)
	{
		float[] fPobability = new float[5];
		int nOffset = 0;

		if (IsHuntMode())
		{
			nOffset = HuntLevel + (int)(GameContext.Options.NotifyLevel * 0.5f);
			// Base weights drop by a factor of 4 per grade (10000, 2500, 625, 156.25, 39.0625);
			// the table's per-grade value times nOffset is added on top. For example, HuntLevel 40
			// with NotifyLevel 15 gives nOffset 40 + 7 = 47.
			fPobability[0] = 10000f + p_hGateData.Movement.Probability[0] * nOffset;
			fPobability[1] = 2500f + p_hGateData.Movement.Probability[1] * nOffset;
			fPobability[2] = 625f + p_hGateData.Movement.Probability[2] * nOffset;
			fPobability[3] = 156.25f + p_hGateData.Movement.Probability[3] * nOffset;
			fPobability[4] = 39.0625f + p_hGateData.Movement.Probability[4] * nOffset;

		}
		else if (IsIceDungeon())
		{
			// The ice dungeon offsets its level by 75, the same shift SpawnEnemyForSingle uses for
			// ice enemy levels. IceDungeonLevel 10 with NotifyLevel 20 gives 10 + 75 + 10 = 95.
			nOffset = IceDungeonLevel + 75 + (int)(GameContext.Options.NotifyLevel * 0.5f);
			fPobability[0] = 10000f + p_hGateData.Movement.Probability[0] * nOffset;
			fPobability[1] = 2500f + p_hGateData.Movement.Probability[1] * nOffset;
			fPobability[2] = 625f + p_hGateData.Movement.Probability[2] * nOffset;
			fPobability[3] = 156.25f + p_hGateData.Movement.Probability[3] * nOffset;
			fPobability[4] = 39.0625f + p_hGateData.Movement.Probability[4] * nOffset;
		}
		else if (IsBossMode())
		{
			nOffset = BossSpawnLimit;
			fPobability[0] = 10000f + p_hGateData.Movement.Probability[0] * nOffset;
			fPobability[1] = 2500f + p_hGateData.Movement.Probability[1] * nOffset;
			fPobability[2] = 625f + p_hGateData.Movement.Probability[2] * nOffset;
			// In boss mode the table term for grades 3 and 4 is tripled, raising the odds of the
			// top two grades.
			fPobability[3] = 156.25f + p_hGateData.Movement.Probability[3] * nOffset * 3;
			fPobability[4] = 39.0625f + p_hGateData.Movement.Probability[4] * nOffset * 3;
		}
		else if (IsLegendMode())
		{
			nOffset = LegendLevel;
			// Legend bosses draw only from grades 2 and 3 on STEP_1, or grades 3 and 4 on STEP_2.
			// Any other variant returns grade 4 outright.
			if (p_bBoss)
			{
				if (legendVariant == Difficulty.STEP_1)
				{
					fPobability[0] = 0;
					fPobability[1] = 0;
					fPobability[2] = 625f + p_hGateData.Movement.Probability[2] * nOffset;
					fPobability[3] = 156.25f + p_hGateData.Movement.Probability[3] * nOffset;
					fPobability[4] = 0;
				}
				else if (legendVariant == Difficulty.STEP_2)
				{
					fPobability[0] = 0;
					fPobability[1] = 0;
					fPobability[2] = 0;
					fPobability[3] = 156.25f + p_hGateData.Movement.Probability[3] * nOffset;
					fPobability[4] = 39.0625f + p_hGateData.Movement.Probability[4] * nOffset;
				}
				else
				{
					return 4;
				}
			}
			else
			{
				fPobability[0] = 0;
				fPobability[1] = 0;
				fPobability[2] = 0;
				fPobability[3] = 35;
				fPobability[4] = 65;
				// Legend non-boss drops split between grades 3 and 4 only. The default is 35/65;
				// inside the STEP_1 to STEP_SECRETROOM range, grade 4 gets 30 + 10 times the enum
				// value. An enum value of 2, for example, gives 50/50.
				if (legendVariant >= Difficulty.STEP_1 && legendVariant <= Difficulty.STEP_SECRETROOM)
				{
					fPobability[4] = 30 + (int)legendVariant * 10;
					fPobability[3] = 100 - fPobability[4];
				}
			}
		}

		float fTotalProb = 0.0f;
		for (int i=0; i<fPobability.Length; ++i)
		{
			// Negative weights are clamped to 0 so they can't lower the total or be chosen.
			if(fPobability[i]<0)
				fPobability[i] = 0;
			fTotalProb += fPobability[i];
		}

		// The roll is walked through the weights, subtracting each one until a weight is at least
		// the remaining roll. For weights 10000 and 2500 and a roll of 11000, grade 0 is skipped,
		// 1000 remains, and grade 1 is returned.
		float fRandomValue = UnityEngine.Random.Range(0.0f, fTotalProb);
		for(int i=0; i<fPobability.Length; ++i)
		{
			if(fPobability[i] < fRandomValue)
			{
				fRandomValue -= fPobability[i];
			}
			else
			{
				// At low offsets, 10 or less, grades 3 and 4 are capped to 2. Modes that set no
				// weights have a total of 0, so the roll is 0 and grade 0 is returned.
				if (nOffset <= 10 && 3 <= i)
					return 2;
				return i;
			}
		}

		return 0;
	}

	void eS_Init_run() { }

	/// <summary>
	/// Spawns one shard pickup carrying a count of 1 and always returns true.
	/// </summary>
	public bool DropShard(Vector3 p_hPosition, bool p_bPower = false)
	{
		GameObject hObj = CacheManager.Instance.Instantiate("Items/Prefabs/Shard", GameContext.MainCanvasObject);
		
		hObj.transform.localPosition = p_hPosition;
		hObj.GetComponent<ItemPickup>().SetCnt(1);
		hObj.GetComponent<ItemPickup>().Play();

		return true;
	}

	void FSM_eS_Playing_start()
	{
		// Each built-in mode shows the pad panel and picks its music, with the secret room using
		// its own track. Only IsNewPlayMode hands the start to modeHandler instead.
		if (IsHuntMode() || IsIceDungeon())
		{
			UiPanel.Show("PadPanel");
			SoundManager.Instance.PlayBGM("BGM_Hunt");
		}
		else if (IsBossMode())
		{
			UiPanel.Show("PadPanel");
			SoundManager.Instance.PlayBGM("BGM_Boss");
		}
		else if (IsLegendMode())
		{
			UiPanel.Show("PadPanel");
			if (IsSecretRoom())
				SoundManager.Instance.PlayBGM("BGM_Halloween");
			else
				SoundManager.Instance.PlayBGM("BGM_Legend");
		}
		else if (IsDefenseMode())
		{
			UiPanel.Show("PadPanel");
			SoundManager.Instance.PlayBGM("BGM_Hunt");
		}
		else if (IsNewPlayMode())
		{
			modeHandler.OnPlayingStart(this);
		}
	}

	/// <summary>
	/// LegendLevel reads and writes bossSpawnSettings.Value. GetDropGrade and SendPlayInfo use it
	/// as the legend level.
	/// </summary>
	public int LegendLevel {
		get { return bossSpawnSettings.Value; }
		set { bossSpawnSettings.Value = value; }
	}

	public void OnBossTrigger(Vector3 p_hPos)
	{
		// Stay is called before the boss-time spawn coroutine starts at the trigger position.
		Stay();
		StartCoroutine("CoSpawnEnemyAtBossTime", p_hPos);
	}

	/// <summary>
	/// Drops gold at a position. While Shield is above 0, some values of Hero.Stats2[77] can
	/// replace the gold with a special drop on a percentage roll. In that case the special drop's
	/// result is returned and no gold spawns.
	/// </summary>
	public bool DropGold(Vector3 p_vPosition)
	{
		if ( 0 < RunStats.Shield && Hero != null)
		{
			if (7 <= Hero.Stats2[77] && Hero.Stats2[77] <= 9)
			{
				if (UnityEngine.Random.Range(0, 100) < 15)
					return DropLuckyBag(p_vPosition);
			}
			else if (20 <= Hero.Stats2[77] && Hero.Stats2[77] <= 21)
			{
				if (UnityEngine.Random.Range(0, 100) < 11)
					return DropGoldenEgg(p_vPosition);
			}
			else if (Hero.Stats2[77] == 26)
			{
				if (UnityEngine.Random.Range(0, 100) < 11)
					return DropGoldBar(p_vPosition);
			}
		}

		int nGoldMin = 0;
		int nGoldMax = 0;
		// Each mode sets the amount range. Hunt uses 7 to 10 times HuntLevel. The ice dungeon uses
		// a fixed level of 76 scaled by the table's increment rate times 2. Boss uses
		// BossSpawnLimit and defense uses Armor. Rank dungeons span Depth to 500 times Depth.
		if (IsHuntMode())
		{
			nGoldMin = HuntLevel * 7;
			nGoldMax = HuntLevel * 10;
		}
		else if (IsIceDungeon())
		{
			nGoldMin = 7 * 76;
			nGoldMax = 10 * 76;

			nGoldMin = (int)(nGoldMin * GameDataTables.Instance.GetIceDungeonIncrementRate(IceDungeonLevel) * 2.0f);
			nGoldMax = (int)(nGoldMax * GameDataTables.Instance.GetIceDungeonIncrementRate(IceDungeonLevel) * 2.0f);
		}
		else if (IsBossMode())
		{
			nGoldMin = BossSpawnLimit * 7;
			nGoldMax = BossSpawnLimit * 10;
		}
		else if (IsDefenseMode())
		{
			nGoldMin = RunStats.Armor * 7;
			nGoldMax = RunStats.Armor * 10;
		}
		else if (IsRankDungeon())
		{
			nGoldMin = RankDungeonInfo.Depth;
			nGoldMax = RankDungeonInfo.Depth * 500;
		}

		// The int Random.Range excludes nGoldMax, and the +1 shifts the result up. HuntLevel 20
		// therefore yields 141 to 200. A mode with no range yields Range(0, 0) + 1 = 1.
		int nTotalValue = UnityEngine.Random.Range(nGoldMin, nGoldMax) + 1;
		if (null != Hero && Hero.Stats2[77] == 34)
			nTotalValue += 70;

		// One to three pickups spawn at the same spot. Only the first carries the whole amount and
		// the rest carry 0, so the total doesn't depend on how many spawn.
		int nGoldCount = UnityEngine.Random.Range(1, 4);
		GameObject hObj = null;
		for (int i = 0; i < nGoldCount; ++i)
		{
			hObj = CacheManager.Instance.Instantiate("Items/Prefabs/Gold", GameContext.MainCanvasObject);

			hObj.transform.localPosition = p_vPosition;
			hObj.GetComponent<ItemPickup>().Play();

			if (i == 0)
				hObj.GetComponent<ItemPickup>().SetCnt(nTotalValue);
			else
				hObj.GetComponent<ItemPickup>().SetCnt(0);
		}

		return true;
	}

	public void SpawnEnemyForSingle(Vector3 p_vPosition)
	{
		// No enemies spawn in the lobby or after the boss has been defeated.
		if (IsLobbyMode() || isBossDefeated)
			return;
		
		MonsterData cEnemyData = null;
		GameObject hNewPuppetObj = null;
		int nTmpID = 0;
		int nTmpLevel = 0;
		if (IsHuntMode())
		{
			nTmpLevel = HuntLevel;
			cEnemyData = enemySpawnList[UnityEngine.Random.Range(0, enemySpawnList.Count)];
		}
		else if (IsIceDungeon())
		{
			nTmpLevel = IceDungeonLevel + 75;
			cEnemyData = enemySpawnList[UnityEngine.Random.Range(0, enemySpawnList.Count)];
		}
		else if (IsBossMode())
		{
			nTmpLevel = BossSpawnLimit;
			cEnemyData = enemySpawnList[UnityEngine.Random.Range(0, enemySpawnList.Count)];
		}
		else if (IsDefenseMode())
		{
			nTmpLevel = RunStats.Armor;
			// Defense waves set by Power 4 and 8 spawn from the boss list, Powers 1 to 3 and 5 to
			// 7 from the normal list, and any other Power picks either list with even odds.
			if(RunStats.Power==1 || RunStats.Power==2 || RunStats.Power==3|| RunStats.Power==5|| RunStats.Power==6|| RunStats.Power==7)
			{
				cEnemyData = enemySpawnList[UnityEngine.Random.Range(0, enemySpawnList.Count)];
			}
			else if(RunStats.Power==4|| RunStats.Power==8)
			{
				cEnemyData = bossSpawnList[UnityEngine.Random.Range(0, bossSpawnList.Count)];
			}
			else
			{
				if(UnityEngine.Random.Range(0, 2) == 0)
					cEnemyData = enemySpawnList[UnityEngine.Random.Range(0, enemySpawnList.Count)];
				else
					cEnemyData = bossSpawnList[UnityEngine.Random.Range(0, bossSpawnList.Count)];
			}
		}

		// Modes without a branch above leave cEnemyData null and spawn nothing.
		if (cEnemyData == null)
			return;

		hNewPuppetObj = CacheManager.Instance.Instantiate("Characters/Prefabs/" + cEnemyData.Sound, GameContext.MainCanvasObject);
		// The enemy is offset along x by an integer from -30 to 29 times 0.1, which is -3.0 to 2.9
		// units.
		hNewPuppetObj.transform.localPosition = p_vPosition + new Vector3(UnityEngine.Random.Range(-30, 30) * 0.1f, 0f, 0f);
		
		if (IsLegendMode())
		{
			hNewPuppetObj.GetComponent<PlayerCharacter>().InitLegendPuppet(null, cEnemyData, Vector3.one * cEnemyData.Wander);
		}
		else
		{
			hNewPuppetObj.GetComponent<PlayerCharacter>().InitPuppet(null, cEnemyData, Vector3.one * cEnemyData.Wander, nTmpLevel);
			// 9998 is the record the extra gold puppet below is looked up with.
			nTmpID = 9998;
		}

		if (IsHuntMode() || IsIceDungeon())
		{
			// Hunt and ice runs have about a 3% chance per spawn to add a gold puppet, only while
			// Penalty lasts. The puppet is built from record 9998, which overwrites cEnemyData
			// through the out parameter.
			if (0 < RunStats.Penalty && 97f < UnityEngine.Random.Range(0.0f, 100.0f))
			{
				if (GameDataTables.Instance.ItemInfos.TryGetValue(nTmpID, out cEnemyData))
				{
					--RunStats.Penalty;
					
					hNewPuppetObj = CacheManager.Instance.Instantiate("Characters/Prefabs/" + cEnemyData.Sound, GameContext.MainCanvasObject);
					hNewPuppetObj.transform.localPosition = p_vPosition + new Vector3(UnityEngine.Random.Range(-30, 30) * 0.1f, 0f, 0f);
					hNewPuppetObj.GetComponent<PlayerCharacter>().InitPuppetGold(null, cEnemyData);
				}
			}
		}
	}

	public bool IsReady()
	{
		// Compares the current state by name, so it depends on the exact string eS_Ready.
		return stateMachine.CurrentState == "eS_Ready";
	}

	private IEnumerator CoLoadMap(string p_strMapName)
	{
		// Wraps MoveTownToHunting so the map load can be started by name through StartCoroutine.
		return MoveTownToHunting(p_strMapName);
	}

	void FSM_eS_Ready_start()
	{
		// Sets up the enemy groups and the Width value for each mode. Boss mode reads its Width
		// from the boss time table. Defense sets no Width and shows the pad panel here rather than
		// in the Playing state.
		if (IsNewPlayMode()) {
			modeHandler.OnReadyStart(this);
		} else if (IsHuntMode()) {
			SetHuntEnemyGroup();
			GameContext.ClientHandler.RunStats.Width = 18000;
		} else if (IsIceDungeon()) {
			SetIceEnemyGroup();
			GameContext.ClientHandler.RunStats.Width = 600;
		} else if(IsBossMode()) {
			SetBossEnemyGroup();
			GameContext.ClientHandler.RunStats.Width = GameDataTables.Instance.GetBossLimitTime(GameContext.ClientHandler.BossSpawnLimit);
		} else if(IsLegendMode()) {
			SetLegendEnemyGroup();
			GameContext.ClientHandler.RunStats.Width = 600;
		} else if (IsDefenseMode()) {
			SetDefenseEnemyGroup();
			UiPanel.Show("PadPanel");
		}
		
		// readyTimer is set to 1 on every path, including the modeHandler one.
		readyTimer = 1;
	}

	/// <summary>
	/// HuntLevel reads and writes huntLevelHolder.Value. Hunt drops, gold, spawns and the hunt
	/// result all scale with it.
	/// </summary>
	public int HuntLevel {
		get { return huntLevelHolder.Value; }
		set { huntLevelHolder.Value = value; }
	}

	void SetHuntEnemyGroup()
	{
		int nMin = 1;
		int nNor = 6;
		int nMax = 11;
		// HuntLevel % 5 picks three enemy grades, each five apart. HuntLevel 7 gives 2, 7 and 12,
		// and multiples of 5 fall to the default of 5, 10 and 15.
		switch (HuntLevel % 5)
		{
		case 1:
			nMin = 1;
			nNor = 6;
			nMax = 11;
			break;

		case 2:
			nMin = 2;
			nNor = 7;
			nMax = 12;
			break;

		case 3:
			nMin = 3;
			nNor = 8;
			nMax = 13;
			break;

		case 4:
			nMin = 4;
			nNor = 9;
			nMax = 14;
			break;

		default:
			nMin = 5;
			nNor = 10;
			nMax = 15;
			break;
		}

		enemyGroups.Clear();
		int[] hGroup = null;

		// These eight templates combine the low (nMin), middle (nNor) and high (nMax) grades in
		// different mixes.
		hGroup = new int[] { nNor, nNor, nNor };
		enemyGroups.Add(hGroup);
		hGroup = new int[] { nNor, nNor, nMax };
		enemyGroups.Add(hGroup);
		hGroup = new int[] { nMin, nNor, nNor };
		enemyGroups.Add(hGroup);
		hGroup = new int[] { nMin, nNor, nMax };
		enemyGroups.Add(hGroup);
		hGroup = new int[] { nMin, nMax, nMax };
		enemyGroups.Add(hGroup);
		hGroup = new int[] { nMax, nMax, nMax };
		enemyGroups.Add(hGroup);
		hGroup = new int[] { nMin, nMin, nNor };
		enemyGroups.Add(hGroup);
		hGroup = new int[] { nMin, nMin, nMin };
		enemyGroups.Add(hGroup);

		enemySpawnList.Clear();
		MonsterData hEnemyData = null;
		// Hunt level 102 uses only records 20006 and 20007 in place of the grade lists.
		if (GameContext.ClientHandler.HuntLevel == 102)
		{
			if (GameDataTables.Instance.ItemInfos.TryGetValue(20006, out hEnemyData))
			{
				enemySpawnList.Add(hEnemyData);
			}
			if (GameDataTables.Instance.ItemInfos.TryGetValue(20007, out hEnemyData))
			{
				enemySpawnList.Add(hEnemyData);
			}
		}
		else
		{
			enemySpawnList.AddRange(GameDataTables.Instance.ItemInfosByGrade[nMin]);
			enemySpawnList.AddRange(GameDataTables.Instance.ItemInfosByGrade[nNor]);
			enemySpawnList.AddRange(GameDataTables.Instance.ItemInfosByGrade[nMax]);
		}
		// Enemies whose Count is above HuntLevel are removed. The loop walks backwards so each
		// RemoveAt does not shift entries that are still to be checked.
		for (int i = enemySpawnList.Count - 1; 0 <= i; --i)
		{
			if (HuntLevel < enemySpawnList[i].Count)
			{
				enemySpawnList.RemoveAt(i);
			}
		}
	}

	public bool IsLobbyMode()
	{
		return IsMode(EventKind.Lobby);
	}
}
