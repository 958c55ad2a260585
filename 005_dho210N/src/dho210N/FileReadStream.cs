/*
 * Wraps a file opened for reading as a DataStreamBase and gb stream, keeping its own byte position
 * in q beside the System.IO.Stream in G. Reads add the bytes returned to q, jG seeks and then
 * copies the stream's Position back into q, and hU, hn, hR and hT change q first and then assign
 * it to Position. ho reports the bytes left as Length minus q.
 */
using EvdeFen.Sql;
using dho210N;

namespace dho210N {
	internal class FileReadStream : DataStreamBase, gb {
		protected internal System.IO.Stream G = null;

		protected internal int t = 0;

		protected internal long q = 0L;

		/// <summary>
		/// FileMode.Open makes File.Open throw for a missing file, and FileShare.Read lets others
		/// open the same file for reading but not for writing.
		/// </summary>
		public FileReadStream(string path) {
			System.IO.FileAccess access = System.IO.FileAccess.Read;
			System.IO.FileShare share = System.IO.FileShare.Read;
			System.IO.FileMode mode = System.IO.FileMode.Open;

			System.IO.Stream stream = System.IO.File.Open(path, mode, access, share);
			Init(stream, int.MaxValue);
		}

		private void Init(System.IO.Stream stream, int limit) {
			this.G = stream;
			this.t = limit;
		}

		public bool hf() {
			return this.G.CanSeek;
		}

		public bool hc() {
			return true;
		}

		public bool hQ() {
			return false;
		}

		public bool hj() {
			return true;
		}

		public bool hK() {
			return true;
		}

		/// <summary>
		/// Throws IOException when the stream cannot seek; after a seek q is taken from Position
		/// rather than computed, so it is right for every origin.
		/// </summary>
		public void jG(long offset, StreamSeekOrigin origin) {
			if (hf()) {
				switch (origin) {
					case StreamSeekOrigin.CURRENT: {
						this.G.Seek(offset, System.IO.SeekOrigin.Current);
						break;
					}
					case StreamSeekOrigin.START: {
						this.G.Seek(offset, System.IO.SeekOrigin.Begin);
						break;
					}
					case StreamSeekOrigin.END: {
						this.G.Seek(offset, System.IO.SeekOrigin.End);
						break;
					}
				}
				this.q = this.G.Position;
			} else {
				throw new System.IO.IOException("Seek/reset is not supported.");
			}
		}

		public int hl(byte[] buffer) {
			int read = this.G.Read(buffer, 0, buffer.Length);
			this.q += ((read == -1) ? 0 : read);

			return read;
		}

		public int eT(byte[] buffer, int offset, int count) {
			int read = this.G.Read(buffer, offset, count);
			this.q += ((read == -1) ? 0 : read);

			return read;
		}

		public void hs(byte[] buffer) {
			// nothing to do...
		}

		public void ei(byte[] buffer, int offset, int count) {
			// nothing to do...
		}

		public void hU(long count) {
			this.q += count;
			this.G.Position = this.q;
		}

		public void hn(long count) {
			this.q -= count;
			this.G.Position = this.q;
		}

		/// <summary>
		/// Reaches an absolute position by a relative step from q: with q at 100, hR(40) calls
		/// hn(60) and hR(250) calls hU(150).
		/// </summary>
		public void hR(int position) {
			if (position > this.q) {
				hU(position - this.q);
			} else {
				hn(this.q - position);
			}
		}

		public void hT() {
			hR(0);
		}

		public void fy() {
			this.G.Close();
		}

		public void hi() {
			// nothing to do...
		}

		public long ho() {
			return this.G.Length - this.q;
		}
	}
}
