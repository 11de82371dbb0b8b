using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

[Collection("EngineLoop")]
public class LobbyScratch
{
    readonly ITestOutputHelper o;
    public LobbyScratch(ITestOutputHelper o) { this.o = o; }
    [Fact]
    public void Scratch()
    {
        var sw = new StringWriter(); var old = Console.Out; Console.SetOut(sw);
        try {
        using (GameSession game = new GameSession())
        {
            game.ToLobby();
            var before = game.Server.Sessions.ToList();
            lock (game.Server.Sessions) { o.WriteLine("sessions " + game.Server.Sessions.Count); foreach (var s in game.Server.Sessions.Where(s => !s.Chat).ToList()) s.Client.Close(); }
            game.Wait(1);
            o.WriteLine("connected after close " + GameContext.LoginNetwork.IsConnected());
            for (int i = 0; i < 10; i++) { game.Wait(1); o.WriteLine(Time.time + " connected " + GameContext.LoginNetwork.IsConnected() + " new sessions " + game.Server.Sessions.Count(x => !before.Contains(x)) + " loading " + UiPanel.IsShow("LoadingPanel")); }
            o.WriteLine("connected " + GameContext.LoginNetwork.IsConnected() + " sessions " + game.Server.Sessions.Count + " msg " + UiPanel.IsShow("MsgPanel") + " scene " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
            o.WriteLine(game.Show());
        }
        } finally { Console.SetOut(old); o.WriteLine(sw.ToString()); }
    }
}
