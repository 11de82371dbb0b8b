// The hunt as the player runs it: HuntPanel's Play, the map, the walk to the first wave, the auto fight.
using System;
using System.Linq;
using UnityEngine;
using Xunit;

[Collection("EngineLoop")]
public class HuntTests
{
    static void WaitFor(GameSession game, Func<bool> done, int seconds = 30)
    {
        for (int i = 0; i < seconds && !done(); i++)
            game.Wait(1);
        Assert.True(done());
    }

    static StageController StartHunt(GameSession game)
    {
        game.ToLobby();
        game.Tap("DownMenuPanel", "OnClickStartHuntModeBtn");
        game.Tap("HuntPanel", "OnClickPlayBtn");
        StageController stage = GameContext.ClientHandler;
        WaitFor(game, () => stage.IsHuntMode() && stage.IsPlaying());
        return stage;
    }

    // The hero walks from the spawn point through the play start into the first enemy trigger; with Auto on
    // he picks a target of the wave and his swings land (the run's damage counter is the one the result reads).
    [Fact]
    public void HuntFightsTheFirstWave()
    {
        using (GameSession game = new GameSession())
        {
            StageController stage = StartHunt(game);
            Assert.Contains("tapped", game.Tap("PadPanel", "OnClickAutoBtn"));
            Assert.True(GameContext.Options.bAuto);
            WaitFor(game, () => 0 < stage.RunStats.TotalDamage);
            Assert.True(stage.Hero.transform.position.x > stage.PlayerView.transform.Find("EnemyTrigger1").position.x - 3f);
            Assert.False(stage.Hero.IsDead);
        }
    }

    // Rules the run rests on: the level's remainder mod 5 picks the three grade bands of the wave patterns
    // (level 1: 1, 6, 11), and the stage buff scales damage by 1.108 per level (1.105 above level 90).
    [Fact]
    public void HuntLevelSetsWavesAndDamageScale()
    {
        using (GameSession game = new GameSession())
        {
            StageController stage = StartHunt(game);
            Assert.Equal(new[] { 6, 6, 6 }, stage.Patterns[0]);
            Assert.Equal(new[] { 11, 11, 11 }, stage.Patterns[5]);
            Assert.Equal(new[] { 1, 1, 1 }, stage.Patterns[7]);
            Assert.Equal(100f, stage.GiveStageBuffDamage(100f), 3);
            stage.HuntLevel = 11;
            Assert.Equal(100f * Mathf.Pow(1.108f, 10), stage.GiveStageBuffDamage(100f), 2);
            stage.HuntLevel = 95;
            Assert.Equal(100f * Mathf.Pow(1.105f, 94), stage.GiveStageBuffDamage(100f), 0);
        }
    }
}
