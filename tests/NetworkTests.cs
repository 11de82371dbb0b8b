// Checks the server stand-in (stubs/GameServer) through meldelin.NetworkManager on loopback.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using meldelin;
using MessageDef;
using Xunit;

/// <summary>
/// Runs GameServer on a loopback port and drives meldelin.NetworkManager against it, checking that
/// login and player info come back and that the client recovers after the link breaks in the middle
/// of a packet. WithServer owns the server and client for one test, and Pump turns the client's Run
/// loop until a listener field shows the expected message or the disconnect.
/// </summary>
public class NetworkTests
{
    class Listener : INetworkEventListener
    {
        /// <summary>
        /// Each field is set by the matching receive callback; tests poll these fields through Pump
        /// and reset Login to wait for a fresh answer.
        /// </summary>
        public Recv_Msg_C_Login Login;
        public Recv_Msg_C_GetPlayerInfo Player;
        public bool Disconnected;
        public override void OnDisconnect() { Disconnected = true; }
        public override void Recv(Recv_Msg_C_Login msg) { Login = msg; }
        public override void Recv(Recv_Msg_C_GetPlayerInfo msg) { Player = msg; }
    }

    static void Pump(NetworkManager net, Func<bool> done)
    {
        // Polls every 5 ms for up to 5 seconds; the final assertion fails the test if the
        // condition never becomes true.
        for (Stopwatch sw = Stopwatch.StartNew(); !done() && sw.ElapsedMilliseconds < 5000; Thread.Sleep(5))
            net.Run();
        Assert.True(done());
    }

    static void WithServer(Action<GameServer.Server, NetworkManager, Listener> test)
    {
        GameServer.Server server = new GameServer.Server();
        server.Start(0, 0, 0);
        NetworkManager net = new NetworkManager();
        Listener listener = new Listener();
        net.SetEventListener(listener);
        try
        {
            net.Connect("127.0.0.1", server.GamePort);
            test(server, net, listener);
        }
        finally
        {
            // Inside finally, so the client and server are closed even when the test throws.
            net.Shutdown();
            server.Stop();
        }
    }

    [Fact]
    public void LoginThenPlayerInfo()
    {
        WithServer((server, net, l) =>
        {
            net.Send(new Send_Msg_C_Login { platform = 1, version = 241, machine_id = 42 });
            Pump(net, () => l.Login != null);
            Assert.Equal(0, l.Login.ret);
            Assert.NotEqual(0L, l.Login.player_id);
            Assert.Equal(42L, l.Login.machine_id);
            // server_time is in Unix seconds and must lie within 5 seconds of the local clock.
            Assert.InRange(l.Login.server_time - DateTimeOffset.UtcNow.ToUnixTimeSeconds(), -5, 5);

            net.Send(new Send_Msg_C_GetPlayerInfo());
            Pump(net, () => l.Player != null);
            Assert.Equal(0, l.Player.ret);
            Assert.Equal(server.Game.Money["gold"], l.Player.gold);
        });
    }

    // The link ends mid-packet (a 10-byte body announced, 3 bytes sent); after Shutdown and a new Connect
    // the next answer is read from a fresh frame.
    [Fact]
    public void ReconnectAfterTheLinkEndedMidPacket()
    {
        WithServer((server, net, l) =>
        {
            net.Send(new Send_Msg_C_Login { platform = 1, version = 241, machine_id = 42 });
            Pump(net, () => l.Login != null);
            lock (server.Sessions)
                foreach (GameServer.Session s in server.Sessions) { s.Stream.Write(new byte[] { 10, 0, 0, 0, 1, 2, 3 }, 0, 7); s.Client.Close(); }
            Pump(net, () => l.Disconnected);
            net.Shutdown();
            // Cleared so the next Pump waits for the answer on the new connection, not the earlier
            // one.
            l.Login = null;
            net.Connect("127.0.0.1", server.GamePort);
            net.Send(new Send_Msg_C_Login { platform = 1, version = 241, machine_id = 42 });
            Pump(net, () => l.Login != null);
            Assert.Equal(0, l.Login.ret);
        });
    }
}
