/*
 * Wraps a NativeStream so reads stop after a given byte count, or run unbounded when length is -1.
 * Read pulls bytes one at a time through ReadByte, which enforces the limit and rethrows any error
 * recorded during construction.
 */
using System.IO;

namespace SharePointConnector {
	internal sealed class LengthLimitedStream : NativeStream {
		internal LengthLimitedStream(NativeStream stream, long position, long length, bool close_source) {
			this.m_baseStream = stream;

			try {
				// A mismatch or IOException from Sx is stored rather than thrown, so the failure
				// surfaces on the first read.
				if (this.m_baseStream.Sx(position) != position) {
					this.m_ioException = new System.IO.IOException();
				}
			} catch (System.IO.IOException exx) {
				this.m_ioException = exx;
			}

			this.m_maxLength = length;
			this.m_closeSource = close_source;
		}

		public override int Read(byte[] buffer, int offset, int count) {
			// Clamps count to fit the buffer, e.g. length 10, offset 8, count 5 gives count 2.
			if ((offset + count) > buffer.Length) {
				count = buffer.Length - offset;
			}

			int num;

			for (num = 0; num < count; ++num) {
				int num1 = this.ReadByte();

				if (num1 == -1) {
					break;
				}

				buffer[offset++] = (byte)num1;
			}

			return num;
		}

		public override int ReadByte() {
			if (this.m_ioException != null) {
				throw this.m_ioException;
			}

			int num;

			// Each byte read lowers the remaining count; at 0, end of stream is reported.
			if (this.m_maxLength == -1L) {
				num = this.m_baseStream.ReadByte();
			} else if (this.m_maxLength > 0L) {
				this.m_maxLength--;
				num = this.m_baseStream.ReadByte();
			} else {
				num = -1;
			}

			return num;
		}

		public override void Close() {
			if (this.m_closeSource) {
				this.m_baseStream.Close();
			}
		}
		private NativeStream m_baseStream;
		private long m_maxLength;
		private System.IO.IOException m_ioException = null;
		private bool m_closeSource = true;
	}
}
