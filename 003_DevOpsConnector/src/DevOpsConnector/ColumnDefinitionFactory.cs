using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	internal static class ColumnDefinitionFactory {
		internal static dynamic P(EvdeFen.Sql.IDataAccess a0, EvdeFen.Sql.SqlTable a1) { throw new NotImplementedException("ColumnDefinitionFactory.P"); }
	}
}
