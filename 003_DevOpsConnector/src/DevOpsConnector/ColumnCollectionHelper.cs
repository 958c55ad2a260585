using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	internal static class ColumnCollectionHelper {
		/// <summary>
		/// k takes a SqlColumn collection and always throws NotImplementedException.
		/// </summary>
		internal static dynamic k(EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn> a0) { throw new NotImplementedException("ColumnCollectionHelper.k"); }
	}
}
