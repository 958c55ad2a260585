namespace SharePointDataProvider
{
    /// <summary>
    /// A readable source of bytes (document content), read a byte at a time.
    /// </summary>
    internal abstract class ByteSource
    {
        /// <summary>The next byte, or -1 at the end.</summary>
        public abstract int ReadByte();

        public virtual int Read(byte[] buffer, int offset, int count)
        {
            int read = 0;
            while (read < count)
            {
                int value = ReadByte();
                if (value == -1)
                {
                    break;
                }
                buffer[offset + read] = (byte)value;
                read++;
            }
            return read;
        }

        public virtual void Close()
        {
        }

        /// <summary>Skips up to count bytes; returns how many were skipped.</summary>
        public virtual long TS(long count)
        {
            long skipped = 0;
            while (skipped < count && ReadByte() != -1)
            {
                skipped++;
            }
            return skipped;
        }
    }
}
