// The start (example/Player): the scenes as the player builds them, tapped through the start chain against the server stand-in.
using System.Collections.Generic;
using System.Linq;
using MessageDef;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Every test here shares the "EngineLoop" collection, so xUnit runs them one after another; they
/// all touch static state such as GameContext, UiPanel and the active scene.
/// </summary>
[Collection("EngineLoop")]
public class StartTests
{
    [Fact]
    public void StartChainFromLogoToGame()
    {
        using (GameSession game = new GameSession())
        {
            game.Wait(1);
            Assert.True(UiPanel.IsShow("LogoPanel"));
            // The logo is up after one second and gone six seconds later, with the title panel in
            // its place.
            game.Wait(6);
            Assert.False(UiPanel.IsShow("LogoPanel"));
            Assert.True(UiPanel.IsShow("TitlePanel"));
            game.Tap("TitlePanel", "OnClickSkipBtn");
            game.Tap("TitlePanel", "OnClickPlayBtn");
            Assert.True(UiPanel.IsShow("ServerListPanel"));
            // Choosing a server asks for confirmation through MsgPanel. The yes tap starts the
            // login, and the twelve-second wait lets the "Game" scene load.
            game.Tap("ServerListPanel", "OnClick");
            game.Tap("MsgPanel", "OnClickYesBtn");
            game.Wait(12);

            // A non-zero player id shows that the server's login reply reached the client's
            // options.
            Assert.NotEqual(0L, GameContext.Options.PlayerId);
            Assert.Equal("Game", SceneManager.GetActiveScene().name);
            Assert.True(UiPanel.IsShow("EtcPanel"));
            Assert.False(EngineLoop.QuitRequested);
        }
    }

    // A device whose locale writes decimals with a comma reads the tables as they are written, with a dot.
    [Fact]
    public void TablesLoadTheSameUnderACommaLocale()
    {
        System.Func<string, GameDataTables> load = culture =>
        {
            // Passing true lets CreateInstance use a non-public constructor, so each culture loads
            // a separate, fresh set of tables.
            GameDataTables t = (GameDataTables)System.Activator.CreateInstance(typeof(GameDataTables), true);
            GameSession.InCulture(culture, t.Load);
            return t;
        };
        // "fr-FR" writes decimals with a comma, so a parse that followed the current culture would
        // give different scales under it.
        GameDataTables dot = load(""), comma = load("fr-FR");
        // The Values sequences are compared in order, so one scale parsed differently under either
        // culture fails the test.
        Assert.Equal(dot.ItemInfos.Values.Select(m => m.Scale), comma.ItemInfos.Values.Select(m => m.Scale));
        Assert.Equal(dot.SkillParamsByName.Values.Select(w => w.DamageScale), comma.SkillParamsByName.Values.Select(w => w.DamageScale));
    }

    [Fact]
    public void LoginLoadsEveryPageOfItems()
    {
        using (GameSession game = new GameSession())
        {
            // Forty-five extra items enlarge the server's inventory; the client must end up
            // holding every one of them.
            for (int i = 0; i < 45; i++)
                game.Server.Game.Items.Add(new GameServer.Item { Id = 5000 + i, Index = 10001, Main = new byte[] { 0 } });
            // Skill entries are left out, since the client inventory is compared only with the
            // non-skill items.
            int items = game.Server.Game.Items.Count(x => !x.Skill);
            game.ToGame();
            Assert.Equal(items, ItemInventory.Instance.GetItemCount());
        }
    }

    [Fact]
    public void LobbyShowsThePlayerFromTheServer()
    {
        using (GameSession game = new GameSession())
        {
            game.Server.Game.Money["gold"] = 12345;
            game.Server.Game.Money["gem"] = 678;
            // Level 100 runs from 1,228,578 to 1,256,043 exp (ExpTable), so 1,234,071 is 20% of the way.
            game.Server.Game.Level = 100;
            game.Server.Game.Exp = 1234071;
            game.Server.Game.HuntLevel = 51;
            game.ToLobby();

            Assert.True(UiPanel.IsShow("TopBarPanel"));
            Assert.True(UiPanel.IsShow("DownMenuPanel"));
            Assert.True(UiPanel.IsShow("PadPanel"));
            Assert.False(UiPanel.IsShow("AttendancePanel"));
            string show = game.Show();
            Assert.Contains("PrimaryCurrencyText: 12,345", show);
            Assert.Contains("SecondaryCurrencyText: 678", show);
            Assert.Contains("MainLabel: Lobby", show);
            Assert.Contains("ExpPercentLabel: 20.00%", show);
            Assert.True(GameContext.ClientHandler.LocalPlayer.gameObject.activeInHierarchy);
            // The menu's locks open by level: legend 80, ability 50, class 100; random dungeon 300,
            // ice dungeon 500, collection 250, upgrade and making 140 (with hunt level 51) stay locked.
            GameObject[] locks = GameObject.Find("DownMenuPanel").GetComponent<MainMenuPanel>().LockIcons;
            // The flags follow the order of LockIcons; true means that lock icon is still active.
            Assert.Equal(new[] { false, true, true, false, false, false, true, true, true }, locks.Select(l => l.activeSelf));
        }
    }

