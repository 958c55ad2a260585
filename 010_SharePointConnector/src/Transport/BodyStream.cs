using System.IO;

namespace SharePointConnector
{
	/// <summary>
	/// The body of a request or a file being copied: a stream over a file (FileBodyStream) or bytes
	/// in memory (MemoryContentStream), read in chunks by the uploaders (D) and closed by mx().
	/// </summary>
	internal class BodyStream : Stream
	{
		private readonly Stream inner;

		public BodyStream(Stream inner)
		{
			this.inner = inner;
		}

		/// <summary>Reads up to count bytes into buffer at offset; 0 at the end.</summary>
		public int D(byte[] buffer, int offset, int count)
		{
			int total = 0;
			while (total < count)
			{
				int read = inner.Read(buffer, offset + total, count - total);
				if (read <= 0)
				{
					break;
				}
				total += read;
			}
			return total;
		}

		/// <summary>Closes the stream.</summary>
		public void mx()
		{
			Close();
		}

		public void Write(byte[] data)
		{
			inner.Write(data, 0, data.Length);
		}

		public override bool CanRead { get { return inner.CanRead; } }

		public override bool CanSeek { get { return inner.CanSeek; } }

		public override bool CanWrite { get { return inner.CanWrite; } }

		public override long Length { get { return inner.Length; } }

		public override long Position { get { return inner.Position; } set { inner.Position = value; } }

		public override void Flush()
		{
			inner.Flush();
		}

		public override int Read(byte[] buffer, int offset, int count)
		{
			return inner.Read(buffer, offset, count);
		}

		public override long Seek(long offset, SeekOrigin origin)
		{
			return inner.Seek(offset, origin);
		}

		public override void SetLength(long value)
		{
			inner.SetLength(value);
		}

		public override void Write(byte[] buffer, int offset, int count)
		{
			inner.Write(buffer, offset, count);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				inner.Dispose();
			}
			base.Dispose(disposing);
		}
	}
}
