using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// Takes, one at a time, the rows an operation called with pK/InvokeWithResults pushes.
	/// </summary>
	internal interface IResultSink {
		void Dispatch(DataRow2 row);
	}
}
