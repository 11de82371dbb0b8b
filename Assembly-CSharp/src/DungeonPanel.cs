/*
 * A Unity UI panel that chooses between a hunt stage and an ice dungeon stage, keeps a level for
 * each, and starts a round or spawns training enemies. Button handlers change stagePhase and the
 * two levels, and SetDungeon copies the chosen phase and level into DefenseStageMode before each
 * start or spawn. Update advances the press counter every frame and redraws the value label and
 * frame colors. UpdateUI runs on enable, on start, on phase toggle and on the play-end event, and
 * sets the title, the stage number and which SelectionItems entry is shown.
 */
using System.Security.Cryptography;
using UnityEngine;

public class DungeonPanel : UiPanel
{
    /// <summary>
    /// Each value is also an index into SelectionItems: Stopped shows element 0 and Running shows
    /// element 1.
    /// </summary>
    private enum RunState
    {
        Stopped = 0,
        Running = 1,
    }
    public UILabel TitleLabel;

    public UILabel ValueLabel;
    public UISprite LeftFrame;
    public UILabel RightFrame;

    public GameObject[] SelectionItems;

    private RunState runState;
    /// <summary>
    /// Both arrow buttons share this counter, and each press handler makes itself OnPressed only
    /// while no callback is set.
    /// </summary>
    private PressCounter pressCounter = new PressCounter(10);
    private StageHooks.StagePhase stagePhase = StageHooks.StagePhase.Hunt;
    /// <summary>
    /// Both levels start at 1, and the HuntLevel and DungeonLevel properties read and write them
    /// through Value.
    /// </summary>
    private ProtectedInt huntLevel = new ProtectedInt(1);
    private ProtectedInt dungeonLevel = new ProtectedInt(1);

    public int HuntLevel
    {
        get { return huntLevel.Value; }
        set { huntLevel.Value = value; }
    }

    public int DungeonLevel
    {
        get { return dungeonLevel.Value; }
        set { dungeonLevel.Value = value; }
    }

    private void OnEnable()
    {
        EventDispatcher.Instance.AddListener("EVENT_NotifySetPlayEnd", new VoidCallback(OnNotifySetPlayEnd));
        UpdateUI();
    }

    private void OnDisable()
    {
        EventDispatcher.Instance.RemoveListener("EVENT_NotifySetPlayEnd", new VoidCallback(OnNotifySetPlayEnd));
    }

    private void Update()
    {
        // The counter runs before UpdateState, so a level changed by a repeat press shows in the
        // label in the same frame.
        pressCounter.Run();
        UpdateState();
    }

    private void OnNotifySetPlayEnd()
    {
        // When play ends the panel goes back to Stopped, so UpdateUI shows SelectionItems[0]
        // again.
        runState = RunState.Stopped;
        UpdateUI();
    }

    public void OnClickAllKillBtn()
    {
        SoundManager.Instance.PlaySND("ButtonClick", 0f);

        if (GameContext.ClientHandler.IsPlaying())
        {
            EventDispatcher.Instance.FireEvent(false, "EVENT_AllKill");
        }
    }

    public void OnClickStartBtn()
    {
        SoundManager.Instance.PlaySND("ButtonClick", 0f);

        // With no monsters present the button does nothing.
        if (GameContext.ClientHandler.Monsters.Count <= 0) { return; }
        
        // The mode gets the current phase and level before the pause and the count event.
        SetDungeon();

        GameContext.ClientHandler.Pause();
        EventDispatcher.Instance.FireEvent(false, "EVENT_StartCount");

        runState = RunState.Running;
        UpdateUI();
    }

    public void OnClickBossBtn()
    {
        SoundManager.Instance.PlaySND("ButtonClick", 0f);

        // A spawn happens only while fewer than 30 monsters exist, and the spawner reset and stage
        // setup come before it.
        if (GameContext.ClientHandler.Monsters.Count < 30)
        {
            GameContext.ClientHandler.Spawner.Reset();
            SetDungeon();
            GameContext.ClientHandler.SpawnTrainingBoss();
        }
    }

    public void OnClickMonsterBtn()
    {
        SoundManager.Instance.PlaySND("ButtonClick", 0f);

        if (GameContext.ClientHandler.Monsters.Count < 30)
        {
            GameContext.ClientHandler.Spawner.Reset();
            SetDungeon();
            GameContext.ClientHandler.SpawnTrainingMonster();
        }
    }

    public void OnClickDungeonBtn()
    {
        SoundManager.Instance.PlaySND("ButtonClick", 0f);

        // The phase can be toggled only when RewardStage is at least 500.
        if (GameContext.Options.RewardStage < 500) { return; }

        if (stagePhase == StageHooks.StagePhase.Hunt)
        {
            stagePhase = StageHooks.StagePhase.IceDungeon;
        }
        else
        {
            stagePhase = StageHooks.StagePhase.Hunt;
        }
        UpdateUI();
    }

