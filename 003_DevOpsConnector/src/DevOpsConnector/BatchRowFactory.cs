using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// New rows for batch and paging state: plain runtime rows.
	/// </summary>
	internal static class BatchRowFactory {
		public static MutableRow CreateRow() { return new MutableRow(); }
		public static MutableRow Create() { return new MutableRow(); }
		public static MutableRow NewRow() { return new MutableRow(); }
	}
}
