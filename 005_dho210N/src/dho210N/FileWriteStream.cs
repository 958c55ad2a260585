/*
 * Write-only file stream: ei writes straight to a System.IO.FileStream, hs sends a whole buffer
 * through ei, hi flushes and fy closes. Reads return -1, every positioning call does nothing, and
 * of the capability checks only hQ answers true.
 */
using EvdeFen.Sql;
using dho210N;

namespace dho210N {
	internal class FileWriteStream : DataStreamBase, gb {
		private System.IO.Stream output = null;

		public FileWriteStream(string path) : this(path, true) {
			// nothing to do...
		}
		
		/// <summary>
		/// FileMode.Append creates the file if needed and writes after its existing bytes;
		/// FileMode.Create truncates an existing file to zero length first.
		/// </summary>
		public FileWriteStream(string path, bool append) {
			if (append) {
				this.output = new System.IO.FileStream(path, System.IO.FileMode.Append);
			} else {
				this.output = new System.IO.FileStream(path, System.IO.FileMode.Create);
			}
		}

		public bool hf() {
			return false;
		}

		public bool hc() {
			return false;
		}

		public bool hQ() {
			return true;
		}

		public bool hj() {
			return false;
		}

		public bool hK() {
			return false;
		}

		public void jG(long offset, StreamSeekOrigin origin) {
			// nothing to do...
		}

		public int hl(byte[] buffer) {
			return -1;
		}

		public int eT(byte[] buffer, int offset, int count) {
			return -1;
		}

		public void hs(byte[] buffer) {
			ei(buffer, 0, buffer.Length);
		}

		public void ei(byte[] buffer, int offset, int count) {
			output.Write(buffer, offset, count);
		}

		public void hU(long count) {
			// nothing to do...
		}

		public void hn(long count) {
			// nothing to do...
		}

		public void hR(int position) {
			// nothing to do...
		}

		public void hT() {
			// nothing to do...
		}

		public void fy() {
			output.Close();
		}

		public void hi() {
			output.Flush();
		}

		public long ho() {
			return -1L;
		}
	}
}
