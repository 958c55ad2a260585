using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// How a source column differs from its cached column: the two columns and the conflict bits
	/// found between them.
	/// </summary>
	internal class ColumnDiff {
		public ColumnInfo Source;
		public ColumnInfo Cached;
		public int Flags;

		public ColumnDiff(ColumnInfo source, ColumnInfo cached, int flags) {
			this.Source = source;
			this.Cached = cached;
			this.Flags = flags;
		}

		public bool HasFlag(int flag) {
			return (Flags & flag) != 0;
		}
	}
}
