/*
 * Write-only stream that collects written bytes in an Ug: hs and ei pass data to it and drop any
 * VC exception it throws, hT calls its p method, and ToString returns its M result. Reads and ho
 * return -1, positioning calls, fy and hi do nothing, and only hQ answers true.
 */
using EvdeFen.Sql;
using dho210N;

namespace dho210N {
	internal class MemoryWriteStream : DataStreamBase, gb {
		private Ug output = new Ug();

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
			try {
				output.b(buffer);
			}
			catch (VC) {
				// ignore
			}
		}

		public void ei(byte[] buffer, int offset, int count) {
			try {
				output.k(buffer, offset, count);
			}
			catch (VC) {
				// ignore
			}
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
			output.p();
		}

		public void fy() {
			// nothing to do...
		}

		public void hi() {
			// nothing to do...
		}

		public long ho() {
			return -1L;
		}

		override public string ToString() {
			return output.M();
		}
	}
}
