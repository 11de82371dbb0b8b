using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace meldelin
{
    /// <summary>
    /// Message ids and packet framing shared by the client and the server stand-in. A request and its
    /// reply share the id of their base name (the name after "Send_"/"Recv_"); ids count from 1 over
    /// the base names of the MessageDef types in ordinal order.
    /// Packet = [u16 LE body length][u16 LE message id][protobuf body].
    /// </summary>
    public static class MessageIds
    {
        public const int HeaderSize = 4;
        public const int MaxBody = 65536 - HeaderSize;

        private static readonly Dictionary<Type, int> ids = new Dictionary<Type, int>();
        private static readonly Dictionary<int, Type> sendTypes = new Dictionary<int, Type>();
        private static readonly Dictionary<int, Type> recvTypes = new Dictionary<int, Type>();
        private static readonly MethodInfo deserialize = typeof(GDProtoBuf).GetMethod("Deserialize");

        static MessageIds()
        {
            List<Type> types = typeof(MessageIds).Assembly.GetTypes()
                .Where(t => t.Namespace == "MessageDef" && !t.IsNested && (t.Name.StartsWith("Send_") || t.Name.StartsWith("Recv_")))
                .ToList();
            List<string> names = types.Select(t => t.Name.Substring(5)).Distinct().OrderBy(n => n, StringComparer.Ordinal).ToList();
            foreach (Type t in types)
            {
                int id = names.IndexOf(t.Name.Substring(5)) + 1;
                ids[t] = id;
                (t.Name.StartsWith("Send_") ? sendTypes : recvTypes)[id] = t;
            }
        }

        public static int Of(Type type)
        {
            return ids[type];
        }

        /// <summary>The Send_ type with this id, or null.</summary>
        public static Type SendType(int id)
        {
            Type t;
            sendTypes.TryGetValue(id, out t);
            return t;
        }

        /// <summary>The Recv_ type with this id, or null.</summary>
        public static Type RecvType(int id)
        {
            Type t;
            recvTypes.TryGetValue(id, out t);
            return t;
        }

        /// <summary>Serializes msg now and returns the whole packet, header included.</summary>
        public static byte[] Pack(object msg)
        {
            MemoryStream ms = new MemoryStream();
            ms.Write(new byte[HeaderSize], 0, HeaderSize);
            GDProtoBuf.Serialize(ms, msg);
            byte[] packet = ms.ToArray();
            int len = packet.Length - HeaderSize, id = Of(msg.GetType());
            if (len > MaxBody)
                throw new InvalidOperationException(msg.GetType().Name + " body is " + len + " bytes");
            packet[0] = (byte)len;
            packet[1] = (byte)(len >> 8);
            packet[2] = (byte)id;
            packet[3] = (byte)(id >> 8);
            return packet;
        }

        public static int IdOf(byte[] packet)
        {
            return packet[2] | packet[3] << 8;
        }

        /// <summary>
        /// Decodes a whole packet as the Recv_ type (recv true) or the Send_ type of its id; null if
        /// no such type exists.
        /// </summary>
        public static object Unpack(byte[] packet, bool recv)
        {
            Type t = recv ? RecvType(IdOf(packet)) : SendType(IdOf(packet));
            if (t == null)
                return null;
            MemoryStream body = new MemoryStream(packet, HeaderSize, packet.Length - HeaderSize);
            return deserialize.MakeGenericMethod(t).Invoke(null, new object[] { body });
        }

        /// <summary>Reads one whole packet from a blocking stream; null at end of stream.</summary>
        public static byte[] ReadPacket(Stream s)
        {
            byte[] packet = new byte[HeaderSize];
            if (!Fill(s, packet, 0))
                return null;
            Array.Resize(ref packet, HeaderSize + (packet[0] | packet[1] << 8));
            return Fill(s, packet, HeaderSize) ? packet : null;
        }

        private static bool Fill(Stream s, byte[] buffer, int offset)
        {
            for (int n; offset < buffer.Length; offset += n)
            {
                if ((n = s.Read(buffer, offset, buffer.Length - offset)) <= 0)
                    return false;
            }
            return true;
        }
    }
}
