using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// Keys is the only stored value. EntryCount and the other methods throw
	/// NotImplementedException rather than reading it.
	/// </summary>
	internal class ColumnKeyMap {
		internal dynamic EntryCount(params object[] args) { throw new NotImplementedException("ColumnKeyMap.EntryCount"); }
		internal dynamic GetContext(params object[] args) { throw new NotImplementedException("ColumnKeyMap.GetContext"); }
		internal dynamic GetCriteria(params object[] args) { throw new NotImplementedException("ColumnKeyMap.GetCriteria"); }
		internal dynamic Keys { get; set; }
		internal dynamic op(params object[] args) { throw new NotImplementedException("ColumnKeyMap.op"); }
	}
}
