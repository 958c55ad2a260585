using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	internal class FunctionMap<T1, T2> {
	}
}
