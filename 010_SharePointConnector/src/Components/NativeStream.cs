using System;
using System.IO;

namespace SharePointConnector
{
	/// <summary>
	/// NativeStream: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class NativeStream : Stream
	{
		/// <summary>
		/// The stream can only be read and never seeks or writes, so callers must check CanSeek and
		/// CanWrite before using Length, Position, Seek, SetLength or Write.
		/// </summary>
		public override bool CanRead { get { return true; } }
		public override bool CanSeek { get { return false; } }
		public override bool CanWrite { get { return false; } }
		/// <summary>
		/// Length and Position throw NotSupportedException, as the Stream contract requires when
		/// CanSeek is false.
		/// </summary>
		public override long Length { get { throw new NotSupportedException(); } }
		public override long Position { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
		/// <summary>
		/// Nothing is ever written, so there is never buffered data to flush.
		/// </summary>
		public override void Flush() { }
		/// <summary>
		/// Returning 0 signals end of stream on the first read, so a copy loop or CopyTo ends at
		/// once with no bytes moved.
		/// </summary>
		public override int Read(byte[] buffer, int offset, int count) { return 0; }
		public override long Seek(long offset, SeekOrigin origin) { throw new NotSupportedException(); }
		public override void SetLength(long value) { throw new NotSupportedException(); }
		public override void Write(byte[] buffer, int offset, int count) { throw new NotSupportedException(); }
		public long Sx(long arg0)
		{
			throw new System.NotImplementedException("NativeStream.Sx");
		}
	}
}
