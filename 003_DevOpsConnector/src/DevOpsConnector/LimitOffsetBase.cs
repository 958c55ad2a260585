using System.Data;
using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	internal class LimitOffsetBase {
		/// <summary>
		/// Both limit and offset are 0 in the base.
		/// </summary>
		protected virtual int GetLimit(IRowSetBase<ExecutionContext> rowSet) {
			return default(int);
		}

		protected virtual int GetOffset(IRowSetBase<ExecutionContext> rowSet) {
			return default(int);
		}
		internal dynamic GetResultSource(params object[] args) { throw new NotImplementedException("LimitOffsetBase.GetResultSource"); }
		internal LimitOffsetBase(params object[] args) { }
	}
}
