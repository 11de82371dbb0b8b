// Stands in for the game's servers: game server, chat server and the HTTP server list + gate files,
// all on 127.0.0.1. Framing and message ids are meldelin.MessageIds'.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using meldelin;

namespace GameServer
{
    /// <summary>One TCP client of the game (Chat false) or chat (Chat true) port.</summary>
    public class Session
    {
        public TcpClient Client;
        public Stream Stream;
        public bool Chat, ChatLogin;
        public int Channel;

        public void Send(object msg)
        {
            byte[] packet = MessageIds.Pack(msg);
            try
            {
                lock (this)
                    Stream.Write(packet, 0, packet.Length);
            }
            catch (IOException) { }
            catch (ObjectDisposedException) { }
        }
    }

    public class Server
    {
        public readonly Game Game = new Game();
        public readonly List<Session> Sessions = new List<Session>();
        public int GamePort, ChatPort, HttpPort;
        private readonly List<TcpListener> listeners = new List<TcpListener>();

        /// <summary>Listens on 127.0.0.1; a port of 0 picks a free one, readable afterwards.</summary>
        public void Start(int gamePort, int chatPort, int httpPort)
        {
            GamePort = Listen(gamePort, c => Serve(c, false));
            ChatPort = Listen(chatPort, c => Serve(c, true));
            HttpPort = Listen(httpPort, ServeHttp);
        }

        public void Stop()
        {
            lock (listeners)
            {
                foreach (TcpListener l in listeners)
                    l.Stop();
                listeners.Clear();
            }
            lock (Sessions)
            {
                foreach (Session s in Sessions)
                    s.Client.Close();
            }
        }

        private int Listen(int port, Action<TcpClient> serve)
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            lock (listeners)
                listeners.Add(listener);
            Thread accept = new Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        TcpClient client = listener.AcceptTcpClient();
                        new Thread(() => serve(client)) { IsBackground = true }.Start();
                    }
                }
                catch (SocketException) { }
                catch (ObjectDisposedException) { }
            });
            accept.IsBackground = true;
            accept.Start();
            return ((IPEndPoint)listener.LocalEndpoint).Port;
        }

        private void Serve(TcpClient client, bool chat)
        {
            client.NoDelay = true;
            Session s = new Session { Client = client, Stream = client.GetStream(), Chat = chat };
            lock (Sessions)
                Sessions.Add(s);
            try
            {
                for (byte[] packet; (packet = MessageIds.ReadPacket(s.Stream)) != null;)
                {
                    object msg = MessageIds.Unpack(packet, false);
                    if (msg == null)
                        continue;
                    lock (Game)
                        Game.Handle(this, s, msg);
                }
            }
            catch (IOException) { }
            catch (ObjectDisposedException) { }
            lock (Sessions)
                Sessions.Remove(s);
            client.Close();
        }

        /// <summary>Sends msg to every session of one port (chat or game), in channel if it is not 0.</summary>
        public void Broadcast(object msg, bool chat, int channel)
        {
            List<Session> targets;
            lock (Sessions)
                targets = Sessions.FindAll(x => x.Chat == chat && (!chat || x.ChatLogin) && (channel == 0 || x.Channel == channel));
            foreach (Session t in targets)
                t.Send(msg);
        }

        // GET only: the server lists and any .../gateforgoogle.txt.
        private void ServeHttp(TcpClient client)
        {
            using (client)
            {
                try
                {
                    NetworkStream stream = client.GetStream();
                    StreamReader reader = new StreamReader(stream, Encoding.ASCII);
                    string[] request = (reader.ReadLine() ?? "").Split(' ');
                    while (!string.IsNullOrEmpty(reader.ReadLine())) { }
                    string path = request.Length > 1 ? request[1].Split('?')[0] : "";
                    string body = null;
                    if (path.EndsWith("/serverlist.txt") || path.EndsWith("/serverlist_jpn.txt"))
                        body = "{\"sl\":[{\"i\":1,\"n\":\"Local\",\"d\":\"local\",\"m\":0}]}";
                    else if (path.EndsWith("/gateforgoogle.txt"))
                        body = "{\"maintenance\":0,\"version\":241,\"new_version\":241,\"port\":" + GamePort + ",\"new_port\":" + GamePort
                            + ",\"chat_port\":" + ChatPort + ",\"new_chat_port\":" + ChatPort + ",\"domain\":\"127.0.0.1\",\"chat_domain\":\"127.0.0.1\"}";
                    byte[] data = Encoding.UTF8.GetBytes(body ?? "not found");
                    byte[] head = Encoding.ASCII.GetBytes((body == null ? "HTTP/1.1 404 Not Found" : "HTTP/1.1 200 OK")
                        + "\r\nContent-Type: text/plain; charset=utf-8\r\nContent-Length: " + data.Length + "\r\nConnection: close\r\n\r\n");
                    stream.Write(head, 0, head.Length);
                    stream.Write(data, 0, data.Length);
                }
                catch (IOException) { }
            }
        }

        /// <summary>Ports from args (game chat http) or GAME_PORT/CHAT_PORT/HTTP_PORT, else 30001 40001 8080.</summary>
        public static void Main(string[] args)
        {
            Server server = new Server();
            server.Start(Port(args, 0, "GAME_PORT", 30001), Port(args, 1, "CHAT_PORT", 40001), Port(args, 2, "HTTP_PORT", 8080));
            Console.WriteLine("game 127.0.0.1:" + server.GamePort + "  chat 127.0.0.1:" + server.ChatPort + "  http://127.0.0.1:" + server.HttpPort + "/");
            Thread.Sleep(Timeout.Infinite);
        }

        private static int Port(string[] args, int i, string env, int port)
        {
            string v = args.Length > i ? args[i] : Environment.GetEnvironmentVariable(env);
            return string.IsNullOrEmpty(v) ? port : int.Parse(v);
        }
    }
}
