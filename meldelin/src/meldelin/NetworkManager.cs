using System.Collections.Generic;
using System.Linq;

namespace meldelin
{
    /// <summary>
    /// One TCP link of the game over NetworkCore. Send serializes at call time and keeps the packet,
    /// under a rising packet index, until NetworkCore reports its write completed. While the link is
    /// down packets are only kept; SendBufferPacket sends what is kept (after a restored session).
    /// </summary>
    public class NetworkManager
    {
        private const int MaxBuffered = 1024;

        private readonly NetworkCore core = new NetworkCore(MessageIds.HeaderSize);
        private readonly SortedDictionary<int, byte[]> buffer = new SortedDictionary<int, byte[]>();
        private int packetIndex;

        public NetworkManager()
        {
            core.SetCompletedPacketCallback(OnPacketCompleted);
        }

        public bool Connect(string host, int port)
        {
            return core.Connect(host, port);
        }

        public void Shutdown()
        {
            core.Shutdown();
        }

        public bool IsConnected()
        {
            return core.IsConnected();
        }

        public void SetEventListener(INetworkEventListener listener)
        {
            core.SetEventListener(listener);
        }

        public void Run()
        {
            core.Run();
        }

        public void Send<T>(T msg)
        {
            byte[] packet = MessageIds.Pack(msg);
            int index;
            lock (buffer)
            {
                index = ++packetIndex;
                if (buffer.Count < MaxBuffered)
                    buffer[index] = packet;
            }
            if (IsConnected())
                SendPacket(index, packet);
        }

        public void ClearBufferPacket()
        {
            lock (buffer)
                buffer.Clear();
        }

        public void SendBufferPacket()
        {
            KeyValuePair<int, byte[]>[] packets;
            lock (buffer)
                packets = buffer.ToArray();
            foreach (KeyValuePair<int, byte[]> p in packets)
            {
                if (IsConnected())
                    SendPacket(p.Key, p.Value);
            }
        }

        /// <summary>False once the buffer of unsent packets is full, so a reconnect can't resume.</summary>
        public bool IsValidPacket()
        {
            lock (buffer)
                return buffer.Count < MaxBuffered;
        }

        private void SendPacket(int index, byte[] packet)
        {
            // The packet already holds its header, so it goes whole as NetworkCore's header part.
            core.Send(packet, null, 0, index);
        }

        private void OnPacketCompleted(int index)
        {
            lock (buffer)
                buffer.Remove(index);
        }
    }
}
