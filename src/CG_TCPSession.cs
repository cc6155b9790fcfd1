using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Threading;

/// <summary>
/// TCP client session. Connecting and receiving run on background threads; their results wait in
/// a queue until Process(), called once a frame on the game thread, hands them to OnConnect,
/// OnReceive (one call per whole packet) and OnDisconnect. Frames are as CG_CmdPacket describes.
/// </summary>
public abstract class CG_TCPSession
{
    enum EEventType
    {
        Connected,
        ConnectFailed,
        Packet,
        Disconnected
    }

    struct stEvent
    {
        public EEventType type;
        public int generation;
        public CG_CmdPacket packet;
    }

    readonly object m_lock = new object();
    readonly Queue<stEvent> m_events = new Queue<stEvent>();
    TcpClient m_client;
    NetworkStream m_stream;
    int m_iGeneration;

    /// <summary>
    /// Starts connecting to the host and returns at once; false only when the address is unusable.
    /// The result arrives through OnConnect during a later Process().
    /// </summary>
    public virtual bool Connect(string strHostIP, int iPort)
    {
        if (string.IsNullOrEmpty(strHostIP) || iPort <= 0 || iPort > 65535)
        {
            return false;
        }

        Close();

        TcpClient client = new TcpClient();
        client.NoDelay = true;
        int generation;
        lock (m_lock)
        {
            generation = m_iGeneration;
            m_client = client;
        }

        client.ConnectAsync(strHostIP, iPort).ContinueWith(task =>
        {
            if (task.IsFaulted || task.IsCanceled || !client.Connected)
            {
                client.Close();
                Post(EEventType.ConnectFailed, generation, null);
                return;
            }

            NetworkStream stream = client.GetStream();
            lock (m_lock)
            {
                if (generation != m_iGeneration)
                {
                    client.Close();
                    return;
                }
                m_stream = stream;
            }

            Post(EEventType.Connected, generation, null);
            Thread reader = new Thread(() => ReceiveLoop(stream, generation));
            reader.IsBackground = true;
            reader.Name = "CG_TCPSession receive";
            reader.Start();
        });
        return true;
    }

    /// <summary>Sends one packet as a frame; false when not connected or the write fails.</summary>
    public bool SendPacket(CG_CmdPacket packet)
    {
        if (packet == null)
        {
            return false;
        }

        NetworkStream stream;
        int generation;
        lock (m_lock)
        {
            stream = m_stream;
            generation = m_iGeneration;
        }

        if (stream == null)
        {
            return false;
        }

        try
        {
            lock (stream)
            {
                packet.WriteFrame(stream);
            }
            return true;
        }
        catch (Exception)
        {
            Drop(generation);
            return false;
        }
    }

    /// <summary>
    /// Closes the connection on purpose: events still waiting are dropped and OnDisconnect is not
    /// called for it.
    /// </summary>
    public void Close()
    {
        TcpClient client;
        lock (m_lock)
        {
            m_iGeneration++;
            client = m_client;
            m_client = null;
            m_stream = null;
            m_events.Clear();
        }

        if (client != null)
        {
            client.Close();
        }
    }

    /// <summary>
    /// Hands what the background threads received before this call to the handlers, on this
    /// thread; what arrives meanwhile (say the reply to a request a handler just sent) waits for
    /// the next frame, as it would from a distant server.
    /// </summary>
    public void Process()
    {
        int count;
        lock (m_lock)
        {
            count = m_events.Count;
        }
        for (; count > 0; count--)
        {
            stEvent ev;
            lock (m_lock)
            {
                if (m_events.Count == 0)
                {
                    return;
                }
                ev = m_events.Dequeue();
                if (ev.generation != m_iGeneration)
                {
                    continue;
                }
            }

            switch (ev.type)
            {
                case EEventType.Connected:
                    OnConnect(true);
                    break;
                case EEventType.ConnectFailed:
                    lock (m_lock)
                    {
                        m_client = null;
                    }
                    OnConnect(false);
                    break;
                case EEventType.Packet:
                    OnReceive(ev.packet);
                    break;
                case EEventType.Disconnected:
                    Close();
                    OnDisconnect();
                    break;
            }
        }
    }

    protected abstract void OnConnect(bool ret);

    protected abstract void OnReceive(CG_CmdPacket packet);

    protected abstract void OnDisconnect();

    void ReceiveLoop(NetworkStream stream, int generation)
    {
        try
        {
            while (true)
            {
                CG_CmdPacket packet = CG_CmdPacket.ReadFrame(stream);
                if (packet == null)
                {
                    break;
                }
                Post(EEventType.Packet, generation, packet);
            }
        }
        catch (Exception)
        {
        }

        Drop(generation);
    }

    /// <summary>The connection of this generation is gone: tell the game thread once.</summary>
    void Drop(int generation)
    {
        lock (m_lock)
        {
            if (generation != m_iGeneration || m_stream == null)
            {
                return;
            }
            m_stream = null;
            m_events.Enqueue(new stEvent { type = EEventType.Disconnected, generation = generation });
        }
    }

    void Post(EEventType type, int generation, CG_CmdPacket packet)
    {
        lock (m_lock)
        {
            if (generation == m_iGeneration)
            {
                m_events.Enqueue(new stEvent { type = type, generation = generation, packet = packet });
            }
        }
    }
}
