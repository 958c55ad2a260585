using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	internal class BufferCodecBase {
		/// <summary>
		/// Unless overridden, Read returns 0 and Write leaves the buffer untouched.
		/// </summary>
		public virtual long Read(byte[] buffer, int offset, int count) {
			return default(long);
		}

		public virtual void Write(long value, byte[] buffer, int offset, int count) {
		}
	}
}
