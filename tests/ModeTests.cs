// The other game modes (ice dungeon, boss, legend and secret room, rank dungeon, random dungeon, training ground):
// from the panel through the Play message and its reply, the map and the run, to the result message. Combat is
// not driven here: a run is ended by the event the code itself fires when the boss or the defended statue dies.
using System;
using System.Linq;
using System.Reflection;
using Xunit;

[Collection("EngineLoop")]
public class ModeTests
{
    // A player far enough on for every mode, with enough to pay every entry.
    static GameSession Veteran(string nickname = "")
    {
        GameSession game = new GameSession();
        GameServer.Game g = game.Server.Game;
        g.Nickname = nickname;
        g.Level = 500;
        g.HuntLevel = 90;
        g.Money["gold"] = 900000;
        g.Money["key"] = 200;
        g.Money["gem"] = 5000;
        g.Money["legend_key"] = 10;
        return game.ToLobby();
    }

    static void WaitFor(GameSession game, Func<bool> done, int seconds = 20)
    {
        for (int i = 0; i < seconds && !done(); i++)
            game.Wait(1);
        Assert.True(done());
    }

    // The hero reaches a trigger of the map (his walk and the fights on the way are combat's part).
    static void Arrive(GameSession game, string trigger)
    {
        StageController stage = (StageController)GameContext.ClientHandler;
        WaitFor(game, () => UiPanel.IsShow("FrontMenuPanel"));
        stage.Hero.transform.position = stage.PlayerView.transform.Find(trigger).position;
    }

    // Ends the run with the event the game fires (a boss died, the statue died) while playing, waits for the
    // result panel, then leaves it: the Out button only works once the server has answered the result message.
    static string EndRun(GameSession game, string endEvent)
    {
        WaitFor(game, () => GameContext.ClientHandler.IsPlaying());
        for (int i = 0; i < 15 && !UiPanel.IsShow("ResultPanel"); i++)
        {
            if (GameContext.ClientHandler.IsPlaying())
                EventDispatcher.Instance.FireEvent(false, endEvent);
            game.Wait(1);
        }
        WaitFor(game, () => UiPanel.IsShow("ResultPanel"));
        game.Wait(3);
        string result = game.Show();
        game.Tap("ResultPanel", "OnClickOutBtn");
        WaitFor(game, () => UiPanel.IsShow("DownMenuPanel"));
        Assert.True(GameContext.ClientHandler.IsLobbyMode());
        return result;
    }

    [Fact]
    public void RankDungeonFromPanelToResult()
    {
        using (GameSession game = Veteran())
        {
            game.Tap("DownMenuPanel", "OnClickRankDungeonBtn");
            // This week's condition from the server: its boss is the run's boss.
            Assert.Equal(501, GameContext.ClientHandler.RankDungeonInfo.BossId);
            game.Tap("RankDungeonPanel", "OnClickPlayBtn");
            Assert.True(GameContext.ClientHandler.IsRankDungeon());
            Assert.Equal(1, GameContext.Options.HeroSlot);

            string result = EndRun(game, "EVENT_NotifyBossDie");
            Assert.Contains("TitleLabel: CLEAR", result);
            Assert.Equal(1, game.Server.Game.RankCnt);
        }
    }

    [Fact]
    public void IceDungeonFromPanelToResult()
    {
        using (GameSession game = Veteran())
        {
            game.Tap("DownMenuPanel", "OnClickStartIceDungeonBtn");
            Assert.Contains("FooterLabel: Ice dungeon(0/100)", game.Show());
            game.Tap("IceDungeonPanel", "OnClickPlayBtn");
            Assert.True(GameContext.ClientHandler.IsIceDungeon());
            Assert.Equal(1, GameContext.Options.DungeonCount);

            Arrive(game, "PlayStartPos");
            Assert.Contains("TitleLabel: CLEAR", EndRun(game, "EVENT_NotifyBossDie"));
            // Level 1 cleared: the next one opens, on the client and on the server.
            Assert.Equal(1, GameContext.Options.NotifyLevel);
            Assert.Equal(1, game.Server.Game.IceLevel);
        }
    }

    [Fact]
    public void BossModeFromPanelToResult()
    {
        using (GameSession game = Veteran())
        {
            game.Tap("DownMenuPanel", "OnClickStartBossModeBtn");
            // Level 1 is fought within 20 s a level plus 240 s.
            Assert.Contains("TimerLabel: 04:20", game.Show());
            game.Tap("BossPanel", "OnClickPlayBtn");
            Assert.True(GameContext.ClientHandler.IsBossMode());
            Assert.Equal(195, GameContext.Options.KeyCount);

            Arrive(game, "PlayStartPos");
            Assert.Contains("TitleLabel: CLEAR", EndRun(game, "EVENT_NotifyBossDie"));
            Assert.Equal(1, GameContext.Options.ChatLevel);
            Assert.Equal(1, game.Server.Game.BossLevel);
        }
    }

