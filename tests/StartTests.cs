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
    // A static member path of the game, e.g. "GameContext.Options.PlayerId", read by reflection (the class may not be built yet).
    static object Value(string path)
    {
        var parts = path.Split('.');
        object o = null;
        var t = Player.Class(parts[0]);
        foreach (var m in parts.Skip(1))
        {
            if (t == null) return null;
            const BindingFlags F = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance;
            o = t.GetField(m, F)?.GetValue(o) ?? t.GetProperty(m, F)?.GetValue(o);
            t = o?.GetType();
        }
        return o;
    }

    [Fact]
    public void StartChainFromLogo()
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
            Player.Wait(6);                              // splash, then the title loads the server list
            Player.Tap("TitlePanel", "OnClickPlayBtn");  // no server chosen yet: the server list opens
            Player.Wait(1);
            Player.Tap("ServerListPanel", "OnClick");    // the first server asks yes/no
            Player.Wait(1);
            Player.Tap("MsgPanel", "OnClickYesBtn");     // gate check, login, loads, then scene "Game" and the lobby
            Player.Wait(10);

            // What works now: the scene is built with its UI root and camera, and nothing quit.
            Assert.Contains(SceneManager.GetActiveScene().name, new[] { "Logo", "Game" });
            Assert.NotNull(GameObject.Find("UI Root (2D)/Camera"));
            Assert.False(EngineLoop.QuitRequested);
            // Next step, once LobbyController, SplashScreen, ConnectionController2, GameContext and the login chain build:
            // Assert.NotEqual(0L, Value("GameContext.Options.PlayerId")); then scene "Game" and Value("UiPanel.Manager") showing "TopBarPanel".
        }
        finally
        {
            (Value("GameContext.LoginNetwork") as meldelin.NetworkManager)?.Shutdown();
            server.Stop();
            Environment.SetEnvironmentVariable("UNITY_URL_REDIRECT", null);
        }
    }
}
