// Runs the game as the player does: the server stand-in on loopback ports, the scenes of example/Player,
// the start chain tapped through to the Game scene. Tests that run frames share the engine's static state,
// so they all belong to the collection "EngineLoop".
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[CollectionDefinition("EngineLoop", DisableParallelization = true)]
public class EngineLoopCollection { }

public sealed class GameSession : IDisposable
{
    public readonly GameServer.Server Server = new GameServer.Server();

    public GameSession()
    {
        Server.Start(0, 0, 0);
        string url = "http://127.0.0.1:" + Server.HttpPort;
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", Path.Combine(Path.GetTempPath(), "game-" + Guid.NewGuid().ToString("N")));
        Environment.SetEnvironmentVariable("UNITY_URL_REDIRECT", "http://serverlist.example=" + url + ";https://gate-cdn.example=" + url);
        EngineLoop.Reset();
        Player.RegisterScenes();
        SceneManager.LoadScene("Logo");
    }

    /// <summary>From the logo through the title, server list, gate, login and loading to the Game scene.</summary>
    public GameSession ToGame()
    {
        Wait(6);
        Tap("TitlePanel", "OnClickSkipBtn");
        Tap("TitlePanel", "OnClickPlayBtn");
        if (UiPanel.IsShow("ServerListPanel"))
        {
            Tap("ServerListPanel", "OnClick");
            Tap("MsgPanel", "OnClickYesBtn");
        }
        Wait(12);
        return this;
    }

    /// <summary>ToGame, then the lobby: waits for its top bar and closes the attendance panel shown once a day.</summary>
    public GameSession ToLobby()
    {
        ToGame();
        for (int i = 0; i < 10 && !UiPanel.IsShow("TopBarPanel"); i++) Wait(1);
        if (UiPanel.IsShow("AttendancePanel")) Tap("AttendancePanel", "OnClickCloseBtn");
        return this;
    }

    public void Wait(float seconds) { Player.Wait(seconds); }

    /// <summary>Runs the action on a device whose locale is the named culture, then puts the old one back.</summary>
    public static void InCulture(string culture, Action action)
    {
        System.Globalization.CultureInfo old = System.Threading.Thread.CurrentThread.CurrentCulture;
        System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo(culture);
        try { action(); }
        finally { System.Threading.Thread.CurrentThread.CurrentCulture = old; }
    }

    public string Tap(string panel, string handler, string arg = null)
    {
        string result = Player.Tap(panel, handler, arg);
        Wait(1);
        return result;
    }

    public string Show()
    {
        StringWriter o = new StringWriter();
        Player.Show(o);
        return o.ToString();
    }

    /// <summary>The Name#N that show lists a text under: the row a player reads before tapping it.</summary>
    public string Row(string text)
    {
        return Show().Split('\n').First(l => l.Contains(text)).Trim().Split(' ')[0];
    }

    public void Dispose()
    {
        GameContext.LoginNetwork.Shutdown();
        GameContext.GameNetwork.Shutdown();
        Server.Stop();
        Environment.SetEnvironmentVariable("UNITY_URL_REDIRECT", null);
    }
}