    [Fact]
    public void LegendStepToResultThenSecretRoom()
    {
        using (GameSession game = Veteran())
        {
            game.Tap("DownMenuPanel", "OnClickStartLegendModeBtn");
            game.Tap("LegendDungeonPanel", "OnClickStep", "Step1");
            game.Tap("MsgPanel", "OnClickYesBtn");
            Assert.True(GameContext.ClientHandler.IsLegendMode());
            Assert.Equal(180, GameContext.Options.KeyCount);
            Assert.Equal(650000, GameContext.Options.CoinCount);

            // Ten bosses, one after the other, clear a legend run.
            Arrive(game, "BossTrigger");
            Assert.Contains("TitleLabel: CLEAR", EndRun(game, "EVENT_NotifyBossDie"));

            // The secret room costs 5 of the 10 legend keys.
            game.Tap("DownMenuPanel", "OnClickStartLegendModeBtn");
            game.Tap("LegendDungeonPanel", "OnClickStep", "StepSecretRoom");
            game.Tap("MsgPanel", "OnClickNoBtn");
            game.Tap("LegendDungeonPanel", "OnClickSecretPlayBtn");
            game.Tap("MsgPanel", "OnClickYesBtn");
            Assert.True(GameContext.ClientHandler.IsSecretRoom());
            Assert.Equal(5, GameContext.Options.LegendKeyCount);
        }
    }

    [Fact]
    public void RandomDungeonDefenseForGemsToResult()
    {
        using (GameSession game = Veteran())
        {
            game.Tap("DownMenuPanel", "OnClickRandomDungeonBtn");
            game.Tap("RandomDungeonPanel", "OnClickSelectModBtn", "Defense");
            game.Tap("MsgPanel", "OnClickYesBtn");
            Assert.True(GameContext.ClientHandler.IsDefenseMode());
            Assert.Equal(4000, GameContext.Options.GemBalance);
            Assert.Equal(1, GameContext.Options.GetDateContentsInfo(5).IntValue);

            string result = EndRun(game, "EVENT_NotifyDefenseObjectDead");
            Assert.Contains("TitleLabel: DEAD", result);
            game.Tap("DownMenuPanel", "OnClickRandomDungeonBtn");
            Assert.Contains(" (1/3)", game.Show());
        }
    }

    [Fact]
    public void TrainingGroundSpawnStartAndAllKill()
    {
        using (GameSession game = Veteran())
        {
            game.Tap("DownMenuPanel", "OnClickPvpBtn");
            game.Tap("MsgPanel", "OnClickYesBtn");
            WaitFor(game, () => GameContext.ClientHandler.IsTrainingGround() && GameContext.ClientHandler.IsPlaying());
            game.Tap("TrainingGroundPanel", "OnClickBossBtn");
            Assert.Single(GameContext.ClientHandler.Monsters);
            game.Tap("TrainingGroundPanel", "OnClickStartBtn");
            WaitFor(game, () => DefenseStageMode.Instance.IsRunning && GameContext.ClientHandler.IsPlaying());
            game.Wait(3);

            game.Tap("TrainingGroundPanel", "OnClickAllKillBtn");
            game.Wait(2);
            Assert.Empty(GameContext.ClientHandler.Monsters);
            Assert.False(DefenseStageMode.Instance.IsRunning);
            // The front menu keeps the practice time of the run that ended.
            Assert.Matches("TrainingLabel: .* : 00:00:0[1-9] ", game.Show());
        }
    }

    // Ice dungeon 100 plays a day, rank dungeon 10: a tap on the same Korean day counts, a new day starts from 0.
    [Fact]
    public void DailyPlayCountersStopAtTheLimitAndRestartNextDay()
    {
        using (new GameSession())
        {
            long now = GameContext.UniversalTimeToUnixTimeStamp(), yesterday = now - 86400;
            PlayerProfile2 o = GameContext.Options;

            o.ExpPoints = now;
            o.DungeonCount = 99;
            Assert.True(IceDungeonPanel.CheckIceDungeon());
            Assert.Equal(100, o.DungeonCount);
            Assert.False(IceDungeonPanel.CheckIceDungeon());
            Assert.Equal(100, o.DungeonCount);
            o.ExpPoints = yesterday;
            Assert.True(IceDungeonPanel.CheckIceDungeon());
            Assert.Equal(0, o.DungeonCount);
            o.DungeonCount = 7;
            Assert.True(IceDungeonPanel.CheckIceDungeon());
            Assert.Equal(0, o.DungeonCount);

            o.TicketExpire = now;
            o.HeroSlot = 9;
            Assert.True(RankDungeonPanel.CheckRankDungeon());
            Assert.False(RankDungeonPanel.CheckRankDungeon());
            Assert.Equal(10, o.HeroSlot);
            o.TicketExpire = yesterday;
            Assert.True(RankDungeonPanel.CheckRankDungeon());
            Assert.Equal(0, o.HeroSlot);
            // A start time ahead of the clock is not a past day.
            o.TicketExpire = now + 86400 * 2;
            o.HeroSlot = 10;
            Assert.False(RankDungeonPanel.CheckRankDungeon());
        }
    }

