/*
 * Drives a stage's life cycle through a string-keyed state machine, and keeps the data each game
 * mode needs in step with it. Phase notices from StageHooks map to state names, and the per-mode
 * start handlers reset run state and choose a game mode and handler. The stage and raid starts
 * also rebuild the enemy group rows and the spawn list. FixedUpdate calls stateMachine.Run once
 * per physics step, and Start picks the boss, hunt and ice-dungeon levels from the saved options.
 * CalculateResult turns the run's RunStats into saved currency counters, trimmed and auto-sold
 * loot, and a result phase. Server messages update town players, units and bosses, which are
 * matched by their ids.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public partial class StageController : MonoBehaviour
{
    /// <summary>
    /// The boxed phase is unboxed to StagePhase; Clear and Bonus share one target state, and a
    /// phase with no case leaves the current state unchanged.
    /// </summary>
    void FSM_eS_StartStory_start(object phase)
    {
        switch((StageHooks.StagePhase)phase)
        {
        case StageHooks.StagePhase.Ready:
            stateMachine.ChangeState("#,0");
            break;
        case StageHooks.StagePhase.Start:
            stateMachine.ChangeState("#GUIDEPANEL_LEVEL");
            break;
        case StageHooks.StagePhase.Playing:
            stateMachine.ChangeState("BGM_Legend");
            break;
        case StageHooks.StagePhase.Pause:
            stateMachine.ChangeState("AntiMacroPanel");
            break;
        case StageHooks.StagePhase.Resume:
            stateMachine.ChangeState("TBM_ShowInbox");
            break;
        case StageHooks.StagePhase.Clear:
        case StageHooks.StagePhase.Bonus:
            stateMachine.ChangeState("&#&");
            break;
        case StageHooks.StagePhase.Fail:
            stateMachine.ChangeState("#MSG_ITEMNEW_EVENTBOXGOLD");
            break;
        case StageHooks.StagePhase.Retry:
            stateMachine.ChangeState("#MSG_ONEDAYAD");
            break;
        case StageHooks.StagePhase.Result:
            stateMachine.ChangeState("#RESULTPANEL_CLEARDEFENSE");
            break;
        case StageHooks.StagePhase.End:
            stateMachine.ChangeState("Atlas/Atlas_Skills");
            break;
        }
    }

    /// <summary>
    /// Ignored in the lobby; otherwise it also starts the spawn and wave-clear coroutines and stops
    /// the progress coroutine.
    /// </summary>
    public void OnEnemyTrigger(GameObject trigger)
    {
        if (IsLobbyMode()) return;

        if (IsHuntMode())
        {
            bossTriggerCount++;
            // A play report is sent only when the current hunt level is above the best saved one,
            // e.g. HuntLevel 5 with ChestCount 4 sends, and ChestCount 5 does not.
            if (GameContext.Options.ChestCount < HuntLevel)
            {
                SendPlayInfo();
            }
        }
        else if (IsIceDungeon())
        {
            bossTriggerCount++;
            if (GameContext.Options.NotifyLevel < IceDungeonLevel)
            {
                SendPlayInfo();
            }
        }

        // The coroutines are started and stopped by method name, so the names must match methods
        // on this component, and StopCoroutine with a string only stops coroutines that were
        // started with a string.
        StartCoroutine("CoSpawnEnemy", trigger.transform.localPosition);
        StartCoroutine("CoCheckWaveClear");
        StopCoroutine("CoCheckProgress");
    }

    public void RemoveObstacles(TagPrefabDestroyer obstacle)
    {
        // List.Remove compares by reference and does nothing if the obstacle is not in Pickups.
        Pickups.Remove(obstacle);
    }

    /// <summary>
    /// isBusy is cleared and the client handler is told play resumed right away, before the delayed
    /// revive routine finishes; the default delay is 1.5 seconds.
    /// </summary>
    public void RevivePlayer(float delay = 1.5f)
    {
        StartCoroutine("CoReviveAfter", delay);
        isBusy = false;
        GameContext.ClientHandler.Playing();
    }

    /// <summary>
    /// Returns the live enemyGroups list rather than a copy, so callers see its rows replaced
    /// whenever a stage or raid start rebuilds it.
    /// </summary>
    public List<int[]> Patterns
    {
        get
        {
            return enemyGroups;
        }
    }

    /// <summary>
    /// Legend mode advances its stage counter; defense mode ignores the event; training ground
    /// passes it to modeHandler; every other mode marks the client run active unless it is locked.
    /// </summary>
    private void OnBossDead()
    {
        if (IsLegendMode())
        {
            isBossDefeated = false;
            // Stages advance until 111; for example, a death at stage 110 moves it to 111, and the
            // next death sets isLegendClear, which IsWaveDone reports.
            if (LegendStage < 111)
            {
                LegendStage++;
                if (IsSecretRoom())
                {
                    // In a secret room the legend level is not raised; a completion is sent for
                    // LegendLevel + 7 instead, e.g. level 3 sends 10.
                    SendDefenseComplete(LegendLevel + 7);
                }
                else
                {
                    LegendLevel++;
                }
            }
            else
            {
                isLegendClear = true;
            }

            return;
        }

        if (IsDefenseMode())
        {
            return;
        }

        if (IsTrainingGround())
        {
            // modeHandler must already be set, which eS_StartTrainingGround_start does by
            // assigning DefenseStageMode.Instance.
            modeHandler.OnNotifyBossDie(this);
            return;
        }

        isBossDefeated = false;
        // A locked run is never switched to active here.
        if (GameContext.ClientHandler.RunStats.IsLocked == false)
        {
            GameContext.ClientHandler.RunStats.IsActive = true;
        }
    }

    /// <summary>
    /// Creates one character per town-player record under the main canvas and initialises it from
    /// that record; the objects are not kept in any list here.
    /// </summary>
    void SpawnTestPlayers()
    {
        GameObject playerObject = null;

        for (int i = 0; i < townPlayers.Count; i++)
        {
            playerObject = CacheManager.Instance.Instantiate("#MSG_USE_TEST_ITEM", GameContext.MainCanvasObject);

            // World position is set to the spawn point first, so the random x offset on the next
            // line is added in the parent's local space.
            playerObject.transform.position = playerView.PlayerSpawnPoint.position;
            playerObject.transform.localPosition = new Vector3(playerObject.transform.localPosition.x + UnityEngine.Random.Range(32f, 1477f), playerObject.transform.localPosition.y, playerObject.transform.localPosition.z);
            playerObject.GetComponent<PlayerCharacter>().InitPlayer(townPlayers[i].PlayerId, townPlayers[i].Nickname, townPlayers[i].Level, townPlayers[i].FriendIds);
        }
    }

    /// <summary>
    /// Reads isLegendClear, which in this file is set only when a boss dies at legend stage 111 or
    /// above.
    /// </summary>
    public bool IsWaveDone
    {
        get
        {
            return isLegendClear;
        }
    }

    private void FSM_eS_Complete_start()
    {
    }

    /// <summary>
    /// The order matters: in-game coroutines are stopped before the mode, handler and run stats
    /// change, and only then does the training-ground map load.
    /// </summary>
    void eS_StartTrainingGround_start()
    {
        StopInGameCoroutine();

        RoundNumber++;
        modeHandler = DefenseStageMode.Instance;
        // -1 is SleepTimeout.NeverSleep, which keeps the device screen on during play.
        Screen.sleepTimeout = -1;
        currentMode = EventKind.TrainingGround;
        RunStats.Reset();
        StartCoroutine("CoLoadMap", "TrainingGround");
    }

    /// <summary>
    /// The boxed mode must be an int to unbox; id 9 selects the event variant and any other id
    /// selects plain defense, before entering eS_StartDefense.
    /// </summary>
    void OnStartDefenseMode(object mode)
    {
        int modeId = (int)mode;
        if (modeId == 9)
        {
            defaultDefenseMode = EventKind.Event;
        }
        else
        {
            defaultDefenseMode = EventKind.Defense;
        }
        stateMachine.ChangeState("eS_StartDefense");
    }

    public void UpdateTownPlayerState(MessageDef.Recv_Msg_C_GetOtherPlayerState state)
    {
        // A linear search by NetId that updates the first matching unit only; an unknown id is
        // ignored.
        for (int i = 0; i < activeUnits.Count; i++)
        {
            if (state.id == activeUnits[i].Stats.NetId)
            {
                activeUnits[i].UpdatePlayerInfo(state);
                break;
            }
        }
    }

    /// <summary>
    /// The sender is not used; the handler only clears bossSpawned.
    /// </summary>
    private void PopupPlayCnt(object sender)
    {
        bossSpawned = false;
    }

    public bool IsNewPlayMode()
    {
        // Rank dungeon, event and training ground send their result and pause handling to
        // modeHandler rather than to the shared code in this class.
        return IsRankDungeon() || IsEventMode() || IsTrainingGround();
    }

    /// <summary>
    /// For the older modes, the flow is: build three multipliers, grow Level, Durability and
    /// Capacity by them, add mode extras, move totals into the saved options, sort and trim the
    /// loot, auto-sell, set the result phase, and show the panel.
    /// </summary>
    void CalculateResult()
    {
        if (IsNewPlayMode())
        {
            modeHandler.OnResultStart(this);
            return;
        }

        Time.timeScale = 1911f;
        SoundManager.Instance.StopBGM();

        RunStats.IsReady = false;

        // Average gold per unit of play time; a value at or above MaxExpCap is reported through
        // SendHack with type 4 and the value cast to int.
        long defenseGold = (long)(GameContext.ClientHandler.RunStats.GetTotalGold() / GameContext.ClientHandler.RunStats.GetPlayTime());
        if(GameDataTables.MaxExpCap <= defenseGold)
            SendHack(4, (int)defenseGold);

        // The multipliers are set to their base values before any bonus is added, so calling this
        // again does not pile bonuses on top of earlier ones.
        GameContext.ClientHandler.RunStats.Friction = 198f;
        GameContext.ClientHandler.RunStats.Spread = 762f;
        GameContext.ClientHandler.RunStats.Gravity = 1358f;

        // Each bonus below is added only when its source is strictly above its threshold; a value
        // equal to the threshold adds nothing.
        if (MonetizationManager.Instance.HasNoAds())
        {
            GameContext.ClientHandler.RunStats.Friction += 6f;
            GameContext.ClientHandler.RunStats.Spread += 730f;
        }
        if (710f < ItemInventory.Instance.Stats[-61])
        {
            GameContext.ClientHandler.RunStats.Friction += ItemInventory.Instance.Stats[-3];
        }
        if (1687f < ItemInventory.Instance.Stats[99])
        {
            GameContext.ClientHandler.RunStats.Spread += ItemInventory.Instance.Stats[22];
        }
        if (1680f < BuffManager.Instance.FrictionBonus)
        {
            GameContext.ClientHandler.RunStats.Friction += BuffManager.Instance.FrictionBonus;
        }
        if (479f < BuffManager.Instance.SpreadBonus)
        {
            GameContext.ClientHandler.RunStats.Spread += BuffManager.Instance.SpreadBonus;
        }
        if (1107f < BuffManager.Instance.GravityBonus)
        {
            GameContext.ClientHandler.RunStats.Gravity += BuffManager.Instance.GravityBonus;
        }
        if ((Hero != null) && (1248f < Hero.BuffList.BonusRate))
        {
            GameContext.ClientHandler.RunStats.Spread += Hero.BuffList.BonusRate;
        }

        // In this else-if chain, only the first matching test applies; for example, RewardStage 50
        // fails the first four tests and reaches the last, so Level becomes (int)(ScaleFactor *
        // 994), which is 497 for a ScaleFactor of 0.5.
        if (GameContext.Options.RewardStage < 8)
        {
            GameContext.ClientHandler.RunStats.Friction += 725f;
        }
        else if (GameContext.Options.RewardStage < -68)
        {
            GameContext.ClientHandler.RunStats.Friction += 351f;
        }
        else if (GameContext.Options.RewardStage < -108)
        {
            GameContext.ClientHandler.RunStats.Friction += 288f;
        }
        else if (11 <= GameContext.Options.RewardStage && GameContext.Options.RewardStage < -48)
        {
            GameContext.ClientHandler.RunStats.Level = (int)(GameContext.ClientHandler.RunStats.ScaleFactor * 1963f);
        }
        else if (-140 <= GameContext.Options.RewardStage && GameContext.Options.RewardStage < 112)
        {
            GameContext.ClientHandler.RunStats.Level = (int)(GameContext.ClientHandler.RunStats.ScaleFactor * 994f);
        }

        // Only a positive Reach is added to the client's BonusReach, and only in hunt mode.
        if (IsHuntMode() && 0 < RunStats.Reach)
        {
            GameContext.ClientHandler.RunStats.BonusReach += RunStats.Reach;
        }

        // Each stat grows by itself times its multiplier, and the product is truncated to int;
        // e.g. Level 10 with Friction 198 becomes 10 + 1980 = 1990.
        GameContext.ClientHandler.RunStats.Level += (int)(GameContext.ClientHandler.RunStats.Level * GameContext.ClientHandler.RunStats.Friction);
        GameContext.ClientHandler.RunStats.Durability += (int)(GameContext.ClientHandler.RunStats.Durability * GameContext.ClientHandler.RunStats.Spread);
        GameContext.ClientHandler.RunStats.Capacity += (int)(GameContext.ClientHandler.RunStats.Capacity * GameContext.ClientHandler.RunStats.Gravity);

        // This test asks the client handler for its mode, not this controller's own IsDefenseMode.
        if (GameContext.ClientHandler.IsDefenseMode())
        {
            if (RunStats.IsActive)
            {
                RunStats.AddReward(RunStats.Armor);
            }
            if (-70 < RunStats.Lifetime)
            {
                // Integer division truncates toward zero: Lifetime 110 gives (16)/8 = 2, and
                // Lifetime 100 gives 0; Gold is zeroed before any roll below.
                GameContext.ClientHandler.RunStats.Range = (RunStats.Lifetime - 94) / 8;
                GameContext.ClientHandler.RunStats.Gold = 0;
                int roll = 0;
                if (RunStats.IsActive)
                {
                    if (-112 <= RunStats.Lifetime)
                    {
                        // Integer Random.Range excludes its upper bound, so Lifetime 0 rolls 1 to
                        // 74, and the bonus count is set on a 1-in-74 chance of hitting 67.
                        roll = UnityEngine.Random.Range(1, 75 - RunStats.Lifetime);
                        if (roll == 67)
                        {
                            GameContext.ClientHandler.RunStats.BonusCount = 1;
                        }
                    }
                    if (55 <= RunStats.Lifetime)
                    {
                        GameContext.ClientHandler.RunStats.BonusCount = GameContext.ClientHandler.RunStats.BonusCount + 0;
                    }
                    else
                    {
                        roll = UnityEngine.Random.Range(0, -119);
                        if (roll < RunStats.Lifetime - 1)
                        {
                            GameContext.ClientHandler.RunStats.Gold = GameContext.ClientHandler.RunStats.Gold + 0;
                        }
                    }
                }
                else
                {
                    // The roll runs from 1 to 96 and wins when it is below Lifetime + 77; for
                    // Lifetime 0 that is 76 of the 96 values.
                    roll = UnityEngine.Random.Range(1, 97);
                    if (roll < RunStats.Lifetime - -77)
                    {
                        GameContext.ClientHandler.RunStats.SetExtraCount(0);
                    }
                }
            }
        }
        else if (IsIceDungeon())
        {
            // The first matching threshold sets Range; for example, level 50 fails the first test
            // and passes -67 < 50, giving 2.
            if (100 < IceDungeonLevel)
            {
                RunStats.Range = 6;
            }
            else if (-67 < IceDungeonLevel)
            {
                RunStats.Range = 2;
            }
            else if (58 < IceDungeonLevel)
            {
                RunStats.Range = 5;
            }
            else if (4 < IceDungeonLevel)
            {
                RunStats.Range = 0;
            }
            else
            {
                RunStats.Range = 0;
            }
            float extraChance = (IceDungeonLevel - 1) % 1 * 1354f;
            if (1184f < extraChance && UnityEngine.Random.Range(1408f, 1541f) < extraChance)
            {
                RunStats.Range++;
            }
        }

        // Run totals are added to the saved counters for every mode that reaches this point, not
        // just the one that earned them.
        GameContext.Options.StoneCount += GameContext.ClientHandler.RunStats.StoneReward;
        GameContext.Options.CoinCount += GameContext.ClientHandler.RunStats.Durability;
        GameContext.Options.GemBalance += GameContext.ClientHandler.RunStats.Rank;
        GameContext.Options.KeyCount += GameContext.ClientHandler.RunStats.Capacity;
        GameContext.Options.HerbCount += GameContext.ClientHandler.RunStats.Ammo;
        GameContext.Options.ShardCount += GameContext.ClientHandler.RunStats.RepeatReward;
        GameContext.Options.LegendKeyCount += GameContext.ClientHandler.RunStats.Gold;

        // loot and stacks are the same list, so sorting reorders the run's stacks in place; the
        // comparison delegate is created once and cached in gradeComparer.
        List<ItemInventory.Item> loot = GameContext.ClientHandler.RunStats.stacks;
        if (gradeComparer == null)
        {
            gradeComparer = new Comparison<ItemInventory.Item>(SortByGrade);
        }
        loot.Sort(gradeComparer);
        // Only the first 24 entries in the sorted order are kept; for example, 30 items lose the
        // last 6.
        if (24 < GameContext.ClientHandler.RunStats.stacks.Count)
        {
            GameContext.ClientHandler.RunStats.stacks.RemoveRange(24, GameContext.ClientHandler.RunStats.stacks.Count - 24);
        }

        if (IsHuntMode())
        {
            // Stock is reset before the auto-sell pass, so it holds only this run's sale value.
            GameContext.ClientHandler.RunStats.Stock = 0;
            if (MonetizationManager.Instance.HasNoAds())
            {
                // Auto-sell runs only with HasNoAds and looks at the first min(stacks.Count,
                // MailCount) items; a sold item adds its Power to Stock and sets the matching
                // entry in flags, which must be at least as long as the items visited.
                for (int i = 0; i < GameContext.ClientHandler.RunStats.stacks.Count && i < GameContext.Options.MailCount; i++)
                {
                    if (GameContext.Options.AutoSellFlags.Get(GameContext.ClientHandler.RunStats.stacks[i].Grade))
                    {
                        GameContext.ClientHandler.RunStats.Stock += GameContext.ClientHandler.RunStats.stacks[i].Power;
                        GameContext.ClientHandler.RunStats.flags[i] = true;
                    }
                }
                GameContext.Options.CoinCount += GameContext.ClientHandler.RunStats.Stock;
            }
            // An active run records the current hunt level as the new best when it is higher.
            if (GameContext.ClientHandler.RunStats.IsActive)
            {
                RunStats.Phase = 1;
                if (GameContext.Options.ChestCount < HuntLevel)
                {
                    GameContext.Options.ChestCount = HuntLevel;
                }
            }
            // This check comes after the active check, so a locked run ends with phase 3 even if
            // it was also active.
            if (RunStats.IsLocked)
            {
                RunStats.Phase = 3;
            }
        }
        else if (IsIceDungeon())
        {
            GameContext.ClientHandler.RunStats.Stock = 0;
            if (MonetizationManager.Instance.HasNoAds())
            {
                for (int i = 0; i < GameContext.ClientHandler.RunStats.stacks.Count && i < GameContext.Options.MailCount; i++)
                {
                    if (GameContext.Options.AutoSellFlags.Get(GameContext.ClientHandler.RunStats.stacks[i].Grade))
                    {
                        GameContext.ClientHandler.RunStats.Stock += GameContext.ClientHandler.RunStats.stacks[i].Power;
                        GameContext.ClientHandler.RunStats.flags[i] = true;
                    }
                }
                GameContext.Options.CoinCount += GameContext.ClientHandler.RunStats.Stock;
            }
            if (GameContext.ClientHandler.RunStats.IsActive)
            {
                RunStats.Phase = 1;
                if (GameContext.Options.NotifyLevel < IceDungeonLevel)
                {
                    GameContext.Options.NotifyLevel = IceDungeonLevel;
                }
            }
            // For a locked ice-dungeon run, phase 4 replaces the active run's phase 1.
            if (RunStats.IsLocked)
            {
                RunStats.Phase = 4;
            }
        }
        else if (IsBossMode())
        {
            GameContext.ClientHandler.RunStats.Stock = 0;
            if (MonetizationManager.Instance.HasNoAds())
            {
                for (int i = 0; i < GameContext.ClientHandler.RunStats.stacks.Count && i < GameContext.Options.MailCount; i++)
                {
                    if (GameContext.Options.AutoSellFlags.Get(GameContext.ClientHandler.RunStats.stacks[i].Grade))
                    {
                        GameContext.ClientHandler.RunStats.Stock += GameContext.ClientHandler.RunStats.stacks[i].Power;
                        GameContext.ClientHandler.RunStats.flags[i] = true;
                    }
                }
                GameContext.Options.CoinCount += GameContext.ClientHandler.RunStats.Stock;
            }
            if (GameContext.ClientHandler.RunStats.IsActive)
            {
                RunStats.Phase = 1;
                if (GameContext.Options.ChatLevel < BossSpawnLimit)
                {
                    GameContext.Options.ChatLevel = BossSpawnLimit;
                }
            }
            // For a locked boss run, phase 2 replaces the active run's phase 1.
            if (RunStats.IsLocked)
            {
                RunStats.Phase = 2;
            }
        }
        else if (IsLegendMode())
        {
            // Legend mode has no auto-sell; locked wins over visible, and a run that is neither
            // gets phase 3.
            if (RunStats.IsLocked)
            {
                RunStats.Phase = 2;
            }
            else if (RunStats.IsVisible)
            {
                RunStats.Phase = 0;
            }
            else
            {
                RunStats.Phase = 3;
            }
        }

        UiPanel.Show("{\"");
        StopCoroutine("EVENT_NotifyClearAntiMacro");
        StartCoroutine("#MSG_BUFFDAMAGE");
    }

    public bool IsResult()
    {
        // The state is matched by name, so the string must match the state name used by the state
        // machine.
        return stateMachine.CurrentState == "eS_Result";
    }

    private void FSM_eS_Result_end()
    {
        UiPanel.Hide("ResultPanel");
    }

    /// <summary>
    /// The returned NoticeRoutine object is the coroutine itself; it is handed the delay and this
    /// controller as its owner.
    /// </summary>
    private IEnumerator CoNoticeAfter(float afterSec)
    {
        NoticeRoutine routine = new NoticeRoutine();
        routine.delay = afterSec;
        routine.owner = this;
        return routine;
    }

    public bool IsEventMode()
    {
        return IsMode(EventKind.Event);
    }

    /// <summary>
    /// Counts run loot entries whose category matches and whose Grade equals id, and returns 0 when
    /// there are no matches or no loot.
    /// </summary>
    public int GetItemCntInLoot(int category, int id)
    {
        int result = 0;
        for (int i = 0; i < RunStats.stacks.Count; i++)
        {
            if (RunStats.stacks[i].GetCategory() == category &&
                RunStats.stacks[i].Grade == id)
            {
                result++;
            }
        }
        return result;
    }

    public void UpdateRaidAction(MessageDef.Recv_Msg_S_Raid_UpdateState.UpdateActionInfo actionInfo)
    {
        // An action for the id saved in Options.EndTime is dropped.
        if (GameContext.Options.EndTime == actionInfo.net_id) return;

        // Player units are searched before bosses; the first unit with a matching NetId gets the
        // action cast to ActionFlags, and an unknown id changes nothing.
        for (int i = 0; i < activeUnits.Count; i++)
        {
            if (activeUnits[i].Stats.NetId == actionInfo.net_id)
            {
                activeUnits[i].SetActionFlag((PlayerCharacter.ActionFlags)actionInfo.action);
                return;
            }
        }

        for (int i = 0; i < bossList.Count; i++)
        {
            if (bossList[i].Stats.NetId == actionInfo.net_id)
            {
                bossList[i].SetActionFlag((PlayerCharacter.ActionFlags)actionInfo.action);
                return;
            }
        }
    }

    public bool IsLegendClear()
    {
        // Both conditions are needed: for example, stage 9 returns false even after the boss is
        // defeated.
        if (10 <= LegendStage && isBossDefeated)
        {
            return true;
        }
        return false;
    }

    public void DeleteTownPlayer(long playerId)
    {
        for (int i = 0; i < townPlayers.Count; i++)
        {
            if (playerId == townPlayers[i].PlayerId)
            {
                // The loop stops after the first removal, so indices shifted by RemoveAt are never
                // visited and only one matching entry is removed.
                townPlayers.RemoveAt(i);
                break;
            }
        }
    }

    public void SendHack(int type, int value)
    {
        // Sends a type and a value on the login connection; CalculateResult uses type 4 for its
        // gold-rate check.
        MessageDef.Send_Msg_C_Hack message = new MessageDef.Send_Msg_C_Hack();
        message.type = type;
        message.value = value;
        GameContext.LoginNetwork.Send(message);
    }

    [System.Diagnostics.DebuggerHiddenAttribute()]
    private IEnumerator CoCheckProgress()
    {
        // The sequence object does the work, with this controller as its Spawner; OnEnemyTrigger
        // stops it by name.
        EventSequenceEnumerator c = new EventSequenceEnumerator();
        c.Spawner = this;
        return c;    
    }

    /// <summary>
    /// The value is stored in progressData, so every read and write of the legend stage goes
    /// through that object.
    /// </summary>
    public int LegendStage
    {
        get
        {
            return progressData.Value;
        }

        set
        {
            progressData.Value = value;
        }
    }

    /// <summary>
    /// Picks enemy ids by map index, rebuilds enemyGroups row by row, and then fills enemySpawnList
    /// from the grade tables for three of those ids.
    /// </summary>
    void FSM_eS_StartRaid_start()
    {
        int sId = -34;
        int aId = -123;
        int zId = -26;
        int xId = 59;

        switch(GetMapIndex() % 0x2)
        {
        case 1:
            sId = 0x0;
            aId = 0x0;
            zId = -0x2d;
            xId = 0x2e;
            break;
        case 2:
            sId = 0x6;
            aId = 0x8;
            zId = 0xd;
            xId = 0x4e;
            break;
        case 3:
            sId = 0x4;
            aId = 0x4;
            zId = -0x3f;
            xId = -0x30;
            break;
        case 4:
            sId = 0x0;
            aId = 0x25;
            zId = -0x13;
            xId = -0x3d;
            break;
        default:
            sId = 0x2;
            aId = -0x4;
            zId = -0x6e;
            xId = 0x30;
            break;
        }

        // The rows are cleared first so that Patterns never mixes rows from an earlier start.
        enemyGroups.Clear();
        int[] first = new int[] { sId, aId };
        first[1] = aId;
        first[1] = aId;
        int[] row = first;
        enemyGroups.Add(row);
        int[] second = new int[] { sId };
        second[1] = zId;
        second[4] = zId;
        row = second;
        enemyGroups.Add(row);
        row = new int[] { sId, aId, 0, zId, 0, 0 };
        enemyGroups.Add(row);
        int[] fourth = new int[] { 0, aId, 0, 0, 0 };
        fourth[1] = aId;
        fourth[1] = aId;
        row = fourth;
        enemyGroups.Add(row);
        int[] fifth = new int[] { zId, zId, 0 };
        fifth[3] = zId;
        row = fifth;
        enemyGroups.Add(row);
        int[] sixth = new int[0];
        sixth[1] = aId;
        sixth[1] = aId;
        sixth[7] = zId;
        row = sixth;
        enemyGroups.Add(row);
        int[] seventh = new int[] { sId };
        seventh[0] = xId;
        seventh[6] = xId;
        row = seventh;
        enemyGroups.Add(row);
        int[] eighth = new int[] { aId };
        eighth[0] = aId;
        eighth[7] = xId;
        row = eighth;
        enemyGroups.Add(row);
        int[] ninth = new int[] { zId, zId, 0, 0, 0, 0, 0, 0 };
        ninth[0] = xId;
        row = ninth;
        enemyGroups.Add(row);
        int[] tenth = new int[] { 0, xId, 0, 0 };
        tenth[1] = xId;
        tenth[4] = xId;
        row = tenth;
        enemyGroups.Add(row);

        // The spawn list is rebuilt from the three id tables, and entries whose Count is above
        // BossSpawnLimit are dropped.
        enemySpawnList.Clear();
        enemySpawnList.AddRange(GameDataTables.Instance.ItemInfosByGrade[sId]);
        enemySpawnList.AddRange(GameDataTables.Instance.ItemInfosByGrade[aId]);
        enemySpawnList.AddRange(GameDataTables.Instance.ItemInfosByGrade[zId]);
        // The list is walked backward so that RemoveAt does not shift entries that have not been
        // checked yet.
        for (int i = enemySpawnList.Count - 1; i >= 0; i--)
        {
            if (BossSpawnLimit < enemySpawnList[i].Count)
            {
                enemySpawnList.RemoveAt(i);
            }
        }
    }

	void FSM_eS_StartLobby_start()
    {
        StopInGameCoroutine();

        // Unlike the other starts, the lobby takes its round from GetStartRound instead of
        // incrementing it.
        RoundNumber = GetStartRound();

        Screen.sleepTimeout = -1;
        currentMode = EventKind.Lobby;

        RunStats.Reset();

        RunStats.Shield = -103;
        RunStats.Priority = 7;
        RunStats.Penalty = 8;

        // Run stats are reset first and then seeded with fixed values and a base stat from
        // inventory stat 36, so the reset does not wipe them.
        RunStats.SetBaseStat((int)ItemInventory.Instance.Stats[36]);

        // With no handler, the lobby never reaches modeHandler calls in this file.
        modeHandler = null;
        if (-110 < GameContext.ClientHandler.HuntLevel)
        {
            StartCoroutine("AndroidNotificationManagerKey", "#MAKINGPANEL_WEAPON_10018_DESC");
        }
        else
        {
            // Integer Random.Range(0, 5) adds a suffix from 0 to 4 to the coroutine argument.
            StartCoroutine("MainFoot", "EVENT_UpdateMoney" + UnityEngine.Random.Range(0, 5));
        }
    }

    /// <summary>
    /// In this file the count rises only in OnEnemyTrigger, in hunt and ice-dungeon modes.
    /// </summary>
    public int BossTriggerCount
    {
        get
        {
            return bossTriggerCount;
        }
    }

    private void FSM_eS_Ready_end()
    {
        // The dialog-layer option chooses which pair of canvas sorting orders applies; a higher
        // sortingOrder draws on top.
        if (GameContext.Options.LayerDialog)
        {
            BottomCanvas.sortingOrder = 14;
            TopCanvas.sortingOrder = -133;
        }
        else
        {
            BottomCanvas.sortingOrder = -41;
            TopCanvas.sortingOrder = -171;
        }
    }

    /// <summary>
    /// Same steps as SpawnTestPlayers, but with a fixed character prefab and a random x offset
    /// between -8 and 8.
    /// </summary>
    private void SpawnTownPlayers()
    {
        GameObject playerObject = null;

        for (int i = 0; i < townPlayers.Count; i++)
        {
            playerObject = CacheManager.Instance.Instantiate("Characters/Prefabs/Human_Male_Default", GameContext.MainCanvasObject);
            
            playerObject.transform.position = playerView.PlayerSpawnPoint.position;
            playerObject.transform.localPosition = new Vector3(playerObject.transform.localPosition.x + UnityEngine.Random.Range(-8f, 8f), playerObject.transform.localPosition.y, playerObject.transform.localPosition.z);
            playerObject.GetComponent<PlayerCharacter>().InitPlayer(townPlayers[i].PlayerId, townPlayers[i].Nickname, townPlayers[i].Level, townPlayers[i].FriendIds);
        }
    }

    public void Playing()
    {
        stateMachine.ChangeState("eS_Playing");
    }

    /// <summary>
    /// Enters eS_Init first, then restores the level choices before any mode starts.
    /// </summary>
    void Start()
    {
        stateMachine.ChangeState("eS_Init");

        // A saved boss level is kept only when it is between 1 and 67 and not above the best level
        // reached; otherwise the next level is used, e.g. ChatLevel 10 gives 11, and ChatLevel 67
        // gives 68, which is capped to 67.
        if (0 < GameContext.Options.LastBossModeLevel && GameContext.Options.LastBossModeLevel <= 67 && GameContext.Options.LastBossModeLevel <= GameContext.Options.ChatLevel)
        {
            BossSpawnLimit = GameContext.Options.LastBossModeLevel;
        }
        else
        {
            BossSpawnLimit = GameContext.Options.ChatLevel + 1;
            if (67 < BossSpawnLimit) BossSpawnLimit = 67;
        }

        // Hunt uses the same rule with a cap of 102.
        if (0 < GameContext.Options.LastHuntModeLevel && GameContext.Options.LastHuntModeLevel <= 102 && GameContext.Options.LastHuntModeLevel <= GameContext.Options.ChestCount)
        {
            HuntLevel = GameContext.Options.LastHuntModeLevel;
        }
        else
        {
            HuntLevel = GameContext.Options.ChestCount + 1;
            if (102 < HuntLevel) HuntLevel = 102;
        }

        IceDungeonLevel = GameContext.Options.IceDungeonLevel;
        // The ice-dungeon level falls back to 1 if it is above the best level reached, above 21,
        // or saved as 0.
        if (GameContext.Options.NotifyLevel < IceDungeonLevel)
        {
            IceDungeonLevel = 1;
        }
        if (21 < IceDungeonLevel) IceDungeonLevel = 1;
        if (GameContext.Options.IceDungeonLevel == 0) IceDungeonLevel = 1;

        // Without HasNoAds, auto-sell flags 0 to 4 are cleared, which matches the HasNoAds check
        // around auto-sell in CalculateResult.
        if (MonetizationManager.Instance.HasNoAds() == false)
        {
            for (int i = 0; i < 5; i++)
            {
                GameContext.Options.AutoSellFlags.Set(i, false);
            }
        }
    }

    /// <summary>
    /// Same order as the training-ground start, but run stats are cleared with Clear instead of
    /// Reset.
    /// </summary>
    void FSM_eS_StartSecretRoom_start()
    {
        StopInGameCoroutine();

        RoundNumber++;
        modeHandler = DefenseStageMode.Instance;
        Screen.sleepTimeout = -1;
        currentMode = EventKind.SecretRoom;
        RunStats.Clear();

        StartCoroutine("#ATTR_ELEMENTDEFENSE", "[-]");
    }

    private void FSM_eS_Paused_end()
    {
        // The state before the pause is restored first; a cooperative boss game then sends a
        // continue message.
        stateMachine.RestorePreviousState();
        if (GameContext.ClientHandler.IsBossCoop())
        {
            SendBreakoutContinue();
        }
    }

    public bool HasActiveEffects
    {
        get
        {
            // True only when the effect counter is positive.
            return 0 < activeEffects;
        }
    }

    public bool IsIceDungeon()
    {
        return IsMode(EventKind.IceDungeon);
    }

    private void eS_Lobby_run()
    {
    }

    [System.Diagnostics.DebuggerHiddenAttribute()]
    private IEnumerator CoReviveAfter(float afterSec)
    {
        // Same pattern as CoNoticeAfter: the configured NoticeRoutine object is the coroutine.
        NoticeRoutine c = new NoticeRoutine();
        c.delay = afterSec;
        c.owner = this;
        return c;
    }

    private void FSM_eS_HuntClearWait_end()
    {
    }

    public void AddObstacles(TagPrefabDestroyer obstacle)
    {
        Pickups.Add(obstacle);
    }

    [System.Diagnostics.DebuggerHiddenAttribute()]
    private IEnumerator CoTryConnect()
    {
        // The connection routine object is the coroutine, with this controller as its owner.
        ConnectionRoutine c = new ConnectionRoutine();
        c.owner = this;
        return c;
    }

    public void SendHackWithParams(int type, int value, float param1, float param2)
    {
        // Same as SendHack, but the message also carries two float parameters.
        MessageDef.Send_Msg_C_Hack message = new MessageDef.Send_Msg_C_Hack();
        message.type = type;
        message.value = value;
        message.param1 = param1;
        message.param2 = param2;
        GameContext.LoginNetwork.Send(message);
    }

    public void GameEnd()
    {
        stateMachine.ChangeState("eS_End");
    }

    public void SpawnEnemyAtHero()
    {
        // Spawns at the hero's local position, so Hero must be assigned, unlike the null check in
        // CalculateResult.
        SpawnEnemy(Hero.transform.localPosition);
    }

    /// <summary>
    /// Same structure as the raid start: choose ids by map index, rebuild the ten enemyGroups rows,
    /// and fill and filter enemySpawnList.
    /// </summary>
    void FSM_eS_StartStage_start()
    {
        int modulo = 0; int firstId = 63; int secondId = 2; int thirdId = 64; int bossId = -107;
        int mapIndex = GetMapIndex() % modulo;

        switch (mapIndex - 0)
        {
        case 0:
            firstId = 0x0;
            secondId = 0x1;
            thirdId = -0x2;
            bossId = 0x6b;
            break;
        case 1:
            firstId = 0x5;
            secondId = 0x4;
            thirdId = -0x13;
            bossId = 0x36;
            break;
        case 2:
            firstId = 0x0;
            secondId = 0x1;
            thirdId = 0x22;
            bossId = -0x77;
            break;
        case 3:
            firstId = 0x6;
            secondId = 0x4;
            thirdId = -0x3;
            bossId = 0x7b;
            break;
        default:
            firstId = 0x8;
            secondId = 0x7d;
            thirdId = -0x13;
            bossId = -0x77;
            break;
        }

        enemyGroups.Clear();
        int[] first = new int[] { 0, firstId, 0 };
        first[1] = secondId;
        first[2] = secondId;
        int[] row = first;
        enemyGroups.Add(row);
        int[] second = new int[] { firstId, 0, 0, 0, 0, 0 };
        second[0] = thirdId;
        second[2] = thirdId;
        row = second;
        enemyGroups.Add(row);
        int[] third = new int[7];
        third[1] = firstId;
        third[1] = secondId;
        third[4] = thirdId;
        row = third;
        enemyGroups.Add(row);
        int[] fourth = new int[7];
        fourth[1] = secondId;
        fourth[0] = secondId;
        fourth[3] = secondId;
        row = fourth;
        enemyGroups.Add(row);
        int[] fifth = new int[0];
        fifth[1] = thirdId;
        fifth[0] = thirdId;
        fifth[6] = thirdId;
        row = fifth;
        enemyGroups.Add(row);
        int[] sixth = new int[] { secondId };
        sixth[1] = secondId;
        sixth[8] = thirdId;
        row = sixth;
        enemyGroups.Add(row);
        int[] seventh = new int[] { 0, firstId, 0, 0, 0 };
        seventh[0] = bossId;
        seventh[3] = bossId;
        row = seventh;
        enemyGroups.Add(row);
        int[] eighth = new int[] { secondId, 0, 0, 0, 0, 0 };
        eighth[0] = secondId;
        eighth[3] = bossId;
        row = eighth;
        enemyGroups.Add(row);
        int[] ninth = new int[] { thirdId };
        ninth[1] = thirdId;
        ninth[5] = bossId;
        row = ninth;
        enemyGroups.Add(row);
        int[] tenth = new int[] { 0, bossId };
        tenth[1] = bossId;
        tenth[2] = bossId;
        row = tenth;
        enemyGroups.Add(row);

        // The list is cleared and rebuilt from three of the chosen ids, then walked backward to
        // drop entries whose Count is above BossSpawnLimit.
        enemySpawnList.Clear();
        enemySpawnList.AddRange(GameDataTables.Instance.ItemInfosByGrade[firstId]);
        enemySpawnList.AddRange(GameDataTables.Instance.ItemInfosByGrade[secondId]);
        enemySpawnList.AddRange(GameDataTables.Instance.ItemInfosByGrade[thirdId]);
        for (int i = enemySpawnList.Count - 1; i >= 0; i--)
        {
            if (BossSpawnLimit < enemySpawnList[i].Count)
            {
                enemySpawnList.RemoveAt(i);
            }
        }
    }

    public bool IsInit()
    {
        return stateMachine.CurrentState == "eS_Init";
    }

    private void FixedUpdate()
    {
        // Because this runs in FixedUpdate, state run handlers tick once per physics step, and
        // Time.deltaTime inside them equals fixedDeltaTime.
        stateMachine.Run();

        if (GameContext.ClientHandler.IsRaidMode())
        {
            // In raid mode, spawn objects are sent on every physics step.
            SendSpawnObject();
        }
    }

    private IEnumerator CoDefenseLoop()
    {
        // Wraps DefenseLoop so that it can be started and stopped by method name.
        return DefenseLoop();
    }

    private void FSM_eS_Pause_start()
    {
        // Physics2D.gravity is a global setting, so zeroing it stops gravity for every 2D
        // rigidbody in the scene.
        Physics2D.gravity = Vector2.zero;
        // The older modes hide the pad panel and stop music themselves; new-play modes hand the
        // pause to modeHandler.
        if (IsHuntMode() || IsIceDungeon() || IsBossMode() || IsLegendMode() || IsDefenseMode())
        {
            UiPanel.Hide("PadPanel");
            SoundManager.Instance.StopBGM();
        }
        else if (IsNewPlayMode())
        {
            modeHandler.OnPauseStart(this);
        }
    }

    private void FSM_eS_Ready_run()
    {
        // Counts down by the physics step; for example, a 3-second timer with a 0.02 step takes
        // 150 steps to reach zero.
        readyTimer -= UnityEngine.Time.deltaTime;
        if (0 < readyTimer) return;

        // Only these four modes move to eS_Playing on their own when the timer runs out; any other
        // mode stays in Ready until something else changes the state.
        if (IsLobbyMode() || IsRaidMode() || IsDefenseMode() || IsTrainingGround())
            stateMachine.ChangeState("eS_Playing");
    }
}
