using System;
using System.Collections.Generic;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// A row of values read by the execution engine, in column order.
	/// </summary>
	internal class ReaderRequest {
		/// <summary>
		/// Values stay in the order they were added, so ItemAt(i) returns the i-th appended value.
		/// Null entries are accepted.
		/// </summary>
		private readonly List<ResultValue> values = new List<ResultValue>();

		/// <summary>
		/// Count and GetCount read the same list and always agree.
		/// </summary>
		public int Count { get { return values.Count; } }
		public int GetCount() { return values.Count; }
		/// <summary>
		/// An index below 0 or at or above Count throws ArgumentOutOfRangeException.
		/// </summary>
		public ResultValue ItemAt(int index) { return values[index]; }
		/// <summary>
		/// Append and AddValue do the same thing, so either can be used to build a row.
		/// </summary>
		public void Append(ResultValue value) { values.Add(value); }
		public void AddValue(ResultValue value) { values.Add(value); }
		/// <summary>
		/// Clear empties the row so the same instance can be refilled. List.Clear keeps the
		/// allocated capacity.
		/// </summary>
		public void Clear() { values.Clear(); }
		public dynamic Ws(params object[] args) { throw new NotImplementedException("ReaderRequest.Ws"); }
		public dynamic gj(params object[] args) { throw new NotImplementedException("ReaderRequest.gj"); }
		public dynamic oH(params object[] args) { throw new NotImplementedException("ReaderRequest.oH"); }
		/// <summary>
		/// Nothing here overrides Equals or GetHashCode, so this is the identity hash and does not
		/// depend on the values held.
		/// </summary>
		public int oV() { return GetHashCode(); }
	}
}
