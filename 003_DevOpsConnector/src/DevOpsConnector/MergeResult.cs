using System;

namespace DevOpsConnector {
	/// <summary>
	/// What a cache write did: the rows written (RowCount), the rows of the last batch (a) and the
	/// error that stopped it, if any (V).
	/// </summary>
	internal class MergeResult {
		public int RowCount;
		public int a;
		public Exception V;
	}
}
