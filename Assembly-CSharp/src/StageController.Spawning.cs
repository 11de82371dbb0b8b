/*
 * Sets up the stage controller as the game's shared client handler, builds its state machine and
 * event subscriptions, and spawns enemies, bosses, item drops and networked players for the
 * current mode. Awake stores this instance in GameContext, fills any missing scene references, and
 * then registers states and listeners, so that later events move the game between states through
 * stateMachine.ChangeState. The spawn methods return early in lobby mode. When IsNewPlayMode is
 * true, they pass the work to modeHandler instead of running the per-mode logic here.
 * AddActiveCharacter sorts characters into activeUnits or bossList by tag, and UpdateNetPlayer
 * searches activeUnits to sync remote players.
 */
using UnityEngine;
using System.Collections;
using MessageDef;
using System.Collections.Generic;

public partial class StageController : MonoBehaviour
{
    void Awake()
    {
        // Assigning ClientHandler first lets other code reach this controller through GameContext;
        // SpawnBoss below reads HuntLevel and BossSpawnLimit that way.
        GameContext.ClientHandler = this;

        // Each scene object is looked up by name only while its GameContext slot is still null, so
        // a reference stored earlier is kept rather than searched for again.
        if (null == GameContext.MainCanvasObject)
            GameContext.MainCanvasObject = GameObject.Find("PlayGround");

        if (null == GameContext.LoadingImageObject)
            GameContext.LoadingImageObject = GameObject.Find("DialogLayer");

        if (null == GameContext.PopupObject)
            GameContext.PopupObject = GameObject.Find("DamageLayer");

        // Clear runs before every AddListener call in this method, so it cannot remove the
        // listeners this Awake registers.
        EventDispatcher.Instance.Clear();

        MonetizationManager.Instance.InitIAP();

        // FSM_S_change is installed as the change handler before any state exists.
        stateMachine.SetChangeHandler(new StateMachine2.StateChangedHandler(FSM_S_change));

        // AddState takes a name and then start, run and end actions. The mode-start states below
        // pass null for run and end, so they only act on entry. The name strings must match the
        // ChangeState calls exactly, including the spelling "eS_StartTraningGround".
        stateMachine.AddState("eS_Init", new StateMachine2.StateAction(eS_Init_start), new StateMachine2.StateAction(eS_Init_run), null);
        stateMachine.AddState("eS_Lobby", new StateMachine2.StateAction(eS_Lobby_start), new StateMachine2.StateAction(eS_Lobby_run), null);
        stateMachine.AddState("eS_StartHunt", new StateMachine2.StateAction(eS_StartHunt_start), null, null);
        stateMachine.AddState("eS_StartIceDungeon", new StateMachine2.StateAction(eS_StartIceDungeon_start), null, null);
        stateMachine.AddState("eS_StartBoss", new StateMachine2.StateAction(eS_StartBoss_start), null, null);
        stateMachine.AddState("eS_StartLegend", new StateMachine2.StateAction(eS_StartLegend_start), null, null);
        stateMachine.AddState("eS_StartRaid", new StateMachine2.StateAction(eS_StartRaid_start), null, null);
        stateMachine.AddState("eS_StartDefense", new StateMachine2.StateAction(eS_StartDefense_start), null, null);
        stateMachine.AddState("eS_StartPvp", new StateMachine2.StateAction(eS_StartPvp_start), null, null);
        stateMachine.AddState("eS_StartRankDungeon", new StateMachine2.StateAction(eS_StartRankDungeon_start), null, null);
        stateMachine.AddState("eS_StartTraningGround", new StateMachine2.StateAction(eS_StartTrainingGround_start), null, null);

        stateMachine.AddState("eS_Ready", new StateMachine2.StateAction(FSM_eS_Ready_start), new StateMachine2.StateAction(FSM_eS_Ready_run), null);
        stateMachine.AddState("eS_Stay", new StateMachine2.StateAction(FSM_eS_Stay_start), new StateMachine2.StateAction(FSM_eS_Stay_run), null);
        stateMachine.AddState("eS_Playing", new StateMachine2.StateAction(FSM_eS_Playing_start), new StateMachine2.StateAction(FSM_eS_Playing_run), null);
        stateMachine.AddState("eS_End", new StateMachine2.StateAction(FSM_eS_End_start), new StateMachine2.StateAction(FSM_eS_End_run), null);

        // Handlers registered with ValueCallback<object> receive a payload with the event, while
        // VoidCallback handlers receive none.
        EventDispatcher.Instance.AddListener("EVENT_StartPlayMode", new ValueCallback<object>(OnStartPlayMode));
        EventDispatcher.Instance.AddListener("EVENT_StartLobbyMode", new VoidCallback(OnStartLobbyMode));
        EventDispatcher.Instance.AddListener("EVENT_StartHuntMode", new VoidCallback(OnStartHuntMode));
        EventDispatcher.Instance.AddListener("EVENT_StartIceDungeon", new VoidCallback(OnStartIceDungeon));
        EventDispatcher.Instance.AddListener("EVENT_StartBossMode", new VoidCallback(OnStartBossMode));
        EventDispatcher.Instance.AddListener("EVENT_StartLegendMode", new VoidCallback(OnStartLegendMode));
        EventDispatcher.Instance.AddListener("EVENT_StartRaidMode", new VoidCallback(OnStartRaidMode));

        EventDispatcher.Instance.AddListener("EVENT_StartDefenseMode", new ValueCallback<object>(OnStartDefenseMode));

        EventDispatcher.Instance.AddListener("EVENT_StartPvpMode", new VoidCallback(OnStartPvpMode));

        EventDispatcher.Instance.AddListener("EVENT_NotifyGameStart", new VoidCallback(OnNotifyGameStart));
        EventDispatcher.Instance.AddListener("EVENT_NotifyPlayerDie", new VoidCallback(OnNotifyPlayerDie));
        EventDispatcher.Instance.AddListener("EVENT_NotifyBossDie", new VoidCallback(OnNotifyBossDie));
        EventDispatcher.Instance.AddListener("EVENT_NotifySpawnBoss", new ValueCallback<object>(OnNotifySpawnBoss));
        EventDispatcher.Instance.AddListener("EVENT_NotifyDefenseObjectDead", new VoidCallback(OnNotifyDefenseObjectDead));
        

        // Of all the states, only Pause and Result are given an end action.
        stateMachine.AddState("eS_Restart", new StateMachine2.StateAction(FSM_eS_Restart_start), new StateMachine2.StateAction(FSM_eS_Restart_run), null);
        stateMachine.AddState("eS_Revive", new StateMachine2.StateAction(FSM_eS_Revive_start), new StateMachine2.StateAction(FSM_eS_Revive_run), null);
        stateMachine.AddState("eS_Pause", new StateMachine2.StateAction(FSM_eS_Pause_start), new StateMachine2.StateAction(FSM_eS_Pause_run), new StateMachine2.StateAction(FSM_eS_Pause_end));
        stateMachine.AddState("eS_Result", new StateMachine2.StateAction(FSM_eS_Result_start), new StateMachine2.StateAction(FSM_eS_Result_run), new StateMachine2.StateAction(FSM_eS_Result_end));
    }
    /// <summary>
    /// The pause run action is empty, so the pause state does its work only in its start and end
    /// actions.
    /// </summary>
    void FSM_eS_Pause_run()
    {
    }

