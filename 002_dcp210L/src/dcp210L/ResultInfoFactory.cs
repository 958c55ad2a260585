using System;

namespace dcp210L {
	/// <summary>
	/// Makes result information records.
	/// </summary>
	internal static class ResultInfoFactory {
		public static StatementResultInfo F() {
			return new StatementResultInfo();
		}
	}
}
