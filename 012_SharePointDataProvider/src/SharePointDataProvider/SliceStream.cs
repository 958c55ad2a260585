/*
 * Exposes a bounded window of another ByteSource: the constructor calls TS with the offset and
 * stores any failure, then reads hand out at most length bytes. A stored construction error is
 * thrown by every read, and Close forwards to the inner source only when closeInner was true.
 */
using System.IO;

namespace SharePointDataProvider {
	internal sealed class SliceStream : ByteSource
	{
		private ByteSource source;
		private long remaining;
		private System.IO.IOException pendingError = null;
		private bool closeSource = true;

		internal SliceStream(ByteSource inner, long offset, long length, bool closeInner) {
			source = (inner);
			try
			{
				bool skipped = (inner.TS((offset)) == offset);
				if (!skipped)
				{
					// Any TS result other than offset stores an IOException instead of throwing
					// here.
					pendingError = (new System.IO.IOException());
				}
			}
			catch (System.IO.IOException ex) {
				pendingError = (ex);
			}
			remaining = (length);
			closeSource = (closeInner);
		}

		public override int Read(byte[] buffer, int offset, int count) {
			bool fits = ((offset + count) <= buffer.Length);
			if (!fits)
			{
				// Keeps writes inside the buffer, e.g. length 10, offset 8, count 5 gives count 2.
				count = (buffer.Length - offset);
			}
			int read = (0);
			while (read < count)
			{
				// Going through ReadByte applies the length limit and stored error here too.
				int value = (ReadByte());
				if (value == -1)
				{
					break;
				}
				buffer[offset++] = ((byte)value);
				read++;
			}
			return read;
		}

		public override int ReadByte() {
			int result;
			if (pendingError != null)
			{
				throw pendingError;
			}
			// A length of -1 means no limit, so bytes pass through until the inner source ends.
			if (remaining == -1L)
			{
				result = (source.ReadByte());
			}
			else {
				if (remaining > 0L)
				{
					remaining--;
					result = (source.ReadByte());
				}
				else {
					// After length bytes the slice reports end even if the inner source has more.
					result = (-1);
				}
			}
			return result;
		}

		public override void Close() {
			if (closeSource)
			{
				source.Close();
			}
		}
	}
}
