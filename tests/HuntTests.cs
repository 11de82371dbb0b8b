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

    // Auto on from the boss trigger (the walk through the waves is HuntRunsToTheResult's), a nearly beaten boss;
    // dropRate sets the chance of each of the boss's drops for this run.
    static void AutoToResult(GameSession game, StageController stage, float dropRate = -1f)
    {
        game.Tap("PadPanel", "OnClickAutoBtn");
        stage.Hero.transform.position = new Vector3(stage.PlayerView.transform.Find("BossTrigger").position.x - 2f, stage.Hero.transform.position.y, 0f);
        WaitFor(game, () => stage.bossList.Any(e => e.name.StartsWith("Boss")), 20);
        PlayerCharacter boss = stage.bossList.First(e => e.name.StartsWith("Boss"));
        float rate = boss.Data.Scale;
        boss.Data.Scale = dropRate < 0f ? rate : dropRate;
        boss.CurrentHp = 30;
        WaitFor(game, () => UiPanel.IsShow("ResultPanel"), 30);
        boss.Data.Scale = rate;
        GameContext.Options.bAuto = false; // the Auto choice outlives the session; the next test taps it on again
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
            bool hurt = false, skill1 = false, skill2 = false, chasers = false, huntHealth = true;
            WaitFor(game, () =>
            {
                // A hunt's monsters have 1.1 times their table health.
                foreach (PlayerCharacter e in stage.bossList.Where(e => e.Role == PlayerCharacter.CharacterRole.CHASER))
                {
                    chasers = true;
                    huntHealth &= Mathf.Abs(e.Data.Health * 1.1f - e.BaseDamage) < 0.01f;
                }
                hurt |= stage.Hero.CurrentHp < hp;
                skill1 |= 0f < stage.Hero.Skills2[0].RecoveryTimer;
                skill2 |= 0f < stage.Hero.Skills2[1].RecoveryTimer;
                return stage.Hero.transform.position.x > bossTrigger - 3f && stage.bossList.Any(e => e.name.StartsWith("Boss"));
            }, 90);
            Assert.True(hurt && skill1 && skill2 && chasers && huntHealth);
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

    // The hero's death in a hunt opens RevivePanel: the first revive of the run is the free (ad) one, the
    // next is paid with 50 gems; each sends Revive and brings the hero back to life (with 3 s of invincibility).
    [Fact]
    public void DeadHeroRevivesFreeThenForGems()
    {
        using (GameSession game = new GameSession())
        {
            StageController stage = StartHunt(game);
            GameContext.Options.GemBalance = 120;
            foreach (string handler in new[] { "OnClickADBtn", "OnClickGemBtn" })
            {
                stage.Hero.ApplyDamageForCalculatedDamage(0, stage.Hero.CurrentHp * 4, 0, false);
                WaitFor(game, () => UiPanel.IsShow("RevivePanel"), 10);
                Assert.Contains("tapped", game.Tap("RevivePanel", handler));
                WaitFor(game, () => !stage.Hero.IsDead && stage.IsPlaying(), 10);
                game.Wait(4); // the revive's 3 s of invincibility
            }
            Assert.Equal(70, GameContext.Options.GemBalance);
        }
    }

    // Successive play: HuntPanel's AD play (a cleared level) starts AutoPlayManager's series; the result of the
    // first run is counted in the series' log and, after the server's result, ResultPanel's Replay starts run 2.
    [Fact]
    public void SuccessivePlayStartsTheNextRunAfterTheResult()
    {
        using (GameSession game = new GameSession())
        {
            game.Server.Game.HuntLevel = 1;
            game.ToLobby();
            game.Tap("DownMenuPanel", "OnClickStartHuntModeBtn");
            GameContext.ClientHandler.HuntLevel = 1; // the level-down button's press, from the challenge level 2
            game.Tap("HuntPanel", "OnClickADPlayBtn");
            game.Tap("MsgPanel", "OnClickYesBtn");
            StageController stage = GameContext.ClientHandler;
            WaitFor(game, () => stage.IsHuntMode() && stage.IsPlaying());
            Assert.True(AutoPlayManager.Instance.isRunning);
            Assert.Equal(1, AutoPlayManager.Instance.round);
            AutoToResult(game, stage);
            WaitFor(game, () => AutoPlayManager.Instance.round == 2 && stage.IsPlaying() && !UiPanel.IsShow("ResultPanel"), 20);
            // Run 1's result in the series' log: its play time, its gold, its cleared level.
            Assert.True(AutoPlayManager.Instance.huntExpValue > 0f && AutoPlayManager.Instance.totalGoldValue > 0);
            Assert.Equal(1, AutoPlayManager.Instance.savedRound);
            AutoPlayManager.Instance.Stop(true); // the manager outlives the session: end the series as AskStop's yes does
            Assert.False(stage.Hero.IsAutoPlay); // the series' end hands the hero back the pad's manual choice
        }
    }

    // Trophies: the equipment picked up in the run goes with ResultPanel's Out in TrophyItems; the server gives
    // each item its id and the reply puts them in the inventory.
    [Fact]
    public void TrophiesReachTheInventoryWithServerIds()
    {
        using (GameSession game = new GameSession())
        {
            GameServer.Game server = game.Server.Game;
            StageController stage = StartHunt(game);
            UnityEngine.Random.InitState(1); // the boss's drops are random: a fixed seed gives a run whose drops the hero picks up
            AutoToResult(game, stage, 1f);
            int picked = stage.RunStats.stacks.Count, items = server.Items.Count;
            game.Wait(3); // Out waits for the server's result
            game.Tap("ResultPanel", "OnClickOutBtn");
            Assert.True(0 < picked);
            Assert.Equal(items + Math.Min(picked, GameContext.Options.MailCount), server.Items.Count);
            foreach (GameServer.Item item in server.Items.Skip(items))
                Assert.True(ItemInventory.Instance.HasUniqueKey(item.Id));
        }
    }

    // PadPanel: the skill buttons cast the skills equipped in slots 7 and 8 (their cooldowns start and still run
    // after the cast's one second), the jump button lifts the hero, the right arrow walks him right, the escape
    // button steps through its three modes and back.
    [Fact]
    public void PadButtonsCastSkillsJumpAndMove()
    {
        using (GameSession game = new GameSession())
        {
            foreach (GameServer.Item skill in game.Server.Game.Items.Where(x => x.Skill))
                skill.EquipSet.Add(skill.Index == 1 ? 7 : 8);
            StageController stage = StartHunt(game);
            PlayerCharacter hero = stage.Hero;
            Player.Tap("PadPanel", "OnPressSkill1Btn");
            Assert.True(0f < hero.Skills2[0].RecoveryTimer && hero.Skills2[1].RecoveryTimer <= 0f);
            game.Wait(2);
            Assert.True(0f < hero.Skills2[0].RecoveryTimer);
            Player.Tap("PadPanel", "OnPressSkill2Btn");
            Assert.True(0f < hero.Skills2[1].RecoveryTimer);
            game.Wait(1);
            float y = hero.transform.position.y, top = y;
            Player.Tap("PadPanel", "OnClickJumpBtn");
            for (int i = 0; i < 20; i++) { game.Wait(0.05f); top = Math.Max(top, hero.transform.position.y); }
            Assert.True(top > y + 0.5f);
            float x = hero.transform.position.x;
            Player.Tap("PadPanel", "OnPressRightBtn");
            game.Wait(1);
            Player.Tap("PadPanel", "OnReleaseRightBtn");
            Assert.True(hero.transform.position.x > x + 1f);
            Assert.Contains("EscapeLabel: Not escape from enemy", game.Show());
            foreach (string label in new[] { "Veteran", "Escape from enemy", "Not escape from enemy" })
            {
                Player.Tap("PadPanel", "OnClickEscapeBtn");
                Assert.Contains("EscapeLabel: " + label + Environment.NewLine, game.Show());
            }
        }
    }
}
