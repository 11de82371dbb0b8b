/*
 * Client side of a length-prefixed TCP protocol. Connect opens a socket and blocks the caller
 * until it connects or times out; then an asynchronous read loop in ReadCallback builds packets
 * from a header whose first two bytes give the body length. I/O threads queue finished packets and
 * connection events under one spin lock, and the listener receives them only when the owner calls
 * Run, which also drops the connection when a send stays pending too long. Send writes header and
 * body in one asynchronous write and reports completion by packet index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Threading;

using meldelin;

public class NetworkCore
{
    /// <summary>
    /// Kinds of notification queued by I/O and connect code, which FireEvent turns into listener
    /// calls.
    /// </summary>
    private enum ENetworkEvent
    {
        eNE_None,
        eNE_Connect,
        eNE_ConnectTimeout,
        eNE_Disconnect,
        eNE_Shutdown,
        eNE_Error,
    }

    /// <summary>
    /// Invoked from WriteCallback on the write-completion thread, not from Run, so handlers run
    /// alongside the owner's loop.
    /// </summary>
    public delegate void PacketCompletedCallback(int nPacketIndex);

    /// <summary>
    /// Queue entry; param is read only for eNE_Error, where every producer in this class passes an
    /// int code.
    /// </summary>
    private class NetworkEventInfo
    {
        public ENetworkEvent eEvent;
        public object param;
    }

    // region member variable
    private int PACKET_HEADER_SIZE;

    /// <summary>
    /// Guards both m_packetQueue and m_eventQueue; producers on I/O threads block on it, while Pop
    /// and PopEvent only try it.
    /// </summary>
    private AtomicLock m_insLock = new AtomicLock();

    private TcpClient m_tcpClient;
    private NetworkStream m_netStream;

    /// <summary>
    /// Signalled by ConnectCallback; the connecting thread waits on it so the connect time has a
    /// limit.
    /// </summary>
    private System.Threading.ManualResetEvent m_timeoutObject = new System.Threading.ManualResetEvent(false);
    private Exception socketexception;

    private int m_recvSize = 0;

    private Queue<byte[]> m_packetQueue = new Queue<byte[]>();
    private Queue<NetworkEventInfo> m_eventQueue = new Queue<NetworkEventInfo>();

    /// <summary>
    /// True until a connection completes and again after Shutdown; read failures while it is set
    /// queue no Disconnect.
    /// </summary>
    private bool m_bIsStop = true;

    /// <summary>
    /// Holds one packet at a time, header first, then body, so a body may be at most 65536 minus
    /// the header size bytes.
    /// </summary>
    private byte[] m_recvBuffer = new byte[65536];

    private string m_ipAddressString = "127.0.0.1";
    private int m_port = 10001;

    /// <summary>
    /// Starts as a default instance so Run can dispatch before SetEventListener is called.
    /// </summary>
    INetworkEventListener m_eventListenner = new INetworkEventListener();
    PacketCompletedCallback m_cbCompletedPacket;

    /// <summary>
    /// Receive state: readSize is how many bytes the next BeginRead asks for, currentOffset is
    /// where it writes in m_recvBuffer, and packetSize is the body length parsed from the header.
    /// </summary>
    int readSize = 0;
    int realReadSize = 0;
    int currentOffset = 0;
    int packetSize = 0;

    /// <summary>
    /// Send tracking for CheckSend: the tick of the last Send, and in m_nSendCnt the writes started
    /// but not yet completed.
    /// </summary>
    long m_lLastSendTick = 0;
    int m_nLastPacketIndex = 0;
    int m_nCompletedPacketIndex = 0;
    int m_nSendCnt = 0;

    public int nCompletedPacketIndex
    {
        get { return m_nCompletedPacketIndex; }
    }

    /// <summary>
    /// Milliseconds since the last Send; DateTime ticks are 100 ns, so 50,000,000 elapsed ticks
    /// give 5000.
    /// </summary>
    public long lTextTick {
        get { return (System.DateTime.Now.Ticks - m_lLastSendTick) / System.TimeSpan.TicksPerMillisecond; }
    }

    // region init / release
    public NetworkCore(int nHeaderSize)
    {
        // The header size sets where the length field ends and how much the first read of every
        // packet requests.
        PACKET_HEADER_SIZE = nHeaderSize;

        // 초기화..
        readSize = PACKET_HEADER_SIZE;
    }

    ~NetworkCore()
    {
        Shutdown();

        m_tcpClient = null;
        m_netStream = null;

        m_timeoutObject = null;

        m_packetQueue = null;
        m_recvBuffer = null;
        m_eventListenner = null;

        m_lLastSendTick = 0;
        m_nLastPacketIndex = 0;
        m_nCompletedPacketIndex = 0;
        m_nSendCnt = 0;
    }

    /// <summary>
    /// Clears send tracking so CheckSend does not act on a previous connection's last send.
    /// </summary>
    public void Reset()
    {
        m_lLastSendTick = 0;
        m_nSendCnt = 0;
    }

    /// <summary>
    /// The owner must call this repeatedly; each call dispatches at most one event and one packet,
    /// so a backlog drains over several calls.
    /// </summary>
    public void Run()
    {
        CheckSend();
        FireEvent();
        FirePacket();
    }

    /// <summary>
    /// Drops the connection when writes are still pending more than 4000 ms after the latest Send,
    /// or when the pending count has gone negative.
    /// </summary>
    void CheckSend()
    {
        if (m_lLastSendTick != 0 && 0 < m_nSendCnt)
        {
            // The interval runs from the most recent Send, so steady sending keeps it short even
            // while older writes are pending.
            if (lTextTick > 4000)
            {
                // Clearing the tick stops this check from firing again on the next Run.
                m_lLastSendTick = 0;
                Shutdown();
                PushEvent(ENetworkEvent.eNE_Disconnect, 0);
                return;
            }
        }
        else if (m_nSendCnt < 0)
        {
            m_lLastSendTick = 0;
            Shutdown();
            PushEvent(ENetworkEvent.eNE_Disconnect, 0);
        }
    }

    void FirePacket()
    {
        byte[] pPacket;

        // Pop can also fail because an I/O thread holds the lock; the packet is then delivered on
        // a later Run.
        if (Pop(out pPacket) == false)
            return;

        m_eventListenner.OnRecvPacket(pPacket);
    }

    void FireEvent()
    {
        NetworkEventInfo eventInfo = null;
        if (!PopEvent(out eventInfo))
            return;
        
        switch (eventInfo.eEvent)
        {
            case ENetworkEvent.eNE_Connect:
                {
                    m_eventListenner.OnConnect();
                }
                break;

            case ENetworkEvent.eNE_ConnectTimeout:
                m_eventListenner.OnConnectTimeout();
                break;

            case ENetworkEvent.eNE_Disconnect:
                {
                    m_eventListenner.OnDisconnect();
                }
                break;

            case ENetworkEvent.eNE_Shutdown:
                {
                    m_eventListenner.OnShutdown();
                }
                break;

            case ENetworkEvent.eNE_Error:
                {
                    m_eventListenner.OnError((int)eventInfo.param);
                }
                break;
        }
    }

    void PushEvent(ENetworkEvent eEvent, object param)
    {
        m_insLock.Lock();

        NetworkEventInfo info = new NetworkEventInfo();
        info.eEvent = eEvent;
        info.param = param;
        m_eventQueue.Enqueue(info);

        m_insLock.Unlock();
    }

    bool PopEvent(out NetworkEventInfo info)
    {
        info = null;
        // TryLock keeps Run from spinning while an I/O thread is enqueueing; the caller simply
        // retries on the next Run.
        if (!m_insLock.TryLock())
            return false;
        if (m_eventQueue.Count <= 0)
        {
            m_insLock.Unlock();
            return false;
        }
        info = m_eventQueue.Dequeue();
        m_insLock.Unlock();

        return true;
    }

    // start to read packet
    void ReadCallback(System.IAsyncResult result)
    {
        try
        {
            if (m_netStream == null)
            {
                return;
            }

            // Any exception ends the loop without posting another read; a failure other than
            // disposal queues a Disconnect unless the client was stopped.
            realReadSize = m_netStream.EndRead(result);
        }
        catch (ObjectDisposedException e)
        {
            return;
        }
        catch (System.IO.IOException e)
        {
            if (!m_bIsStop)
                PushEvent(ENetworkEvent.eNE_Disconnect, 0);
            return;
        }
        catch (System.Exception exception)
        {
            if (!m_bIsStop)
                PushEvent(ENetworkEvent.eNE_Disconnect, 0);
            return;
        }

        // A zero-byte read means the peer closed the stream; this Disconnect is queued even when
        // stopped.
        if (realReadSize <= 0)
        {
            PushEvent(ENetworkEvent.eNE_Disconnect, 0);
            return;
        }

        if (m_bIsStop)
        {
            return;
        }

        // Example with a 4-byte header: a read that returns 3 gives offset 3 and readSize 1, so
        // the next read asks for the last header byte at offset 3.
        currentOffset += realReadSize;
        readSize = readSize - realReadSize;

        if (currentOffset < PACKET_HEADER_SIZE)
        {
            BeginReadNext();
            return;
        }
        else if (currentOffset == PACKET_HEADER_SIZE)
        {
            // The length comes from the first two header bytes, little-endian, so it lies between
            // 0 and 65535; a length too large for the buffer ends the connection.
            packetSize = reverseByte2ToInt16(m_recvBuffer, 0);
            if (packetSize > m_recvBuffer.Length - PACKET_HEADER_SIZE)
            {
                Shutdown();
                PushEvent(ENetworkEvent.eNE_Disconnect, 0);
                return;
            }
            // A zero length skips the body read and falls through, which queues the header alone
            // as a packet.
            if (0 < packetSize)
            {
                readSize = packetSize;
                BeginReadNext();
                return;
            }
        }
        else if (currentOffset < packetSize + PACKET_HEADER_SIZE)
        {
            // Body not yet complete; readSize already holds the remaining count, e.g. a 10-byte
            // body with 6 read asks for 4 more at offset header+6.
            BeginReadNext();
            return;
        }

        // The queued packet includes the header: a 4-byte header and a 10-byte body give a 14-byte
        // array.
        m_recvSize = currentOffset;

        Push();

        // State is reset before the next read so that read starts a new header at offset zero.
        currentOffset = 0;
        readSize = PACKET_HEADER_SIZE;
        packetSize = 0;
        m_recvSize = 0;
        BeginReadNext();
    }

    /// <summary>
    /// Continues the read loop from the current offset; a synchronous failure ends the loop and
    /// queues Disconnect unless stopped.
    /// </summary>
    private void BeginReadNext()
    {
        try
        {
            m_netStream.BeginRead(m_recvBuffer, currentOffset, readSize, new AsyncCallback(ReadCallback), null);
        }
        catch (Exception)
        {
            if (!m_bIsStop)
                PushEvent(ENetworkEvent.eNE_Disconnect, 0);
        }
    }

    void Push()
    {
        m_insLock.Lock();

        // A copy is queued because the next read, started right after Push returns, reuses
        // m_recvBuffer.
        byte[] data = new byte[m_recvSize];

        System.Buffer.BlockCopy(m_recvBuffer, 0, data, 0, m_recvSize);
        m_packetQueue.Enqueue(data);
        m_insLock.Unlock();
    }

    bool Pop(out byte[] buffer)
    {
        buffer = null;
        if (!m_insLock.TryLock())
            return false;
        if (m_packetQueue.Count <= 0)
        {
            m_insLock.Unlock();
            return false;
        }
        buffer = m_packetQueue.Dequeue();
        m_insLock.Unlock();
        
		return true;
    }

    public void SetCompletedPacketCallback(PacketCompletedCallback cb)
    {
        m_cbCompletedPacket = cb;
    }

    /// <summary>
    /// Returns true once the write has started, not when it completes; WriteCallback reports
    /// completion, and a failure to start queues error -1.
    /// </summary>
    public bool Send(byte[] header, byte[] data, int size, int nIndex)
    {
        // Header and body go into one buffer so a single BeginWrite sends both; size counts only
        // the bytes of data used.
        byte[] buffer = new byte[header.Length + size];
        System.Buffer.BlockCopy(header, 0, buffer, 0, header.Length);
        if(0 < size)
        {
            System.Buffer.BlockCopy(data, 0, buffer, header.Length, size);
        }

        try
        {
            m_lLastSendTick = System.DateTime.Now.Ticks;
            m_nLastPacketIndex = nIndex;
            // Counted before BeginWrite so the pending count already covers the write when its
            // callback decrements it.
            Interlocked.Increment(ref m_nSendCnt);
            // nIndex is passed as the async state so WriteCallback can report which packet
            // finished.
            m_netStream.BeginWrite(buffer, 0, buffer.Length, new AsyncCallback(WriteCallback), nIndex);
        }
        catch (Exception e)
        {
            PushEvent(ENetworkEvent.eNE_Error, -1);
            return false;
        }

        return true;
    }

    void WriteCallback(IAsyncResult ar)
    {
        try
        {
            // Decremented first so the write counts as finished even if a later step throws.
            Interlocked.Decrement(ref m_nSendCnt);
            Int32 nPacketIndex = (Int32)ar.AsyncState;
            m_nCompletedPacketIndex = nPacketIndex;

            // The completion callback runs before EndWrite, so it fires even when EndWrite then
            // fails.
            if (m_cbCompletedPacket != null)
            {
                m_cbCompletedPacket(nPacketIndex);
            }

            if (m_tcpClient == null)
            {
                PushEvent(ENetworkEvent.eNE_Error, -12);
                return;
            }

            m_netStream.EndWrite(ar);
        }
        catch (ObjectDisposedException ode)
        {
            // Each kind of failure queues its own code, which reaches the listener through
            // OnError.
            PushEvent(ENetworkEvent.eNE_Error, -15);
        }
        catch (System.IO.IOException ioe)
        {
            PushEvent(ENetworkEvent.eNE_Error, -16);
        }
        catch (Exception e)
        {
            PushEvent(ENetworkEvent.eNE_Error, -14);
        }
    }

    /// <summary>
    /// Returns at once when no client exists; m_tcpClient is not cleared here, so IsConnected then
    /// depends on the closed client's Connected value.
    /// </summary>
    public void Shutdown()
    {
        if (m_tcpClient == null)
            return;

        try
        {
            // Set before closing so reads that fail because of the close do not queue Disconnect.
            m_bIsStop = true;

            m_netStream.Close();
            m_tcpClient.Close();
             
            PushEvent(ENetworkEvent.eNE_Shutdown, 0);
        }
        catch (Exception e)
        {
            PushEvent(ENetworkEvent.eNE_Error, -3);
        }
    }
    
    /// <summary>
    /// Byte order follows BitConverter and so the machine, unlike the two writers below, which
    /// always write little-endian.
    /// </summary>
    void reverseInt64ToByte8(byte[] data, int offset, Int64 value)
    {
        byte[] d = new byte[8];

        d = BitConverter.GetBytes(value);
        data[offset++] = d[0];
        data[offset++] = d[1];
        data[offset++] = d[2];
        data[offset++] = d[3];
        data[offset++] = d[4];
        data[offset++] = d[5];
        data[offset++] = d[6];
        data[offset] = d[7];
    }

    /// <summary>
    /// Writes the low byte first: 0x12345678 becomes 78 56 34 12.
    /// </summary>
    void reverseInt32ToByte4(byte[] data, int offset, Int32 value)
    {
        data[offset++] = (byte)((value) & 0xFF);
        data[offset++] = (byte)((value >> 8) & 0xFF);
        data[offset++] = (byte)((value >> 16) & 0xFF);
        data[offset] = (byte)((value >> 24) & 0xFF);
    }

    void reverseInt16ToByte2(byte[] data, int offset, Int32 value)
    {
        data[offset++] = (byte)((value) & 0xFF);
        data[offset] = (byte)((value >> 8) & 0xFF);
    }

    Int64 reverseByte8ToInt64(byte[] data, int offset)
    {
        return BitConverter.ToInt64(data, offset);
    }

    Int32 reverseByte4ToInt32(byte[] data, int offset)
    {
        return BitConverter.ToInt32(data, offset);
    }

    /// <summary>
    /// Little-endian: bytes 0x34 then 0x12 give 0x1234, i.e. 4660; the result is never negative.
    /// </summary>
    Int32 reverseByte2ToInt16(byte[] data, int offset)
    {
        return ((data[offset++] & 0xFF) | (data[offset++] << 8 & 0xFF00));
    }
    
    public bool IsConnected()
    {
        if (m_tcpClient == null)
        {
            return false;
        }

        return m_tcpClient.Connected;
    }

    public void SetEventListener(INetworkEventListener eventListener)
    {
        m_eventListenner = eventListener;
    }

    /// <summary>
    /// Returns false only when already connected; true means an attempt ran, and Run later delivers
    /// its outcome as Connect or ConnectTimeout.
    /// </summary>
    public bool Connect(string strIP, Int32 nPort)
    {
        if (IsConnected())
        {
            return false;
        }

        Reset();

        m_ipAddressString = strIP;
        m_port = nPort;

        AsyncConnectThread(false);

        return true;
    }

    public bool ConnectForIpv6(string strIP, Int32 nPort)
    {
        if (IsConnected())
        {
            return false;
        }

        Reset();

        m_ipAddressString = strIP;
        m_port = nPort;

        AsyncConnectThread(true);

        return true;
    }

    void AsyncConnectThreadForIpv4()
    {
        m_timeoutObject.Reset();
        m_tcpClient = new TcpClient();
        m_tcpClient.BeginConnect(m_ipAddressString, m_port, new AsyncCallback(ConnectCallback), m_tcpClient);

        if(false == m_timeoutObject.WaitOne(3000, false))
        {
            CloseTcpClient();
            PushEvent(ENetworkEvent.eNE_ConnectTimeout, 0);
            return;
        }
        else
        {
            if(false == IsConnected())
            {
                CloseTcpClient();
                PushEvent(ENetworkEvent.eNE_ConnectTimeout, 0);
                return;
            }
        }

        m_netStream = m_tcpClient.GetStream();
        currentOffset = 0;
        readSize = PACKET_HEADER_SIZE;
        packetSize = 0;
        m_bIsStop = false;
        
		m_netStream.BeginRead(m_recvBuffer, 0, PACKET_HEADER_SIZE, new AsyncCallback(ReadCallback), null);
        
		PushEvent(ENetworkEvent.eNE_Connect, 0);
    }

    /// <summary>
    /// Runs on the caller's thread and blocks it for up to 5000 ms while waiting for
    /// ConnectCallback to signal m_timeoutObject.
    /// </summary>
    void AsyncConnectThread(bool bIpv6)
    {
        m_timeoutObject.Reset();
        if(bIpv6)
        {
            m_tcpClient = new TcpClient(AddressFamily.InterNetworkV6);
            m_tcpClient.BeginConnect(m_ipAddressString, m_port, new AsyncCallback(ConnectCallback), m_tcpClient);
        }
        else
        {
            m_tcpClient = new TcpClient();
            m_tcpClient.BeginConnect(m_ipAddressString, m_port, new AsyncCallback(ConnectCallback), m_tcpClient);
        }

        // The signal only means the attempt has ended; IsConnected then tells success from
        // failure, and both kinds of failure queue ConnectTimeout.
        if(false == m_timeoutObject.WaitOne(5000, false))
        {
            CloseTcpClient();
            PushEvent(ENetworkEvent.eNE_ConnectTimeout, 0);
            return;
        }
        else
        {
            if(false == IsConnected())
            {
                CloseTcpClient();
                PushEvent(ENetworkEvent.eNE_ConnectTimeout, 0);
                return;
            }
        }

        // The receive state is reset and m_bIsStop cleared before the first read, which asks for
        // exactly one header.
        m_netStream = m_tcpClient.GetStream();
        currentOffset = 0;
        readSize = PACKET_HEADER_SIZE;
        packetSize = 0;
        m_bIsStop = false;

        m_netStream.BeginRead(m_recvBuffer, 0, PACKET_HEADER_SIZE, new AsyncCallback(ReadCallback), null);

        // Connect is queued after the read has started, so packets may already be queued when the
        // listener hears of it.
        PushEvent(ENetworkEvent.eNE_Connect, 0);
    }

    /// <summary>
    /// Nulling the field makes IsConnected false and Shutdown do nothing until the next connect.
    /// </summary>
    void CloseTcpClient()
    {
        m_tcpClient.Close();
        m_tcpClient = null;
    }

    /// <summary>
    /// Runs on a thread-pool thread and signals the waiting connect even when EndConnect throws;
    /// the exception is only stored.
    /// </summary>
    void ConnectCallback(System.IAsyncResult asyncresult)
    {
        try
        {
            TcpClient tcpclient = asyncresult.AsyncState as TcpClient;

            // EndConnect is skipped when the client has no socket left.
            if (tcpclient.Client != null)
            {
                tcpclient.EndConnect(asyncresult);
            }
        }
        catch (Exception exception)
        {
            socketexception = exception;
        }
        m_timeoutObject.Set();
    }
}
