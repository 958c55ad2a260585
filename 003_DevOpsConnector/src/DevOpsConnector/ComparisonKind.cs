using System;

namespace DevOpsConnector {
	internal enum ComparisonKind {
		/// <summary>
		/// Normalize is the sole member, so it equals default(ComparisonKind).
		/// </summary>
		Normalize
	}
}
