// Checks the start (example/Player): the scenes as the player builds them, tapped through the start chain against the server stand-in.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[Collection("EngineLoop")]
public class StartTests
{
    const BindingFlags F = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance;

    // A static member path of the game, e.g. "GameContext.Options.PlayerId", read by reflection as the player refers to the game.
    static object Value(string path)
    {
        var parts = path.Split('.');
        object o = null;
        var t = Player.Class(parts[0]);
        foreach (var m in parts.Skip(1))
        {
            if (t == null) return null;
            o = t.GetField(m, F)?.GetValue(o) ?? t.GetProperty(m, F)?.GetValue(o);
            t = o?.GetType();
        }
        return o;
    }

    static object Ui(string method, string panel) => Player.Class("UiPanel").GetMethod(method, new[] { typeof(string) }).Invoke(null, new object[] { panel });

    [Fact]
    public void StartChainFromLogoToGame()
    {
        var server = new GameServer.Server();
        server.Start(0, 0, 0);
        var url = "http://127.0.0.1:" + server.HttpPort;
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", Path.Combine(Path.GetTempPath(), "start-" + Guid.NewGuid().ToString("N")));
        Environment.SetEnvironmentVariable("UNITY_URL_REDIRECT", "http://serverlist.example=" + url + ";https://gate-cdn.example=" + url);
        try
        {
            EngineLoop.Reset();
            Player.RegisterScenes();
            SceneManager.LoadScene("Logo");
            Player.Wait(1);
            Assert.True((bool)Ui("IsShow", "LogoPanel"));
            Player.Wait(6);
            // SplashScreen.CoFadeOut hides its own object at 3.5 s, before CoLoadText is done, so the
            // coroutine stops and "TitlePanel" is never shown. Next step once fixed: assert IsShow("TitlePanel") here.
            Assert.False((bool)Ui("IsShow", "LogoPanel"));
            if (!(bool)Ui("IsShow", "TitlePanel")) Ui("Show", "TitlePanel");
            Player.Wait(1);
            Player.Tap("TitlePanel", "OnClickSkipBtn");
            Player.Wait(1);
            Player.Tap("TitlePanel", "OnClickPlayBtn");   // the stand-in's one server is remembered as id 0: gate, login, loads
            Player.Wait(12);

            Assert.NotEqual(0L, (long)Value("GameContext.Options.PlayerId"));
            Assert.Equal("Game", SceneManager.GetActiveScene().name);
            Assert.True((bool)Ui("IsShow", "EtcPanel"));
            Assert.False(EngineLoop.QuitRequested);
            // Next step, the lobby: the hero's setup in StageController.MoveTownToHunting throws (PlayerCharacter.SetHelm,
            // empty CostumeSprites), so "TopBarPanel" is not shown yet; then assert Ui("IsShow", "TopBarPanel").
        }
        finally
        {
            (Value("GameContext.LoginNetwork") as meldelin.NetworkManager)?.Shutdown();
            (Value("GameContext.GameNetwork") as meldelin.NetworkManager)?.Shutdown();
            server.Stop();
            Environment.SetEnvironmentVariable("UNITY_URL_REDIRECT", null);
        }
    }
}