    /// <summary>
    /// Returns true when at least one of the three in-game panels is showing, and false otherwise.
    /// </summary>
    private bool IsOpenUIInGame()
    {
        if (UiPanel.IsShow("ClassPanel")
            || UiPanel.IsShow("InventoryPanel")
            || UiPanel.IsShow("GuideBookPanel")
            )
        {
            return true;
        }

        return false;        
    }

    void OnStartLegendMode()
    {
        stateMachine.ChangeState("eS_StartLegend");
    }

    /// <summary>
    /// The coroutine is started by its string name with the player spawn point's local position, so
    /// StopCoroutine can later stop it by the same name.
    /// </summary>
    public void SpawnRankDungeon()
    {
        if (true == IsLobbyMode())
            return;

        StartCoroutine("CoSpawnEnemyAtBossTime", playerView.PlayerSpawnPoint.localPosition);
    }

    public void Result()
    {
        stateMachine.ChangeState("eS_Result");
    }

    public void Lobby()
    {
        stateMachine.ChangeState("eS_Lobby");
    }
    public void Pause()     { stateMachine.ChangeState("eS_Pause"); }

    /// <summary>
    /// Spawns three random enemies near vecPos at a level chosen by the mode, and in hunt or ice
    /// dungeon mode may add a gold variant. Nothing spawns in lobby mode or once isBossDefeated is
    /// set.
    /// </summary>
    public void SpawnEnemy(Vector3 vecPos)
    {
        if (true == IsLobbyMode())
            return;

        if (true == isBossDefeated)
            return;

        if (true == IsNewPlayMode())
        {
            modeHandler.SpawnEnemy(this, vecPos);
            return;
        }

        // Each call tries exactly three spawns.
        int iSpawnStart = 3;
        MonsterData enemy_data = null;
        GameObject monster = null;
        int first_monster_id = 0;
        int iLevel = 0;

        // iMaxMoster starts at the number of enemy groups and is lowered to the mode's level; for
        // example, HuntLevel 5 with 20 groups gives 5.
        int iMaxMoster = enemyGroups.Count;
        if (IsHuntMode())
        {
            if (HuntLevel < iMaxMoster)
                iMaxMoster = HuntLevel;

            iLevel = HuntLevel;
        }
        else if (IsIceDungeon())
        {
            // Ice dungeon levels are offset by 75, so IceDungeonLevel 2 gives iLevel 77.
            iLevel = IceDungeonLevel + 75;
            if (iLevel < iMaxMoster)
                iMaxMoster = iLevel;
        }
        else if (IsBossMode())
        {
            if (BossSpawnLimit < iMaxMoster)
                iMaxMoster = BossSpawnLimit;

            iLevel = BossSpawnLimit;
        }
        else if (IsDefenseMode())
        {
            // Defense mode uses RunStats.Armor as the level and leaves the cap at the group count.
            // Any other mode keeps iLevel at 0.
            iLevel = RunStats.Armor;
        }

        for (int i = 0; i < iSpawnStart; ++i)
        {
            // The integer overload of Random.Range excludes its upper bound, so the index runs
            // from 0 to Count-1. enemySpawnList must therefore be non-empty here.
            enemy_data = enemySpawnList[Random.Range(0, enemySpawnList.Count)];
            // A null entry skips that slot, so a call can produce fewer than three monsters.
            if (null != enemy_data)
            {
                // The prefab path comes from enemy_data.Sound, and the instance is parented under
                // MainCanvasObject.
                monster = CacheManager.Instance.Instantiate("Characters/Prefabs/" + enemy_data.Sound, GameContext.MainCanvasObject);
                // Random.Range(-30, 30) yields -30..29, which the 0.1 factor turns into an x
                // offset from -3.0 to 2.9.
                monster.transform.localPosition = vecPos + new Vector3((Random.Range(-30, 30) * 0.1f), 0f, 0f);

                PlayerCharacter component = monster.GetComponent<PlayerCharacter>();
                // Legend mode uses InitLegendPuppet with no level argument and never records
                // first_monster_id.
                if (true == IsLegendMode())
                    component.InitLegendPuppet(null, enemy_data, Vector3.one * enemy_data.Wander);
                else
                {
                    component.InitPuppet(null, enemy_data, Vector3.one * enemy_data.Wander, iLevel);

                    // The gold roll below uses the first slot's monster id. If that slot was null
                    // or legend mode is active, the id stays 0.
                    if (0 == i)
                        first_monster_id = enemy_data.Index;
                }
            }
        }

        // The gold variant needs hunt or ice dungeon mode, a positive RunStats.Penalty, and a
        // float roll above 97. Unity's float Random.Range is inclusive, so the roll lands in (97,
        // 100], roughly 3%.
        if (true == IsHuntMode() || true == IsIceDungeon())
        {
            if (0 < RunStats.Penalty)
            {
                if (97f < Random.Range(0f, 100f))
                {
                    // The first monster's id is looked up in ItemInfos; if no entry is found, no
                    // gold monster spawns and Penalty is left unchanged.
                    if (true == GameDataTables.Instance.ItemInfos.TryGetValue(first_monster_id, out enemy_data))
                    {
                        // Each gold spawn uses up one unit of Penalty, so a Penalty of 2 allows at
                        // most two gold monsters.
                        --RunStats.Penalty;
                        monster = CacheManager.Instance.Instantiate("Characters/Prefabs/" + enemy_data.Sound, GameContext.MainCanvasObject);
                        monster.transform.localPosition = vecPos + new Vector3((Random.Range(-30, 30) * 0.1f), 0f, 0f);
                        PlayerCharacter component = monster.GetComponent<PlayerCharacter>();

                        component.InitPuppetGold(null, enemy_data);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Subtracting Time.deltaTime makes readyTimer a countdown in seconds. As soon as it reaches
    /// zero or below, the state switches to eS_Playing.
    /// </summary>
    void FSM_eS_Stay_run()
    {
        readyTimer -= Time.deltaTime;
        if (0 >= readyTimer)
        {
            stateMachine.ChangeState("eS_Playing");
        }
    }

    /// <summary>
    /// Returns the same isBossDefeated flag that makes SpawnEnemy return early.
    /// </summary>
    public bool IsSpawnLocked
    {
        get { return isBossDefeated; }
    }

    public bool IsHuntMode()
    {
        return IsMode(EventKind.Hunt);
    }

    public bool IsRaidMode()
    {
        return IsMode(EventKind.Raid);
    }

    /// <summary>
    /// Only true in training ground mode while DefenseStageMode's current difficulty is the
    /// IceDungeon phase.
    /// </summary>
    public bool IsTraniningGroundIceDungeon()
    {
        return IsMode(EventKind.TrainingGround) && DefenseStageMode.Instance.CurrentDifficulty == StageHooks.StagePhase.IceDungeon;
    }

    void eS_Init_start()
    {
        // A Unity canvas with a higher sortingOrder draws on top. LayerDialog true puts TopCanvas
        // above BottomCanvas, and false swaps them.
        if (true == GameContext.Options.LayerDialog)
        {
            BottomCanvas.sortingOrder = 3000;
            TopCanvas.sortingOrder = 3001;
        }
        else
        {
            BottomCanvas.sortingOrder = 3001;
            TopCanvas.sortingOrder = 3000;
        }
    }

    /// <summary>
    /// Entering the lobby stops in-game coroutines, bumps RoundNumber, gives screen sleep back to
    /// the system setting and resets run stats before the lobby map loads.
    /// </summary>
    void eS_Lobby_start()
    {
        StopInGameCoroutine();
        RoundNumber++;
        currentMode = EventKind.Lobby;
        Screen.sleepTimeout = SleepTimeout.SystemSetting;
        RunStats.Reset();
        BuffManager.DropRate.CurrentSpin.Reset();

        if (GameDataTables.Instance.IsOverDay(GameContext.Options.Bonus, 1))
        {
            UiPanel.Show("AttendancePanel");
        }

        if (GameDataTables.Instance.IsOverDay(GameContext.Options.DiamondCount, 1))
        {
            // A player-info update message is sent to the login network when IsOverDay is true for
            // the stored DiamondCount.
            Send_Msg_C_UpdatePlayerInfo msg = new Send_Msg_C_UpdatePlayerInfo();
            GameContext.LoginNetwork.Send(msg);
        }

        // CoLoadMap is started by name with the map name as its argument.
        StartCoroutine("CoLoadMap", "Lobby");
    }

    /// <summary>
    /// Boss mode keeps the screen awake during play and clears modeHandler, so no handler left over
    /// from an earlier mode takes over spawning.
    /// </summary>
    void eS_StartBoss_start()
    {
        StopInGameCoroutine();
        RoundNumber++;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        currentMode = EventKind.Boss;
        RunStats.Reset();
        // Shield is set after Reset so that the reset does not overwrite the starting value of 5.
        RunStats.Shield = 5;
        modeHandler = null;
        StartCoroutine("CoLoadMap", "Boss");
    }

    public void SpawnBoss(Vector3 vecPos)
    {
        if (true == IsLobbyMode())
            return;

        if (true == IsNewPlayMode())
        {
            modeHandler.SpawnBoss(this, vecPos);
            return;
        }

        // iBossIdx stays 0 in any mode not listed below, and the boss spawns only if that index is
        // found in ItemInfos.
        MonsterData boss_data = null;
        int iBossIdx = 0;

        if (IsHuntMode())
        {
            // Hunt levels 100, 101 and 102 map to themselves and are checked before the
            // 77-or-above branch. Levels up to 10 use boss 1. For other levels below 77, HuntLevel
            // 25 gives Random.Range(0, 15) + 1, which is 1..15.
            if (GameContext.ClientHandler.HuntLevel == 100)
                iBossIdx = 100;
            else if (GameContext.ClientHandler.HuntLevel == 101)
                iBossIdx = 101;
            else if (GameContext.ClientHandler.HuntLevel == 102)
                iBossIdx = 102;
            else if (GameContext.ClientHandler.HuntLevel <= 10)
                iBossIdx = 1;
            else if (77 <= GameContext.ClientHandler.HuntLevel)
                iBossIdx = Random.Range(0, GameContext.Options.ChatLevel) + 1;
            else
                iBossIdx = Random.Range(0, GameContext.ClientHandler.HuntLevel - 10) + 1;
        }
        else if (IsIceDungeon())
        {
            // The integer range excludes 67, so the ice dungeon boss index is 61..66.
            iBossIdx = Random.Range(61, 67);
        }
        else if (IsBossMode())
        {
            // Boss mode uses BossSpawnLimit directly as the boss index; SpawnEnemy uses the same
            // value as the enemy level.
            iBossIdx = GameContext.ClientHandler.BossSpawnLimit;
        }
        else if (IsLegendMode())
        {
            iBossIdx = Random.Range(0, GameContext.Options.ChatLevel) + 1;
        }
        else if (IsDefenseMode())
        {
            iBossIdx = Random.Range(0, GameContext.Options.ChatLevel) + 1;
        }

        if (true == GameDataTables.Instance.ItemInfos.TryGetValue(iBossIdx, out boss_data))
        {
            GameObject boss = CacheManager.Instance.Instantiate("Characters/Prefabs/" + boss_data.Sound, GameContext.MainCanvasObject);
            boss.transform.localPosition = vecPos;
            boss.GetComponent<PlayerCharacter>().InitBoss(boss_data);
        }
    }

    /// <summary>
    /// A Comparison for List.Sort that orders items by descending Grade. For example, a left grade
    /// of 3 against a right grade of 5 returns 1, which places the grade-5 item first.
    /// </summary>
    public static int SortByGrade(ItemInventory.Item left, ItemInventory.Item right)
    {
        if (left.Grade < right.Grade)
            return 1;

        if (right.Grade < left.Grade)
            return -1;

        return 0;
    }

    public void AddCharacter(PlayerCharacter character)
    {
        characters.Add(character);
    }

    /// <summary>
    /// A character tagged "Player" goes into activeUnits and any other tag into bossList.
    /// RemoveActiveCharacter checks the tag the same way, so a tag that changes between add and
    /// remove would target the wrong list.
    /// </summary>
    public void AddActiveCharacter(PlayerCharacter character)
    {
        if (character.CompareTag("Player"))
            activeUnits.Add(character);
        else
            bossList.Add(character);
    }

    public void RemoveActiveCharacter(PlayerCharacter character)
    {
        if (character.CompareTag("Player"))
            activeUnits.Remove(character);
        else
            bossList.Remove(character);
    }

    /// <summary>
    /// Places a pumpkin coin pickup set to material 900005 with a count of 1 at vecPos, plays it,
    /// and returns true.
    /// </summary>
    public bool DropPumpkinCoin(Vector3 vecPos, bool bForce = false)
    {
        GameObject coin = CacheManager.Instance.Instantiate("Items/Prefabs/PumpkinCoin", GameContext.MainCanvasObject);
        coin.transform.localPosition = vecPos;
        coin.GetComponent<ItemPickup>().SetMaterial(900005, 1);
        coin.GetComponent<ItemPickup>().Play();
        return true;
    }

    /// <summary>
    /// Spawns a material pickup at vecPos carrying the given index and count, then picks its render
    /// index from the material id. Ids not listed in the switch use render index 39. This method
    /// always returns true.
    /// </summary>
    public bool DropMaterial(Vector3 vecPos, int iMaterialIdx, int iCount)
    {
        GameObject material = null;
        material = CacheManager.Instance.Instantiate("Items/Prefabs/Materials", GameContext.MainCanvasObject);
        material.transform.localPosition = vecPos;
        material.GetComponent<ItemPickup>().Play();
        material.GetComponent<ItemPickup>().SetMaterial(iMaterialIdx, iCount);

        switch (iMaterialIdx)
        {
            case 900002:
                material.GetComponent<ItemPickup>().SetRenderIndex(28);
                break;
            case 900004:
                material.GetComponent<ItemPickup>().SetRenderIndex(35);
                break;
            case 900009:
                material.GetComponent<ItemPickup>().SetRenderIndex(34);
                break;
            case 900010:
                material.GetComponent<ItemPickup>().SetRenderIndex(36);
                break;
            case 900011:
                material.GetComponent<ItemPickup>().SetRenderIndex(37);
                break;
            default:
                material.GetComponent<ItemPickup>().SetRenderIndex(39);
                break;
        }

        return true;
    }

    /// <summary>
    /// Returns the SpawnBossTime iterator as the enumerator. Unity steps it each frame like any
    /// coroutine.
    /// </summary>
    IEnumerator CoSpawnEnemyAtBossTime(Vector3 vecPos)
    {
        return SpawnBossTime(vecPos);
    }

    /// <summary>
    /// Returns the SpawnWaveSequence enumerator, which Unity then steps as a coroutine.
    /// </summary>
    IEnumerator CoSpawnWave()
    {
        return SpawnWaveSequence();
    }

    /// <summary>
    /// Updates the active unit whose net id matches info with its position, health and facing, and
    /// spawns a new net player when no unit matches. Updates carrying the local player's own net id
    /// are ignored.
    /// </summary>
    public void UpdateNetPlayer(Recv_Msg_S_Raid_UpdateState.UpdatePlayerInfo info)
    {
        if (GameContext.Options.NetId == info.net_id)
            return;

        for (int i = 0; i < activeUnits.Count; ++i)
        {
            if (activeUnits[i].Stats.NetId == info.net_id)
            {
                activeUnits[i].Stats.Position.x = info.pos_x;
                activeUnits[i].Stats.Position.y = info.pos_y;
                activeUnits[i].SetHealth(info.health);

                // A direction_x of exactly zero leaves the current facing unchanged.
                if (info.direction_x < 0f)
                    activeUnits[i].ChangeDirection(PlayerCharacter.FacingDirection.Left, false);
                else if (info.direction_x > 0f)
                    activeUnits[i].ChangeDirection(PlayerCharacter.FacingDirection.Right, false);

                // Returning on the first match updates at most one unit and skips the spawn below.
                return;
            }
        }

        SpawnNetPlayer(info.net_id);
    }
}
