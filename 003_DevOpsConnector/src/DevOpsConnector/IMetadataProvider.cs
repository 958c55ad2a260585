using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// Keeps the result of the connection's last write (StoreResult): its table, batch, rows and
	/// count of affected rows, read back by GetResultRows and GetRowsAffected.
	/// </summary>
	internal class IMetadataProvider {
		private ItemList<DataRow2> resultRows;
		private int rowsAffected = -1;

		internal IMetadataProvider(DevOpsConnection connection) { }
		// Clears the kept result when the connection closes.
		internal virtual void k() { resultRows = null; rowsAffected = -1; }
		internal virtual dynamic CacheResult(params object[] args) { throw new NotImplementedException("IMetadataProvider.CacheResult"); }
		internal virtual ItemList<DataRow2> GetResultRows() { return resultRows ?? new ItemList<DataRow2>(); }
		internal virtual int GetRowsAffected() { return rowsAffected; }
		internal virtual void StoreResult(SqlTable table, string batchId, ItemList<DataRow2> rows, int affected) {
			resultRows = rows;
			rowsAffected = affected;
		}
		internal virtual dynamic R(params object[] args) { throw new NotImplementedException("IMetadataProvider.R"); }
	}
}
