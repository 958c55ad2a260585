using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// AddBatch, in both overloads, and ClearBatch return at once with no side effect, so they may
	/// be called in any order or repeated.
	/// </summary>
	internal class yFM : EvdeFen.Sql.IBatchOperationMgr {
		public void AddBatch(SqlParser query) { }
		public void AddBatch(SqlParser query, QueryParameterCollection parameters) { }
		public void ClearBatch() { }
		public int[] ExecuteBatch() { throw new NotImplementedException("yFM.ExecuteBatch"); }
		public int GetBatchAffectedRows(int index) { throw new NotImplementedException("yFM.GetBatchAffectedRows"); }
		public int GetBatchCount() { throw new NotImplementedException("yFM.GetBatchCount"); }
		public System.Exception GetBatchError(int index) { throw new NotImplementedException("yFM.GetBatchError"); }
		internal yFM(params object[] args) { }
	}
}