    public void OnClickCognitionBtn()
    {
        SoundManager.Instance.PlaySND("ButtonClick", 0f);

        // UpdateState paints both frames red while this flag is true.
        GameContext.IsChatReady = !GameContext.IsChatReady;
    }

    public void OnPressLevelLeftBtn()
    {
        // A count of zero leaves the level unchanged.
        int count = pressCounter.GetPressCnt();
        if (count > 0)
        {
            if (pressCounter.OnPressed == null)
            {
                pressCounter.OnPressed = new PressCounter.PressCallback(OnPressLevelLeftBtn);
            }
            SoundManager.Instance.PlaySND("ButtonClick", 0f);

            if (stagePhase == StageHooks.StagePhase.IceDungeon)
            {
                // The level is clamped at 1. For example, level 3 minus 5 gives -2, so it becomes
                // 1, and level 3 minus 2 gives exactly 1.
                if (DungeonLevel - count <= 0)
                {
                    DungeonLevel = 1;
                }
                else
                {
                    DungeonLevel -= count;
                }
            }
            else if (HuntLevel - count <= 0)
            {
                HuntLevel = 1;
            }
            else
            {
                HuntLevel -= count;
            }
        }
    }

    public void OnPressLevelRightBtn()
    {
        int count = pressCounter.GetPressCnt();
        if (count > 0)
        {
            if (pressCounter.OnPressed == null)
            {
                pressCounter.OnPressed = new PressCounter.PressCallback(OnPressLevelRightBtn);
            }
            SoundManager.Instance.PlaySND("ButtonClick", 0f);

            if (stagePhase == StageHooks.StagePhase.IceDungeon)
            {
                // The dungeon level is capped at NotifyLevel + 1 and never above 10. For example,
                // NotifyLevel 4, level 3 and count 3 give 5. NotifyLevel 12, level 9 and count 3
                // pass the first test and are capped at 10.
                if (GameContext.Options.NotifyLevel < DungeonLevel + count)
                {
                    DungeonLevel = GameContext.Options.NotifyLevel + 1;
                    if (DungeonLevel > 10)
                    {
                        DungeonLevel = 10;
                    }
                }
                else if (DungeonLevel + count > 10)
                {
                    DungeonLevel = 10;
                }
                else
                {
                    DungeonLevel += count;
                }
            }
            else if (GameContext.Options.ChestCount < HuntLevel + count)
            {
                // The hunt level follows the same rule with ChestCount + 1 and a limit of 100. For
                // example, ChestCount 40, level 38 and count 5 give 41.
                HuntLevel = GameContext.Options.ChestCount + 1;
                if (HuntLevel > 100)
                {
                    HuntLevel = 100;
                }
            }
            else if (HuntLevel + count > 100)
            {
                HuntLevel = 100;
            }
            else
            {
                HuntLevel += count;
            }
        }
    }

    public void OnReleseLevelLeftBtn()
    {
        // Releasing either arrow clears the shared counter, which ends the repeat presses.
        pressCounter.Reset();
    }

    public void OnReleaseLevelRightBtn()
    {
        pressCounter.Reset();
    }

    private void SetDungeon()
    {
        // SetDungeon sets the difficulty as well as the stage number, while UpdateUI sets only the
        // stage number.
        DefenseStageMode.Instance.CurrentDifficulty = stagePhase;
        if (stagePhase == StageHooks.StagePhase.IceDungeon)
        {
            DefenseStageMode.Instance.StageNumber = DungeonLevel;
        }
        else
        {
            DefenseStageMode.Instance.StageNumber = HuntLevel;
        }
    }

    private void UpdateState()
    {
        if (stagePhase == StageHooks.StagePhase.IceDungeon)
        {
            // This runs every frame, and "#,0" groups thousands, so 1000 shows as "1,000" in
            // cultures that use a comma.
            ValueLabel.text = DungeonLevel.ToString("#,0");
        }
        else
        {
            ValueLabel.text = HuntLevel.ToString("#,0");
        }

        if (GameContext.IsChatReady)
        {
            LeftFrame.color = Color.red;
            RightFrame.color = Color.red;
        }
        else
        {
            LeftFrame.color = Color.white;
            RightFrame.color = Color.white;
        }
    }

    private void UpdateUI()
    {
        if (stagePhase == StageHooks.StagePhase.IceDungeon)
        {
            TitleLabel.text = GameContext.GetLocalizeString("#BTNNAME_ICEDUNGEON");
            DefenseStageMode.Instance.StageNumber = DungeonLevel;
        }
        else
        {
            TitleLabel.text = GameContext.GetLocalizeString("#BTNNAME_HUNT");
            DefenseStageMode.Instance.StageNumber = HuntLevel;
        }

        // Only the entry whose index equals runState stays active.
        for (int i = 0; i < SelectionItems.Length; i++)
        {
            if (i == (int)runState)
            {
                SelectionItems[i].SetActive(true);
            }
            else
            {
                SelectionItems[i].SetActive(false);
            }
        }
    }
}