    // The training ground's monsters grow with the chosen level; the ice difficulty pins the level at 76.
    [Fact]
    public void TrainingStageBuffByDifficulty()
    {
        using (new GameSession())
        {
            DefenseStageMode mode = DefenseStageMode.Instance;
            Func<StageHooks.StagePhase, int, float[]> buff = (difficulty, stage) =>
            {
                PlayerCharacter c = new UnityEngine.GameObject("dummy").AddComponent<PlayerCharacter>();
                c.Stats2[50] = 1f;
                c.Stats2[1] = 1f;
                c.Stats2[34] = 1f;
                mode.CurrentDifficulty = difficulty;
                mode.StageNumber = stage;
                mode.GiveStageBuff(c);
                return new[] { c.Stats2[50], c.Stats2[1], c.Stats2[34] };
            };

            Assert.Equal(new[] { 1f, 1f, 0f }, buff(StageHooks.StagePhase.Hunt, 1));
            float[] hunt = buff(StageHooks.StagePhase.Hunt, 2);
            Assert.Equal(2.18f, hunt[0], 4);
            Assert.Equal(1.108f, hunt[1], 4);
            Assert.Equal(7991.07f, buff(StageHooks.StagePhase.Hunt, 91)[1], 0);
            float[] ice = buff(StageHooks.StagePhase.IceDungeon, 2);
            Assert.InRange(ice[0], 295436.5f * 0.9999f, 295436.5f * 1.0001f);
            Assert.InRange(ice[1], 2628.23f * 0.9999f, 2628.23f * 1.0001f);
            Assert.InRange(ice[2], 1154.14f * 0.9999f, 1154.14f * 1.0001f);
        }
    }

    // A GM draws a condition on the panel (Etc button) and posts it with the chat command /condition;
    // from then on the server hands it out as this week's condition, each field where the panel and the run read it.
    [Fact]
    public void RankConditionPostedByGmComesBackFromServer()
    {
        using (GameSession game = Veteran("Gm"))
        {
            StageController.ModeData info = GameContext.ClientHandler.RankDungeonInfo;
            game.Tap("DownMenuPanel", "OnClickRankDungeonBtn");
            game.Tap("RankDungeonPanel", "OnClickEtcBtn");
            int boss = info.Direction, attack = info.Active, immune = info.Paused;
            int[] skills = info.PendingIds.ToArray(), items = info.PendingKeys.ToArray(), cc = info.PendingCodes.ToArray();
            game.Tap("RankDungeonPanel", "OnClickCloseBtn");

            game.Tap("EtcPanel", "OnClickChatBtn");
            Player.Enter("ChatPanel", "/condition");
            game.Tap("ChatPanel", "OnSubmit", "ChatInput");
            Assert.Equal(2, game.Server.Game.RankCondition.seq);

            info.Reset();
            UiPanel.Show("RankDungeonPanel");
            game.Wait(1);
            Assert.Equal(boss, info.BossId);
            Assert.Equal(attack, info.ElementType);
            Assert.Equal(immune, info.BossAttackElemImmune);
            Assert.Equal(skills, info.BossSkillIndex.ToArray());
            Assert.Equal(items, info.RestrictionItemIndex.ToArray());
            Assert.Equal(cc, info.ImmuneBuffIds.ToArray());
            Assert.Equal(2, info.Seq);
        }
    }

    // Rules: the boss level's remainder mod 5 gives k (0 gives 5), and the boss groups draw on the grades k, k+5,
    // k+10 and k+15, the last group all of k+15.
    [Fact]
    public void BossLevelPicksFourGradeBands()
    {
        using (GameSession game = new GameSession().ToGame())
        {
            StageController stage = GameContext.ClientHandler;
            MethodInfo setBossEnemyGroup = typeof(StageController).GetMethod("SetBossEnemyGroup", BindingFlags.NonPublic | BindingFlags.Instance);
            for (int k = 1; k <= 5; k++)
            {
                stage.BossSpawnLimit = k;
                setBossEnemyGroup.Invoke(stage, null);
                Assert.Equal(new[] { k, k + 5, k + 10, k + 15 }, stage.Patterns.SelectMany(g => g).Distinct().OrderBy(g => g));
                Assert.Equal(new[] { k + 15, k + 15, k + 15 }, stage.Patterns[9]);
            }
        }
    }
}
