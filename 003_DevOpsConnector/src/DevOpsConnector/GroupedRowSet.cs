using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	internal class GroupedRowSet : ResultValue {
		public int GetDataType() { throw new NotImplementedException("GroupedRowSet.GetDataType"); }
		public int GetScale() { throw new NotImplementedException("GroupedRowSet.GetScale"); }
		public object GetValue() { throw new NotImplementedException("GroupedRowSet.GetValue"); }
		public bool IsNull() { throw new NotImplementedException("GroupedRowSet.IsNull"); }
		public object Kf() { throw new NotImplementedException("GroupedRowSet.Kf"); }
		public bool Km() { throw new NotImplementedException("GroupedRowSet.Km"); }
		public int Wt() { throw new NotImplementedException("GroupedRowSet.Wt"); }
		internal dynamic AddValue(params object[] args) { throw new NotImplementedException("GroupedRowSet.AddValue"); }
		internal dynamic EntryCount(params object[] args) { throw new NotImplementedException("GroupedRowSet.EntryCount"); }
		internal dynamic Keys { get; set; }
		internal GroupedRowSet(params object[] args) { }
	}
}