    [Fact]
    public void LobbyShowsOtherPlayersInTown()
    {
        using (GameSession game = new GameSession())
        {
            // The town list holds us too; UpdateTownPlayerInfo drops the record whose name is ours.
            game.Server.Game.Nickname = "Me";
            game.Server.Game.PlayerId = 777;
            game.Server.Game.TownPlayers.Add(new Recv_Msg_C_GetOtherPlayerInfo { id = 4242, nickname = "Neighbour", level = 30 });
            game.Server.Game.TownPlayers.Add(new Recv_Msg_C_GetOtherPlayerInfo { id = 777, nickname = "Me", level = 1 });
            game.ToLobby();

            // This gathers the name of every PlayerStatusBar in the scene. The single expected
            // label proves that the player's own record was dropped and that only the neighbour
            // got a bar.
            string[] names = Object.FindObjectsOfType<PlayerStatusBar>().Select(p => p.NameLabel.text).ToArray();
            Assert.Equal(new[] { "Lv.30\nNeighbour" }, names);
        }
    }

    [Fact]
    public void LobbyKeepsTheSessionAliveAndRestoresItAfterADrop()
    {
        using (GameSession game = new GameSession())
        {
            game.ToLobby();
            // KeepAlives counts the heartbeats the server has received, so reaching the lobby must
            // already have sent some.
            int beats = game.Server.Game.KeepAlives;
            Assert.True(beats > 0);

            List<GameServer.Session> before;
            // The list is copied under its lock because the server may add sessions while the test
            // reads it.
            lock (game.Server.Sessions) before = game.Server.Sessions.ToList();
            // Only the game connections are closed; the chat session stays up.
            foreach (GameServer.Session s in before.Where(s => !s.Chat)) s.Client.Close();
            game.Wait(4);

            // A non-chat session missing from the copy shows the client reconnected on its own.
            // The absence of a loading or message panel means the lobby was not interrupted.
            lock (game.Server.Sessions) Assert.Contains(game.Server.Sessions, s => !s.Chat && !before.Contains(s));
            Assert.False(UiPanel.IsShow("LoadingPanel"));
            Assert.False(UiPanel.IsShow("MsgPanel"));
            Assert.True(UiPanel.IsShow("TopBarPanel"));
            // Thirty more seconds must bring at least one more heartbeat over the new connection.
            game.Wait(30);
            Assert.True(game.Server.Game.KeepAlives > beats);
        }
    }

    [Fact]
    public void HeroWearsTheEquipmentTheServerKeeps()
    {
        using (GameSession game = new GameSession())
        {
            game.Server.Game.Level = 500;
            // Find expects the server's starting inventory to hold indexes 10001 and 300001; if
            // either is absent, Find returns null and this line throws.
            game.Server.Game.Items.Find(x => x.Index == 10001).EquipSet.Add((int)ItemInventory.EquipSlot.Weapon);
            game.Server.Game.Items.Find(x => x.Index == 300001).EquipSet.Add((int)ItemInventory.EquipSlot.Helm);
            game.ToLobby();

            PlayerCharacter hero = GameContext.ClientHandler.LocalPlayer;
            // An item's last four digits pick its sprite: 10001 (category 1, staff) is staff 1, 300001 helm 1.
            Assert.Equal("Staffs_1", hero.ItemIconRenderer.sprite.name);
            // The helm sprite is checked on BackRenderer, the renderer this hero uses to draw it.
            Assert.Equal("Helms_1", hero.BackRenderer.sprite.name);
            // From level 500 the bare parts come from the master body sheet.
            Assert.Equal("Human_Male_Master_6", hero.CapeRenderer.sprite.name);
        }
    }
}

