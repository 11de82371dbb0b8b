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

    // The whole run with Auto on: the hero walks through both enemy triggers, his swings and his two equipped
    // skills (slots 7 and 8) clear the waves while the monsters hit back, the gold they drop lands and is picked
    // up, the boss trigger brings the boss, and its death ends the run in ResultPanel, whose NormalDungeonResult
    // gives the server the run's gold, the kills' exp and the cleared hunt level.
    [Fact]
    public void HuntRunsToTheResult()
    {
        using (GameSession game = new GameSession())
        {
            GameServer.Game server = game.Server.Game;
            foreach (GameServer.Item skill in server.Items.Where(x => x.Skill))
                skill.EquipSet.Add(skill.Index == 1 ? 7 : 8);
            StageController stage = StartHunt(game);
            long gold = server.Money["gold"], exp = server.Exp;
            int level = server.HuntLevel;
            Assert.Contains("tapped", game.Tap("PadPanel", "OnClickAutoBtn"));
            float bossTrigger = stage.PlayerView.transform.Find("BossTrigger").position.x, hp = stage.Hero.CurrentHp;
            bool hurt = false, skill1 = false, skill2 = false;
            WaitFor(game, () =>
            {
                hurt |= stage.Hero.CurrentHp < hp;
                skill1 |= 0f < stage.Hero.Skills2[0].RecoveryTimer;
                skill2 |= 0f < stage.Hero.Skills2[1].RecoveryTimer;
                return stage.Hero.transform.position.x > bossTrigger - 3f && stage.bossList.Any(e => e.name.StartsWith("Boss"));
            }, 90);
            Assert.True(hurt && skill1 && skill2);
            Assert.True(0 < stage.RunStats.Durability);
            // The boss has 6000 HP against the hero's 30 a swing; a nearly beaten boss keeps the test short.
            PlayerCharacter boss = stage.bossList.First(e => e.name.StartsWith("Boss"));
            boss.CurrentHp = 30;
            WaitFor(game, () => boss.IsDead);
            WaitFor(game, () => UiPanel.IsShow("ResultPanel") && server.HuntLevel > level);
            Assert.True(server.Money["gold"] > gold);
            Assert.True(server.Exp > exp);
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
