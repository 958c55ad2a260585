using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	internal static class DataTypePromotion {
		internal static dynamic GetResultType(params object[] args) { throw new NotImplementedException("DataTypePromotion.GetResultType"); }
	}
}
