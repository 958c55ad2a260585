using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// Both AddBatch overloads and ClearBatch have empty bodies, so calling them in any order or
	/// any number of times changes nothing.
	/// </summary>
	internal class ycy : EvdeFen.Sql.IBatchOperationMgr {
		public void AddBatch(SqlParser query) { }
		public void AddBatch(SqlParser query, QueryParameterCollection parameters) { }
		public void ClearBatch() { }
		public int[] ExecuteBatch() { throw new NotImplementedException("ycy.ExecuteBatch"); }
		public int GetBatchAffectedRows(int index) { throw new NotImplementedException("ycy.GetBatchAffectedRows"); }
		public int GetBatchCount() { throw new NotImplementedException("ycy.GetBatchCount"); }
		public System.Exception GetBatchError(int index) { throw new NotImplementedException("ycy.GetBatchError"); }
		internal ycy(params object[] args) { }
	}
}
