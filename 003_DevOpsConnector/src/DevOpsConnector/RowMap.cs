using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	internal class RowMap : ResultValue {
		public int GetDataType() { throw new NotImplementedException("RowMap.GetDataType"); }
		public int GetScale() { throw new NotImplementedException("RowMap.GetScale"); }
		public object GetValue() { throw new NotImplementedException("RowMap.GetValue"); }
		public bool IsNull() { throw new NotImplementedException("RowMap.IsNull"); }
		public object Kf() { throw new NotImplementedException("RowMap.Kf"); }
		public bool Km() { throw new NotImplementedException("RowMap.Km"); }
		public int Wt() { throw new NotImplementedException("RowMap.Wt"); }
		internal dynamic AddValue(params object[] args) { throw new NotImplementedException("RowMap.AddValue"); }
		internal dynamic EntryCount(params object[] args) { throw new NotImplementedException("RowMap.EntryCount"); }
		internal dynamic Keys { get; set; }
		/// <summary>
		/// Accepts any arguments and stores none of them. Keys stays null until it is set.
		/// </summary>
		internal RowMap(params object[] args) { }
	}
}
