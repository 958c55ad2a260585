using System;
using System.Collections.Generic;
using System.IO;

namespace ProviderMetadata
{
    /// <summary>
    /// Reads the packets the server sends on a channel, one whole packet (header included) at a
    /// time; a packet split at the 16 MB limit is joined into one.
    /// </summary>
    internal class PacketStream2
    {
        private readonly PacketChannel channel;
        private readonly List<byte[]> peeked = new List<byte[]>();
        private bool commandSent;

        public PacketStream2(PacketChannel channel)
        {
            this.channel = channel;
        }

        /// <summary>
        /// Takes the next packet: a packet looked at with I first, else one read from the server.
        /// </summary>
        public byte[] V(bool wait)
        {
            if (peeked.Count > 0)
            {
                byte[] first = peeked[0];
                peeked.RemoveAt(0);
                return first;
            }
            return ReadPacket();
        }

        /// <summary>
        /// Looks at the next packet without taking it.
        /// </summary>
        public byte[] I(bool wait, bool keep)
        {
            if (peeked.Count == 0)
                peeked.Add(ReadPacket());
            return peeked[0];
        }

        /// <summary>The packets looked at and not yet taken.</summary>
        public List<byte[]> c()
        {
            return peeked;
        }

        /// <summary>
        /// A command went out: its reply starts at sequence 1, so what is left of an earlier reply
        /// (read ahead, or still on the socket) is dropped before it.
        /// </summary>
        internal void CommandSent()
        {
            peeked.Clear();
            commandSent = true;
        }

        /// <summary>Hands back the buffer of a packet the reader is done with.</summary>
        public void c(byte[] buffer)
        {
        }

        private byte[] ReadPacket()
        {
            Stream stream = channel.GetStream();
            byte[] header;
            int length;
            byte[] payload;
            do
            {
                header = ReadExactly(stream, 4);
                length = header[0] | (header[1] << 8) | (header[2] << 16);
                payload = ReadExactly(stream, length);
            }
            while (commandSent && header[3] != 1);
            commandSent = false;
            while (length == 0xFFFFFF)
            {
                byte[] nextHeader = ReadExactly(stream, 4);
                length = nextHeader[0] | (nextHeader[1] << 8) | (nextHeader[2] << 16);
                byte[] more = ReadExactly(stream, length);
                byte[] joined = new byte[payload.Length + more.Length];
                Buffer.BlockCopy(payload, 0, joined, 0, payload.Length);
                Buffer.BlockCopy(more, 0, joined, payload.Length, more.Length);
                payload = joined;
                header[3] = nextHeader[3];
            }
            byte[] packet = new byte[4 + payload.Length];
            Buffer.BlockCopy(header, 0, packet, 0, 4);
            Buffer.BlockCopy(payload, 0, packet, 4, payload.Length);
            return packet;
        }

        private static byte[] ReadExactly(Stream stream, int count)
        {
            byte[] buffer = new byte[count];
            int read = 0;
            while (read < count)
            {
                int n = stream.Read(buffer, read, count - read);
                if (n <= 0)
                    throw new DataAccessException("Connection", "The connection was closed by the server.");
                read += n;
            }
            return buffer;
        }
    }
}
