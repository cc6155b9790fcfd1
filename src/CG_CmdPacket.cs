using System;
using System.IO;
using System.Text;
using ICSharpCode.SharpZipLib.Zip.Compression;

/// <summary>
/// Packet buffer shared by the client's connections (CNet) and the server stand-in.
///
/// Wire format (all numbers little-endian):
///   frame   = header(int32) + payload
///   header  = payload length in bytes; bit 31 set means the payload is zlib-compressed
///             (SharpZipLib Deflater/Inflater) and the length counts the compressed bytes.
///             A payload of CompressThreshold bytes or more is sent compressed.
///   payload = command id (int16) + body; the command id is the first WriteShort of the sender
///             and the first ReadShort of the receiver (CNet.OnReceive).
///   body    = the fields in the order the caller writes them:
///             byte/sbyte = 1 byte, short = 2 bytes, int = 4 bytes, long = 8 bytes,
///             string = int16 byte count + that many UTF-8 bytes (no terminator).
/// A read past the end of the payload throws, so a handler never sees made-up values.
/// </summary>
public class CG_CmdPacket
{
    /// <summary>Largest payload a frame may carry.</summary>
    public const int MaxFrameSize = 4 * 1024 * 1024;
    /// <summary>Payloads of at least this many bytes are compressed on the wire.</summary>
    public const int CompressThreshold = 1024;
    const uint CompressedFlag = 0x80000000;

    byte[] m_buffer;
    int m_iMaxSize;
    int m_iLength;
    int m_iReadPos;

    public CG_CmdPacket()
    {
        m_buffer = new byte[256];
        m_iMaxSize = MaxFrameSize;
    }

    /// <summary>
    /// Sets the largest payload this packet may hold and reserves that much room.
    /// </summary>
    public void SetSize(int iSize)
    {
        if (iSize <= 0 || iSize > MaxFrameSize)
        {
            throw new ArgumentOutOfRangeException("iSize");
        }

        m_iMaxSize = iSize;
        if (m_buffer.Length < iSize)
        {
            Array.Resize(ref m_buffer, iSize);
        }
        m_iLength = Math.Min(m_iLength, iSize);
        m_iReadPos = Math.Min(m_iReadPos, m_iLength);
    }

    /// <summary>Empties the packet for a new message.</summary>
    public void BeginWrite()
    {
        m_iLength = 0;
        m_iReadPos = 0;
    }

    // ---------------------------------------------------------------- write

    public void WriteByte(int value)
    {
        Reserve(1)[m_iLength - 1] = (byte)value;
    }

    public void WriteShort(int value)
    {
        byte[] buf = Reserve(2);
        int pos = m_iLength - 2;
        buf[pos] = (byte)value;
        buf[pos + 1] = (byte)(value >> 8);
    }

    public void WriteInt(int value)
    {
        byte[] buf = Reserve(4);
        int pos = m_iLength - 4;
        for (int i = 0; i < 4; i++)
        {
            buf[pos + i] = (byte)(value >> (8 * i));
        }
    }

    public void WriteLong64(long value)
    {
        byte[] buf = Reserve(8);
        int pos = m_iLength - 8;
        for (int i = 0; i < 8; i++)
        {
            buf[pos + i] = (byte)(value >> (8 * i));
        }
    }

    /// <summary>A null string is written as an empty one.</summary>
    public void WriteString(string value)
    {
        byte[] bytes = Encoding.UTF8.GetBytes(value ?? string.Empty);
        if (bytes.Length > short.MaxValue)
        {
            throw new ArgumentException("string too long for a packet");
        }

        WriteShort(bytes.Length);
        byte[] buf = Reserve(bytes.Length);
        Buffer.BlockCopy(bytes, 0, buf, m_iLength - bytes.Length, bytes.Length);
    }

    // ---------------------------------------------------------------- read

    public byte ReadByte()
    {
        int pos = Take(1);
        return m_buffer[pos];
    }

    public sbyte ReadSByte()
    {
        int pos = Take(1);
        return (sbyte)m_buffer[pos];
    }

    public short ReadShort()
    {
        int pos = Take(2);
        return (short)(m_buffer[pos] | (m_buffer[pos + 1] << 8));
    }

    public int ReadInt()
    {
        int pos = Take(4);
        return m_buffer[pos] | (m_buffer[pos + 1] << 8) | (m_buffer[pos + 2] << 16) | (m_buffer[pos + 3] << 24);
    }

