// The start (example/Player): the scenes as the player builds them, tapped through the start chain against the server stand-in.
using System.Collections.Generic;
using System.Linq;
using MessageDef;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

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
            game.Wait(6);
            Assert.False(UiPanel.IsShow("LogoPanel"));
            Assert.True(UiPanel.IsShow("TitlePanel"));
            game.Tap("TitlePanel", "OnClickSkipBtn");
            game.Tap("TitlePanel", "OnClickPlayBtn");
            game.Wait(12);

            Assert.NotEqual(0L, GameContext.Options.PlayerId);
            Assert.Equal("Game", SceneManager.GetActiveScene().name);
            Assert.True(UiPanel.IsShow("EtcPanel"));
            Assert.False(EngineLoop.QuitRequested);
        }
    }

    [Fact]
    public void LobbyShowsThePlayerFromTheServer()
    {
        using (GameSession game = new GameSession())
        {
            game.Server.Game.Money["gold"] = 12345;
            game.Server.Game.Money["gem"] = 678;
            // Level 4 runs from 660 to 1155 exp (ExpTable), so 759 is 20% of the way.
            game.Server.Game.Level = 4;
            game.Server.Game.Exp = 759;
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
        }
    }

    [Fact]
    public void LobbyShowsOtherPlayersInTown()
    {
        using (GameSession game = new GameSession())
        {
            game.Server.Game.Nickname = "Me";
            game.Server.Game.TownPlayers.Add(new Recv_Msg_C_GetOtherPlayerInfo { id = 4242, nickname = "Neighbour", level = 30 });
            game.ToLobby();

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
            int beats = game.Server.Game.KeepAlives;
            Assert.True(beats > 0);

            List<GameServer.Session> before;
            lock (game.Server.Sessions) before = game.Server.Sessions.ToList();
            foreach (GameServer.Session s in before.Where(s => !s.Chat)) s.Client.Close();
            game.Wait(4);

            lock (game.Server.Sessions) Assert.Contains(game.Server.Sessions, s => !s.Chat && !before.Contains(s));
            Assert.False(UiPanel.IsShow("LoadingPanel"));
            Assert.False(UiPanel.IsShow("MsgPanel"));
            Assert.True(UiPanel.IsShow("TopBarPanel"));
            game.Wait(30);
            Assert.True(game.Server.Game.KeepAlives > beats);
        }
    }
}
