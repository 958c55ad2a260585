using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// How a paged read runs, as flags: from the start (Initial), synced from page markers
	/// (Synced), over deleted rows (DeletedRows), or client pages over a synced source (Combined).
	/// An instance is the connection's PagingMode option; GetMode gives the flags for a query:
	/// deleted rows for GETDELETED, else reading from the start.
	/// </summary>
	internal class PagingModeFlags {
		public const int Initial = 1;
		public const int Synced = 2;
		public const int DeletedRows = 4;
		public const int Combined = 8;

		public static readonly PagingModeFlags Default = new PagingModeFlags();

		public virtual int GetMode(DataConnection connection, SQLQuery query) {
			SqlParser parser = query == null ? null : query.GetQuery();
			return parser != null && parser.GetStatementType() == StatementType.GETDELETED ? DeletedRows : Initial;
		}
	}
}