    /// <summary>Read side of WriteLong64 (the server stand-in reads what the client writes).</summary>
    public long ReadLong64()
    {
        int pos = Take(8);
        long value = 0;
        for (int i = 7; i >= 0; i--)
        {
            value = (value << 8) | m_buffer[pos + i];
        }
        return value;
    }

    public string ReadString()
    {
        int len = (ushort)ReadShort();
        int pos = Take(len);
        return Encoding.UTF8.GetString(m_buffer, pos, len);
    }

    // ---------------------------------------------------------------- framing

    /// <summary>Writes this packet as one frame (header + payload) to the stream.</summary>
    public void WriteFrame(Stream stream)
    {
        byte[] payload = m_buffer;
        int length = m_iLength;
        uint flag = 0;
        if (length >= CompressThreshold)
        {
            Deflater deflater = new Deflater();
            deflater.SetInput(m_buffer, 0, m_iLength);
            deflater.Finish();
            MemoryStream ms = new MemoryStream();
            byte[] chunk = new byte[4096];
            while (!deflater.IsFinished)
            {
                int n = deflater.Deflate(chunk);
                ms.Write(chunk, 0, n);
            }
            payload = ms.GetBuffer();
            length = (int)ms.Length;
            flag = CompressedFlag;
        }

        byte[] frame = new byte[4 + length];
        uint header = (uint)length | flag;
        for (int i = 0; i < 4; i++)
        {
            frame[i] = (byte)(header >> (8 * i));
        }
        Buffer.BlockCopy(payload, 0, frame, 4, length);
        stream.Write(frame, 0, frame.Length);
        stream.Flush();
    }

    /// <summary>
    /// Blocks until one whole frame has been read and returns its payload as a packet ready to
    /// read; returns null when the stream ends cleanly before a header.
    /// </summary>
    public static CG_CmdPacket ReadFrame(Stream stream)
    {
        byte[] head = new byte[4];
        if (!ReadFully(stream, head, 4, true))
        {
            return null;
        }

        uint header = (uint)(head[0] | (head[1] << 8) | (head[2] << 16) | (head[3] << 24));
        bool compressed = (header & CompressedFlag) != 0;
        int length = (int)(header & ~CompressedFlag);
        if (length > MaxFrameSize)
        {
            throw new InvalidDataException(string.Format("frame of {0} bytes is too large", length));
        }

        byte[] data = new byte[length];
        ReadFully(stream, data, length, false);

        CG_CmdPacket packet = new CG_CmdPacket();
        if (compressed)
        {
            Inflater inflater = new Inflater();
            inflater.SetInput(data);
            MemoryStream ms = new MemoryStream();
            byte[] chunk = new byte[4096];
            while (!inflater.IsFinished)
            {
                int n = inflater.Inflate(chunk);
                if (n == 0 && (inflater.IsNeedingInput || inflater.IsNeedingDictionary))
                {
                    throw new InvalidDataException("truncated compressed frame");
                }
                ms.Write(chunk, 0, n);
                if (ms.Length > MaxFrameSize)
                {
                    throw new InvalidDataException("inflated frame is too large");
                }
            }
            data = ms.ToArray();
            length = data.Length;
        }

        packet.m_buffer = data.Length > 0 ? data : new byte[16];
        packet.m_iLength = length;
        packet.m_iReadPos = 0;
        return packet;
    }

    static bool ReadFully(Stream stream, byte[] buf, int count, bool allowEnd)
    {
        int got = 0;
        while (got < count)
        {
            int n = stream.Read(buf, got, count - got);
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

    // ---------------------------------------------------------------- helpers

    byte[] Reserve(int count)
    {
        int need = m_iLength + count;
        if (need > m_iMaxSize)
        {
            throw new InvalidOperationException(string.Format("packet overflow: {0} > {1} bytes", need, m_iMaxSize));
        }

        if (need > m_buffer.Length)
        {
            Array.Resize(ref m_buffer, Math.Min(m_iMaxSize, Math.Max(need, m_buffer.Length * 2)));
        }
        m_iLength = need;
        return m_buffer;
    }

    int Take(int count)
    {
        if (count < 0 || m_iReadPos + count > m_iLength)
        {
            throw new InvalidOperationException(string.Format("read past the end of the packet ({0} + {1} > {2})", m_iReadPos, count, m_iLength));
        }

        int pos = m_iReadPos;
        m_iReadPos += count;
        return pos;
    }
}
