// Stand-in for Lidgren.Network (see README): a small UDP replacement with only the members the game calls.
using System;
using System.Net;
using System.Text;

namespace Lidgren.Network
{
    /// <summary>Thrown when a message is read past its end.</summary>
    public class NetException : Exception
    {
        public NetException(string message) : base(message) { }
    }

    /// <summary>
    /// Bytes written in order. Encodings: int little-endian; string = var-uint byte count + UTF-8;
    /// IPEndPoint = byte address length, address bytes, uint16 port.
    /// </summary>
    public class NetOutgoingMessage
    {
        private byte[] m_data;
        private int m_length;

        internal NetOutgoingMessage(int initialCapacity)
        {
            m_data = new byte[Math.Max(initialCapacity, 16)];
        }

        public void Write(byte value)
        {
            ensure(1);
            m_data[m_length++] = value;
        }

        public void Write(int value)
        {
            for (int i = 0; i < 4; i++) Write((byte)(value >> (8 * i)));
        }

        /// <summary>
        /// Internal here; Lidgren offers writing a 64-bit integer publicly.
        /// </summary>
        internal void Write(long value)
        {
            Write((int)value);
            Write((int)(value >> 32));
        }

        public void Write(string value)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(value ?? string.Empty);
            uint count = (uint)bytes.Length;
            while (count >= 0x80)
            {
                Write((byte)(count | 0x80));
                count >>= 7;
            }
            Write((byte)count);
            Write(bytes, 0, bytes.Length);
        }

        public void Write(IPEndPoint endPoint)
        {
            byte[] address = endPoint.Address.GetAddressBytes();
            Write((byte)address.Length);
            Write(address, 0, address.Length);
            Write((byte)endPoint.Port);
            Write((byte)(endPoint.Port >> 8));
        }

        /// <summary>
        /// Internal here; Lidgren offers writing a slice of a byte array publicly.
        /// </summary>
        internal void Write(byte[] bytes, int offset, int count)
        {
            ensure(count);
            Buffer.BlockCopy(bytes, offset, m_data, m_length, count);
            m_length += count;
        }

        internal byte[] ToArray()
        {
            byte[] copy = new byte[m_length];
            Buffer.BlockCopy(m_data, 0, copy, 0, m_length);
            return copy;
        }

        private void ensure(int extra)
        {
            if (m_length + extra > m_data.Length)
            {
                Array.Resize(ref m_data, Math.Max(m_data.Length * 2, m_length + extra));
            }
        }
    }

    /// <summary>A received message or library notice, read front to back.</summary>
    public class NetIncomingMessage
    {
        private readonly byte[] m_data;
        private int m_position;

        internal NetIncomingMessage(NetIncomingMessageType type, byte[] data, IPEndPoint sender, NetConnection connection)
        {
            MessageType = type;
            m_data = data ?? new byte[0];
            SenderEndPoint = sender;
            SenderConnection = connection;
        }

        public NetIncomingMessageType MessageType { get; private set; }
        public IPEndPoint SenderEndPoint { get; private set; }
        public NetConnection SenderConnection { get; private set; }
        public int LengthBytes { get { return m_data.Length; } }

        public byte ReadByte()
        {
            if (m_position >= m_data.Length)
            {
                throw new NetException("Trying to read past the end of the message.");
            }
            return m_data[m_position++];
        }

        public int ReadInt32()
        {
            int value = 0;
            for (int i = 0; i < 4; i++) value |= ReadByte() << (8 * i);
            return value;
        }

        /// <summary>
        /// Internal here; Lidgren offers reading a 64-bit integer publicly.
        /// </summary>
        internal long ReadInt64()
        {
            uint low = (uint)ReadInt32();
            return ((long)ReadInt32() << 32) | low;
        }

        public string ReadString()
        {
            uint count = 0;
            for (int shift = 0; ; shift += 7)
            {
                byte b = ReadByte();
                count |= (uint)(b & 0x7f) << shift;
                if (b < 0x80 || shift > 28) break;
            }
            byte[] bytes = readBytes((int)Math.Min(count, int.MaxValue));
            return Encoding.UTF8.GetString(bytes);
        }

        public IPEndPoint ReadIPEndPoint()
        {
            byte[] address = readBytes(ReadByte());
            int port = ReadByte() | (ReadByte() << 8);
            try
            {
                return new IPEndPoint(new IPAddress(address), port);
            }
            catch (ArgumentException e)
            {
                throw new NetException("Malformed endpoint: " + e.Message);
            }
        }

        /// <summary>Everything not read yet.</summary>
        internal byte[] ReadRest()
        {
            return readBytes(m_data.Length - m_position);
        }

        private byte[] readBytes(int count)
        {
            if (count < 0 || m_position + count > m_data.Length)
            {
                throw new NetException("Trying to read past the end of the message.");
            }
            byte[] bytes = new byte[count];
            Buffer.BlockCopy(m_data, m_position, bytes, 0, count);
            m_position += count;
            return bytes;
        }
    }
}
