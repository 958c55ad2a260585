using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using EvdeFen.Sql;

namespace ConnectorMetadata
{
    /// <summary>
    /// A stream that reads through another, keeping the CRC-32 of what it reads. A reader of a
    /// format with a checksum trailer checks it in VerifyChecksumBlock at the end of the data,
    /// or against ExpectedCrc in Finish.
    /// </summary>
    internal abstract class ChecksumStreamBase : Stream
    {
        /// <summary>The length of the trailer after the data.</summary>
        protected static int TrailerSize;

        protected internal Stream Source;
        protected internal Crc32 Crc = new Crc32();
        protected internal int ExpectedCrc;
        protected internal bool IsFinished;
        protected internal bool FinishInnerStream;
        protected internal ChecksumStreamBase InnerStream;

        protected internal abstract void VerifyChecksumBlock();

        /// <summary>Ends the reading, checking the checksum.</summary>
        public abstract void Finish();

        /// <summary>Reads exactly count bytes of the source (fewer at its end), outside the checksum.</summary>
        protected byte[] ReadBytes(int count)
        {
            byte[] buffer = new byte[count];
            int read = 0;
            while (read < count)
            {
                int n = Source.Read(buffer, read, count - read);
                if (n <= 0) break;
                read += n;
            }
            if (read < count) Array.Resize(ref buffer, read);
            return buffer;
        }

        /// <summary>A little-endian integer of length bytes at offset.</summary>
        protected int ReadInt32(byte[] buffer, int offset, int length)
        {
            int value = 0;
            for (int i = length - 1; i >= 0; i--) value = (value << 8) | buffer[offset + i];
            return value;
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            int read = Source.Read(buffer, offset, count);
            if (read > 0) Crc.Update(buffer, offset, read);
            return read;
        }

        public override bool CanRead { get { return true; } }

        public override bool CanSeek { get { return false; } }

        public override bool CanWrite { get { return false; } }

        public override long Length { get { throw new NotSupportedException(); } }

        public override long Position
        {
            get { throw new NotSupportedException(); }
            set { throw new NotSupportedException(); }
        }

        public override void Flush() { }

        public override long Seek(long offset, SeekOrigin origin) { throw new NotSupportedException(); }

        public override void SetLength(long value) { throw new NotSupportedException(); }

        public override void Write(byte[] buffer, int offset, int count) { throw new NotSupportedException(); }
    }
}
