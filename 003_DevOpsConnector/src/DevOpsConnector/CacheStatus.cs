using System;

namespace DevOpsConnector {
	internal enum CacheStatus {
		/// <summary>
		/// COMPLETE is the only member, so it is also the default value, zero.
		/// </summary>
		COMPLETE
	}
}
