using System;
using System.ComponentModel;

namespace dcp210L {
	/// <summary>
	/// The licence AccessConnectionExtraValues hands out: the saved key's bytes, or none.
	/// </summary>
	internal sealed class LbP : License {
		private byte[] key;

		public LbP(byte[] key) {
			this.key = key;
		}

		public override string LicenseKey {
			get { return key == null ? "" : SOu.d(key, 0, key.Length); }
		}

		public override void Dispose() {
			key = null;
		}
	}
}
