// Stand-in of the game's servers: one client connection. Frames are read and written with the
// client's own CG_CmdPacket (header int32 length, bit 31 = compressed, then the payload whose first
// short is the command id), and each one is logged with its direction, command id and size.
using System;
using System.IO;
using System.Net.Sockets;

namespace GameServer
{
    public class ClientLink
    {
        readonly TcpClient m_client;
        readonly NetworkStream m_stream;
        readonly string m_name;
        readonly object m_sendLock = new object();
        bool m_closed;

        /// <summary>The role playing on this connection, once known.</summary>
        public RoleData Role;
        /// <summary>The account logged in on this connection, once known.</summary>
        public Account Account;

        public ClientLink(TcpClient client, string name)
        {
            m_client = client;
            m_client.NoDelay = true;
            m_stream = client.GetStream();
            m_name = name;
        }

        public string Name
        {
            get { return m_name; }
        }

        public bool Closed
        {
            get { return m_closed; }
        }

        /// <summary>
        /// Waits for one whole request. Returns null when the client closed the connection. The
        /// command id is read already; raw holds the whole payload (after decompression) so a
        /// request can be passed on as it came.
        /// </summary>
        public CG_CmdPacket Receive(out short cmd, out byte[] raw)
        {
            cmd = 0;
            raw = null;
            byte[] head = new byte[4];
            if (!ReadFully(head, true))
            {
                return null;
            }
            int length = (int)(BitConverter.ToUInt32(head, 0) & 0x7fffffff);
            if (length > CG_CmdPacket.MaxFrameSize)
            {
                throw new InvalidDataException("frame too large: " + length);
            }
            byte[] frame = new byte[4 + length];
            Buffer.BlockCopy(head, 0, frame, 0, 4);
            ReadFully(frame, 4, length);

            CG_CmdPacket packet = CG_CmdPacket.ReadFrame(new MemoryStream(frame));
            raw = Payload(frame);
            cmd = packet.ReadShort();
            string sub = raw.Length > 2 ? string.Format(" sub {0}", (sbyte)raw[2]) : string.Empty;
            Log(string.Format("<- {0} {1}{2} ({3} bytes)", m_name, cmd, sub, frame.Length));
            return packet;
        }

        /// <summary>A new reply whose command id is written already.</summary>
        public static CG_CmdPacket Reply(int cmd)
        {
            CG_CmdPacket packet = new CG_CmdPacket();
            packet.BeginWrite();
            packet.WriteShort(cmd);
            return packet;
        }

        /// <summary>Sends one reply as a frame; false when the connection is gone.</summary>
        public bool Send(CG_CmdPacket packet)
        {
            MemoryStream ms = new MemoryStream();
            packet.WriteFrame(ms);
            byte[] frame = ms.ToArray();
            byte[] payload = Payload(frame);
            short cmd = (short)(payload[0] | (payload[1] << 8));
            string sub = payload.Length > 2 ? string.Format(" sub {0}", (sbyte)payload[2]) : string.Empty;
            lock (m_sendLock)
            {
                if (m_closed)
                {
                    return false;
                }
                try
                {
                    m_stream.Write(frame, 0, frame.Length);
                    m_stream.Flush();
                }
                catch (Exception)
                {
                    Close();
                    return false;
                }
            }
            Log(string.Format("-> {0} {1}{2} ({3} bytes)", m_name, cmd, sub, frame.Length));
            return true;
        }

        public void Close()
        {
            lock (m_sendLock)
            {
                if (m_closed)
                {
                    return;
                }
                m_closed = true;
            }
            m_client.Close();
        }

        public static void Log(string text)
        {
            Console.WriteLine("{0:HH:mm:ss.fff} {1}", DateTime.Now, text);
        }

        /// <summary>The payload of a frame, inflated again if it was sent compressed.</summary>
        static byte[] Payload(byte[] frame)
        {
            CG_CmdPacket packet = CG_CmdPacket.ReadFrame(new MemoryStream(frame));
            MemoryStream ms = new MemoryStream();
            while (true)
            {
                try
                {
                    ms.WriteByte(packet.ReadByte());
                }
                catch (InvalidOperationException)
                {
                    break;
                }
            }
            return ms.ToArray();
        }

        bool ReadFully(byte[] buffer, bool allowEnd)
        {
            int got = 0;
            while (got < buffer.Length)
            {
                int n = m_stream.Read(buffer, got, buffer.Length - got);
                if (n <= 0)
                {
                    if (allowEnd && got == 0)
                    {
                        return false;
                    }
                    throw new EndOfStreamException("connection closed inside a frame");
                }
                got += n;
            }
            return true;
        }

        void ReadFully(byte[] buffer, int offset, int count)
        {
            int got = 0;
            while (got < count)
            {
                int n = m_stream.Read(buffer, offset + got, count - got);
                if (n <= 0)
                {
                    throw new EndOfStreamException("connection closed inside a frame");
                }
                got += n;
            }
        }
    }
}
