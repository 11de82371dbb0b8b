/*
 * Runs a defense stage as a lazily created singleton StageHooks mode. OnReadyStart fills enemyPool
 * from three grade groups chosen by StageNumber, and SpawnEnemy draws from that pool, so the pool
 * must be filled before any enemy spawns. GameStart records the client's spawn budget while a boss
 * exists. Each frame, OnPlayingRun advances run time and ends play once bossList is empty or the
 * stage is busy. When the budget falls to half its starting value, it queues a wave that spawns
 * three enemies every half second. GiveStageBuff and InitBoss scale monster stats and boss size
 * with StageNumber.
 */
using System.Collections.Generic;
using UnityEngine;

public class DefenseStageMode : StageHooks
{
    public int StageNumber
    {
        get
        {
            return stageNumber.Value;
        }
        set
        {
            stageNumber.Value = value;
        }
    }

    public StageHooks.StagePhase CurrentDifficulty
    {
        get
        {
            return difficulty;
        }
        set
        {
            difficulty = value;
        }
    }

    public bool IsRunning
    {
        get
        {
            return isRunning;
        }
        set
        {
            isRunning = value;
        }
    }

    public static DefenseStageMode Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new DefenseStageMode();
            }
            return instance;
        }
    }

    public DefenseStageMode()
    {
        // Sets the inherited phase, so a new instance starts on the defence main panel phase.
        phaseState = StageHooks.StagePhase.ShowDefenceMainPanel;
    }

    public override void SpawnEnemy(StageController stage, Vector3 position)
    {
        MonsterData monster = null;
        GameObject gameObject = null;
        // The int overload of Random.Range excludes its maximum, so this yields 0 or 1: an even
        // chance of the left or right spawn point. The caller's position is discarded.
        if (UnityEngine.Random.Range(0, 2) == 0)
        {
            position = stage.PlayerView.LeftSpawnPosition;
        }
        else
        {
            position = stage.PlayerView.RightSpawnPosition;
        }
        // With an int range, any index in the pool can be drawn. An empty pool leaves no valid
        // index, so SetTrainingGroundEnemyGroup must run first.
        monster = enemyPool[UnityEngine.Random.Range(0, enemyPool.Count)];
        if (monster != null)
        {
            gameObject = CacheManager.Instance.Instantiate("Characters/Prefabs/" + monster.Sound, GameContext.MainCanvasObject);
            // Adds a horizontal jitter of -15..14 tenths, which is -1.5 to 1.4 units.
            gameObject.transform.localPosition = position + new Vector3((float)UnityEngine.Random.Range(-15, 15) * 0.1f, 0f, 0f);
            // In IceDungeon the value passed to InitPuppet is offset by 75. At stage 3, for
            // example, it passes 78.
            if (CurrentDifficulty == StageHooks.StagePhase.IceDungeon)
            {
                gameObject.GetComponent<PlayerCharacter>().InitPuppet(null, monster, Vector3.one * monster.Wander, StageNumber + 75);
            }
            else
            {
                gameObject.GetComponent<PlayerCharacter>().InitPuppet(null, monster, Vector3.one * monster.Wander, StageNumber);
            }
        }
    }

    public override void SpawnBoss(StageController stage, Vector3 position)
    {
        MonsterData monster = null;
        position = stage.PlayerView.RightSpawnPosition;
        // Draws a key of 503, 504 or 505. If the key is not in ItemInfos, no boss spawns.
        if (GameDataTables.Instance.ItemInfos.TryGetValue(503 + UnityEngine.Random.Range(0, 3), out monster))
        {
            GameObject gameObject = CacheManager.Instance.Instantiate("Characters/Prefabs/" + monster.Sound, GameContext.MainCanvasObject);
            gameObject.transform.localPosition = position + new Vector3((float)UnityEngine.Random.Range(-5, 5) * 0.1f, 0f, 0f);
            gameObject.GetComponent<PlayerCharacter>().InitBoss(this, monster);
        }
    }

    public override void GameStart(StageController stage)
    {
        isRunning = true;
        stage.RunStats.Reset();
        stage.Playing();
        GameContext.IsChatReady = true;
        // With no boss, initialSpawnBudget stays 0, and the wave trigger in OnPlayingRun never
        // fires, because it needs a budget above 0.
        if (null == stage.GetBossCharacter())
        {
            initialSpawnBudget = 0;
        }
        else
        {
            initialSpawnBudget = GameContext.ClientHandler.spawnBudget;
        }
    }

    public override void InitBoss(PlayerCharacter boss, MonsterData monster)
    {
        // Adds 0.012 scale per stage, capped at 0.8. Stage 10 gives Wander + 0.12. From stage 67
        // (0.804) the cap applies.
        float scaleBonus = (float)StageNumber * 0.012f;
        if (scaleBonus > 0.8f)
        {
            scaleBonus = 0.8f;
        }
        boss.transform.localScale = Vector3.one * (monster.Wander + scaleBonus);
    }

    public override void GiveStageBuff(PlayerCharacter character)
    {
        int level = StageNumber;
        int rateLevel = StageNumber;
        if (CurrentDifficulty == StageHooks.StagePhase.IceDungeon)
        {
            level = 76;
            // Health-like stat 50 becomes s*(level-1) + s*1.18^(level-1). Ice stages fix level at
            // 76; the table rate still uses the real StageNumber.
            character.Stats2[50] = character.Stats2[50] * (float)(level - 1) + character.Stats2[50] * Mathf.Pow(1.18f, level - 1);
            character.Stats2[1] *= Mathf.Pow(1.108f, level - 1);
            character.Stats2[34] *= Mathf.Pow(1.09f, level - 1);
            character.Stats2[50] *= GameDataTables.Instance.GetIceDungeonIncrementRate(rateLevel);
            character.Stats2[1] *= GameDataTables.Instance.GetIceDungeonIncrementRate(rateLevel);
            // Stat 34 gets an extra 1.5x on top of the shared increment rate.
            character.Stats2[34] *= GameDataTables.Instance.GetIceDungeonIncrementRate(rateLevel) * 1.5f;
        }
        else
        {
            // At level 1 this keeps s, because s*0 + s*1 = s. At level 2 it gives s + 1.18s =
            // 2.18s.
            character.Stats2[50] = character.Stats2[50] * (float)(level - 1) + character.Stats2[50] * Mathf.Pow(1.18f, level - 1);
            // Above stage 90 the growth base drops from 1.108 to 1.105.
            if (90 < level)
            {
                character.Stats2[1] *= Mathf.Pow(1.105f, rateLevel - 1);
            }
            else
            {
                character.Stats2[1] *= Mathf.Pow(1.108f, rateLevel - 1);
            }
            // Outside IceDungeon, stat 34 is always zeroed.
            character.Stats2[34] = 0f;
        }
    }

    public override void OnNotifyBossDie(StageController stage)
    {
        // Play ends only when no boss character is left. Other deaths are ignored here.
        if (null == stage.GetBossCharacter())
        {
            OnSetPlayEnd(stage);
        }
    }

    public override void OnPlayingRun(StageController stage)
    {
        if (isRunning)
        {
            stage.RunStats.Height += UnityEngine.Time.deltaTime;
            // Once play has ended, isRunning is false, so later frames take the else branch. This
            // keeps OnSetPlayEnd from firing again each frame.
            if (stage.bossList.Count == 0 || stage.IsBusy)
            {
                OnSetPlayEnd(stage);
            }
            else if (0f < pendingSpawnCount)
            {
                // The timer is decremented before the check. A wave queued with spawnTimer 0
                // spawns on the very next frame.
                spawnTimer -= UnityEngine.Time.deltaTime;
                if (spawnTimer <= 0f)
                {
                    // Large queues spawn in batches of three every 0.5 s. A queue of 7 spawns 3,
                    // then 3, then the final 1. A queue of exactly 3 goes to the else branch and
                    // spawns all three at once.
                    if (3f < pendingSpawnCount)
                    {
                        for (int i = 0; i < 3; i++)
                        {
                            SpawnEnemy(stage, Vector3.zero);
                            pendingSpawnCount -= 1f;
                        }
                        spawnTimer = 0.5f;
                    }
                    else
                    {
                        // The loop spawns the ceiling of pendingSpawnCount. The count only ever
                        // comes from an int and is reduced by whole steps, so it matches the
                        // remaining count.
                        for (int j = 0; (float)j < pendingSpawnCount; j++)
                        {
                            SpawnEnemy(stage, Vector3.zero);
                        }
                        pendingSpawnCount = 0f;
                        spawnTimer = 0f;
                    }
                }
            }
            else if (0 < initialSpawnBudget && GameContext.ClientHandler.spawnBudget <= initialSpawnBudget / 2)
            {
                pendingSpawnCount = initialSpawnBudget;
                spawnTimer = 0f;
            }
        }
        else
        {
            // After play ends, run time keeps growing while bosses remain. With no bosses, the
            // stats are reset once 10 s have passed since StartTime.
            if (0f < stage.RunStats.StartTime)
            {
                if (0 < stage.bossList.Count)
                {
                    stage.RunStats.Height += UnityEngine.Time.deltaTime;
                }
                else if (10f < UnityEngine.Time.time - stage.RunStats.StartTime)
                {
                    stage.RunStats.Reset();
                }
            }
            if (stage.IsBusy)
            {
                GameContext.ClientHandler.RevivePlayer(3f);
            }
        }
    }

    public override void OnPauseStart(StageController stage)
    {
        UiPanel.Hide("PadPanel");
        SoundManager.Instance.StopBGM();
    }

    public override void OnPlayingStart(StageController stage)
    {
        UiPanel.Show("PadPanel");
        SoundManager.Instance.PlayBGM("BGM_Halloween");
    }

    public override void OnLoadMap(StageController stage)
    {
        UiPanel.Hide("TopBarPanel");
        UiPanel.Hide("DownMenuPanel");
        UiPanel.Hide("PadPanel");
        SoundManager.Instance.PlayBGM("BGM_Halloween");
    }

    public override void OnReadyStart(StageController stage)
    {
        // The enemy pool is rebuilt here, before GameStart, so SpawnEnemy has monsters to draw
        // from.
        SetTrainingGroundEnemyGroup();
        SoundManager.Instance.PlayBGM("BGM_Halloween");
        UiPanel.Show("TrainingGroundPanel");
    }

    public override void AskQuitInGame()
    {
        // The callback answers through AskQuitInGameResult.
        MessagePopup.SimpleYesNoMsg("#MSG_QUIT_IN_DEFENSE", AskQuitInGameResult);
    }

    private void SetTrainingGroundEnemyGroup()
    {
        int num = 1;
        int num2 = 6;
        int num3 = 11;
        // The remainder picks grades n, n+5 and n+10. Stage 7 gives grades 2, 7 and 12. A
        // remainder of 0 (stages 5, 10, and so on) takes the default of 5, 10 and 15.
        switch (StageNumber % 5)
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
        // Clearing first stops pools from earlier stages piling up across repeated OnReadyStart
        // calls.
        enemyPool.Clear();
        enemyPool.AddRange(GameDataTables.Instance.ItemInfosByGrade[num]);
        enemyPool.AddRange(GameDataTables.Instance.ItemInfosByGrade[num2]);
        enemyPool.AddRange(GameDataTables.Instance.ItemInfosByGrade[num3]);
    }

    private void OnSetPlayEnd(StageController stage)
    {
        // Fires the end event before clearing isRunning and chat readiness. If the stage is busy,
        // it also asks the client to revive the player with 3f.
        EventDispatcher.Instance.FireEvent(true, "EVENT_NotifySetPlayEnd");
        isRunning = false;
        GameContext.IsChatReady = false;
        if (stage.IsBusy)
        {
            GameContext.ClientHandler.RevivePlayer(3f);
        }
    }

    private void AskQuitInGameResult(int result)
    {
        // A result of 1 leaves for the lobby. Any other answer resumes play through the client
        // handler.
        if (result == 1)
        {
            UiPanel.Hide("PadPanel");
            EventDispatcher.Instance.FireEvent(false, "EVENT_StartLobbyMode");
        }
        else
        {
            GameContext.ClientHandler.Playing();
        }
    }

    private static DefenseStageMode instance = null;

    private bool isRunning = false;

    /// <summary>
    /// The client's spawnBudget captured at GameStart. A wave is queued when the live budget
    /// reaches half of this.
    /// </summary>
    private int initialSpawnBudget = 0;

    private float spawnTimer = 0f;

    /// <summary>
    /// Enemies still to spawn in the current wave. It is a float but only ever holds whole numbers.
    /// </summary>
    private float pendingSpawnCount = 0f;

    /// <summary>
    /// Held as a ProtectedInt starting at 1, and read and written through its Value by StageNumber.
    /// </summary>
    private ProtectedInt stageNumber = new ProtectedInt(1);

    /// <summary>
    /// Filled only by SetTrainingGroundEnemyGroup and read by SpawnEnemy.
    /// </summary>
    private List<MonsterData> enemyPool = new List<MonsterData>();

    private StageHooks.StagePhase difficulty = StageHooks.StagePhase.SetAntiMacroPanelPosition;
}
