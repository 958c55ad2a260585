using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// A row of values used as the key of a pivot or grouping cell (compared value by value).
	/// </summary>
	internal class CellKey : IntegerKey {
		internal CellKey() : base(0) { }
		internal dynamic Ws(params object[] args) { throw new NotImplementedException("CellKey.Ws"); }
	}
}
